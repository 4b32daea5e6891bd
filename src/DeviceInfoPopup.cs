/*
 * Opens a fixed privacy policy document through Application.OpenURL when its button handler runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class DeviceInfoPopup : MonoBehaviour
{
    public Text description;

    public void OnClickPrivacyPolicy()
    {
        Application.OpenURL( "http://www.pribevik.com/pdf/pribevik_policy.pdf" );
    }
}
