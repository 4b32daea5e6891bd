/*
 * Sets the required Rigidbody2D's angular velocity each time the object is enabled, so reactivated
 * objects spin again.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public class Spinner : MonoBehaviour {
    public float angularVelocity;

    private Rigidbody2D rb;

    private void Awake() {
        rb = GetComponent<Rigidbody2D>();
    }

    private void OnEnable() {
        rb.angularVelocity = angularVelocity;
    }
}
