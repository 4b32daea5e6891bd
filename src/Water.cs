/*
 * Trigger volume for the liquid surface. A rigidbody entering gets high angular drag and, unless
 * it is a floating vehicle, a pooled splash scaled by speed times mass; while inside, its velocity
 * is cut to 90 percent every physics step, and leaving restores the default angular drag. Start
 * picks the splash prefab from the arena's liquid type.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using Utils;

public class Water : MonoBehaviour
{
	public GameObject splashParticleSystemWater;
	public GameObject splashParticleSystemAcid;
	public GameObject splashParticleSystemPumpkinjuice;
	public GameObject splashParticleSystemLava;
	public GameObject splashParticleSystemOil;
	
	private float _surfacePos;
	private DynamicGameObjectPool _splashPool;
	private ParticleSystemWrapper _particleSystemWrapper;
	private GameObject _selectedParticleSystem;
	private LayerMask _floatingVehicleLayerMask;
	
	public float maxSplashIntensity = 2;
	public float minSplashIntensity = 0.4f;
	private float velocityFactor = 0.9f;
	private float angularDragInWater = 10;
	private float defaultAngularDrag = 0.05f;

	void Awake ()
	{
		// A new GameObject carrying a ParticleSystemWrapper serves as the template for the splash
		// pool.
		GameObject prefab = new GameObject ();
		ParticleSystemWrapper particleSystemWrapper = prefab.AddComponent<ParticleSystemWrapper> ();
		_splashPool = new DynamicGameObjectPool (prefab, 4, 2, transform);
		particleSystemWrapper.transform.parent = transform;
		// Holds the layer index that NameToLayer returns, which is compared directly with
		// gameObject.layer on entry.
		_floatingVehicleLayerMask = LayerMask.NameToLayer("FloatingVehicle");
	}

	void Start()
	{
		var arena = GameObject.FindObjectOfType<Arena> ();
		switch (arena.suddenDeathWaterType) 
		{
		case SuddenDeathWater.WaterType.Water:
			_selectedParticleSystem = splashParticleSystemWater;
			break;
		case SuddenDeathWater.WaterType.BrightWater:
			_selectedParticleSystem = splashParticleSystemWater;
			break;
		case SuddenDeathWater.WaterType.Acid:
			_selectedParticleSystem = splashParticleSystemAcid;
			break;
		case SuddenDeathWater.WaterType.PumpkinJuice:
			_selectedParticleSystem = splashParticleSystemPumpkinjuice;
			break;
		case SuddenDeathWater.WaterType.Lava:
			_selectedParticleSystem = splashParticleSystemLava;
			break;
		case SuddenDeathWater.WaterType.Oil:
			_selectedParticleSystem = splashParticleSystemOil;
			break;
		default:
			_selectedParticleSystem = splashParticleSystemWater;
			break;
		}
	}

	void OnTriggerEnter2D(Collider2D other) 
	{
		var otherRigidBody = other.gameObject.GetComponent<Rigidbody2D>();
		if (otherRigidBody == null)
		{
			return;
		}
		
		Transform checktransform = otherRigidBody.transform;
		// Bodies with any ancestor tagged "Level", including themselves, are ignored entirely: no
		// drag change and no splash.
		do
		{
			if (checktransform.tag == "Level")
			{
				return;
			}
			checktransform = checktransform.parent;
		}
		while (checktransform);

		otherRigidBody.angularDrag = angularDragInWater;
		// Splash intensity is 0.02 times speed times mass, clamped: speed 10 and mass 5 give 1.0,
		// while speed 2 and mass 1 give 0.04, which is raised to 0.4.
		float intensity = otherRigidBody.velocity.magnitude * otherRigidBody.mass;
		intensity = 0.02f * intensity;
		if (intensity < minSplashIntensity)
			intensity = minSplashIntensity;
		else if (intensity > maxSplashIntensity)
			intensity = maxSplashIntensity;

		// Floating vehicles still get the water drag, but no splash.
		if (otherRigidBody.gameObject.layer != _floatingVehicleLayerMask) 
		{
			StartCoroutine (PlaySplashEffect (new Vector3(otherRigidBody.position.x, otherRigidBody.position.y), intensity));
		}
	}

	void OnTriggerExit2D(Collider2D other) 
	{
		var otherRigidBody = other.gameObject.GetComponent<Rigidbody2D>();
		if (otherRigidBody != null)
		{
			otherRigidBody.angularDrag = defaultAngularDrag;
		}
	}

	void OnTriggerStay2D(Collider2D other) 
	{
		var otherRigidBody = other.gameObject.GetComponent<Rigidbody2D>();
		if (otherRigidBody != null)
		{
			// Applied every physics step the body stays inside, so after 10 steps about 35 percent
			// of the entry velocity remains.
			otherRigidBody.velocity = new Vector2(otherRigidBody.velocity.x * velocityFactor, otherRigidBody.velocity.y * velocityFactor);
		}
	}

	private IEnumerator PlaySplashEffect(Vector3 position, float intensity)
	{
		// Waits frame by frame until a splash prefab has been selected.
		while(_selectedParticleSystem == null)
		{
			yield return 0;
		}
		GameObject splash = _splashPool.AcquireObject();
		ParticleSystemWrapper splashWrapper = splash.GetComponent<ParticleSystemWrapper> ();

		splashWrapper.Init (_selectedParticleSystem, true, 90, true, position.y, intensity);
		splashWrapper.Emit (position);

		while(splashWrapper.IsPlaying)
		{
			yield return 0;
		}
		// The splash object is switched off only once its wrapper reports that it has stopped
		// playing.
		splash.SetActive (false);
	}

}
