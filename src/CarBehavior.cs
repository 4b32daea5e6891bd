/*
 * Drives a physics car built from child rigidbodies. Awake finds the body, helmet, tyres and
 * parts, sums their mass and builds wheel and helmet joints, and Start scales the tuning values
 * and sets up engine sound and tyre dust. InitCar must pick a controller; until then Update and
 * FixedUpdate return early, apart from the client-only sound branch. Tyres report ground, water
 * and booster contact through the Tyre* methods. These fill hash sets that Update turns into a
 * ground-to-air ratio and FixedUpdate turns into tyre spin, body torque, booster, glue and water
 * forces. On a network client that is not the server, only engine sound runs, fed by the Input
 * property.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Utils;
using UnityEngine.Networking;

// ReSharper disable once CheckNamespace
public class CarBehavior : MonoBehaviour
{
    #region Public Fields
    public int id = -1;
    public Rarity rarity;
    public string nameKey = string.Empty;
    public string localizationKey = string.Empty;
    public int price;
    /// <summary>
    /// Spin speed given to every tyre while input is held. Start multiplies it by the global tyre
    /// ratio but keeps the unscaled value for the glue speed cap.
    /// </summary>
    public float tyreAngularVelocity = 30;
    public float rotationSpeed = 2;
    public float bodyTorqueFactorGround = 100;
    /// <summary>
    /// Ground and air torque factors are blended by the ground-to-air ratio in FixedUpdate. Start
    /// scales both by the global torque ratio.
    /// </summary>
    public float bodyTorqueFactorAir = 7000;
    /// <summary>
    /// Seconds with no tyre on the ground before the ground-to-air ratio reaches 1.
    /// </summary>
    public float timeToReachFullAir = 0.3f;
    public string engineSoundName = "engine2";
    public LevelTheme theme;
    public CarTags[] carTags;
    public int size = 1;
    public int zOrder = 5;
    public bool availableInSlotmachine = true;
    public bool appearsInRandomEnemyPool = true;
    /// <summary>
    /// Per-unit-mass force that pulls the body toward its own underside shortly after takeoff; see
    /// FixedUpdate for when it applies.
    /// </summary>
    public float glueForce = 5;
    public float pitchSpeed = 0.5f;
    public bool allowedInChina = true;
    public bool allowedInWifi = true;
    public RestrictedCarEntry[] _regionRestrictions;
    #endregion
    [HideInInspector]
    public float totalMass;
    /// <summary>
    /// Seconds after an input sign change before glue force may apply again.
    /// </summary>
    float fullGlueForceTime = 0.30f;
    private BaseScene _sceneScript;
    private ICarController _controller;
    private int _player;
    public bool autoAddJoints = true;

    public float suspensionDamping = 0.95f;
    public float suspensionFrequency = 10;
    public float suspensionAngle = 90;
    public Rigidbody2D Body { get; private set; }
    public Rigidbody2D Helmet { get; private set; }
    /// <summary>
    /// 0 while any tyre is on the ground, rising linearly to 1 over timeToReachFullAir in the air.
    /// </summary>
    private float _groundAirRatio;
    private float _fullAirTimer;
    /// <summary>
    /// Unscaled tyre angular velocity times the largest tyre radius; glue force stops once the
    /// body's speed along its own x-axis reaches this.
    /// </summary>
    private float _maxGroundVelocity;
    private float _glueForceTimer;
    /// <summary>
    /// Hash sets make a tyre that is reported twice count once; only the set counts drive the
    /// physics.
    /// </summary>
    HashSet<GameObject> _onGroundTyres = new HashSet<GameObject>();

    public float waterSpeed = 55;

    public float bodyTorqueFactorWater = 100;
    public float timeToReachFullAirFromWater = 0.5f;
    [HideInInspector]
    public bool alive = true;
    /// <summary>
    /// Unscaled seconds an AI car waits before Update and FixedUpdate start driving it.
    /// </summary>
    private float _timeUntilAiStarts = 0.6f;
    private float _previousInput;
    private float _input;

    HashSet<GameObject> _inWaterTyres = new HashSet<GameObject>();
    
    HashSet<GameObject> _rightBoostTyres = new HashSet<GameObject>();
    HashSet<GameObject> _leftBoostTyres = new HashSet<GameObject>();
    
    /// <summary>
    /// Tyres in AI-tagged boosters are also added to the plain booster sets, so membership here
    /// only lowers booster power.
    /// </summary>
    HashSet<GameObject> _AIrightBoostTyres = new HashSet<GameObject>();
    HashSet<GameObject> _AIleftBoostTyres = new HashSet<GameObject>();
    
    List<GameObject> _tyres = new List<GameObject>();
    List<GameObject> _parts = new List<GameObject>();

    List<GameObject> _turrets = new List<GameObject>();
    private bool _inputActive = false;
    public bool isWaterVehicle;
    private bool _carIsOnWater = false;
    public bool leavesSmoke;
    public GameObject smokeParticleSystem;
    public float smokeIntensity;
    public bool AIControlled { get; set; }
    /// <summary>
    /// On a client that is not the server, player 1 reads the host's networked input, player 2
    /// reads the negated Multiplayer input, and any other player gets 0. With no controller the
    /// result is 0.
    /// </summary>
    public float Input
    {
        get
        {
            var retval = _input;
            if (NetworkClient.active && !NetworkServer.active)
            {
                if (GetPlayer() == 1 && MyNetworkManager.HostPlayer != null)
                {
                    retval = MyNetworkManager.HostPlayer.input;
                }
                else if (GetPlayer() == 2 && Multiplayer != null)
                {
                    retval = -Multiplayer.input;
                }
                else
                {
                    retval = 0;
                }
                
            }
            if (_controller == null)
            {    
                retval  = 0;
            }
            return retval;
        }
    }

    public Multiplayer Multiplayer { get; set; }

     public float GroundAirRatio
    {
        get { return _groundAirRatio; }
    }

    private float _defaultSlowdownFactor = 1f;
    private float _waterSlowdownFactor = 0.95f;
    private float _substanceSlowdownFactor;
    private AudioSource _engineSound;
    private float _boosterFactor = 4;
     public DAThemeTemplate exclusiveToThemeTemplate;
    [HideInInspector]
    public int forcedDirection;
    private int _helmetId;
    private void Awake()
    {

        // The scene manager object must exist before Awake; InitCar and InitTyreDust later read
        // its cars and level.
        _sceneScript = GameObject.Find(Loader.SCENE_MANAGER_NAME).GetComponent<BaseScene>();

        // Only direct children are scanned. Tags decide each child's role, and a child whose tag
        // matches none still adds its mass.
        foreach (Transform childObject in transform)
        {
            Rigidbody2D currentRigidBody = childObject.gameObject.GetComponent<Rigidbody2D>();

            if (childObject.CompareTag("Tyre") || childObject.CompareTag("InvisibleTyre"))
            {
                _tyres.Add(childObject.gameObject);
            }
            if (childObject.CompareTag("Body"))
            {
                Body = currentRigidBody;
            }
            if (childObject.CompareTag("Helmet"))
            {
                Helmet = currentRigidBody;
            }
            if (childObject.CompareTag("Part"))
            {
                _parts.Add(childObject.gameObject); 
            }
            if (currentRigidBody != null)
                totalMass += currentRigidBody.mass;
        }

        if (autoAddJoints)
        {
            foreach (GameObject tyre in _tyres)
            {
                TyreBehaviour behaviour = tyre.GetComponent<TyreBehaviour>();
                if (behaviour.addWheelJointAutomatically)
                {
                    var tyreTransform = tyre.transform;
                    // The joint sits on the body and drives the tyre, so the anchor is in body
                    // space: the tyre's local x times the body's x scale, minus the body's local
                    // position. E.g. body scale x -1 at (0.5,0) and tyre at (2,-1) give an anchor
                    // of (-2.5,-1).
                    var wheelJoint2D = Body.gameObject.AddComponent<WheelJoint2D>();
                    var anchor = new Vector2(Body.transform.localScale.x * tyreTransform.localPosition.x,
                        tyreTransform.localPosition.y);
                    anchor -= new Vector2(Body.transform.localPosition.x, Body.transform.localPosition.y);
                    wheelJoint2D.anchor = anchor;
                    wheelJoint2D.connectedAnchor = Vector2.zero;
                    wheelJoint2D.suspension = new JointSuspension2D
                    {
                        dampingRatio = suspensionDamping,
                        frequency = suspensionFrequency,
                        angle = suspensionAngle
                    };
                    wheelJoint2D.connectedBody = tyre.GetComponent<Rigidbody2D>();
                    tyre.GetComponent<TyreBehaviour>().wheelJoint = wheelJoint2D;
                }
                else
                {
                    // A tyre that keeps a hand-made joint gets it by searching every child joint
                    // for one connected to its rigidbody; the first match wins.
                    foreach (WheelJoint2D wheelJoint2D in GetComponentsInChildren<WheelJoint2D>())
                    {
                        if (wheelJoint2D.connectedBody == tyre.GetComponent<Rigidbody2D>())
                        {
                            tyre.GetComponent<TyreBehaviour>().wheelJoint = wheelJoint2D;
                            break;
                        }
                    }
                }
            }
            if (Helmet != null)
            {
                // The hinge lets the helmet swing ±20 degrees on the body. Its connected anchor is
                // the helmet's local position offset by the same anchor.
                if (Helmet.GetComponent<HelmetBehavior>().addJointAutomatically)
                {
                    GameObject helmetGameObject = Helmet.gameObject;
                    HingeJoint2D hingeJoint = helmetGameObject.AddComponent<HingeJoint2D>();
                    hingeJoint.limits = new JointAngleLimits2D
                    {
                        min = -20,
                        max = 20
                    };
                    hingeJoint.connectedBody = Body;
                    hingeJoint.anchor = helmetGameObject.GetComponent<HelmetBehavior>().jointPosition;
                    hingeJoint.connectedAnchor = new Vector2(helmetGameObject.transform.localPosition.x, helmetGameObject.transform.localPosition.y) +
                                                 hingeJoint.anchor;
                }
            }
            
        }
    }

    public int missionDifficulty;
    public UnlockedBy unlockedBy;

     void Start()
    {
        InitAudioSource();
        // The unscaled velocity is kept for _maxGroundVelocity below, so the glue cap ignores the
        // global tyre ratio.
        var origTyreAngVel = tyreAngularVelocity;
        tyreAngularVelocity *= GlobalConstants.TyreVelocityRatio;
        rotationSpeed *= GlobalConstants.BodyRotationSpeedRatio;
        bodyTorqueFactorGround *= GlobalConstants.BodyTorqueRatio;
        bodyTorqueFactorAir *= GlobalConstants.BodyTorqueRatio;

        // This keeps the largest radius; with no tyres it stays 0, so the cap is
        // 0 and the glue force never applies.
        float maxTyreRadius = 0;
        foreach (GameObject currentTyre in _tyres)
        {
            float currentRadius = currentTyre.GetComponent<CircleCollider2D>().radius;

            if (currentRadius > maxTyreRadius)
            {
                maxTyreRadius = currentRadius;
            }
        }
        // E.g. tyreAngularVelocity 30 and a largest radius of 0.5 give a cap of 15.
        _maxGroundVelocity = origTyreAngVel * maxTyreRadius;
        _substanceSlowdownFactor = _defaultSlowdownFactor;

        InitTyreDust();
    }

    private float lastBoosterSound;
    private bool allowBoosterSound = true;

     void Update()
     {
         
        // Pure clients only play engine sound from the networked Input; physics runs on the server
        // or host.
        if (!NetworkServer.active && NetworkClient.active)
        {
            HandleEngineSound(Input);
            return;
        }
        
         if (_controller == null) return;
         if (Time.timeScale == 0) return;
        // AI start delay counts unscaled time, so slow motion does not stretch it.
        if (AIControlled && _timeUntilAiStarts > 0)
        {
            _timeUntilAiStarts -= Time.unscaledDeltaTime;
            return;
        }
        // While no tyre touches ground the timer climbs toward timeToReachFullAir. With 0.3 s,
        // 0.15 s airborne gives a ratio of 0.5. Any grounded tyre resets both timer and ratio to
        // 0.
        if (_onGroundTyres.Count <= 0 && _fullAirTimer < timeToReachFullAir)
        {
            _fullAirTimer += Time.deltaTime;
            _groundAirRatio = Mathf.Min(_fullAirTimer / timeToReachFullAir, 1);
        }
        else if (_onGroundTyres.Count > 0 && _fullAirTimer > 0)
        {
            _fullAirTimer = 0;
            _groundAirRatio = 0;
        }
        // Water vehicles reuse the same timer against the water threshold, and this ratio replaces
        // the ground one when the branch runs. The car counts as leaving water only once the ratio
        // passes 0.99.
        if(isWaterVehicle)
        {
            if (_inWaterTyres.Count <= 0 && _fullAirTimer < timeToReachFullAirFromWater)
            {
                _fullAirTimer += Time.deltaTime;
                _groundAirRatio = Mathf.Min(_fullAirTimer / timeToReachFullAirFromWater, 1);
                if (GroundAirRatio > 0.99f)
                {    
                    _carIsOnWater = false;
                }
            }
            else if (_inWaterTyres.Count > 0 && _fullAirTimer > 0)
            {
                _carIsOnWater = true;
                _fullAirTimer = 0;
                _groundAirRatio = 0;
            }
        }
         if(_glueForceTimer < fullGlueForceTime)
         {
             _glueForceTimer += Time.deltaTime;
         }
         if(_controller!=null)
         {
             _input = _controller.GetControl();
         }
         else
         {
             _input = 0f;
         }

      

            HandleEngineSound(_input);
           
        // Input that reaches or crosses zero from the other sign restarts the glue timer. E.g. 1
        // then 0 resets it, so glue waits fullGlueForceTime after each direction change.
        if (_input >= 0 && _previousInput < 0 || _input <= 0 && _previousInput > 0)
         {
             _glueForceTimer = 0;
         }
         _previousInput = _input;

     }

     public void setController(ICarController controller)
     {
         this._controller = controller;
     }

     void FixedUpdate()
    {
        if (Time.timeScale == 0) return;
        if (alive)
        {
            if (AIControlled && _timeUntilAiStarts > 0) return;
            if (_controller == null) return;
            // Input is read again here, so physics always uses the controller's latest value
            // rather than the one from Update.
            _input = _controller.GetControl();
            if (_input != 0)
            {
                float directionParameter = _input > 0 ? tyreAngularVelocity : -tyreAngularVelocity;
                directionParameter *= _substanceSlowdownFactor;
                float boosterPower;

                // A left booster pushes along the body's negative x-axis only while input is above
                // 0.1. A right booster pushes the other way only while input is below -0.1.
                if (_leftBoostTyres.Count > 0 && _input > 0.1f)
                {
                    // A boost tyre inside an AI area gets 106 instead of 333. Multiplying by
                    // totalMass keeps the resulting acceleration the same for light and heavy
                    // cars.
                    boosterPower = _AIleftBoostTyres.Count > 0 ? 106 : 333;                   
                    Body.AddForce(Body.transform.right * -boosterPower * totalMass);
                    playBoosterSound();
                }

                if (_rightBoostTyres.Count > 0 && _input < -0.1f)
                {
                    boosterPower = _AIrightBoostTyres.Count > 0 ? 106 : 333;
                    Body.AddForce(Body.transform.right * boosterPower * totalMass);
                    playBoosterSound();
                }

                foreach (GameObject tyre in _tyres)
                {
                    tyre.GetComponent<TyreBehaviour>().SetVelocity(directionParameter);
                }
                // The rotation speed cap grows from half of rotationSpeed on the ground to the
                // full value in the air. E.g. 4 gives 2 grounded, 3 at ratio 0.5 and 4 fully
                // airborne.
                var velocityNormRotSpeed = rotationSpeed * 0.5f + _groundAirRatio * rotationSpeed * 0.5f;
                // Water vehicles on water use the water factor. Otherwise the ground and air
                // factors are blended: ground 100 and air 7000 at ratio 0.5 give 3550.
                var torqueFactor = _carIsOnWater && isWaterVehicle ? bodyTorqueFactorWater : bodyTorqueFactorGround * (1 - _groundAirRatio) + bodyTorqueFactorAir * _groundAirRatio;
                torqueFactor *= _substanceSlowdownFactor;
                // Torque is added only while angular velocity is below the cap in the driven
                // direction. Negative input turns the body counterclockwise and positive input
                // clockwise.
                if (directionParameter < 0 && Body.angularVelocity < velocityNormRotSpeed)
                {
                    Body.AddTorque(Body.mass* torqueFactor);
                }
                else if (directionParameter > 0 && Body.angularVelocity > -velocityNormRotSpeed)
                {
                    Body.AddTorque(Body.mass * -torqueFactor);
                }
            
             

                float angle = Mathf.Deg2Rad * Body.rotation; // PI/180 * angle
                Vector2 axisDirection = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle));
                // Speed of the body along its own x-axis, compared with _maxGroundVelocity below.
                var pullToGroundVelocity = Vector2.Dot(Body.velocity, axisDirection);
               
                // Glue applies only once fullGlueForceTime has passed since the last direction
                // change, only early in a jump (ratio between 0 and 0.5, i.e. under 0.15 s with a
                // 0.3 s threshold), and only below the speed cap.
                if (_glueForceTimer >= fullGlueForceTime && _groundAirRatio > 0 && _groundAirRatio < 0.5f && pullToGroundVelocity < _maxGroundVelocity)
                {
                    // (angle - 90 ) *PI/180 = angle * PI/180 - 1.57079632
                    var angleDash = -1.57079632f + angle;
                    // Rotating the body's angle by -90 degrees gives its local down direction.
                    var direction = new Vector2(Mathf.Cos(angleDash), Mathf.Sin(angleDash));
                    Body.AddForce(direction * Body.mass * glueForce);
                }

                  if (isWaterVehicle && _carIsOnWater)
                   {
                       // Pushes along world x, opposite to the input sign, fading out as the car
                       // leaves the water. E.g. waterSpeed 55, input 1 and ratio 0 give -110000.
                       Vector2 forceForward = Vector2.right * waterSpeed * 2000 * -_input * (1 - _groundAirRatio);
                       Body.AddForce(forceForward);
                       
                       
                   }
            }
        }
    }

    /// <summary>
    /// Plays at most once per half second, and only once per booster entry, because
    /// TyreEnteredBooster is what sets allowBoosterSound again.
    /// </summary>
    void playBoosterSound(){
        if( (Time.time > lastBoosterSound + .5f) && allowBoosterSound){
            lastBoosterSound = Time.time;
			allowBoosterSound = false;
            string[] fArray = {"SkidMotor1", "SkidMotor2", "SkidMotor3"};
            SingletonBase<AudioManager>.Instance.PlayRandomFXOneShot(fArray, 1f, UnityEngine.Random.Range(0.8f, 1.1f));
        }
    }
    /// <summary>
    /// Fades every direct child and grandchild that has a SpriteRenderer, adding a fade component
    /// where none exists.
    /// </summary>
    public void FadeOut(float waitTime, float fadeTime)
    {
        foreach (Transform child in transform)
        {
            foreach (Transform innerChild in child)
            {
                if (innerChild.GetComponent<SpriteRenderer>() == null)
                {
                    continue;
                }
                SpriteRendererAlphaFade fade = innerChild.GetComponent<SpriteRendererAlphaFade>();
                if (fade == null)
                {
                    fade = innerChild.gameObject.AddComponent<SpriteRendererAlphaFade>();
                }
                // Grandchildren use 90% of both times, so they finish fading before their parents.
                fade.waitTime = waitTime * 0.9f;
                fade.fadeTime = fadeTime * 0.9f;
                fade.FadeMode = SpriteRendererAlphaFade.Mode.FadeOut;
            }
            if (child.GetComponent<SpriteRenderer>() == null)
            {
                continue;
            }
            SpriteRendererAlphaFade fader = child.GetComponent<SpriteRendererAlphaFade>();
            if (fader == null)
            {
                fader = child.gameObject.AddComponent<SpriteRendererAlphaFade>();
            }
            fader.waitTime = waitTime;
            fader.fadeTime = fadeTime;
            fader.FadeMode = SpriteRendererAlphaFade.Mode.FadeOut;
        }
    }

    void OnDestroy()
    {
        if (_controller != null) _controller.Destroy();
    }

    //if we are playing football we don't care about engine sounds.
    void InitAudioSource()
    {
        // Menu and football leave _engineSound null, which makes HandleEngineSound return at once.
        if (SingletonBase<GameManager>.Instance.activeScene == Scenes.Menu ||
            SingletonBase<MatchSettings>.Instance.gameMode == GameMode.Football) return;
        _engineSound = GetComponent<AudioSource>();
        if (_engineSound == null)
        {
            gameObject.AddComponent<AudioSource>();
            _engineSound = GetComponent<AudioSource>();


        }
        _engineSound.clip = SingletonBase<AudioManager>.Instance.GetAudioClip(engineSoundName);
        _engineSound.loop = true;
        _engineSound.playOnAwake = false;
        // Routes the engine through the first mixer group that matches CarEngine.
        _engineSound.outputAudioMixerGroup = SingletonBase<AudioManager>.Instance.audioMixer.FindMatchingGroups("CarEngine")[0];

        _engineSound.Play();
    }

    void HandleEngineSound(float input)
    {
        if ((SingletonBase<GameManager>.Instance.activeScene == Scenes.Menu || _engineSound == null ||
             SingletonBase<MatchSettings>.Instance.gameMode == GameMode.Football)) return;
        // Input past 0.2 in either direction raises pitch by pitchSpeed per second.
        if ((input > 0.2f))
        {
            _engineSound.pitch += pitchSpeed * Time.deltaTime;
        }else if ((input < -0.2f))
        {
            _engineSound.pitch += pitchSpeed * Time.deltaTime;
        }
        else
        {
            _engineSound.pitch -= (_engineSound.pitch - (pitchSpeed * Time.deltaTime));
        }
        
        // Pitch is held between 1 and 2 after every adjustment.
        if (_engineSound.pitch < 1.0f)
        {
            _engineSound.pitch = 1.0f;
        }
        else if (_engineSound.pitch > 2.0f)
        {
            _engineSound.pitch = 2.0f;
        }
        
    }
    public void InitCar(int player, int helmetID, bool ai, Multiplayer multiplayer = null)
    {
        Multiplayer = multiplayer;
        SetPlayer(player, helmetID, player);

        AIControlled = ai;

        // Controller choice, in priority order: a given Multiplayer, then AI (football or normal),
        // then a human controller bound to the player number.
        if (multiplayer != null)
        {
            _controller = new MultiplayerController(multiplayer);

        }
        else if (ai)
        {
            if (SingletonBase<MatchSettings>.Instance.gameMode == GameMode.Football)
            {
                _controller = new AIFootballController(gameObject, _sceneScript.cars, _sceneScript.Level.GetLevelType());
            }
            else
            {
                _controller = new AIController(gameObject, _sceneScript.cars, _sceneScript.Level.GetLevelType());
            }   
        }
        else
        {
            _controller = new HumanController(_player);
        }
    }

    void InitTyreDust()
    {
            var prefab = Resources.Load<GameObject>("Effects/TyreDust");
            ParticleSystem dust = prefab.GetComponent<ParticleSystem>();
            Material mat;
            // Ground types other than sand and snow fall back to the stone dust material.
            switch (_sceneScript.Level.groundType)
            {
                case GroundType.Sand:
                    mat = Resources.Load<Material>("Materials/DustSand");
                    break;
                case GroundType.Stone:
                    mat = Resources.Load<Material>("Materials/DustStone");
                    break;
                case GroundType.Snow:
                    mat = Resources.Load<Material>("Materials/DustSnow");
                    break;
                default:
                    mat = Resources.Load<Material>("Materials/DustStone");
                    break;
            }

         for (int i = 0; i < _tyres.Count; i++)
         {
             _tyres[i].GetComponent<TyreBehaviour>().InitTyreDust(prefab, mat);
         }
    }

    // Sets render sorting layer, order and sprite on helmet.
    public void SetPlayer(int player, int helmetID, int playerSprite)
    {
        _helmetId = helmetID;
        _player = player;
        // A Helmet child is required. Player 2 gets the red prefab, and the instance copies the
        // helmet's scale, position and sorting before it is parented under the helmet, whose own
        // renderer is then hidden.
        Transform helmetTransform = transform.Find("Helmet");
        HelmetContentInfoScriptable contentInfo = SingletonBase<ResourceManagerMono>.Instance.GetHelmetContentInfo(helmetID);
        var helmetAvatarRenderer = helmetTransform.GetComponent<SpriteRenderer>();
        GameObject playerObject = player == 2 ? Instantiate(SingletonBase<ResourceManagerMono>.Instance.GetHelmetContentInfo(helmetID).RedPrefab) : Instantiate(SingletonBase<ResourceManagerMono>.Instance.GetHelmetContentInfo(helmetID).Prefab);
        var playerRenderer = playerObject.GetComponent<SpriteRenderer>();
        playerObject.transform.localScale = helmetTransform.transform.localScale;
        playerRenderer.sortingLayerName = helmetAvatarRenderer.sortingLayerName;
        playerRenderer.sortingOrder = helmetAvatarRenderer.sortingOrder;
        transform.GetComponentInChildren<HelmetBehavior>().helmetID = helmetID;
        playerObject.transform.position = helmetTransform.position;
        playerObject.transform.parent = helmetTransform.transform;
        helmetAvatarRenderer.enabled = false;
    }

    public void RemoveTyre(TyreBehaviour tyre)
    {
        // A tyre without a joint is left untouched. Otherwise its joint is cut loose and allowed
        // to collide, so the tyre falls away from the car.
        if (tyre == null || tyre.wheelJoint == null) return;
        tyre.wheelJoint.connectedBody = null;
        tyre.wheelJoint.enableCollision = true;
 
        _tyres.Remove(tyre.gameObject);
        // Only player 1 outside demo mode earns the all-wheels-lost achievement, and only when
        // this call empties the list.
        if (_tyres.Count == 0 && _player == 1 && !SingletonBase<MatchSettings>.Instance.demoMode)
        {
            SingletonBase<GameManager>.Instance.AchievementManager.SetAchievementValue(AchievementManager.AchievementType.LoseAllWheels, 1);
        }
    }

    /// <summary>
    /// The car counts as on the ground until it has been airborne for the full timeToReachFullAir.
    /// </summary>
    public bool IsOnGround()
    {
        return _groundAirRatio < 1;
    }

    public int GetPlayer()
    {
        return _player;
    }

    public void TyreTouchedGround(GameObject tyre)
    {
        _onGroundTyres.Add(tyre);
    }

    public void TyreLeftGround(GameObject tyre)
    {
        _onGroundTyres.Remove(tyre);
    }

    public void TyreEnteredWater(GameObject tyre)
    {
        _inWaterTyres.Add(tyre);
        // Any wet tyre slows tyre spin and torque by the water factor.
        _substanceSlowdownFactor = _waterSlowdownFactor;
    }

    public void TyreExitedWater(GameObject tyre)
    {
        _inWaterTyres.Remove(tyre);
        // The default factor returns only when the last tyre leaves the water.
        if (_inWaterTyres.Count == 0)
        {
            _substanceSlowdownFactor = _defaultSlowdownFactor;
        }
    }

    public void TyreEnteredBooster(GameObject tyre, string dir = "")
    {
        if (dir == "right")
        {
            _rightBoostTyres.Add(tyre);
        }
        if (dir == "left")
        {
            _leftBoostTyres.Add(tyre);
        }
        
        // AI-tagged boosters also add the tyre to the plain set, so they push like a normal
        // booster with less power.
        if (dir == "AIright")
        {
            _rightBoostTyres.Add(tyre);
            _AIrightBoostTyres.Add(tyre);
        }
        
        if (dir == "AIleft")
        {
            _leftBoostTyres.Add(tyre);
            _AIleftBoostTyres.Add(tyre);
        }
        
        // Each booster entry re-arms the booster sound, even when dir matches no known value.
        allowBoosterSound = true;
    }

    public void TyreExitedBooster(GameObject tyre, string dir = "")
    {
        if (dir == "right")
        {
            _rightBoostTyres.Remove(tyre);
        }
        if (dir == "left")
        {
            _leftBoostTyres.Remove(tyre);
        }
        
        if (dir == "AIright")
        {
            _rightBoostTyres.Remove(tyre);
            _AIrightBoostTyres.Remove(tyre);
        }
        
        if (dir == "AIleft")
        {
            _leftBoostTyres.Remove(tyre);
            _AIleftBoostTyres.Remove(tyre);
        }
    }

	  public bool isInAILeftArea(){
        if(_AIleftBoostTyres.Count > 0){
            return true;
        }
        return false;
    }
    
    public bool isInAIRightArea(){
        if(_AIrightBoostTyres.Count > 0){
            return true;
        }
        return false;
    }

    public int GetHelmetId()
    {
        return _helmetId;
    }
}
