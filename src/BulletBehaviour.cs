/*
 * Drives a networked 2D projectile. On clients it starts from three synced fields for position,
 * rotation and velocity, then turns each frame to face its velocity until a ten-second lifespan
 * runs out. On a collision it plays impact smoke, through an assigned smoke object if one was
 * given or else through a pool on a parent turret. When destroyOnCollision is set it then explodes
 * or pushes the body it struck, and retires itself. The Network-prefixed properties mark the
 * synced fields dirty, and OnSerialize/OnDeserialize carry them with a matching bitmask.
 */
using UnityEngine;
using UnityEngine.Networking;
using Random = UnityEngine.Random;

public partial class BulletBehaviour : NetworkBehaviour
{
    public bool destroyOnCollision = true;
    public float impactForce = 250000f;

    public bool explosive;
    public float explosionForce;
    public float explosionRadius;
    public GameObject explosionPrefab;
    
    /// <summary>
    /// Read only in Explode, where it allows a chance of breaking nearby tyre joints.
    /// </summary>
    [SerializeField] private bool _canBreakTyres;

    /// <summary>
    /// Written through the Network-prefixed properties so they are marked dirty and synced; Start
    /// reads them on clients.
    /// </summary>
    [SyncVar] public Vector3 originalPosition;
    [SyncVar] public float originalRotation;
    [SyncVar] public Vector3 originalVelocity;

    /// <summary>
    /// The launch direction, kept for the impact push.
    /// </summary>
    private Vector2 _dir;

    private ParticleSystem _particleSystem;

    private float _lifeSpan = 10f;
    /// <summary>
    /// Seconds since activation; reset to zero whenever the bullet retires, so a reused object gets
    /// a fresh lifespan.
    /// </summary>
    private float _alive = 0f;

    public AmmoID ammoID;
    public CarBehavior owner;
    
    private ImpactSmokeBehaviour impactSmoke;
    
    
    private void Awake()
    {
        _particleSystem = GetComponentInChildren<ParticleSystem>();
    }

    private void Start()
    {
        if (NetworkClient.active)
        {
            transform.position = originalPosition;
            
            Quaternion q = transform.rotation;
            Vector3 euler = q.eulerAngles;
            euler.Set(transform.rotation.x, transform.rotation.y, originalRotation);
            SetBulletVelocity(originalVelocity);
        }
    }

    public void SetBulletVelocity(Vector3 velocity)
    {
        // The position terms cancel, so this is the velocity itself; for example (0, 5) gives
        // Atan2(5, 0) = 90 degrees, pointing the bullet along +y.
        var pos = transform.position + velocity - transform.position;
        var angle = Mathf.Atan2(pos.y, pos.x) * Mathf.Rad2Deg;
        transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
        
        Rigidbody2D rb2D = GetComponent<Rigidbody2D>();
        rb2D.velocity = velocity;
        
        // A zero velocity leaves _dir zero, so a later impact push would add no force.
        _dir = rb2D.velocity.normalized;
    }

    public Vector3 GetBulletVelocity()
    {
        return GetComponent<Rigidbody2D>().velocity;
    }

    public void AssignImpactSmokeReference(ImpactSmokeBehaviour smoke)
    {
        impactSmoke = smoke;
    }

    private void Update()
    {
        _alive += Time.deltaTime;
        if (_alive >= _lifeSpan)
        {
            Debug.Log("lifespan ended");
            
            // Rotation and velocity are cleared before retiring so a reactivated bullet starts at
            // rest and unrotated.
            gameObject.transform.localRotation = Quaternion.identity;
            gameObject.GetComponent<Rigidbody2D>().velocity = Vector2.zero;

            _alive = 0f;
            DisableBullet();
        }
        else
        {
            Vector2 velocity = gameObject.GetComponent<Rigidbody2D>().velocity;
            
            // Without this guard a stopped bullet would get Atan2(0, 0) = 0 and snap to face +x.
            if(velocity != Vector2.zero)
            {
                var angle = Mathf.Atan2(velocity.y, velocity.x) * Mathf.Rad2Deg;
                transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
            }
        }
    }

