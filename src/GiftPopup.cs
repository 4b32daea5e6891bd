/*
 * Drives a gift reveal on the Popup attached to the same GameObject. Start caches that Popup, and
 * GiftButtonSelected then plays a win sound, hides the gift button and the description, and shows
 * the particles, the first button, the image, the extra text and a localized title.
 */
using UnityEngine;
using UnityEngine.UI;

public class GiftPopup : MonoBehaviour {
    
    Popup _popup;
    public GameObject particles;
    public GameObject giftButton;

    // Use this for initialization
    void Start()
    {
        _popup = GetComponent<Popup>();
    }

    public void GiftButtonSelected() {
        AudioManager.Instance.FXPlayOneShot("win1");
        giftButton.SetActive(false);
        _popup.descriptionObj.SetActive(false);
        particles.SetActive(true);
        _popup.button1Obj.SetActive(true);
        _popup.imageObj.SetActive(true);
        _popup.extraText1.SetActive(true);
        _popup.titleObj.GetComponent<Text>().text = LocalizationManager.Instance.GetString("you_got");
    }
}
