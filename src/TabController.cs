/*
 * Pairs child TabView and TabButton objects by name and switches which view is shown. Start
 * removes the "TabView" and "TabButton" text from the names, pairs equal remainders, keys each
 * pair by the view's position among the children, and hides every pair except the default one.
 * ChangeTab hides the active pair, shows the requested pair and reveals the back button.
 * OnClickBack hides the active pair and the back button.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TabController : MonoBehaviour
{
    /// <summary>
    /// One-based in the Inspector, while tab keys are zero-based.
    /// </summary>
    public int defaultTab = 1;
    #region Attributes
    private Dictionary<int, TabEntry> _tabs;
    private int _activeTab;
    [SerializeField] private GameObject _backButton;
    #endregion

    #region Methods
    private void Awake(){
        _tabs = new Dictionary<int, TabEntry>();
    }
    
    private void Start()
    {
        TabView[] tabViews = GetComponentsInChildren<TabView>();
        TabButton[] tabButtons = GetComponentsInChildren<TabButton>();

        Debug.Log("Tab count " + tabViews.Length);
        Debug.Log("tab buttons count " + tabButtons.Length);
        
        // Example: a defaultTab of 5 with 3 views becomes 3, so _activeTab becomes key 2.
        defaultTab = Mathf.Clamp(defaultTab, 1, tabViews.Length);
        _activeTab = defaultTab - 1;
        
        for(int i = 0; i < tabViews.Length; i++)
        {
            TabView tabView = tabViews[i];

            // Example: "ShopTabView" and "ShopTabButton" both reduce to "Shop" and become a pair.
            // Replace removes every occurrence of the text, not only a suffix.
            string tabViewName = tabView.name.Replace("TabView", string.Empty);
            
            bool isInited = false;
            for(int j = 0; j < tabButtons.Length; j++)
            {
                TabButton tabButton = tabButtons[j];
                
                string tabButtonName = tabButtons[j].name.Replace("TabButton", string.Empty);
                
                if(tabViewName.Equals(tabButtonName))
                {
                    TabEntry tabEntry = new TabEntry(tabView, tabButton);

                    tabView.InitTabView(i);
                    // The key is the view's index, so a view without a matching button leaves a
                    // gap in the keys.
                    tabButton.InitTabButton (i);
                    // If two buttons reduce to the same name, Add throws on the repeated key.
                    _tabs.Add(i, tabEntry);
                    isInited = true;

                    // The default pair keeps the active state it has in the scene, and its button
                    // is not toggled on here.
                    if((i+1) != defaultTab)
                    {
                        tabView.SetTabViewActive(false);
                        tabButton.ToggleTabButton(false);
                    }
                }
            }

            if(!isInited)
            {
                // ERROR tab not found on tabbutton
                Debug.LogError("ERROR! Tab view for " + tabViewName + " coudn't be created! Check tab view controller has both tab button and tab view with a same name!");
            }
        }
    }
    
    public void ChangeTab(int tabKey)
    {
        // Unknown keys only log an error, and the current tab stays as it is.
        if(_tabs.ContainsKey(tabKey))
        {
            // _activeTab starts at the default tab's key, so this assumes that tab was registered.
            TabEntry active = _tabs[_activeTab];
            active.tabView.SetTabViewActive(false);
            active.tabButton.ToggleTabButton(false);

            _activeTab = tabKey;
            
            TabEntry tab = _tabs[_activeTab];
            tab.tabView.SetTabViewActive(true);
            tab.tabButton.ToggleTabButton(true);

            // Shown on every tab change, including a change to the tab that is already active.
            _backButton.SetActive(true);
        }
        else
        {
            // ERROR! tab or tab button not found!
            Debug.LogError("ERROR! tab or tab button not found!" );
        }
    }

    // button back click
    public void OnClickBack()
    {
        // Only hides the current pair. _activeTab keeps its key, so the next ChangeTab hides that
        // pair again before showing the new one.
        TabEntry active = _tabs[_activeTab];
        active.tabView.SetTabViewActive(false);
        active.tabButton.ToggleTabButton(false);

        _backButton.SetActive(false);
    }
    #endregion
}

#region TabEntry
[System.Serializable]
public struct TabEntry
{
    #region Attributes
    /// <summary>
    /// Value pair stored in TabController under its tab index.
    /// </summary>
    public TabButton tabButton;
    public TabView tabView;
    #endregion

    #region Methods
    public TabEntry(TabView tabView, TabButton tabButton){
        this.tabButton = tabButton;
        this.tabView = tabView;
    }
    #endregion
}
#endregion
