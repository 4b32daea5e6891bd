/*
 * Shows the version string in this Text, then destroys the object outside debug builds.
 */
using UnityEngine;
using UnityEngine.UI;

public class VersionNumberLabel : MonoBehaviour
{
    void Start()
    {
        GetComponent<Text>().text = VersionNumberAndBuildTimeStamp.VERSION_NUMBER;

        if (!Debug.isDebugBuild)
        {
            Destroy(gameObject);
        }
    }
}