    private void OnCollisionEnter2D(Collision2D other)
    {
        // A directly assigned smoke object takes priority; otherwise smoke comes from a pool on a
        // parent turret.
        if (impactSmoke != null)
        {
            PlayImpactSmoke();
        }
        else
        {
            PlayImpactSmokeWithOldSystem();
        }
        
        // When false, smoke still plays but the bullet keeps flying and is not retired.
        if (destroyOnCollision)
        {
            if (explosive)
            {
                Explode();
            }
            else if(other.rigidbody != null)
            {
                // The push follows the launch direction rather than the contact normal: with the
                // default, 250000 units of impulse along _dir.
                other.rigidbody.AddForce(_dir * impactForce, ForceMode2D.Impulse);
            }
            
            gameObject.transform.localRotation = Quaternion.identity;
            gameObject.GetComponent<Rigidbody2D>().velocity = Vector2.zero;

            DisableBullet();
        }
    }

    private void PlayImpactSmoke()
    {
        impactSmoke.transform.position = transform.position;
        impactSmoke.transform.rotation = Quaternion.identity;
        impactSmoke.gameObject.SetActive(true);
        impactSmoke.PlayImpactSmokeAnimation();
    }

    private void PlayImpactSmokeWithOldSystem()
    {
        var turretBehaviour = GetComponentInParent<TurretBehaviour>();

        // The second turret type is tried only when this one or its pool is missing.
        if (turretBehaviour != null && turretBehaviour._bulletImpactSmokePool != null)
        {
            GameObject go = turretBehaviour._bulletImpactSmokePool.AcquireObject();
            go.transform.position = transform.position;
            go.transform.rotation = Quaternion.identity;

            // The acquired object is played only if it is already active.
            if (go.activeSelf)
            {
                go.GetComponent<ImpactSmokeBehaviour>().PlayImpactSmokeAnimation();
            }
        }
        else
        {
            var krampusTurretBehavior = GetComponentInParent<KrampusTurretBehaviour>();

            if (krampusTurretBehavior != null)
            {
                GameObject go = krampusTurretBehavior._bulletImpactSmokePool.AcquireObject();
                go.transform.position = transform.position;
                go.transform.rotation = Quaternion.Euler(-1f * _dir.x, 0, -1f * _dir.y);
                // LookAt replaces the rotation set just above, turning the smoke toward the
                // bullet's parent.
                go.transform.LookAt(transform.parent.position);

                go.GetComponent<ImpactSmokeBehaviour>().PlayImpactSmokeAnimation();
            }
        }
    }

    private void Explode()
    {
        Transform transformCache = transform;

        GameObject go = Instantiate(explosionPrefab, transform.position, Quaternion.identity);

        Camera.main.transform.GetComponent<CameraPerlinShake>().shakeScreenWithCustomStrength(0.4f, 66f, 3f);

        SingletonBase<AudioManager>.Instance.FXPlayOneShot("mine_explosion3", 1f, Random.Range(0.7f, 1f));

        var center = transformCache.position;
        var radius = explosionRadius;

        // Only colliders whose own object carries a Rigidbody2D are pushed.
        var colliders = Physics2D.OverlapCircleAll(center, radius);
        foreach (var collider in colliders)
        {
            var rb = collider.GetComponent<Rigidbody2D>();

            if (rb == null)
            {
                continue;
            }

            Vector2 distance = rb.position - ((Vector2) transformCache.position);

            var dirDistance = distance.magnitude;
            // Adding 40 to y and rescaling to the original length tilts the push upward while
            // keeping the true distance. For example, an offset of (30, 0) becomes (30, 40),
            // normalized (0.6, 0.8), times 30 gives (18, 24) with magnitude 30. A body exactly at
            // the centre gives a zero vector and gets no push.
            distance = new Vector2(distance.x, distance.y + 40);
            distance = distance.normalized * dirDistance;

            // Close bodies use a fixed divisor. With explosionForce 1000, mass 2 and equal time
            // steps, a body 100 away gets 1000·2/1/100 = 20, while one 30 away uses 20 and gets
            // 100.
            float magnitude = distance.magnitude < 50 ? 20f : distance.magnitude;
            float finalForce = explosionForce * rb.mass / (Time.fixedDeltaTime / Utils.GlobalConstants.FixedDeltaTime) / magnitude;

            var force = distance.normalized * finalForce;
            rb.AddForce(force, ForceMode2D.Impulse);

            // A tyre breaks only when its object name starts with "Tyre", it is within 25 units,
            // and a 1-in-10 roll (integer range 0 to 9) comes up zero.
            if (_canBreakTyres &&
                collider.gameObject.name.StartsWith("Tyre") &&
                Random.Range(0, 10) == 0 && distance.magnitude < 25f)
            {
                var tyre = collider.gameObject.GetComponent<TyreBehaviour>();

                if (tyre != null)
                {
                    tyre.BreakJoint();
                }
            }
        }
    }

