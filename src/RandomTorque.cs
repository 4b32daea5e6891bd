/*
 * Each frame, applies a torque picked between forceRange.x and forceRange.y to the required
 * Rigidbody2D, which Awake caches.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public partial class RandomTorque : MonoBehaviour {

    public Vector2 forceRange;

    Rigidbody2D _rb;

    void Awake ()
    {
        _rb = GetComponent<Rigidbody2D>();
    }
    // Update is called once per frame
    void Update () {
        _rb.AddTorque(Random.Range(forceRange.x, forceRange.y));
    }
}
