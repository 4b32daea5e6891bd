/*
 * Identifies one debug tools tab by ID and shows or hides its GameObject.
 */
using QuameLio;
using UnityEngine;

public class DebugToolsTab : MonoBehaviour
{
    public DebugToolsTabID tabID;

    public void SetTabActive(bool active)
    {
        gameObject.SetActive(active);
    }
}
