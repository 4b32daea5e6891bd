/*
 * Networked ball that plays impact sounds scaled by collision energy and mirrors its enabled state
 * from server to clients. The server writes OnEnable and OnDisable into the _visibleOnServer sync
 * variable. That variable is serialized through OnSerialize and OnDeserialize using dirty bit 1.
 * Each pure client's Update compares it with its own visibility flag to show or hide the sprite
 * and collider. Outside a client session the ball sometimes becomes a heavier alternative ball.
 */
using UnityEngine;
using UnityEngine.Networking;
using Random = System.Random;

public class Football : NetworkBehaviour
{
    public Sprite alternativeBall;


    /// <summary>
    /// Pure-client record of whether the sprite and collider are shown. Update brings it in line
    /// with _visibleOnServer.
    /// </summary>
    private bool _currentlyVisibleOnClient;

    [SyncVar] private bool _visibleOnServer;

    /// <summary>
    /// Cooldowns counted down every frame. Each sound type may play only when its timer is at or
    /// below zero, and the timer is then reset to 0.2 s.
    /// </summary>
    private float _groundTimer;
    private float _shoeTimer;
    private float _poleTimer;

    private AdvancedSyncTransform _advSyncTransform;
    private Rigidbody2D _rigidBody2D;

    private void Start()
    {
        _rigidBody2D = GetComponent<Rigidbody2D>();
        _advSyncTransform = _rigidBody2D.GetComponent<AdvancedSyncTransform>();

        if (!NetworkClient.active)
        {
            Random rnd = new Random();
            // Next(1, 20) yields 1..19, so the value 5 gives a 1 in 19 chance of the alternative
            // sprite with mass 10.
            int rndNumber = rnd.Next(1, 20);
            if (rndNumber == 5)
            {
                GetComponent<SpriteRenderer>().sprite = alternativeBall;
                _rigidBody2D.mass = 10;
            }
        }
    }

    // Update is called once per frame
    private void Update()
    {
        _groundTimer -= Time.deltaTime;
        _shoeTimer -= Time.deltaTime;
        _poleTimer -= Time.deltaTime;

        // Only pure clients reconcile visibility. A host has NetworkServer.active and keeps its
        // real enabled state.
        if (!NetworkServer.active && NetworkClient.active)
        {
            if (_currentlyVisibleOnClient && !_visibleOnServer)
            {
                HideBallOnClient();
            }
            else if (!_currentlyVisibleOnClient && _visibleOnServer)
            {
                ShowBallOnClient();
            }
        }
    }

    private void OnEnable()
    {
        if (NetworkServer.active)
        {
            // Setting the value through the property marks dirty bit 1, so the change is sent to
            // clients.
            Network_visibleOnServer = true;
        }

        if (!NetworkServer.active && NetworkClient.active)
        {
            _currentlyVisibleOnClient = true;
        }
    }

    private void OnDisable()
    {
        if (NetworkServer.active)
        {
            Network_visibleOnServer = false;
        }

        if (!NetworkServer.active && NetworkClient.active)
        {
            _currentlyVisibleOnClient = false;
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        GameObject go = collision.gameObject;
        Rigidbody2D rb = go.GetComponent<Rigidbody2D>();

        if (rb == null)
        {
            return;
        }

        // Velocity comes from AdvancedSyncTransform when that component is present, otherwise from
        // the rigidbody.
        Vector2 myVelocity = Vector2.zero;
        if (_advSyncTransform != null)
        {
            myVelocity = _advSyncTransform.GetVelocity();
        }
        else
        {
            myVelocity = _rigidBody2D.velocity;
        }

        // Impact strength is the squared relative speed times the summed masses. Example: relative
        // speed 200 with masses 10 and 20 gives 40000*30 = 1,200,000. That is enough for a kick
        // sound (over 1e6) but not for a bounce (over 1e8).
        Vector2 relVelocity = rb.velocity - myVelocity;
        float vSqr = relVelocity.magnitude * relVelocity.magnitude;
        float mass = (rb.mass + _rigidBody2D.mass);
        float ballForce = vSqr * mass;

        if (go.CompareTag("Body") || go.CompareTag("InvisibleTyre") || go.CompareTag("Helmet"))
        {
            if (_shoeTimer <= 0 && ballForce > 1000000)
            {
                SingletonBase<AudioManager>.Instance.PlayRandomFXOneShot(new []{"Football_Kick1", "Football_Kick2"});
                _shoeTimer = 0.2f;
            }
        }

        // Goal contacts play whatever the force. Ground bounces need a value a hundred times
        // larger than kicks.
        if (go.CompareTag("FootballGoal") && _poleTimer <= 0)
        {
            SingletonBase<AudioManager>.Instance.FXPlayOneShot("Ylarima");
            SingletonBase<AudioManager>.Instance.PlayRandomFXOneShot(new []{"Crowd_Miss_01", "Crowd_Miss_02"});
            _poleTimer = 0.2f;
        }
        else if (go.tag.Equals("Ground") && _groundTimer <= 0 && ballForce > 100000000)
        {
            SingletonBase<AudioManager>.Instance.PlayRandomFXOneShot(new[] { "Football_Bounce1", "Football_Bounce2" });
            _groundTimer = 0.2f;
        }
    }


    private void ShowBallOnClient()
    {
        GetComponent<SpriteRenderer>().enabled = true;
        GetComponent<CircleCollider2D>().enabled = true;
        _currentlyVisibleOnClient = true;
    }

    private void HideBallOnClient()
    {
        GetComponent<SpriteRenderer>().enabled = false;
        GetComponent<CircleCollider2D>().enabled = false;
        _currentlyVisibleOnClient = false;
    }

    private void UNetVersion()
    {
    }

    public bool Network_visibleOnServer
    {
        get { return _visibleOnServer;}
        set { SetSyncVar(value, ref _visibleOnServer, 1u); }
    }

    /// <summary>
    /// With forceAll, only the bool is written. Otherwise the dirty mask is written first, followed
    /// by the bool when bit 1 is set, and the return value says whether that happened.
    /// </summary>
    public override bool OnSerialize(NetworkWriter writer, bool forceAll)
    {
        if (forceAll)
        {
            writer.Write(_visibleOnServer);
            return true;
        }
        bool result = false;
        if ((base.syncVarDirtyBits & 1) != 0)
        {
            if (!result)
            {
                writer.WritePackedUInt32(base.syncVarDirtyBits);
                result = true;
            }
            writer.Write(_visibleOnServer);
        }
        if (!result)
        {
            writer.WritePackedUInt32(base.syncVarDirtyBits);
        }
        return result;
    }

    /// <summary>
    /// Mirrors OnSerialize: the initial state is the bare bool, and updates read the mask, then
    /// read the bool only if bit 1 is set.
    /// </summary>
    public override void OnDeserialize(NetworkReader reader, bool initialState)
    {
        if (initialState)
        {
            _visibleOnServer = reader.ReadBoolean();
            return;
        }
        int num = (int)reader.ReadPackedUInt32();
        if ((num & 1) != 0)
        {
            _visibleOnServer = reader.ReadBoolean();
        }
    }
}
