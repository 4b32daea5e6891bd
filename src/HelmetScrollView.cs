/*
 * Presents the helmet choices for one player as a scroll list. Slot 0 is a "random" entry, and the
 * other slots hold every helmet unlocked by slot machine, achievement or purchase, with open
 * helmets first. CreateList fills and sorts the list, and ObjectAtIndex builds and caches items on
 * demand using the car item component with the Helmet item type. ItemSelected stores the chosen
 * helmet ID (0 for random) in MatchSettings for player 1 or 2, and UnlockedItemSelected tells
 * callers whether that choice is open.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Text;

public class HelmetScrollView : ScrollViewBehavior
{
    private const bool HIDE_ACHIEVEMENT_HELMETS = false;

    #region Prefab objects
    public GameObject scrollViewItemPrefab;
    public GameObject highlightImageObj;
    #endregion

    /// <summary>
    /// Sorted helmets; scroller slot n shows _helmets[n - 1].
    /// </summary>
    private List<HelmetContentInfoScriptable> _helmets = new List<HelmetContentInfoScriptable>();
    /// <summary>
    /// Items keyed by scroller slot index, cleared on each CreateList.
    /// </summary>
    private Dictionary<int, GameObject> _itemCache = new Dictionary<int, GameObject>();
    private bool _unlockedItemSelected = true;
    /// <summary>
    /// 1 means blue thumbnails and the player-one helmet setting; any other value means red
    /// thumbnails and player two.
    /// </summary>
    public int playerIndex = 1;

    public bool UnlockedItemSelected
    {
        get { return _unlockedItemSelected; }

        private set { _unlockedItemSelected = value; }
    }

    public override void CreateList()
    {
        _helmets = new List<HelmetContentInfoScriptable>( ResourceManagerMono.Instance.GetHelmetContentInfos(new Utils.UnlockedBy[] { Utils.UnlockedBy.SlotMachine, Utils.UnlockedBy.Achievement, Utils.UnlockedBy.IAP }));
        GameManager gm = GameManager.Instance;
        _itemCache.Clear();
        //Sort list so that owned helmets appear first
        _helmets.Sort(delegate (HelmetContentInfoScriptable x, HelmetContentInfoScriptable y)
        {
            // Open helmets come first. Within each group the order is by ascending ID only.
            bool shouldBeFirstX = PlayerDataManager.Instance.PlayerData.openHelmetIds.Contains(x.ID);
            bool shouldBeFirstY = PlayerDataManager.Instance.PlayerData.openHelmetIds.Contains(y.ID);
            if (shouldBeFirstX && !shouldBeFirstY)
            {
                return -1;
            }
            else if (!shouldBeFirstX && shouldBeFirstY)
            {
                return 1;
            }
            else
            {
                int xTheme = (int)x.Theme;
                int yTheme = (int)y.Theme;

                return x.ID.CompareTo(y.ID);
            }
        });
        // Extra slot for the random entry at index 0.
        itemCount = _helmets.Count + 1;

        OnItemSelected += ItemSelected;
        CurrentItem = 0;
    }

    protected override void ItemCountChanged()
    {
        // The length comes from the player's open helmet count, not from the size of _helmets: 4
        // open helmets with spacing 200 give a range from 60 to 860.
        if (!repeating)
        {
            _springLength = 60f;
            _fullScrollingLength = PlayerDataManager.Instance.PlayerData.openHelmetIds.Count * distanceBetweenItems;
            _scrollMinPosition = _springLength;
            _scrollMaxPosition = _fullScrollingLength + _springLength;
        }
    }

    public override GameObject ObjectAtIndex(int index, bool loadIfNotInCache)
    {
        GameObject obj;
        try
        {
            // A missing key throws and is caught below as null.
            obj = _itemCache[index];
            CarSelectionScrollViewItem item = obj.GetComponent<CarSelectionScrollViewItem>();
            //Check if player unlocked this helmet
            if (item.isLocked && PlayerDataManager.Instance.PlayerData.openHelmetIds.Contains(item.objectId))
            {
                // An item cached while locked switches to its unlocked look once its helmet is in
                // openHelmetIds.
                item.infobuttonObj.SetActive(false);
                item.nameObj.SetActive(true);
                item.imageObj.GetComponent<Image>().color = Color.white;
            }
        }
        catch (KeyNotFoundException)
        {
            obj = null;
        }

        if (obj == null && loadIfNotInCache)
        {
            // Slot 0 passes null, which produces the random entry.
            obj = CreateHelmetScrollViewItem(playerIndex == 1, index == 0 ? null : _helmets[index - 1]);
            _itemCache[index] = obj;
        }

        return obj;
    }

    public override void ObjectHidden(GameObject item) { }

    #region Private helpers
    private GameObject CreateHelmetScrollViewItem(bool isBlue, HelmetContentInfoScriptable helmet)
    {
        StringBuilder nameformat = new StringBuilder();
        string nameDisplay = "";
        List<Sprite> sprites = new List<Sprite>();
        bool hasButton = false;

        nameformat.Append("helmet");

        if(helmet == null)
        {
            HelmetContentInfoScriptable[] infos = ResourceManagerMono.Instance.GetHelmetContentInfos(new HelmetID[]
                                                            {HelmetID.biker,HelmetID.animal_skull, HelmetID.astronaut, HelmetID.angel,
                                                                                 HelmetID.chieftain, HelmetID.clown});

            // The loop starts at 1, so the random entry uses every returned info except the first.
            for (int i = 1; i < infos.Length; i++)
            {
                if (isBlue)
                {
                    sprites.Add(infos[i].Thumb);
                }
                else
                {
                    sprites.Add(infos[i].ThumbRed);
                }
            }

            nameDisplay = LocalizationManager.Instance.GetString("random");
        }
        else
        {
            if (isBlue)
            {
                sprites.Add(helmet.Thumb);
            }
            else
            {
                sprites.Add(helmet.ThumbRed);
            }
            nameDisplay = LocalizationManager.Instance.GetString(helmet.LocalizationKey);

            // Locked helmets that are unlocked by achievement or purchase get the extra button;
            // slot machine helmets do not.
            if (PlayerDataManager.Instance.PlayerData.openHelmetIds.Contains(helmet.ID) == false)
            {
                if(helmet.GameAvailibility == Utils.UnlockedBy.Achievement || helmet.GameAvailibility == Utils.UnlockedBy.IAP)
                {
                    hasButton = true;
                }
            }
        }
        
        return CreateScrollViewItem(nameDisplay, sprites.ToArray(), hasButton, 
            helmet == null ? 0 : helmet.ID,
            isBlue);
    }

    private GameObject CreateScrollViewItem(string name, Sprite[] sprites, bool hasButton, int objectId, bool isBlue)
    {
        GameObject obj = Instantiate(scrollViewItemPrefab);

        CarSelectionScrollViewItem item = obj.GetComponent<CarSelectionScrollViewItem>();
        // Locked means a real helmet (ID not 0) that is not yet in openHelmetIds. The multi-image
        // flag is set only when more than one sprite is passed, which happens only for the random
        // entry.
        item.CreateScrollViewItem(name, sprites, hasButton, 
            sprites.Length > 1, 
            objectId != 0 && PlayerDataManager.Instance.PlayerData.openHelmetIds.Contains(objectId) == false,
            Utils.ItemType.Helmet,
            isBlue);
        // Unlike the car list, objectId is set after the item's own setup call, and no scroll
        // parent is assigned.
        item.objectId = objectId;
        return obj;
    }
    #endregion
    public void ItemSelected(GameObject item, ScrollViewBehavior sender)
    {
        CarSelectionScrollViewItem selectedItem = item.GetComponent<CarSelectionScrollViewItem>();
        if (playerIndex == 1)
        {
            // The helmet choice is a single ID field per player, not an array as for cars.
            MatchSettings.Instance.p1Helmet = selectedItem.objectId;
        }
        else
        {
            MatchSettings.Instance.p2Helmet = selectedItem.objectId;
        }

        // Random (ID 0) always counts as unlocked.
        UnlockedItemSelected = (selectedItem.objectId == 0 || PlayerDataManager.Instance.PlayerData.openHelmetIds.Contains(selectedItem.objectId));
    }

    #region Auto Scroll Until Helmet
    public void GoToHelmet(int id)
    {
        // The slot is the list position plus one. Every matching entry triggers GoToItem.
        for (int i = 0; i < _helmets.Count; i++)
        {
            if (_helmets[i].ID == id)
            {
                GoToItem(i + 1);
            }
        }
    }
    #endregion
    public override void ScrollUpdate()
    {
        base.ScrollUpdate();
    }

	// TUTORIAL HIGHLIGHTS
    void Highlight()
    {
        // Each highlight helper does nothing when highlightImageObj is unassigned.
        if(highlightImageObj != null)
            highlightImageObj.SetActive(true);
    }

    void ResetAnimation()
    {
        if(highlightImageObj != null)
            highlightImageObj.GetComponent<Animator>().SetTrigger("Reset");
    }

    void UnHighlight()
    {
        if(highlightImageObj != null)
            highlightImageObj.SetActive(false);
    }

    /// <summary>
    /// Hides the base Refresh, so the reset to slot 0 happens only when the call goes through a
    /// HelmetScrollView-typed reference.
    /// </summary>
    public new void Refresh()
    {
        base.Refresh();

        CurrentItem = 0;
    }
}
