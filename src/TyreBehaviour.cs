/*
 * Drives one car tyre: it reports ground, water and booster contact to the parent CarBehavior,
 * applies an angular velocity set each frame through SetVelocity, and places and steers a dust
 * emitter created by InitTyreDust. BreakJoint tells the car to remove the tyre, retags it
 * DetachedPart and re-enables its collisions with the car's parts. A detached tyre that hits
 * another player's car hard enough may detach one of that car's tyres in turn. Awake needs a
 * CircleCollider2D, a Rigidbody2D and a CarBehavior on the parent.
 */
using UnityEngine;
using Utils;

public class TyreBehaviour : MonoBehaviour
{
	/// <summary>
	/// HandleTyreSmokeEmission chooses between these two emitter orientations by the sign of
	/// velocity: negative uses the left one, positive the right.
	/// </summary>
	private static readonly Vector3 smokeEmitterRightRotation = new Vector3(330f, 90f, 270f);
	private static readonly Vector3 smokeEmitterLeftRotation = new Vector3(330f, -90f, 90f);

	public WheelJoint2D wheelJoint = default;
	public bool addWheelJointAutomatically = true;
	public bool useCustomSuspensionAngle = false;
	public float customSuspensionAngle = 90f;
	private CarBehavior _carScript;
	private GameObject _myGameobject;

	/// <summary>
	/// These hold layer indices from NameToLayer, not bit masks, and are compared directly with
	/// GameObject.layer.
	/// </summary>
	private int _waterLayerMask;
	private int _rightBoosterLayerMask;
	private int _leftBoosterLayerMask;
	private bool _onGround;
	private Transform _transform;
	private Rigidbody2D _rigidBody2D;
	private ParticleSystem _particleSystem;
	/// <summary>
	/// Collider radius, used to put the dust at the tyre's bottom and to scale the particles.
	/// </summary>
	private float _radius;

	bool _isDetached = false;
	[SerializeField] bool _wheelJointBreaksWhenStuck = false;
	[SerializeField] bool _makeJointBreakable = true;
	[SerializeField] float _breakDistance = 8f;

	/// <summary>
	/// Angular velocity requested through SetVelocity; Update applies it and then clears it, so it
	/// has to be set again every frame to keep acting.
	/// </summary>
	private float _givenVelocity;

	public bool isGrounded()
	{
		return _onGround;
	}
	private void Awake()
	{
		_waterLayerMask = LayerMask.NameToLayer("Water");
		_rightBoosterLayerMask = LayerMask.NameToLayer("BoosterRight");
		_leftBoosterLayerMask = LayerMask.NameToLayer("BoosterLeft");
		_transform = transform;
		_radius = _transform.GetComponent<CircleCollider2D>().radius;
		_carScript = transform.parent.GetComponent<CarBehavior>();
		_myGameobject = gameObject;
		_rigidBody2D = GetComponent<Rigidbody2D>();
	}
	private void Start()
	{
		if (useCustomSuspensionAngle)
		{
			if (wheelJoint != null)
			{
				var suspension2D = wheelJoint.suspension;
				suspension2D.angle = customSuspensionAngle;
				wheelJoint.suspension = suspension2D;
			}
		}
	}

	private void Update()
	{
		HandleVelocity(_givenVelocity);
		if (_particleSystem != null)
		{
			if (_onGround)
			{
				_particleSystem.transform.position = new Vector3(_transform.position.x, _transform.position.y - _radius);

				// Offline, the dust follows the car's negated input; online, it follows the
				// velocity given this frame.
				if (!MyNetworkManager.singleton.isNetworkActive)
				{
					HandleTyreSmokeEmission(-_carScript.Input);
				}
				else
				{
					HandleTyreSmokeEmission(_givenVelocity);
				}
			}
			else
			{
				HandleTyreSmokeEmission(0);
			}
		}
		// Once cleared, a frame without a SetVelocity call leaves the spin to physics and turns
		// off the online dust.
		_givenVelocity = 0;

		if (wheelJoint != null && _wheelJointBreaksWhenStuck)
		{
			// Translation beyond _breakDistance in either direction detaches the tyre; with the
			// default of 8, both 8.5 and -8.5 trigger it.
			if (wheelJoint.jointTranslation > _breakDistance || wheelJoint.jointTranslation < -_breakDistance)
			{
				BreakJoint();
			}
		}
	}

