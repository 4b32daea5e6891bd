/*
 * Sets the attached UI Image's sprite to the Android sprite when the object starts.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlatformBasedImage : MonoBehaviour
{
    public Sprite iosImage;
    public Sprite androidImage;

    void Start()
    {
        GetComponent<Image>().sprite = androidImage;
    }

    void Update()
    {

    }
}
