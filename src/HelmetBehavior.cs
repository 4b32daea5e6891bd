using UnityEngine;

public partial class HelmetBehavior : MonoBehaviour {
	/// <summary>
	/// Stays -1 unless set elsewhere; nothing in this file reads or assigns it after declaration.
	/// </summary>
	public int helmetID = -1;
	public bool addJointAutomatically = true;
	public Vector2 jointPosition;

	public bool _immuneHelmet;
	private BaseScene _sceneScript;
	private Transform _myTransform;
	protected bool _isHit;
	private int _waterLayerMask;
	private int _asteroidLayerMask;
	private int _ufoLayerMask;
	protected CarBehavior _car;
	private float _killZoneHeight;
	private bool _isServer;
	private GameObject immuneEffect;

	public HelmetBehavior() {
		jointPosition = new Vector2(0.0367064616f, -0.215027824f);
	}

	/// <summary>
	/// Layer indices, not bit masks: they are compared to GameObject.layer, so NameToLayer returns
	/// -1 and nothing matches if a layer name is missing.
	/// </summary>
	private void Awake() {
		_waterLayerMask = LayerMask.NameToLayer("Water");
		_asteroidLayerMask = LayerMask.NameToLayer("Asteroids");
		_ufoLayerMask = LayerMask.NameToLayer("Ufo");
		_myTransform = GetComponent<Transform>();
		
		// Requires the helmet to be a direct child of the car; a null parent throws here.
		_car = _myTransform.parent.gameObject.GetComponent<CarBehavior>();
	}

	protected virtual void Start() {
		_isServer = UnityEngine.Networking.NetworkServer.active;
		
		GameManager gm = GameManager.Instance;

		// KillZone = MinWaterLevel - 50% of level height. Everything below it should die when falling into it
		_killZoneHeight = -Utils.GlobalConstants.LevelHeightInPixels / 2f + Utils.GlobalConstants.DefaultMinWaterLevel;

		// Get BaseScene ClassReference
		_sceneScript = GameObject.Find(Loader.SCENE_MANAGER_NAME).GetComponent<BaseScene>();
		
		// Check for mission-specific helmet settings
		if (MissionManager.Instance.Mission != null &&
				MissionManager.Instance.Mission.UseInvisibleHelmetForP1 &&
				!_car.AIControlled) {
			// Make invisible if for human player 1
			GetComponent<SpriteRenderer>().color = new Color(0, 0, 0, 0);
			GetComponent<Collider2D>().enabled = false;
			foreach (Transform childTran in transform) {
				childTran.gameObject.SetActive(false);
			}
		} else if (MissionManager.Instance.Mission != null &&
				MissionManager.Instance.Mission.UseInvisibleHelmetForP2 &&
				_car.AIControlled) {
			// Make invisible if for player 2
			GetComponent<SpriteRenderer>().color = new Color(0, 0, 0, 0);
			GetComponent<Collider2D>().enabled = false;
			foreach (Transform childTran in transform) {
				childTran.gameObject.SetActive(false);
			}
		}
		// Outside missions, helmets in a football arena are immune
		if (MissionManager.Instance.Mission == null && _sceneScript.Level.isFootballArena && MatchSettings.Instance.gameMode == Utils.GameMode.Football) {
			// Several conditions below can set immunity again; each call instantiates another
			// shield effect unless the helmet is invisible.
			SetImmunity(true);
		}

		// Mission specific immune helmets loaded here:
		if (MissionManager.Instance.Mission != null &&
				MissionManager.Instance.Mission.UseImmuneHelmetP1 &&
				_car.GetPlayer() == 1) {
			SetImmunity(true);
		}
		if (MissionManager.Instance.Mission != null &&
				MissionManager.Instance.Mission.UseImmuneHelmetP2 &&
				_car.GetPlayer() == 2) {
			SetImmunity(true);
		}
		
		// Football is play-for-fun-only, so always make helmets immune to death
		if (MatchSettings.Instance.gameMode == Utils.GameMode.Football) {
			SetImmunity(true);
		}

		// Multiplayer football is play-for-fun-only as well
		if (UnityEngine.Networking.NetworkClient.active && (gm.multiplayerSettings.multiplayerMode == GameManager.MultiplayerMode.Football)) {
			SetImmunity(true);
		}
	}

