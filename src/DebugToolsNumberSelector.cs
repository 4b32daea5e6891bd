/*
 * Integer picker whose Value is clamped to minValue..maxValue on every set and shown in
 * numberLabel. The four button click events are exposed, found by child name, for callers to wire.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class DebugToolsNumberSelector : MonoBehaviour
{
    public int initialValue;
    public int minValue, maxValue;
    public Text numberLabel, label;

    private int _value;
    public int Value
    {
        get { return _value; }
        set
        {
            // With range 0 to 5, setting 7 stores 5 and setting -1 stores 0. Changing MinValue or
            // MaxValue later does not re-clamp the stored value.
            _value = Mathf.Min(maxValue, Mathf.Max(value, minValue));
            UpdateNumber();
        }
    }

    public int MinValue
    {
        get { return minValue; }
        set { minValue = value; }
    }
    public string LabelText
    {
        get { return label.text; }
        set { label.text = value; }
    }
    public int MaxValue
    {
        get { return maxValue; }
        set { maxValue = value; }
    }
    public Button.ButtonClickedEvent UpOnClick{
        // Transform.Find is case-sensitive, so the child names must match exactly, e.g. the
        // lowercase "openAllButton".
        get { return transform.Find("UpButton").GetComponent<Button>().onClick; }
    }
    public Button.ButtonClickedEvent DownOnClick{
        get { return transform.Find("DownButton").GetComponent<Button>().onClick; }
    }

    public Button.ButtonClickedEvent OpenAllOnClick
    {
        get { return transform.Find("openAllButton").GetComponent<Button>().onClick; }
    }

    public Button.ButtonClickedEvent CloseAllOnClick
    {
        get { return transform.Find("CloseAllButton").GetComponent<Button>().onClick; }
    }

    private void Awake()
    {
        // With min 8 and max 3, minValue becomes 3 and then maxValue is max(3, 3) = 3.
        minValue = Mathf.Min(minValue, maxValue);
        maxValue = Mathf.Max(minValue, maxValue);

        Value = initialValue;
    }

    private void Start()
    {

    }

    public void UpButtonPressed()
    {
        ++Value;
    }

    public void DownButtonPressed()
    {
        --Value;
    }

    private void UpdateNumber()
    {
        numberLabel.text = Value.ToString();
    }
}
