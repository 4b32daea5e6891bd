using UnityEngine;

public class RandomRotator : MonoBehaviour
{
	public Transform[] rotatingObjects;

	public float[] rotateAmounts;

	public bool MoveX;
	public bool MoveY;
	public bool swapDirectionOnNonZeroValues = true;


	void Start ()
	{
		//rotate these objects this amount on rotatingObjects
		int randomValue = Random.Range(0, rotateAmounts.Length);
		// One index serves all objects, so they turn by the same amount; rotateAmounts must not be
		// empty, and a zero entry leaves them untouched.
		foreach (Transform rotatingObject in rotatingObjects)
		{
			if (rotateAmounts[randomValue] != 0)
			{
				Vector3 rotation = rotatingObject.rotation.eulerAngles;

				rotation.z += rotateAmounts[randomValue];

				if (rotatingObject.GetComponent<HingeJoint2D>() != null)
				{
					//This makes the pivot stay in the same wheel by moving the connecting body
					HingeJoint2D connectedHinge = rotatingObject.GetComponent<HingeJoint2D>();
					// The anchor is local, so it is converted to world space before and after the
					// turn.
					Vector2 pivotPoint = connectedHinge.anchor;
					// get world space point
					pivotPoint = rotatingObject.transform.TransformPoint(pivotPoint);

					rotatingObject.rotation = Quaternion.Euler(rotation);

					Vector2 newPivotPoint = rotatingObject.transform.TransformPoint(connectedHinge.anchor);
					
					// The pivot's world shift moves the connected body so the joint stays joined;
					// the MoveX and MoveY flags keep or zero each axis.
					newPivotPoint -= pivotPoint;
					RigidbodyConstraints2D constraints = connectedHinge.connectedBody.transform.GetComponent<Rigidbody2D>().constraints;
					if (!MoveX)
					{
						newPivotPoint.x = 0;
					}
					if (!MoveY)
					{
						newPivotPoint.y = 0;
					}

					connectedHinge.connectedBody.transform.Translate(newPivotPoint);
				}
				else
				{
					rotatingObject.rotation = Quaternion.Euler(rotation);
				}

				if (swapDirectionOnNonZeroValues && rotatingObject.GetComponent<Torquetor>())
				{
					// Reverses the spin whenever a nonzero amount was applied and swapping is enabled.
					rotatingObject.GetComponent<Torquetor>().angularVelocity = -rotatingObject.GetComponent<Torquetor>().angularVelocity;
				}
				
			}
		}
	}
}