	protected virtual void Update() {
		// Checked every frame, but KillPlayer ignores repeats once _isHit is set or the round is
		// over.
		if (_myTransform.position.y < _killZoneHeight) {
			KillPlayer();
		}
	}

	protected virtual void OnCollisionEnter2D(Collision2D collision) {

		// For sure, this got called before scene was initialized properly
		if (_sceneScript == null) {
			return;
		}
		
		// Special Case in Dino Endless with weird egg problem
		if (collision.gameObject.name == "Dinosaur_Egg") {
			return;
		}

		// If helmet is immune, skip normal checks
		if (!_immuneHelmet) {
			// This object was already hit or round is already over
			if (_isHit || _sceneScript.roundOver) {
				return;
			}

			// In multiplayer only the server resolves helmet hits; clients wait for the server's
			// result.
			if (MatchSettings.Instance.gameMode == Utils.GameMode.Multiplayer) {
				if(!_isServer) {
					return;
				}
			}

			HandleCollisions(collision.gameObject);
		}
	}

	private void OnTriggerEnter2D(Collider2D other) {
		
		// For sure, this got called before scene was initialized properly
		if (_sceneScript == null) {
			return;
		}
		
		// This object was already hit or round is already over
		if (_isHit || _sceneScript.roundOver) {
			return;
		}

		// Water runs before the immunity check so water stats and water deaths apply even to
		// immune helmets, as far as KillPlayer allows.
		if (other.gameObject.layer == _waterLayerMask) {
			HitWater();
		}

		// If helmet is immune, skip normal checks
		if (_immuneHelmet) {
			return;
		}

		if (other.gameObject.tag == "Killer") {
			KillPlayer();
		}
	}

	// Turns helmet shield on and off. Can also be called through UnityEngine:SendMessage
	// Set enableEffect false for instance when you just want to make players invulnerable without showing any effect
	public void SetImmunity(bool value, bool enableEffect = true) {
		_immuneHelmet = value;

		// Invisible mission helmets never get the shield effect, even when enableEffect is
		// requested.
		if (enableEffect) {
			enableEffect = !CheckInvisibleHelmet();
		}
		
		if (value && enableEffect) {
			immuneEffect = (GameObject)Instantiate(Resources.Load("Level Items/HelmetShieldEffect"), transform.position, transform.rotation);
			immuneEffect.transform.parent = transform;
		} else if (!value) {
			// Disabling destroys only the most recently spawned effect; earlier ones stay if
			// immunity was enabled twice.
			Destroy(immuneEffect);
		}
	}
	
	// Check if we have an invisible helmet supposed to be spawned
	private bool CheckInvisibleHelmet() {
		if (MissionManager.Instance.Mission != null && MissionManager.Instance.Mission.UseInvisibleHelmetForP1 &&
			_car.GetPlayer() == 1) {
			return true;
		} else if (MissionManager.Instance.Mission != null && MissionManager.Instance.Mission.UseInvisibleHelmetForP2 && _car.GetPlayer() == 2) {
			return true;
		}
		return false;
	}

