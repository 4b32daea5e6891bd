using UnityEngine;

public partial class RestoringObject : MonoBehaviour
{
	private Vector3 startPos;

	//Start Position
	private void Start()
	{
		// Stores the world position from Start as the return point.
		startPos = transform.position;
	}

	//Restore back to original space when it goes far
	void Update ()
	{
		//Value 260 +- is for boundary of game
		Vector3 temp = transform.position;

		// Resets beyond ±260 in x or below -200 in y; there is no upper y limit.
		if (temp.x > 260 || temp.x < -260 || temp.y < -200)
		{
			transform.position = startPos;
			GameObject particle = (GameObject)Instantiate(
				Resources.Load("Level Items/CarSpawnEffect_Blue"), startPos, Quaternion.identity);
		}
	}
}
