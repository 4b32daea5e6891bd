/*
 * Keeps three child segments travelling right in an endless row, either by forces in FixedUpdate
 * or by moving them directly in Update. A segment beyond 1.5 times distance is placed one distance
 * left of the next segment, and the last one goes to the left of the first.
 */
using UnityEngine;

public class loopingWall : MonoBehaviour
{
    /// <summary>
    /// Sized for exactly three children, filled in hierarchy order.
    /// </summary>
    private Transform[] _transforms = new Transform[3];
    private Rigidbody2D[] _rigidBodies = new Rigidbody2D[3];

    public float force = 200;
    public float speed = 20f;
    public float distance = 335f;
    public bool physicMovement = true;

    // Use this for initialization
    void Start()
    {
        int i = 0;
        // Iterating a Transform visits its direct children.
        foreach (var t in transform)
        {
            _transforms[i] = t as Transform;

            _rigidBodies[i] = _transforms[i].GetComponent<Rigidbody2D>();

            i++;
        }
    }

    void FixedUpdate()
    {
        if (physicMovement)
        {
            foreach (var rigidBody in _rigidBodies)
            {
                // Above the target speed each body is pushed left with force per unit mass,
                // otherwise right with half that, so its velocity hovers around speed.
                if (rigidBody.velocity.x > speed)
                {
                    rigidBody.AddForce(Vector2.left*rigidBody.mass*force);
                    
                    
                }
                else
                {
                    rigidBody.AddForce(Vector2.right*rigidBody.mass*force/2);
                }
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        // With distance 335 the threshold is 502.5; a segment at x 510 jumps to the next segment's
        // x minus 335.
        for(int x = 0; x < _transforms.Length; x++)
        {
            Transform mod = _transforms[x];

            if (!physicMovement)
            {
                var position = mod.position;
                position.x += speed * Time.deltaTime;
                mod.position = position;
            }

            if (mod.position.x > distance*1.5f)
            {
                // The last segment wraps to sit behind the first, closing the loop.
                if (x < _transforms.Length - 1)
                {
                    Vector3 position = _transforms[x + 1].position;
                    position.x -= distance;
                    mod.position = position;

                
                }
                else
                {
                    Vector3 position = _transforms[0].position;
                    position.x -= distance;
                    mod.position = position;
                }
            }
        }
    }
}