	private void HandleCollisions(GameObject collidingGameObject) {
		// Assumes the colliding object has a parent transform; a root-level object throws here.
		CarBehavior collisionCar = collidingGameObject.transform.parent.GetComponent<CarBehavior>();
		// Ignore already destroyed car's helmets!
		if (collisionCar != null && !collisionCar.alive) {
			return;
		}
		// Check that we don't collide ourselves OR with a bullet from our team OR attached parts
		if (collidingGameObject.transform.parent != _myTransform.parent || collidingGameObject.CompareTag("Prop") || collidingGameObject.CompareTag("DetachedPart")) {
			if (collidingGameObject.layer == _asteroidLayerMask) {
				UpdateStats(_asteroidLayerMask);
			} else if (collidingGameObject.layer == _ufoLayerMask) {
				UpdateStats(_ufoLayerMask);
			}

			// Count total number of Headshots
			BulletBehaviour bullet = collidingGameObject.GetComponent<BulletBehaviour>();
			if (bullet != null && !MatchSettings.Instance.demoMode) {
				// Bullet fired by player 1
				if (bullet.owner != null && bullet.owner.GetPlayer() == 1) {
					// Own bullet
					if (_car.GetPlayer() == 1) {
						GameManager.Instance.AchievementManager.SetAchievementValue(AchievementManager.AchievementType.ShootSelf, 1);
					} else {
						// Record headshot on statistics
						PlayerDataManager.Instance.PlayerData.statistics.Headshots++;

						// Headshot statistics:change that if necessary
						if (ResourceManagerMono.Instance.IsEveryplayEnabled()) {
							GameManager.Instance.EveryplayManager.metadata.headShots++;
						}
					}
				}
			}
			
			Mine mine = collidingGameObject.GetComponent<Mine>();
			if (mine != null && !_car.AIControlled && !MatchSettings.Instance.demoMode) {
				GameManager.Instance.AchievementManager.SetAchievementValue(AchievementManager.AchievementType.HitByMine, 1);
			}

			// Detect head on collision with other players' helmets:
			if (collidingGameObject.tag == "Helmet" && collidingGameObject.GetComponent<HelmetBehavior>() != null
				&& !collidingGameObject.GetComponent<HelmetBehavior>()._immuneHelmet) {
				// Kill enemy player as well if helmet is not immune:
				collidingGameObject.GetComponent<HelmetBehavior>().KillPlayer();								
			}

			KillPlayer();
		}
	}

	private void OnTriggerStay2D(Collider2D other) {
		if (other.gameObject.layer == _waterLayerMask) {
			// Runs while staying in water, so a water vehicle that tips over after entering still
			// dies.
			if (_car.isWaterVehicle && IsHitAngleTooSteep() && !_isHit) {
				KillPlayer();
			}
		}
	}

	public virtual void KillPlayer() {
		if (MatchSettings.Instance.gameMode == Utils.GameMode.Multiplayer) {
			if (!_isServer) {
				return;
			}
		}

		// Guards against double kills: HelmetHit runs at most once per helmet per round.
		if (!_isHit && !_sceneScript.roundOver) {
			_sceneScript.HelmetHit(_car.GetPlayer(), _car.AIControlled, gameObject);
			_car.alive = false;
			_isHit = true;
		}
	}

	private void HitWater() {
		// non-waterfaring vehicle OR wrong angle while hitting water
		if (!_car.isWaterVehicle || IsHitAngleTooSteep()) {
			UpdateStats(_waterLayerMask);
			KillPlayer();
		}
	}
	
	/// <summary>
	/// Returns true only when the helmet is rotated between 90 and 270 degrees, i.e. upside down.
	/// </summary>
	private bool IsHitAngleTooSteep() {
		Vector3 eulerAngles = transform.rotation.eulerAngles;
		if (eulerAngles.z > 90 && eulerAngles.z < 270) {
			return true;
		}
		return false;
	}
	
	private void UpdateStats(int killedByLayer) {
		// only update stats for the player car's helmet. AI deaths are meaningless.
		if (!_car.AIControlled) {
			GameManager gm = GameManager.Instance;
			if (gm != null) {
				if (killedByLayer == _asteroidLayerMask) {
					PlayerDataManager.Instance.PlayerData.statistics.KilledByMeteor++;
					Debug.Log("updated killed by meteor stat");
				} else if (killedByLayer == _waterLayerMask) {
					PlayerDataManager.Instance.PlayerData.statistics.KilledByWater++;
					Debug.Log("updated killed by water stat");
				} else if (killedByLayer == _ufoLayerMask) {
					gm.AchievementManager.SetAchievementValue(AchievementManager.AchievementType.HitByUfo, 1);
				} else {
					Debug.LogError("ERROR!: Couldn't update stats");
					return;
				}
			}
		} else {
			// Check if AI died to water and daily challenge is active
			if(!MatchSettings.Instance.demoMode && killedByLayer == _waterLayerMask && GameManager.Instance.CurrentDailyChallenge != null) {
				GameManager.Instance.CurrentDailyChallenge.IncreaseConditionTypeBy(Serializer.Mission.EndConditionType.WaterKills, 1);
			}
		}
	}
}
