/*
 * Tab button that swaps its image between an active sprite and an inactive sprite when toggled.
 */
using UnityEngine;
using UnityEngine.UI;

public class TabSpriteButton : TabButton
{
    public Sprite activeSprite;
    public Sprite inactiveSprite;
    
    public override void ToggleTabButton(bool isToggled)
    {
        base.ToggleTabButton (isToggled);
        
        // Uses the Image cached by InitTabButton, so toggling before initialization fails.
        _buttonImage.sprite = isToggled ? activeSprite : inactiveSprite;
    }
}
