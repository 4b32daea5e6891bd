/*
 * Decides on Start whether a UI element stays visible. Before the tutorial is finished it always
 * hides. With HideOutsideOfTheme set, it shows only when the current theme's name matches MyTheme.
 * Otherwise it applies the themed sprite for elementType, and hides if there is no theme, no Image
 * or no sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class ThemeActivatedElement : MonoBehaviour 
{
	// if set to true this object will be hidden when the theme for it isn't the current theme
	public bool HideOutsideOfTheme = false;
	public DAThemeTemplate MyTheme;
	public CalendarUIElementID elementType;
	
	void Start()
	{
		if(!PlayerDataManager.Instance.IsTutorialCompleted())
		{
			gameObject.SetActive(false);
			return;
		}

		if(HideOutsideOfTheme)
		{
			// Compares theme names, so a different theme asset with the same name counts as a
			// match.
			if(!(GameManager.Instance.ThemeManager.Theme.themeName.Equals(MyTheme.themeName)))
			{
				gameObject.SetActive(false);
			}
			else
			{
				gameObject.SetActive(true);
			}
		}
		else
		{
			if (GameManager.Instance.ThemeManager.HasTheme)
			{
				Image img = GetComponent<Image>();
				Sprite ss = GameManager.Instance.ThemeManager.GetThemedSprite(elementType);
				if (img != null && ss != null) {
					img.sprite = ss;
				} else {
					gameObject.SetActive(false);
				}
			}
			else
			{
				gameObject.SetActive(false);
			}
		}
	}
}
