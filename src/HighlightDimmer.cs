/*
 * Shows or hides the Image on its own GameObject, which tutorial steps use as a dim overlay.
 */
using UnityEngine;

public class HighlightDimmer : MonoBehaviour 
{
	private UnityEngine.UI.Image _image;
	
	private void Awake()
	{
		_image = GetComponent<UnityEngine.UI.Image>();
	}
	
	public void Toggle(bool on)
	{
		_image.enabled = on;
	}
}
