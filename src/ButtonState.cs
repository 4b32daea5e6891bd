/*
 * Switches a UI button between configured looks. ChangeButtonState finds the ButtonStateSet with
 * the given ID, then applies its idle sprite to the Image, its sprite swap set to the Button and
 * its colour to every child Text. An ID with no matching set only logs an error.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class ButtonState : MonoBehaviour
{
    [SerializeField]
    private ButtonStateSet[] _buttonStateSets;

    public void ChangeButtonState(ButtonStateID buttonStateID)
    {
        Button targetButton = GetComponent<Button>();
        Image targetButtonImage = GetComponent<Image>();

        ButtonStateSet buttonStateSet = null;
        // The linear search stops at the first match, so if two sets share an ID the earlier entry
        // wins.
        for (int i = 0; i < _buttonStateSets.Length; i++)
        {
            if (_buttonStateSets[i].buttonStateID == buttonStateID)
            {
                buttonStateSet = _buttonStateSets[i];
                break;
            }
        }

        if (buttonStateSet != null)
        {
            targetButtonImage.sprite = buttonStateSet.idleSprite;
            targetButton.spriteState = buttonStateSet.spriteState;

            Text[] texts = GetComponentsInChildren<Text>();
            for (int i = 0; i < texts.Length; i++)
            {
                texts[i].color = buttonStateSet.textColor;
            }
        }
        else
        {
            Debug.LogError("ERROR! Button set not found for button state " + buttonStateID.ToString());
        }
    }
}

[Serializable]
public class ButtonStateSet
{
    public ButtonStateID buttonStateID;
    public Color textColor;
    public Sprite idleSprite;
    public SpriteState spriteState;
}
