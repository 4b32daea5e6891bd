/*
 * Defines no behaviour: its only method, Start, is empty.
 */
using UnityEngine;

public class HideableItem : MonoBehaviour {

	void Start () {
	}
}
