/*
 * Radio button that swaps its Image sprite between two icons whenever its toggle state changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class IconRadioButton : RadioButton
{
    public Sprite toggledIcon;
    public Sprite untoggledIcon;

    Image _image;

    public override void InitRadioButton(int ID)
    {
        base.InitRadioButton(ID);
        _image = GetComponent<Image>();
    }

    public override void OnRadioButtonValueChanged()
    {
        // The Image is fetched here as well, because the toggle state can change before
        // InitRadioButton has run.
        if (_image == null)
        {
            _image = GetComponent<Image>();
        }
        if (_isToggled)
        {
            _image.sprite = toggledIcon;
        }
        else
        {
            _image.sprite = untoggledIcon;
        }
    }
}
