/*
 * Registers the child tabs and tab buttons by ID at Start, shows only defaultTab and highlights
 * its button. It then switches tabs on request by hiding the current pair and showing the new one.
 * A tab and its button are paired by sharing the same DebugToolsTabID.
 */
using QuameLio;
using System.Collections.Generic;
using UnityEngine;

public class DebugToolsTabViewController : MonoBehaviour
{
    private Dictionary<DebugToolsTabID, DebugToolsTab> _tabs;
    private Dictionary<DebugToolsTabID, DebugToolsTabButton> _tabButtons;

    private DebugToolsTabID _currentTab;
    public DebugToolsTabID defaultTab;

    private void Start()
    {
        if (_tabs == null)
            _tabs = new Dictionary<DebugToolsTabID, DebugToolsTab>();
        if (_tabButtons == null)
            _tabButtons = new Dictionary<DebugToolsTabID, DebugToolsTabButton>();

        // GetComponentsInChildren skips inactive objects by default, so only tabs and buttons
        // active at Start are registered.
        var ts = GetComponentsInChildren<DebugToolsTab>();
        DebugToolsTabButton[] tabButtons = GetComponentsInChildren<DebugToolsTabButton>();
        Debug.Log("Tab count " + ts.Length);
        Debug.Log("tab buttons count " + tabButtons.Length);
        for (int i = 0; i < ts.Length; ++i)
        {
            DebugToolsTab tab = ts[i];
            AddTab(tab.tabID, tab);

            // Every tab except the default is hidden, and the default tab's ID becomes
            // _currentTab.
            if (tab.tabID != defaultTab)
            {
                tab.SetTabActive(false);
            }
            else
            {
                _currentTab = tab.tabID;
            }
        }

        for (int i = 0; i < tabButtons.Length; ++i)
        {
            DebugToolsTabButton b = tabButtons[i];
            AddButton(b.id, b);

            if (b.id != defaultTab)
            {
                b.SetTabButtonActive(false);
            }
            else
            {
                b.SetTabButtonActive(true);
            }
        }
    }

    public void AddTab(DebugToolsTabID tabID, DebugToolsTab tabGameObject)
    {
        // A duplicate ID is logged and ignored, so the first tab registered with it stays.
        if (_tabs.ContainsKey(tabID))
        {
            Debug.LogError("ERROR! Debug Tools View already contains tab with id " + tabID);
            return;
        }
        _tabs.Add(tabID, tabGameObject);
    }

    public void AddButton(DebugToolsTabID buttonID, DebugToolsTabButton button)
    {
        if (_tabButtons.ContainsKey(buttonID))
        {
            Debug.LogError("ERROR! Debug Tools View already contains tab button with id " + buttonID);
            return;
        }
        _tabButtons.Add(buttonID, button);
    }


    public bool HasTab(DebugToolsTabID tabID)
    {
        return _tabs.ContainsKey(tabID);
    }

    public void ChangeTab(DebugToolsTabID tabID)
    {
        // A tab and a button must both exist for the ID; otherwise nothing changes beyond an error
        // log.
        if (_tabs.ContainsKey(tabID) && _tabButtons.ContainsKey(tabID))
        {
            // The old pair is hidden before _currentTab moves, so asking for the current tab hides
            // and then reshows the same pair.
            _tabs[_currentTab].SetTabActive(false);
            _tabButtons[_currentTab].SetTabButtonActive(false);

            _currentTab = tabID;

            _tabs[_currentTab].SetTabActive(true);
            _tabButtons[_currentTab].SetTabButtonActive(true);
        }
        else
        {
            Debug.LogError("ERROR! tab or tab button not found!");
        }
    }
}
