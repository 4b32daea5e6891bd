/*
 * At start, attaches this object to the body of the first CarBehavior found whose player is 1 and
 * moves it onto that body. If no such car is found, the object stays where it is.
 */
using UnityEngine;

public class BeamOfLightBehavior : MonoBehaviour
{
	private void Start()
	{
		CarBehavior[] array = GameObject.FindObjectsOfType<CarBehavior>();
		foreach (CarBehavior carBehavior in array)
		{
			if (carBehavior.GetComponent<CarBehavior>().GetPlayer() == 1)
			{
				base.transform.parent = carBehavior.Body.transform;
				base.transform.position = carBehavior.Body.transform.position;
				break;
			}
		}
	}
	
	private void Update()
	{
	}
}
