/*
 * Radio button that shows its toggle state by tint. Toggled restores the Image colour captured at
 * setup; untoggled multiplies that colour by dim.
 */
using UnityEngine;
using UnityEngine.UI;

public class SimpleIconRadioButton : RadioButton
{
    Image _image;
    Color _originalColor;

    [Range(0, 1)]
    public float dim = 0.6f;

    public override void InitRadioButton(int ID)
    {
        base.InitRadioButton(ID);
        _image = GetComponent<Image>();
        _originalColor = _image.color;
    }

    public override void OnRadioButtonValueChanged()
    {
        if (_isToggled)
        {
            _image.color = _originalColor;
        }
        else
        {
            // Every channel is scaled, alpha included: white at dim 0.6 becomes (0.6, 0.6, 0.6,
            // 0.6).
            _image.color = _originalColor * dim;
        }
    }
}
