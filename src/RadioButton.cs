/*
 * Base radio button that registers itself by ID with the RadioButtonController above it and
 * forwards clicks to that controller, which decides toggle states. Setting IsToggled always calls
 * OnRadioButtonValueChanged, the hook subclasses override to update their visuals.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image), typeof(Button))]
public class RadioButton : MonoBehaviour
{

    public bool restrictedContent = false;

    protected bool _isToggled = false;
    protected int _id;

    public bool IsToggled
    {
        get
        {
            return _isToggled;
        }
        set
        {
            _isToggled = value;
            OnRadioButtonValueChanged();
        }
    }

    public int ID
    {
        get
        {
            return _id;
        }
        set
        {
            _id = value;
        }
    }

    public virtual void InitRadioButton(int id)
    {
        ID = id;
        Button btn = GetComponent<Button>();
        btn.onClick.AddListener(delegate { OnRadioButtonClick(); });
        // Needs a RadioButtonController in a parent whose button table already exists.
        GetComponentInParent<RadioButtonController>().AddRadioButton(this);
    }

    public virtual void OnRadioButtonClick()
    {
        RadioButtonController radioController = GetComponentInParent<RadioButtonController>();
        if (radioController != null)
        {
            radioController.ToggleRadioButton(ID);
        }
    }

    public virtual void OnRadioButtonValueChanged()
    {
    }


}
