using UnityEngine;

public class IgnoreCollisions : MonoBehaviour {
	public GameObject[] ignoreCollisionObjects;

	private void Awake() {
		Collider2D myCollider = transform.GetComponent<Collider2D>();
		if (myCollider == null) {
			Debug.LogWarning ("null collider");
			return;
		}
		
		// Go through all objects connected to this component in the inspector
		for (int i = 0; i < ignoreCollisionObjects.Length; i++) {
			if(ignoreCollisionObjects[i] != null) {
				// Get collider component from object
				Collider2D collider = ignoreCollisionObjects[i].GetComponent<Collider2D>();
				if(collider == null) {
					Debug.LogWarning("null collider");
					continue;
				}
				
				// Ignore this collider
				Physics2D.IgnoreCollision(myCollider, collider);
			}
		}
	}
}
