/*
 * Tab header button that asks the nearest parent DebugToolsTabViewController to switch to its id.
 * It shows its active or inactive state by tinting its Image.
 */
using QuameLio;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class DebugToolsTabButton : MonoBehaviour
{
    public DebugToolsTabID id;

    private Image _buttonImage;

    private Color _inactiveButtonColor, _activeButtonColor;


    #region monobehaviour methods
    private void Awake()
    {
        _buttonImage = GetComponent<Image>();
        _activeButtonColor = _buttonImage.color;
        // The inactive tint is 60% of the original color with alpha reset to 1, since the multiply
        // also scales alpha; e.g. (1, 0.5, 0, 1) becomes (0.6, 0.3, 0, 1).
        _inactiveButtonColor = _activeButtonColor * .6f;
        _inactiveButtonColor.a = 1;
    }

    // Use this for initialization
    void Start()
    {
        Button b = GetComponent<Button>();
        b.onClick.AddListener(delegate ()
        {
            OnTabButtonClick();
        });
    }

    #endregion

    #region public methods

    public void OnTabButtonClick()
    {
        DebugToolsTabViewController dtv = GetComponentInParent<DebugToolsTabViewController>();
        if (dtv != null)
        {
            dtv.ChangeTab(id);
        }
    }

    public void SetTabButtonActive(bool active)
    {
        _buttonImage.color = active ? _activeButtonColor : _inactiveButtonColor;
    }
    #endregion
}
