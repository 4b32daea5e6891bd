/*
 * Applies the active theme's up and down sprites to a close button.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class CloseButtonCalendarUIElement : CalendarUIElement
{
    #region PublicFunctions
    /// <summary>
    /// Does nothing without a theme, or when the image, the button or either sprite is missing. The
    /// up sprite serves as the normal and disabled look and the down sprite as the pressed look.
    /// The fresh SpriteState leaves every other state empty.
    /// </summary>
    public override void RefreshSlotTheme()
    {
        ThemeManager theme = SingletonBase<GameManager>.Instance.ThemeManager;
        if (theme.HasTheme)
        {
            Image img = GetComponent<Image>();
            Button btn = GetComponent<Button>();

            Sprite newBtnSpriteUp = theme.GetThemedSprite(CalendarUIElementID.CloseButtonUp);
            Sprite newBtnSpriteDown = theme.GetThemedSprite(CalendarUIElementID.CloseButtonDown);

            if (btn != null && img != null && newBtnSpriteUp != null && newBtnSpriteDown != null)
            {
                img.sprite = newBtnSpriteUp;

                SpriteState spriteState = new SpriteState();
                spriteState.pressedSprite = newBtnSpriteDown;
                spriteState.disabledSprite = newBtnSpriteUp;
                btn.spriteState = spriteState;
            }
        }
    }
    #endregion
}
