/*
 * Shows a chain of collectables one at a time. Start links each item back to this handler and
 * hides all but the first, and each collection reveals the next non-null entry with its appear
 * effect.
 */
using UnityEngine;

public class CollectableHandler : MonoBehaviour {

	public GameObject[] collectables;

	private int currentObjectIndex = 0;

	// Use this for initialization
	void Start () {
		currentObjectIndex = 0;
		for (int i = 0; i < collectables.Length; i++) {
				collectables[i].GetComponent<CollectableItemBehavior>().handler = this;
				if (i!=currentObjectIndex) {
						collectables[i].SetActive(false);
				}
		}
	}

	public void ObjectCollected() {
		currentObjectIndex++;
		if (currentObjectIndex < collectables.Length) {
			if (collectables[currentObjectIndex] != null) {
				collectables[currentObjectIndex].SetActive(true);
				collectables[currentObjectIndex].GetComponent<CollectableItemBehavior>().playAppearEffect();
			}
			else {
				// Skips over null entries; when none remain, the index ends at Length and later
				// calls do nothing.
				while(++currentObjectIndex < collectables.Length) {
					if (collectables[currentObjectIndex] != null) {
						collectables[currentObjectIndex].SetActive(true);
						collectables[currentObjectIndex].GetComponent<CollectableItemBehavior>().playAppearEffect();
						break;
					}
				}
			}
		}
	}
}
