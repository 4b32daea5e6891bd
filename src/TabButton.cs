/*
 * Base tab button. InitTabButton stores the tab index, caches the Image and child Graphics, and
 * hooks the Button so that a click asks the nearest parent TabController to switch to that index.
 * ToggleTabButton does nothing here and is overridden for visuals.
 */
using UnityEngine;
using UnityEngine.UI;

public class TabButton : MonoBehaviour
{
    #region Attributes
    protected int _tabID;

    protected Image _buttonImage;
    protected Graphic[] _buttonElements;
    protected float _graphicDim = .6f;
    #endregion

    #region Methods
    public virtual void InitTabButton (int tabID)
    {
        _tabID = tabID;
        // Subclasses change this cached image, so InitTabButton must run before any toggle.
        _buttonImage = GetComponent<Image>();
        _buttonElements = GetComponentsInChildren<Graphic>();
        
        Button button = GetComponent<Button>();
        // Needs a Button on the same object; if there is none, this line throws.
        button.onClick.AddListener(()=> OnTabButtonClick());
    }
    
    public void OnTabButtonClick()
    {
        // Looked up at click time. With no parent controller, the click is ignored.
        TabController tabController = GetComponentInParent<TabController>();
        
        if(tabController != null)
        {
            tabController.ChangeTab(_tabID);
        }
    }
    
    public virtual void ToggleTabButton(bool isToggled)
    {
    }
    #endregion
}
