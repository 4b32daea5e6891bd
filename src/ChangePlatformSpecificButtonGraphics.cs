/*
 * Sets the attached Button's normal image and pressed sprite at startup, using sprites that
 * AssetManager looks up by the Android sprite names.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChangePlatformSpecificButtonGraphics : MonoBehaviour
{
    public string iosButtonUpSpriteName = string.Empty;
    public string iosButtonDownSpriteName = string.Empty;
    public string androidButtonUpSpriteName = string.Empty;
    public string androidButtonDownSpriteName = string.Empty;

    // Use this for initialization
    private void Start()
    {
        Button targetButton = GetComponent<Button>();
        Image icon = GetComponent<Image>();
        // A fresh SpriteState leaves the highlighted and disabled sprites unset once it is
        // assigned to the button.
        SpriteState buttonSpriteState = new SpriteState();

        icon.sprite = (SingletonBase<AssetManager>.Instance.GetSprite(androidButtonUpSpriteName));
        buttonSpriteState.pressedSprite = (SingletonBase<AssetManager>.Instance.GetSprite(androidButtonDownSpriteName));

        targetButton.spriteState = buttonSpriteState;
    }
}
