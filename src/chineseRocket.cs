/*
 * Flies a firework rocket that thrusts along its facing until its lifetime ends, then explodes.
 * SetBulletVelocity must run first, because it aims the rocket, stores the thrust, schedules
 * Disable and attaches a trail. Disable spawns explosion effects, pushes nearby rigidbodies away
 * with an impulse that weakens with distance, plays a sound, detaches the trail and deactivates
 * the rocket.
 */
using UnityEngine;

public class chineseRocket : MonoBehaviour {
	private Rigidbody2D _rigidbody;
    private Transform _transform;
    private float _force;
    public float maxSpeed = 100f;
    private GameObject _explosion;
    public bool explosive = true;
    public float explosionForce = 1500.0f;
    public float explosionRadius = 150.0f;
    public GameObject trail;
	private GameObject _trail;
    public GameObject trailStartPosition;
    public GameObject explosion;

    public void SetBulletVelocity(Vector3 velocity, float lifeTime) {
        _rigidbody = GetComponent<Rigidbody2D>();
        _transform = transform;
        //set rotation
        Vector3 pos;
        // This reduces to the velocity itself, so the rocket faces its direction of travel.
        pos = transform.position + velocity - transform.position;
        float angle = Mathf.Atan2(pos.y, pos.x) * Mathf.Rad2Deg;
        transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
        //set speed
        _force = velocity.magnitude;
        // Lifetime gets up to one extra random second so several rockets do not all burst
        // together.
        Invoke("Disable", lifeTime + Random.Range(0f, 1f));
        
        if (trail != null) {
			_trail = Instantiate(trail, trailStartPosition.transform.position, Quaternion.identity);
            _trail.transform.parent = _transform;
        }
    }
    
    public void SetExplosion(GameObject explosion) {
        _explosion = explosion;
    }
	 
    private void Disable() {
		
		if (explosion != null) {
			GameObject explosionInScene = Instantiate(explosion, _transform.position, Quaternion.identity) as GameObject;
		}
		
        // The object set through SetExplosion is reused: moved, activated and its smoke played.
        if (_explosion) {
            _explosion.transform.position = _transform.position;
            _explosion.SetActive(true);
            _explosion.GetComponent<ImpactSmokeBehaviour>().PlayImpactSmokeAnimation();
        }
        if (explosive == true) {
            Vector3 explosionPos = _transform.position;
            Collider2D[] colliders = Physics2D.OverlapCircleAll(explosionPos, explosionRadius);
            
            foreach (Collider2D c in colliders) {
                Rigidbody2D r = c.GetComponent<Rigidbody2D>();
                
                if (r != null) {
                    Vector2 direction = r.position - (Vector2)_transform.position;
                    float distance = direction.magnitude;
                    // Aims the push from a point 40 units below the body, tilting it upward, while
                    // the length stays the true distance.
                    direction = new Vector2(direction.x, direction.y + 40f);
                    direction = direction.normalized * distance;
                    // Bodies closer than 50 use 20 as the divisor, so near ones get a stronger
                    // push; e.g. explosionForce 1500, mass 1 and step ratio 1 give 15 at distance
                    // 100 and 75 at distance 30.
                    float effect = direction.magnitude < 50f ? 20f : direction.magnitude;
					
					// The force is divided by the current physics step relative to the
					// GlobalConstants step, so a longer step yields a smaller impulse.
					float bScalePower = (Time.fixedDeltaTime / Utils.GlobalConstants.FixedDeltaTime);
                    float force = (explosionForce * r.mass) / bScalePower / effect;
                    Vector2 forceVector = direction.normalized * force;
                    
                    r.AddForce(forceVector, ForceMode2D.Impulse);
                }
            }
        }
        //sound
        SingletonBase<AudioManager>.Instance.PlayRandomFXOneShot(new string[] { "Firework_explosion_big" }, 0.3f, 1.0f, 0f);
		
		// Detaching keeps the trail alive after the rocket is deactivated.
		if (_trail != null)
			_trail.transform.parent = null; //remove the trail from this fireworks parent to avoid it being destroyed
        gameObject.SetActive(false);
    }
	// Use this for initialization
	void Start () {
		_rigidbody = GetComponent<Rigidbody2D>();
	}
	
	// Update is called once per frame
	void Update () {
        // Below maxSpeed it is pushed forward by the stored thrust; at or above it, a small
        // backward push of mass times frame time slows it.
        if (_rigidbody.velocity.magnitude < maxSpeed)
            _rigidbody.AddForce(transform.right * _force * _rigidbody.mass * Time.deltaTime);
        else
            _rigidbody.AddForce((-transform.right) * _rigidbody.mass * Time.deltaTime);
	}
}
