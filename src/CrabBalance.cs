/*
 * Pushes a 2D body back upright: Update picks a torque direction once rotation passes
 * ±flippingAngle, and FixedUpdate applies torque scaled by mass.
 */
using UnityEngine;

public class CrabBalance : MonoBehaviour
{
    private Rigidbody2D myBody;
    public float flippingAngle = 90;
    public float balanceForce = 100;
    private float forceDir = 0;

    void Start()
    {
        myBody = GetComponent<Rigidbody2D>();
    }

    void Update()
    {
        forceDir = 0;
        if (myBody.rotation >= flippingAngle)
        {
            forceDir = -1;
        }
        else if (myBody.rotation < -flippingAngle)
        {
            forceDir = 1;
        }
    }

    void FixedUpdate()
    {
        myBody.AddTorque(myBody.mass * Time.deltaTime * forceDir * balanceForce);
    }
}