    private void DisableBullet()
    {
        // A host unspawns the object across the network and a pure client destroys it. In every
        // case the object is then deactivated.
        if (NetworkClient.active)
        {
            if (NetworkServer.active)
            {
                NetworkServer.UnSpawn(gameObject);
            }
            else
            {
                Destroy(gameObject);
            }
        }

        _alive = 0f;

        gameObject.SetActive(false);
    }

    public Vector3 NetworkoriginalPosition
    {
        get { return originalPosition; }
        // Bits 1, 2 and 4 identify position, rotation and velocity in the dirty mask used by the
        // serializer.
        set { SetSyncVar(value, ref originalPosition, 1u); }
    }

    public float NetworkoriginalRotation
    {
        get { return originalRotation; }
        set { SetSyncVar(value, ref originalRotation, 2u); }
    }

    public Vector3 NetworkoriginalVelocity
    {
        get { return originalVelocity; }
        set { SetSyncVar(value, ref originalVelocity, 4u); }
    }

    /// <summary>
    /// An initial sync writes all three fields; a delta writes the dirty mask, then each field whose
    /// bit is set, in bit order. OnDeserialize must read in the same order.
    /// </summary>
    public override bool OnSerialize(NetworkWriter writer, bool forceAll)
    {
        if (forceAll)
        {
            writer.Write(originalPosition);
            writer.Write(originalRotation);
            writer.Write(originalVelocity);
            return true;
        }
        // result records whether the mask has been written, so it is written once, before the
        // first dirty field.
        bool result = false;
        if ((base.syncVarDirtyBits & 1u) != 0u)
        {
            if (!result)
            {
                writer.WritePackedUInt32(base.syncVarDirtyBits);
                result = true;
            }
            writer.Write(originalPosition);
        }
        if ((base.syncVarDirtyBits & 2u) != 0u)
        {
            if (!result)
            {
                writer.WritePackedUInt32(base.syncVarDirtyBits);
                result = true;
            }
            writer.Write(originalRotation);
        }
        if ((base.syncVarDirtyBits & 4u) != 0u)
        {
            if (!result)
            {
                writer.WritePackedUInt32(base.syncVarDirtyBits);
                result = true;
            }
            writer.Write(originalVelocity);
        }
        // With nothing dirty, the zero mask is still written so the reader can consume it, and
        // false reports no change.
        if (!result)
        {
            writer.WritePackedUInt32(base.syncVarDirtyBits);
        }
        return result;
    }

    public override void OnDeserialize(NetworkReader reader, bool initialState)
    {
        if (initialState)
        {
            originalPosition = reader.ReadVector3();
            originalRotation = reader.ReadSingle();
            originalVelocity = reader.ReadVector3();
            return;
        }
        // The mask is read first, then each flagged field in the same bit order the writer used.
        int num = (int)reader.ReadPackedUInt32();
        if ((num & 1) != 0)
        {
            originalPosition = reader.ReadVector3();
        }
        if ((num & 2) != 0)
        {
            originalRotation = reader.ReadSingle();
        }
        if ((num & 4) != 0)
        {
            originalVelocity = reader.ReadVector3();
        }
    }
}
