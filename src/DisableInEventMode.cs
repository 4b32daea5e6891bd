/*
 * Hides this object when player two isn't AI and a mission is active.
 */
using UnityEngine;
using UnityEngine.UI;

public class DisableInEventMode : MonoBehaviour {

    void OnEnable()
    {
        if (!MatchSettings.Instance.p2AIOn && MissionManager.Instance.Mission != null)
        {
            gameObject.SetActive(false);
        }
    }
}
