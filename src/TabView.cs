/*
 * Tab content panel that stores its tab index and shows or hides itself by activating its
 * GameObject.
 */
using UnityEngine;

public class TabView : MonoBehaviour
{
    private int _tabID;
    
    #region Methods
    public void InitTabView(int tabID)
    {
        _tabID = tabID;
    }

    public void SetTabViewActive(bool active)
    {
        // Deactivating the object also hides all of its children.
        gameObject.SetActive(active);
    }
    #endregion
}
