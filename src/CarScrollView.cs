/*
 * Builds the car choices for one player as a scroll list, with a "random" entry in slot 0 followed
 * by every car unlocked by slot machine, purchase or achievement. CreateList loads and sorts the
 * cars and sets itemCount. The base scroller then asks ObjectAtIndex for items, which are built on
 * first request and cached by slot index. Selecting an item writes the chosen car ID (0 for
 * random) into MatchSettings for player 1 or 2 and records whether that car is currently unlocked.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Text;

public class CarScrollView : ScrollViewBehavior
{
    private const bool HIDE_ACHIEVEMENT_CARS = false;

    #region Prefab objects
    public GameObject scrollViewItemPrefab;
    public GameObject highlightImageObj;
    #endregion

    /// <summary>
    /// Defaults to true, which matches slot 0 (random); ItemSelected always treats the random entry
    /// as unlocked.
    /// </summary>
    private bool _unlockedItemSelected = true;

    public bool UnlockedItemSelected
    {
        get { return _unlockedItemSelected; }

        private set { _unlockedItemSelected = value; }
    }

    /// <summary>
    /// Sorted car list; scroller slot n shows _cars[n - 1], because slot 0 is the random entry.
    /// </summary>
    protected List<CarContentInfoScriptable> _cars = new List<CarContentInfoScriptable>();
    /// <summary>
    /// Built item objects keyed by scroller slot index, so each slot is instantiated at most once
    /// until CreateList clears the cache.
    /// </summary>
    protected Dictionary<int, GameObject> _itemCache = new Dictionary<int, GameObject>();
    public bool carListCreated;
    /// <summary>
    /// 1 picks blue thumbnails and the player-one match settings; any other value picks red
    /// thumbnails and player two.
    /// </summary>
    public int playerIndex = 1;

    /// <summary>
    /// Counted from IsOwned in CreateList and used by ItemCountChanged to size the scroll range.
    /// </summary>
    private int ownedCars = 0;

    public override void CreateList()
    {
        GameManager gm = GameManager.Instance;
        _cars.Clear();
        _itemCache.Clear();
        CarContentInfoScriptable[] carInfos = ResourceManagerMono.Instance.GetCarContentInfos(new Utils.UnlockedBy[]{Utils.UnlockedBy.SlotMachine,Utils.UnlockedBy.IAP,Utils.UnlockedBy.Achievement });
        ownedCars = 0;
        for(int i = 0; i< carInfos.Length; i++)
        {
            _cars.Add(carInfos[i]);
            if(_cars[i].IsOwned)
            {
                ownedCars++;
            }
        }
        //Sort list so that owned cars appear first
        _cars.Sort(delegate (CarContentInfoScriptable x, CarContentInfoScriptable y)
        {
            // Ownership for sorting is read from openCarIds. Ties fall back to Theme enum order,
            // then to ID: two open cars with themes 2 and 0 put the theme 0 car first, and with
            // equal themes ID 7 comes before ID 12.
            bool shouldBeFirstX = PlayerDataManager.Instance.PlayerData.openCarIds.Contains(x.ID);
            bool shouldBeFirstY = PlayerDataManager.Instance.PlayerData.openCarIds.Contains(y.ID);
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

                if (xTheme < yTheme)
                {
                    return -1;
                }
                else if (xTheme > yTheme)
                {
                    return 1;
                }
                else
                {
                    return x.ID.CompareTo(y.ID);
                }
            }
        });
        // One extra slot for the random entry at index 0.
        itemCount = _cars.Count + 1;

        OnItemSelected += ItemSelected;
        // Starts on the random entry.
        CurrentItem = 0;

        carListCreated = true;
    }

    protected override void ItemCountChanged()
    {
        // For a non-repeating list the range covers only the owned cars: 3 owned cars with
        // distanceBetweenItems 200 give _fullScrollingLength 600 and a scroll range from 60 to
        // 660.
        if (!repeating)
        {
            _springLength = 60f;
            _fullScrollingLength = ownedCars * distanceBetweenItems;
            _scrollMinPosition = _springLength;
            _scrollMaxPosition = _fullScrollingLength + _springLength;
        }
    }

    public override GameObject ObjectAtIndex(int index, bool loadIfNotInCache)
    {
        GameObject obj;
        try
        {
            // The indexer throws for a slot that is not cached yet; the catch below turns that
            // into null.
            obj = _itemCache[index];
            CarSelectionScrollViewItem item = obj.GetComponent<CarSelectionScrollViewItem>();
            //Check if player unlocked this car
            if (item.isLocked && PlayerDataManager.Instance.PlayerData.openCarIds.Contains(item.objectId))
            {
                // Cached objects are never rebuilt, so an item built while locked is switched to
                // the unlocked look in place once its car appears in openCarIds.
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
            // Slot 0 passes a null car, which CreateCarScrollViewItem turns into the random entry.
            obj = CreateCarScrollViewItem(playerIndex == 1, index == 0 ? null : _cars[index - 1]);
            _itemCache[index] = obj;
        }

        return obj;
    }

    public override void ObjectHidden(GameObject item)
    {
    }

    #region Private helpers
    protected virtual GameObject CreateCarScrollViewItem(bool isBlue, CarContentInfoScriptable car)
    {
        StringBuilder nameformat = new StringBuilder();
        string name = "";
        List<Sprite> sprites = new List<Sprite>();
        bool hasButton = false;

        if (car == null) //if null get can images for all 4
        {
            // The random entry shows the thumbnails of four fixed cars under the localized
            // "random" label.
            CarContentInfoScriptable[] infos = ResourceManagerMono.Instance.GetCarContentInfos(new CarID[]
                                                                { CarID.old_formula, CarID.bobcat_tractor, CarID.tractor, CarID.ambulance });
            for (int i = 0; i < infos.Length; i++)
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

            name = LocalizationManager.Instance.GetString("random");
        }
        else
        {
            nameformat.Append(car.NameKey);
            name = LocalizationManager.Instance.GetString(car.LocalizationKey);

            if (isBlue)
            {
                sprites.Add(car.Thumb);
            }
            else
            {
                sprites.Add(car.ThumbRed);
            }
            // Locked achievement cars get the extra button; the car with ID 90 never gets it,
            // whatever its state.
            bool isLocked = PlayerDataManager.Instance.PlayerData.openCarIds.Contains(car.ID) == false;
            if (isLocked && car.GameAvailibility == Utils.UnlockedBy.Achievement)
            {
                hasButton = true;
            }
            if (car.ID == 90)
            {
                hasButton = false;
            }
        }

        // The random entry gets object ID 0, which the lock checks in this class treat as
        // unlocked.
        return CreateScrollViewItem(name, sprites.ToArray(), hasButton, car == null ? 0 : car.ID, isBlue);
    }

    protected virtual GameObject CreateScrollViewItem(string name, Sprite[] sprites, bool hasButton, int objectId, bool isBlue)
    {
        GameObject obj = Instantiate(scrollViewItemPrefab);

        CarSelectionScrollViewItem item = obj.GetComponent<CarSelectionScrollViewItem>();
        item.objectId = objectId;
        // Locked means a real car (ID not 0) that is missing from openCarIds. The fourth argument
        // is true when more than one sprite is passed, which in this class happens only for the
        // random entry.
        item.CreateScrollViewItem(name, sprites, hasButton, sprites.Length > 1, objectId != 0 && PlayerDataManager.Instance.PlayerData.openCarIds.Contains(objectId) == false, Utils.ItemType.Car, isBlue);
        item.setScrollParent(this);


        return obj;
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        Debug.Log("CREATING CAR LIST B");
        // Re-applies the current item's selection on every enable, building that item if needed,
        // so MatchSettings and UnlockedItemSelected agree with what is shown.
        ItemSelected(ObjectAtIndex(CurrentItem, true), this);
    }

    #endregion

    public void ItemSelected(GameObject item, ScrollViewBehavior sender)
    {
        CarSelectionScrollViewItem selectedItem = item.GetComponent<CarSelectionScrollViewItem>();
        if (playerIndex == 1)
        {
            // The setter takes an array; this view always passes exactly one ID.
            MatchSettings.Instance.SetP1Cars(new int[] { selectedItem.objectId });
        }
        else
        {
            MatchSettings.Instance.SetP2Cars(new int[] { selectedItem.objectId });
        }

        // ID 0 (random) counts as unlocked without a lookup.
        UnlockedItemSelected = selectedItem.objectId == 0 || PlayerDataManager.Instance.PlayerData.openCarIds.Contains(selectedItem.objectId);
    }

    public void GoToCar(int id)
    {
        // The scroller slot is the list position plus one because of the random slot. GoToItem
        // runs for every matching entry, not only the first.
        for (int i = 0; i < _cars.Count; i++)
        {
            if (_cars[i].ID == id)
            {
                GoToItem(i + 1);
            }
        }
    }

    public override void ScrollUpdate()
    {
        base.ScrollUpdate();
    }

	// TUTORIAL HIGHLIGHTS
    void Highlight()
    {
        // Each tutorial highlight helper does nothing when highlightImageObj is unassigned.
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
    /// Declared with new, so it hides the base method: the reset to slot 0 happens only when the
    /// call goes through a CarScrollView-typed reference.
    /// </summary>
    public new void Refresh()
    {
        base.Refresh();

        CurrentItem = 0;
    }
}
