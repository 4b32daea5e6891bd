using UnityEngine;

public class CopySortingFromCanvas : MonoBehaviour {
	
	public GameObject canvasObject;
	
	private Canvas _canvas;
	private Renderer _renderer;
	
	// Use this for initialization
	void Start () {
		_renderer = GetComponent<Renderer>();
		_renderer.sortingLayerName = "ui";
	}
	
	// Update is called once per frame
	void Update () {
		if (_canvas != null) {
			// Draws one order above the canvas so this renderer appears in front of it, and keeps
			// up if the order changes.
			_renderer.sortingOrder = _canvas.sortingOrder + 1;
		}
		else if (canvasObject.GetComponent<Canvas>()) {
			_canvas = canvasObject.GetComponent<Canvas>();
		}
	}
}
