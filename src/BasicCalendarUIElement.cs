/*
 * Sets this element's sprite to the active theme's sprite for elementID each time the object is
 * enabled. It uses a UI Image if there is one and a SpriteRenderer otherwise, and keeps the
 * current sprite when there is no theme or no themed sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class BasicCalendarUIElement : CalendarUIElement {

	public CalendarUIElementID elementID;

    protected override void OnEnable()
    {
		RefreshSlotTheme ();
    }

	public override void RefreshSlotTheme()
	{
		ThemeManager themeManager = GameManager.Instance.ThemeManager;

		if(themeManager.HasTheme)
		{
			Sprite newSprite = themeManager.GetThemedSprite(elementID);
			
			if(newSprite == null)
			{
				return;
			}
			
			Image image = GetComponent<Image>();
			
			if(image != null)
			{
				RectTransform rectTransform = image.gameObject.GetComponent<RectTransform>();

				image.sprite = newSprite;
				
			}
			else
			{
				SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
				if(spriteRenderer != null)
				{
					spriteRenderer.sprite = newSprite;
					 
				}
			}

			
		}
    }
}
