/*
 * Implements a contact mine. The first collision with anything not tagged Ground or
 * DriveableSurface arms it, and on a network server each client player is also told through
 * CallRpcTriggerMine when the mine has a NetworkIdentity. Once armed, Update counts down two
 * timers, playing a beep each beepInterval and calling Explode when fuseLength has passed. Explode
 * shakes the camera, places the explosion prefab beside the mine, plays a sound and schedules the
 * mine for destruction. It also pushes each Rigidbody2D within explosionRadius away with an upward
 * bias.
 */
using UnityEngine;
using Utils;
using Random = UnityEngine.Random;

public class Mine : MonoBehaviour
{
    public GameObject blinkerObj;
    public GameObject explosionPrefab;

    public float explosionForce;
    public float explosionRadius;

    public float beepInterval;
    public float fuseLength;

    public bool staticUpwardVelocity;

    private Transform _transform;

    private bool _triggered;
    private bool _exploded;

    private float _beepTimer;
    private float _fuseTimer;

    public bool IsTriggered { get { return _triggered; } }

    // Use this for initialization
    void Awake()
    {
        _transform = transform;
        // Both timers start full. The beep timer restarts after each beep, while the fuse counts
        // down only once.
        _beepTimer = beepInterval;
        _fuseTimer = fuseLength;
    }

    // Update is called once per frame
    void Update()
    {
        // The _exploded check stops a second explosion once the fuse has run out.
        if (_triggered && !_exploded)
        {
            _beepTimer -= Time.deltaTime;
            _fuseTimer -= Time.deltaTime;
            if (_beepTimer <= 0.0f)
            {
                SingletonBase<AudioManager>.Instance.FXPlayOneShot("mine_beep", 0.7f);
                _beepTimer = beepInterval;
            }
            if (_fuseTimer <= 0.0f)
            {
                Explode();
            }
        }
    }
    void OnCollisionEnter2D(Collision2D collision)
    {
        if (_triggered)
        {
            return;
        }
        GameObject hit = collision.gameObject;
        // Contacts with terrain never arm the mine, so it can rest on the ground; any other
        // collider arms it.
        if (hit.tag.Equals("Ground"))
        {
            return;
        }
        if (hit.tag.Equals("DriveableSurface"))
        {
            return;
        }

        if (UnityEngine.Networking.NetworkServer.active)
        {
            var netID = gameObject.GetComponent<UnityEngine.Networking.NetworkIdentity>();

            // Only a copy with a NetworkIdentity notifies clients; the server arms its own copy
            // either way.
            if (netID != null)
                MyNetworkManager.ClientPlayers.ForEach(x => x.CallRpcTriggerMine(netID.netId));
            Trigger();
        }
        else
        {
            Trigger();
        }
    }

    /// <summary>
    /// Sets the flag Update checks and shows the blinker; calling it again only repeats these
    /// effects.
    /// </summary>
    public void Trigger()
    {
        blinkerObj.SetActive(true);

        _triggered = true;
        Debug.Log("Mine Triggered");
    }
    private void Explode()
    {
        // Shake camera
        Camera.main.transform.GetComponent<CameraPerlinShake>().shakeScreen();

        GameObject expl = Instantiate(explosionPrefab, _transform.position, Quaternion.identity);
        // Parented to the mine's parent so the explosion remains after the mine is destroyed.
        expl.transform.parent = _transform.parent;

        SingletonBase<AudioManager>.Instance.FXPlayOneShot("mine_explosion3", 1.0f, Random.Range(0.7f, 1f));

        // Destroy takes effect at the end of the frame, so the rest of this method can still read
        // the mine's transform.
        Destroy(gameObject);
        _exploded = true;

        if (SingletonBase<ResourceManagerMono>.Instance.IsEveryplayEnabled())
        {
            SingletonBase<GameManager>.Instance.EveryplayManager.metadata.minesExploded++;
        }
        //find all hit
        Vector3 pos = _transform.position;
        Collider2D[] hits = Physics2D.OverlapCircleAll(pos, explosionRadius);

        foreach (Collider2D hit in hits)
        {
            Rigidbody2D rb = hit.GetComponent<Rigidbody2D>();

            //did we hit anything?
            if (rb != null)
            {
                // The push points from the mine to the body, with y raised by 40 (15 with
                // staticUpwardVelocity), then rescaled to the original distance. Bodies within 50
                // units use a fixed distance of 20. Example: a body 30 units to the right gives
                // (30, 40), rescaled to (18, 24), with distance 20. With explosionForce 100, mass
                // 2 and matching fixed steps, the impulse is 10 along (0.6, 0.8), i.e. (6, 8).
                Vector2 dir = rb.position - (Vector2)_transform.position;
                float distance = dir.magnitude;
                dir = new Vector2(dir.x, dir.y + (staticUpwardVelocity ? 15f : 40f));
                dir = dir.normalized * distance;
                distance = dir.magnitude < 50f ? 20f : dir.magnitude;

                // A fixed step twice GlobalConstants.FixedDeltaTime halves the impulse.
                float wearOff = (explosionForce * rb.mass) / ((Time.fixedDeltaTime / GlobalConstants.FixedDeltaTime) * distance);

                //final direction vector

                Vector2 finalDir = dir.normalized * wearOff;
                //kill the y so it doesn't go insane

                if (staticUpwardVelocity)
                {
                    // Clears vertical velocity first so the impulse alone sets the upward speed.
                    rb.velocity = new Vector2(rb.velocity.x, 0f);

                }
                rb.AddForce(finalDir, ForceMode2D.Impulse);

                // Integer Range(0, 10) gives a one-in-ten chance. Tyre-named bodies and Breakable
                // bodies within 50 units may then lose their joint.
                if (rb.name.StartsWith("Tyre") && Random.Range(0, 10) == 0 && dir.magnitude < 50f)
                {
                    var tb = rb.GetComponent<TyreBehaviour>();
                    if (tb != null) tb.BreakJoint();
                }

                if (rb.tag == "Breakable" && Random.Range(0, 10) == 0 && dir.magnitude < 50f)
                {
                    var jnt = rb.GetComponent<HingeJoint2D>();
                    if (jnt != null) jnt.enabled = false;
                }
            }
        }
    }
}
