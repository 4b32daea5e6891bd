/*
 * Fills a scroll view's content with debug entries chosen by itemType: car, helmet or level
 * content sorted by ID; every stadium mission plus its hardcore version; or every theme template
 * from Resources. Each entry is a prefab instance whose DebugToolsContentButton is initialized
 * with its item. Content and mission entries are tracked so Reload can destroy them and populate
 * again.
 */
using QuameLio;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class DebugToolsScrollView : MonoBehaviour
{
    public DebugToolsContentItemType itemType;
    public GameObject scrollItemPrefab; //Do not confuse with the themeScrollItemPrefab, as this is for cars, helmet, leves and mission
    public GameObject themeScrollItemPrefab;
    public int contentItemHeight = 100;

    /// <summary>
    /// Holds the entries that Reload destroys; PopulateWithTheme does not add to it.
    /// </summary>
    List<GameObject> referencesToListObjects = new List<GameObject>();

    // Use this for initialization
    void Start()
    {
        Debug.Log("Start at DebugToolsScrollView");
        // Types outside these cases leave the view empty.
        switch (itemType)
        {

            case DebugToolsContentItemType.CAR:
            case DebugToolsContentItemType.HELMET:
            case DebugToolsContentItemType.LEVEL:
                PopulateWithContentItems();
                break;
            case DebugToolsContentItemType.MISSION:
                PopulateWithMissions();
                break;
            case DebugToolsContentItemType.THEME:
                PopulateWithTheme();
                break;
            default:
                break;
        }
    }

    private void PopulateWithContentItems()
    {
        Utils.ItemType creationType = Utils.ItemType.Car;
        RectTransform rt = GetComponent<RectTransform>();
        // Starts empty, so a type outside the three cases below yields no entries and a zero
        // height.
        ContentInfoScriptable[] contentItems = new ContentInfoScriptable[0];
        switch (itemType)
        {
            case DebugToolsContentItemType.CAR:
                contentItems = SingletonBase<ResourceManagerMono>.Instance.ContentInfoArray(Utils.ItemType.Car);
                creationType = Utils.ItemType.Car;
                break;
            case DebugToolsContentItemType.HELMET:
                contentItems = SingletonBase<ResourceManagerMono>.Instance.ContentInfoArray(Utils.ItemType.Helmet);
                creationType = Utils.ItemType.Helmet;
                break;
            case DebugToolsContentItemType.LEVEL:
                contentItems = SingletonBase<ResourceManagerMono>.Instance.ContentInfoArray(Utils.ItemType.Level);
                creationType = Utils.ItemType.Level;
                break;
            default:
                break;
        }

        // The height counts every item before filtering, e.g. 12 cars at contentItemHeight 100
        // give 1200, even if some are skipped below.
        rt.sizeDelta = new Vector2(rt.sizeDelta.x, contentItemHeight * (float)(contentItems.Length));
        // Sorts by ascending ID so entries appear in ID order; equal IDs compare as 0.
        Array.Sort<ContentInfoScriptable>(contentItems, (ContentInfoScriptable a, ContentInfoScriptable b) =>
        {
            if (a.ID == b.ID)
            {
                return 0;
            }
            if(a.ID < b.ID)
            {
                return -1;
            }
            return 1;
        });
        for (int i = 0; i < contentItems.Length; ++i)
        {
            // Items whose GameAvailibility is None get no entry.
            if(contentItems[i].GameAvailibility != Utils.UnlockedBy.None)
            {
                GameObject entry = Instantiate(scrollItemPrefab, Vector3.zero, Quaternion.identity, transform) as GameObject;
                entry.GetComponentInChildren<DebugToolsContentButton>().InitContentButton(contentItems[i], creationType);
                referencesToListObjects.Add(entry);
            }
        }
    }

    /// <summary>
    /// Method for populating the scroll view with everything realted to missions.
    /// </summary>
    private void PopulateWithMissions()
    {
        RectTransform rt = GetComponent<RectTransform>();
        foreach (Serializer.MissionPoolType stadium in SingletonBase<MissionManager>.Instance.StadiumManager.availableStadiums)
        {
            foreach (RuntimeMission mission in SingletonBase<MissionManager>.Instance.StadiumManager.GetStadiumMissions(stadium))
            {
                GameObject entry = Instantiate(scrollItemPrefab, Vector3.zero, Quaternion.identity, transform) as GameObject;
                entry.GetComponentInChildren<DebugToolsContentButton>().InitContentButton(mission);
                referencesToListObjects.Add(entry);

                // A hardcore entry is placed right after its normal mission's entry.
                if (mission.HardcoreVersion != null)
                {
                    GameObject entryHardcore = Instantiate(scrollItemPrefab, Vector3.zero, Quaternion.identity, transform) as GameObject;
                    entryHardcore.GetComponentInChildren<DebugToolsContentButton>().InitContentButton(mission.HardcoreVersion);
                    referencesToListObjects.Add(entryHardcore);
                }
            }
        }
    }
    
    private void PopulateWithTheme()
    {
        // Every asset in Resources/ThemeTemplates is cast to DAThemeTemplate, so the folder must
        // hold only those; the button receives just the theme's name.
        UnityEngine.Object[] themes = Resources.LoadAll("ThemeTemplates");

        for(int i = 0; i < themes.Length; ++i)
        {
            DAThemeTemplate theme = (DAThemeTemplate)themes[i];
            GameObject entry = Instantiate(themeScrollItemPrefab, Vector3.zero, Quaternion.identity, transform) as GameObject;
            entry.GetComponentInChildren<DebugToolsContentButton>().InitContentButton(theme.name);
        }
    }

    public void Reload()
    {
        foreach (GameObject entry in referencesToListObjects)
        {
            // Destroy takes effect at frame end, and clearing the list right after drops the
            // references so a later Reload does not destroy them again.
            Destroy(entry);
        }
        referencesToListObjects.Clear();

        // Any type other than MISSION, theme included, is rebuilt through
        // PopulateWithContentItems.
        if (itemType != DebugToolsContentItemType.MISSION)
        {
            PopulateWithContentItems();
        }
        else
        {
            PopulateWithMissions();
        }
    }
}
