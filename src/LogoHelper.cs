/*
 * On Start, the CN player region gets the localized logo with the achievement button hidden; every
 * other region gets the normal logo with the button shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class LogoHelper : MonoBehaviour {
    public Sprite normalLogo;
    public Sprite localizedLogo;

    private Image _logo;

    public GameObject achievementButton;

	// Use this for initialization
	void Start ()
	{
	    _logo = GetComponent<Image>();

	    if (GameManager.Instance.PlayerRegion == CountryCodes.CN)
	    {
	        _logo.sprite = localizedLogo;
            achievementButton.SetActive(false);
            return;
        }
        _logo.sprite = normalLogo;
        achievementButton.SetActive(true);
	}
}
