/*
 * Spins the Rigidbody2D once at start with an impulse torque, optionally randomized in size and
 * direction.
 */
using UnityEngine;

public class InitialRotation : MonoBehaviour
{
    public float torque;
    public bool randomizeTorque = true;
    public bool randomizeRotationDirection = true;

	void Start ()
    {
        if(randomizeTorque)
        {
            // Overwrites the field itself: a torque of 100 becomes a value between 25 and 100.
            torque = Random.Range(torque / 4, torque);
        }

        if(randomizeRotationDirection)
        {
            // Gives roughly even odds of a positive or negative spin.
            if(Random.value > 0.5)
            {
                GetComponent<Rigidbody2D>().AddTorque(torque, ForceMode2D.Impulse);
            }
            else
            {
                GetComponent<Rigidbody2D>().AddTorque(-torque, ForceMode2D.Impulse);
            }
        }
        else
        {
            GetComponent<Rigidbody2D>().AddTorque(torque, ForceMode2D.Impulse);
        }
	}
}
