/*
 * Builds the arena picker on top of ScrollViewBehavior. CreateList filters and sorts arena content
 * infos into _arenas, puts a Random entry at index 0 and sets itemCount to match. ObjectAtIndex
 * builds item objects on demand through CreateArenaScrollViewItem and CreateScrollViewItem, keeps
 * them in _itemCache by index, and refreshes a cached item's look once its level is opened.
 * ItemSelected, subscribed in CreateList, writes the chosen level id into MatchSettings and
 * records whether it is playable. Refresh rebuilds the list only when the MatchSettings game mode
 * differs from the one the list was built for.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ArenaScrollView : ScrollViewBehavior {

    public GameObject scrollViewItemPrefab;

    public GameObject highlightImageObj;

    /// <summary>
    /// True for the Random entry (id 0) or an opened level; ItemSelected keeps it current.
    /// </summary>
    private bool _unlockedItemSelected = true;

    /// <summary>
    /// Game mode captured by CreateList. Refresh compares against it to decide on a rebuild, and
    /// item creation uses it to show Koth trophies.
    /// </summary>
    private Utils.GameMode _selectedGameMode;

    private const bool HIDE_ACHIEVEMENT_LEVELS = false;

    private List<ContentInfoScriptable> _arenas = new List<ContentInfoScriptable>();
    /// <summary>
    /// Built item objects keyed by list index, where index 0 is Random and index n maps to
    /// _arenas[n-1].
    /// </summary>
    private Dictionary<int, GameObject> _itemCache = new Dictionary<int, GameObject>();


    public bool UnlockedItemSelected
    {
        get { return _unlockedItemSelected; }
        private set
        {
            _unlockedItemSelected = value;
        }
    }

    public override void CreateList()
    {
        
        GameManager GameManager = SingletonBase<GameManager>.Instance;

        _arenas.Clear ();
        _itemCache.Clear ();

        _selectedGameMode = SingletonBase<MatchSettings>.Instance.gameMode;

        // Only arenas unlocked by slot machine, IAP or achievement are requested. Slot-machine
        // ones are then dropped below, so the list keeps the IAP and achievement arenas that pass
        // the filters.
        foreach (ArenaContentInfoScriptable thisArenaScriptable in SingletonBase<ResourceManagerMono>.Instance.GetArenaContentInfos (new Utils.UnlockedBy[] {
            Utils.UnlockedBy.SlotMachine,
            Utils.UnlockedBy.IAP,
            Utils.UnlockedBy.Achievement
        })) {
            // HotWheels-themed arenas are hidden while that event is inactive, unless the player
            // has already opened them.
            if (!DriveAheadStoreAssets.IsHotwheelsEventActive(default (DateTime)) && thisArenaScriptable.Theme == Utils.LevelTheme.HotWheels
                && !SingletonBase<PlayerDataManager>.Instance.PlayerData.openLevelIds.Contains(thisArenaScriptable.ID))
                continue;
            
            if (thisArenaScriptable.GameAvailibility == Utils.UnlockedBy.SlotMachine) {
                continue;
            }
            
            // In Koth mode only arenas flagged AllowedInKoth are kept.
            if (_selectedGameMode == Utils.GameMode.Koth && !thisArenaScriptable.AllowedInKoth) {
                continue;
            }
            _arenas.Add (thisArenaScriptable);
        }

        // Puts opened arenas before locked ones, then sorts by ascending theme value, then by ID.
        // For example, opened IDs 7 and 3 of the same theme come out 3, 7, both ahead of any
        // locked arena.
        _arenas.Sort (delegate (ContentInfoScriptable x, ContentInfoScriptable y) {
            bool xUnlocked = SingletonBase<PlayerDataManager>.Instance.PlayerData.openLevelIds.Contains (x.ID);
            bool yUnlocked = SingletonBase<PlayerDataManager>.Instance.PlayerData.openLevelIds.Contains (y.ID);

            if (xUnlocked && !yUnlocked) {
                return -1;
            }


            if (!xUnlocked && yUnlocked) {
                return 1;
            }

            int xTheme = (int)x.Theme;
            int yTheme = (int)y.Theme;
            if (xTheme != yTheme)
            {
                return xTheme - yTheme;
            }
            return x.ID.CompareTo (y.ID);
        });

        // The extra slot is the Random entry at index 0, so 4 arenas give itemCount 5.
        itemCount = _arenas.Count + 1;
        ItemCountChanged();
        OnItemSelected += ItemSelected;
        // Setting CurrentItem repositions the list and fires OnItemSelected when index 0 differs
        // from the last index reported.
        CurrentItem = 0;
    }

    /// <summary>
    /// In non-repeating mode the scroll range uses a 60-unit spring and a length equal to the
    /// open-level count times distanceBetweenItems. In repeating mode the range fields are left
    /// unchanged.
    /// </summary>
    protected override void ItemCountChanged()
    {
        if( !repeating ) {
            _springLength = 60;
            _fullScrollingLength = SingletonBase<PlayerDataManager>.Instance.PlayerData.openLevelIds.Count * distanceBetweenItems;
            _scrollMinPosition = _springLength;
            _scrollMaxPosition = _fullScrollingLength + _springLength;
        }
    }

    public override GameObject ObjectAtIndex(int index, bool loadIfNotInCache) {
        GameObject item;
        // A cache miss surfaces as KeyNotFoundException and is treated as no item.
        try {
            item = _itemCache[index];
            CarSelectionScrollViewItem thisSelection = item.GetComponent<CarSelectionScrollViewItem> ();
            // An item built while its level was locked gets the unlocked look (info button hidden,
            // name shown, image tinted white) once the level appears in openLevelIds.
            if (thisSelection.isLocked && SingletonBase<PlayerDataManager>.Instance.PlayerData.openLevelIds.Contains (thisSelection.objectId)) {
                thisSelection.infobuttonObj.SetActive (false);
                thisSelection.nameObj.SetActive (true);
                thisSelection.imageObj.GetComponent<Image> ().color = Color.white;
            }

        } catch (KeyNotFoundException) {
            item = null;
        }
        // Lookups for hidden items pass false here, so off-screen entries are never built just to
        // be hidden.
        if( item == null && loadIfNotInCache ) {
            
            // Index 0 builds the Random entry; other indexes are offset by one into _arenas.
            item = CreateArenaScrollViewItem( index == 0 ? null : _arenas[index-1]);
            _itemCache[index] = item;
        }
        return item;
    }

    public override void ObjectHidden(GameObject item)
    {
    }

    private GameObject CreateArenaScrollViewItem(ContentInfoScriptable arena)
    {
        List<Sprite> images = new List<Sprite>();
        bool achievement = false;
        // The Random entry shows the thumbnails of arena infos 1 to 5 and uses id 0.
        if (arena == null) {
            for (int i = 1; i <= 5; i++) {
                ArenaContentInfoScriptable art = SingletonBase<ResourceManagerMono>.Instance.GetArenaContentInfo (i);
                images.Add (art.Thumb);
            }
            this.name = SingletonBase<LocalizationManager>.Instance.GetString ("random");
        } else {
            images.Add (arena.Thumb);
            this.name = SingletonBase<LocalizationManager>.Instance.GetString (arena.NameKey);
            bool locked = !SingletonBase<PlayerDataManager>.Instance.PlayerData.openLevelIds.Contains (arena.ID);
            // Only locked achievement arenas get the button flag.
            if (locked && arena.GameAvailibility == Utils.UnlockedBy.Achievement) {
                achievement = true;
            }
        }
        return CreateScrollViewItem (this.name, images.ToArray(), achievement, arena == null ? 0 : arena.ID);
    }

    private GameObject CreateScrollViewItem(string name, Sprite[] sprites, bool hasButton, int objectId)
    {
        GameObject scrollViewItem;
        scrollViewItem = Instantiate(scrollViewItemPrefab) as GameObject;
        CarSelectionScrollViewItem item = scrollViewItem.GetComponent<CarSelectionScrollViewItem>();
        // The item is marked locked when it has a nonzero id that is not in openLevelIds. More
        // than one sprite sets the multi-image flag.
        item.CreateScrollViewItem(name, sprites, hasButton, sprites.Length > 1, objectId != 0 && !SingletonBase<PlayerDataManager>.Instance.PlayerData.openLevelIds.Contains(objectId), Utils.ItemType.Level, false);
        item.objectId = objectId;
        // The trophy widgets show the stored Koth high score only in Koth mode and only when a
        // score exists for this id; otherwise they are hidden.
        if (item.trophyImage != null && item.trophyLabel != null) {
            if (_selectedGameMode == Utils.GameMode.Koth
                    && SingletonBase<PlayerDataManager>.Instance.PlayerData.kothHighScores.ContainsKey(objectId))
            {
                item.trophyImage.SetActive (true);
                item.trophyLabel.SetActive (true);
                int score = SingletonBase<PlayerDataManager>.Instance.PlayerData.kothHighScores[objectId];
                item.trophyLabel.GetComponent<Text> ().text = score.ToString ();
            } else {
                item.trophyImage.SetActive (false);
                item.trophyLabel.SetActive (false);
            }
        }
        return scrollViewItem;
    }

	public void SetKothModeLevels(bool kothModeLevels)
	{
	}


    public void ItemSelected(GameObject item, ScrollViewBehavior sender)
    {
        CarSelectionScrollViewItem csvi = item.GetComponent<CarSelectionScrollViewItem>();
        SingletonBase<MatchSettings>.Instance.level = csvi.objectId;
        // Id 0 is the Random entry and always counts as playable.
        UnlockedItemSelected = csvi.objectId == 0 || SingletonBase<PlayerDataManager>.Instance.PlayerData.openLevelIds.Contains(csvi.objectId) ;
    }

    public void Refresh()
    {
        // The base call deactivates every child item. The visible ones come back on the next
        // layout pass, because UpdateItemPositions reactivates inactive items.
        base.Refresh();
		if (SingletonBase<MatchSettings>.Instance.gameMode != _selectedGameMode)
		{
			// A game-mode change alters filtering and trophy display, so the cached items are
			// discarded and the list is rebuilt.
			_itemCache.Clear();
			CreateList();
		}
		CurrentItem = 0;
    }

    public override void ScrollUpdate()
    {
        base.ScrollUpdate();
    }

    private void Highlight ()
    {
        if (highlightImageObj != null )
        {
			highlightImageObj.SetActive(true);
        }
    }

    private void ResetAnimation ()
    {
        if (highlightImageObj != null)
        {
			highlightImageObj.GetComponent<Animator>().SetTrigger("Reset");
        }
    }

    private void UnHighlight ()
    {
        if (highlightImageObj != null)
        {
			highlightImageObj.SetActive(false);
        }
    }

}
