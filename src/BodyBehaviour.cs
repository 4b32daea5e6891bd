/*
 * Forwards trigger entries and exits with Water-layer colliders to the parent object as
 * BodyEnteredWater and BodyExitedWater messages.
 */
using UnityEngine;

public class BodyBehaviour : MonoBehaviour
{
	private void Awake()
	{
		// Holds a layer index, not a bit mask. NameToLayer returns -1 when no such layer exists,
		// and then nothing matches.
		this.waterLayerMask = LayerMask.NameToLayer("Water");
		this.parentGameobject = base.transform.parent.gameObject;
	}
	
	private void OnTriggerEnter2D(Collider2D other)
	{
		if (other.gameObject.layer == this.waterLayerMask)
		{
			this.parentGameobject.SendMessage("BodyEnteredWater");
		}
	}
	
	private void OnTriggerExit2D(Collider2D other)
	{
		if (other.gameObject.layer == this.waterLayerMask)
		{
			this.parentGameobject.SendMessage("BodyExitedWater");
		}
	}
	
	private GameObject parentGameobject;
	
	private int waterLayerMask;
}
