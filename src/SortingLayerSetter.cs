/*
 * On Start, applies the configured sorting layer and order to this object's Renderer.
 */
using UnityEngine;

public class SortingLayerSetter : MonoBehaviour
{
	public string sortingLayerName;
	public int orderInLayer;

	// Use this for initialization
	void Start ()
	{
		var r = GetComponent<Renderer>();
		r.sortingLayerName = sortingLayerName;
		r.sortingOrder = orderInLayer;
	}
}