	/// <summary>
	/// InitTyreDust creates the emitter as a separate root object, so it does not go with the tyre
	/// and is destroyed here and in OnDisable.
	/// </summary>
	private void OnDestroy()
	{
		if (_particleSystem != null)
		{
			Destroy(_particleSystem.gameObject);
		}
	}

	private void OnDisable()
	{
		if (_particleSystem != null)
		{
			Destroy(_particleSystem.gameObject);
		}
	}

	private void OnCollisionEnter2D(Collision2D collision)
	{
		GameObject collidedWith = collision.collider.gameObject;
		Transform parent = collidedWith.transform.parent;

		// Attached tyres track ground contact; detached tyres instead check for hits on other
		// players' cars.
		if (gameObject.tag != "DetachedPart")
		{
			// Props and loose parts count as ground as well.
			if (collidedWith.CompareTag("Ground") || collidedWith.CompareTag("DetachedPart") || collidedWith.CompareTag("Prop"))
			{
				_carScript.TyreTouchedGround(_myGameobject);
				_onGround = true;
			}
		}
		else
		{
			if (parent != null && parent.tag.Equals("Car"))
			{
				CarBehavior hitCar = parent.GetComponent<CarBehavior>();

				if (hitCar != null && hitCar.GetPlayer() != _carScript.GetPlayer())
				{
					Rigidbody2D otherBody2D = collidedWith.GetComponent<Rigidbody2D>();

					// Relative speed squared times the combined mass is compared with 60000 times
					// this car's totalMass, and a hit past that breaks the struck tyre with
					// probability 0.25; for example, a relative speed of 20 with masses totalling
					// 300 gives 120000, which is enough only when totalMass is below 2.
					Vector2 velocityDelta = otherBody2D.velocity - _rigidBody2D.velocity;
					float bodySpeedSquared = velocityDelta.magnitude * velocityDelta.magnitude;
					float totalMass = otherBody2D.mass + _rigidBody2D.mass;
					float momentum = bodySpeedSquared * totalMass;

					if (momentum > 60000f * _carScript.totalMass && UnityEngine.Random.Range(0f,1f) < 0.25f)
					{
						TyreBehaviour hitTyre = collidedWith.GetComponent<TyreBehaviour>();
						if (hitTyre != null)
						{
							hitTyre.BreakJoint();
						}
					}
				}
			}
		}
	}

	private void OnCollisionExit2D(Collision2D collision)
	{
		// Unlike the enter handler, this runs for detached tyres as well.
		if (collision.gameObject.CompareTag("Ground") || collision.gameObject.CompareTag("DetachedPart") || collision.gameObject.CompareTag("Prop"))
		{
			_carScript.TyreLeftGround(_myGameobject);
			_onGround = false;
		}
	}

	private void OnTriggerEnter2D(Collider2D other)
	{
		if (other.gameObject.layer == _waterLayerMask)
		{
			_carScript.TyreEnteredWater(_myGameobject);
		}
		if (other.gameObject.layer == _leftBoosterLayerMask)
		{
			if (_isDetached)
			{
				GameManager.Instance.EveryplayManager.metadata.detachedBoost = true;
			}
			// Boosters tagged AIhelper are reported with an AI-prefixed side string.
			_carScript.TyreEnteredBooster(_myGameobject, other.gameObject.tag == "AIhelper" ? "AIleft" : "left");

		}
		if (other.gameObject.layer == _rightBoosterLayerMask)
		{
			if (_isDetached)
			{
				GameManager.Instance.EveryplayManager.metadata.detachedBoost = true;
			}
			_carScript.TyreEnteredBooster(_myGameobject, other.gameObject.tag == "AIhelper" ? "AIright" : "right");
		}
	}

