/*
 * Writes the version string into this object's Text each time the object is enabled.
 */
using UnityEngine;

using UnityEngine.UI;

public class VisibleVersionNumber : MonoBehaviour
{
    Text _VersionNumberText;

    void OnEnable()
    {
        UpdateVersionNumberShown();
    }
    
    public void UpdateVersionNumberShown()
    {
        _VersionNumberText = gameObject.GetComponent<Text>();
        // Example: version "1.2" with build "34" shows "1.2.34", while a null or empty build shows
        // just "1.2".
        _VersionNumberText.text = CurrentBundleVersion.version + (string.IsNullOrEmpty(CurrentBundleVersion.build) ? string.Empty : "." + CurrentBundleVersion.build);
    }
}
