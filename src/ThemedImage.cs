/*
 * Sets this object's Image sprite from the entry whose theme matches, using the current theme on
 * Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class ThemedImage : MonoBehaviour {
	public ThemedImageEntry[] entries;


	// Use this for initialization
	protected virtual void Start () {
		string currentTheme = GameManager.Instance.ThemeManager.Theme.themeName;
		ChangeImage(currentTheme);
	}
	
	public virtual void ChangeImage(string theme)
	{
		for(int i =0; i < entries.Length; i++)
		{
			// The first matching entry wins. With no match, or no Image, the sprite is left
			// unchanged.
			if(theme==entries[i].theme)
			{
				Image img = GetComponent<Image>();
				if(img!=null)
				{
					img.sprite = entries[i].themedSprite;
					// Resizes the rect to the new sprite's pixel size.
					img.SetNativeSize();
				}
				break;
			}
		}
	}
}
