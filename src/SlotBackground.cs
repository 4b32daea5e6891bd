using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Differs the display of the inventory slot based on if the content  has been unlocked.
/// </summary>
public class SlotBackground : MonoBehaviour 
{
	public Sprite activeBackground;
	public Sprite inactiveBackground;
	private bool _isActive = true;
	
	/// <summary>
	/// The setter swaps the sprite straight away; the initial true value alone changes no sprite.
	/// </summary>
	public bool IsActive
	{
		get{return _isActive;}
		set
		{
			_isActive = value;
			Sprite sprite = _isActive ? activeBackground : inactiveBackground;
			this.GetComponent<Image>().sprite = sprite;
		}
	}
}
