/*
 * Plays the boss car's destruction: Explode makes player 1's helmet immune, stops the car's drive
 * and body torque, spawns 20 small explosions 0.15 seconds apart, then a final explosion, and
 * blows apart the car's direct children. Pressing E in Update spawns only the final explosion on
 * the body.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BossExplosion : MonoBehaviour
{
	public GameObject carBody;
	public GameObject explosionPrefab;
	public GameObject finalExplosionPrefab;
	public CarBehavior carBehaviour;
	public GameObject carGameObject;

	public void StartExplosion ()
	{
		StartCoroutine (Explode ());
	}

	void Update ()
	{
		if (Input.GetKeyDown (KeyCode.E)) {
			Vector3 pos = carBody.transform.position;
			GameObject exp = Instantiate (finalExplosionPrefab, pos, Quaternion.identity) as GameObject;
			exp.transform.parent = carBody.transform;
		}
	}

	IEnumerator Explode ()
	{
		BaseScene bs = GameObject.Find (Loader.SCENE_MANAGER_NAME).GetComponent<BaseScene> ();

		// Only the first car reporting player 1 is changed.
		foreach (CarBehavior cb in bs.cars) {
			if (cb.GetPlayer () == 1) {
				cb.Helmet.GetComponent<HelmetBehavior> ()._immuneHelmet = true;
				if (cb.Helmet.GetComponent<TentaKrampusHelmetBehaviour> () != null)
                    cb.Helmet.GetComponent<TentaKrampusHelmetBehaviour> ()._immuneHelmet = true;
				break;
			}
		}
		carBehaviour.tyreAngularVelocity = 0f;
		carBehaviour.bodyTorqueFactorAir = 0f;
		carBehaviour.bodyTorqueFactorGround = 0f;
		SingletonBase<AudioManager>.Instance.FXPlayOneShot ("robotboss_RoBossShutDown", 1f, 1f);
		int count = 20;
		while (count > 0) {
			count -= 1;
			// Offsets span -30 to 30 in x and -10 to 30 in y, so most bursts land above the body.
			Vector3 randomPos = carBody.transform.position + 
				new Vector3 (Random.Range (-30f, 30f), Random.Range (-10f, 30f), 0f);
			var explo = Instantiate (explosionPrefab, randomPos, Quaternion.identity) as GameObject;
			// Parented to the body's parent rather than to the body itself.
			explo.transform.parent = carBody.transform.parent;
			SingletonBase<AudioManager>.Instance.FXPlayOneShot ("mine_explosion3", 1f, Random.Range (0.7f, 1f));
			yield return new WaitForSeconds (0.15f);
		}
		SingletonBase<AudioManager>.Instance.FXPlayOneShot ("Explo_Medium_Vehicle4", 2f, Random.Range (0.7f, 1f));

		Vector3 pos = carBody.transform.position;
		GameObject expl = Instantiate (finalExplosionPrefab, pos, Quaternion.identity) as GameObject;
		expl.transform.parent = carBody.transform;

		// Only direct children are visited; their joints are disabled so the parts separate,
		// except a hinge on a child named Helmet.
		foreach (Transform c in carGameObject.transform) {
			GameObject currentObj = c.gameObject;
			if (currentObj.GetComponent<HingeJoint2D> () && currentObj.name != "Helmet")
				currentObj.GetComponent<HingeJoint2D> ().enabled = false;
			if (currentObj.GetComponent<SpringJoint2D> ())
				currentObj.GetComponent<SpringJoint2D> ().enabled = false;
			if (currentObj.GetComponent<WheelJoint2D> ())
				currentObj.GetComponent<WheelJoint2D> ().enabled = false;
			Rigidbody2D _rb2D = currentObj.GetComponent<Rigidbody2D> ();
			if (_rb2D != null) {
				Vector2 _direction = pos - currentObj.transform.position;
				_direction = _direction.normalized;
				// An impulse scaled by mass gives every part the same speed change of 1000 units
				// per second away from the blast; a part exactly at the blast point gets a zero
				// direction and no push.
				_rb2D.AddForce (-_direction * _rb2D.mass * 1000f, ForceMode2D.Impulse);
			}
		}
	}
}