	private void OnTriggerExit2D(Collider2D other)
	{
		if (other.gameObject.layer == _waterLayerMask)
		{
			_carScript.TyreExitedWater(_myGameobject);
		}
		if (other.gameObject.layer == _leftBoosterLayerMask)
		{
			_carScript.TyreExitedBooster(_myGameobject, other.gameObject.tag == "AIhelper" ? "AIleft" : "left");
		}
		if (other.gameObject.layer == _rightBoosterLayerMask)
		{
			_carScript.TyreExitedBooster(_myGameobject, other.gameObject.tag == "AIhelper" ? "AIright" : "right");
		}
	}

	public void InitTyreDust(GameObject particleSystem, Material particleMaterial)
	{
		_particleSystem = Instantiate(particleSystem).GetComponent<ParticleSystem>();
		_particleSystem.GetComponent<Renderer>().sharedMaterial = particleMaterial;
		var emissionModule = _particleSystem.emission;
		// Emission starts off; HandleTyreSmokeEmission turns it on only while the tyre is grounded
		// and has a nonzero velocity.
		emissionModule.enabled = false;

		// Particles are scaled by the radius relative to 5: a radius of 2.5 halves speed, size and
		// emission rate, while a radius of 10 doubles speed and size but leaves the emission rate
		// capped at the prefab's value by Min(scale, 1).
		float scale = _radius / 5f;

		_particleSystem.emissionRate *= Mathf.Min(scale, 1);
		_particleSystem.startSpeed *= scale;
		_particleSystem.startSize *= scale;
	}

	public void SetVelocity(float velocity)
	{
		_givenVelocity = velocity;
	}

	void HandleVelocity(float velocity)
	{
		// Zero means no request, so the rigidbody's own spin is left alone; any nonzero value
		// replaces the angular velocity outright.
		if (_givenVelocity == 0)
			return;

		_rigidBody2D.angularVelocity = velocity;
	}

	public void BreakJoint()
	{
		// Tyres tagged InvisibleTyre, tyres in Football mode and tyres with _makeJointBreakable
		// off never detach.
		if (!gameObject.CompareTag("InvisibleTyre")
			&& SingletonBase<MatchSettings>.Instance.gameMode != GameMode.Football)
		{
			if (!_makeJointBreakable)
				return;

			// Marks the tyre as detached, so later booster contacts are flagged in game-manager
			// metadata.
			_isDetached = true;
			_carScript.RemoveTyre(this);
			gameObject.tag = "DetachedPart";
			// The loose tyre switches to continuous collision detection, and Invoke calls
			// ToggleCollisionDetectionMode two seconds later.
			GetComponent<Rigidbody2D>().collisionDetectionMode = CollisionDetectionMode2D.Continuous;
			Invoke("ToggleCollisionDetectionMode", 2);

			Collider2D myCollider = GetComponent<Collider2D>();
			// Walks the car's children, this tyre included, and re-enables collisions between this
			// collider and each child collider.
			foreach (Transform child in transform.parent)
			{
				if (child.gameObject.GetComponent<Collider2D>() != null)
				{
					Physics2D.IgnoreCollision(myCollider, (child.gameObject.GetComponent<Collider2D>()), false);
					Debug.Log("collisions restored to " + child.gameObject.name );
				}
			}

			if (SingletonBase<ResourceManagerMono>.Instance.IsEveryplayEnabled())
			{
				GameManager.Instance.EveryplayManager.metadata.wheelsLost++;
			}
		}
	}

	void HandleTyreSmokeEmission(float velocity)
	{
		if (_particleSystem != null)
		{
			var emissionModule = _particleSystem.emission;
			// Negative velocity uses the left rotation and positive the right; zero switches
			// emission off.
			if (velocity < 0)
			{
				_particleSystem.transform.eulerAngles = smokeEmitterLeftRotation;
				emissionModule.enabled = true;
			}
			else if (velocity > 0)
			{
				_particleSystem.transform.eulerAngles = smokeEmitterRightRotation;
				emissionModule.enabled = true;
			}
			else
			{
				emissionModule.enabled = false;
			}
		}
	}

	void ToggleCollisionDetectionMode()
	{
		GetComponent<Rigidbody2D>().collisionDetectionMode = CollisionDetectionMode2D.Continuous;
	}
}
