/*
 * Colors a button's Image from a PlayerPrefs flag: the active color when the int under the key is
 * 1, the inactive color otherwise, including when the key is missing.
 */
using UnityEngine;
using UnityEngine.UI;

public class TogglableButton : MonoBehaviour
{
    [SerializeField]
    string _toggleBasedOnPlayerPrefsKey;
    [SerializeField]
    Color _activeColor;
    [SerializeField]
    Color _inactiveColor;

    Image _image;

    private void OnEnable()
    {
        _image = GetComponent<Image>();

        var button = GetComponent<Button>();
        button.onClick.AddListener(DoOnClick);

        // Runs once on enable so the color matches the stored flag; a click only re-reads the flag
        // and never writes it.
        DoOnClick();
    }

    private void DoOnClick()
    {
        int value = PlayerPrefs.GetInt(_toggleBasedOnPlayerPrefsKey, 0);
        if (value == 1)
        {
            _image.color = _activeColor;
        }
        else
        {
            _image.color = _inactiveColor;
        }
    }
}
