/*
 * Scrolls through collection pages for one item type; each page is a prefab instantiated on first
 * view, and pages are grouped by theme. CreateList sorts the pages by theme priority and drops
 * HotWheels pages unless that content is active or owned. It also records the first page of each
 * theme and spawns one radio button per theme. ObjectAtIndex then loads pages through LoadPage and
 * caches them. Selecting a page reports its theme through OnCategoryChange. The view follows an
 * InventoryDialogManager's events to turn touch scrolling off while a dialog is open and to
 * refresh slots after a purchase.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
public class InventoryScrollView : ScrollViewBehavior
{
    #region Public members

    [Header("Content")]
    public Utils.ItemType itemType;

    public delegate void DoOnCategoryChange(Utils.LevelTheme currentTheme);

    [Header("Category indicator")]
    public RadioButtonController radioButtonController;



    /// <summary>
    /// Starts as an empty delegate, so invoking it needs no listener.
    /// </summary>
    public DoOnCategoryChange OnCategoryChange = delegate (Utils.LevelTheme currentTheme) { };


    public InventoryDialogManager DialogManager
    {
        get { return _dialogManager; }
        set { _dialogManager = value; }
    }

    /// <summary>
    /// Uses the same backing field as DialogManager, so either name reads and replaces the one
    /// manager. Assigning a manager does not move event subscriptions; those are made only in Start
    /// and OnEnable.
    /// </summary>
    public InventoryDialogManager CollectionDialogManager
    {
        get { return _dialogManager; }
        set { _dialogManager = value; }

    }

    public InventoryPageSlot ActiveSlot
    {
        get { return _activeSlot; }
        set { _activeSlot = value; }
    }

    #endregion

    #region Mono

    /// <summary>
    /// Start and OnEnable both subscribe on first activation. SubscribeToDialogManagerEvents
    /// removes handlers before adding them, so each handler ends up attached once.
    /// </summary>
    protected override void Start()
    {
        base.Start();

        SubscribeToDialogManagerEvents(true);
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        SubscribeToDialogManagerEvents(true);

        // The CraftVehicle tutorial step keeps touch scrolling off.
        if (TutorialSteps.CurrentStep is CraftVehicle)
        {
            touchEnabled = false;
        }
    }

    private void OnDisable()
    {
        SubscribeToDialogManagerEvents(false);
    }

    private void OnDestroy()
    {
        SubscribeToDialogManagerEvents(false);
    }

    #endregion

    #region ScrollView implementation

    public override void CreateList()
    {
        OnItemSelected += ItemSelected;
        CollectionPageInfo[] collectionsPageInfo = ResourceManagerMono.Instance.GetCollectionPages(itemType);
        int amountOfPages = collectionsPageInfo.Length;
        // Pages of the same theme are ordered by id, and different themes by GetThemePriority. Two
        // themes with equal priority compare as equal, so their pages may interleave.
        Array.Sort(collectionsPageInfo, delegate (CollectionPageInfo a, CollectionPageInfo b)
        {
            Utils.LevelTheme aType = a.theme;
            Utils.LevelTheme bType = b.theme;


            if (aType == bType)
            {
                int aID = a.id;
                int bID = b.id;
                return aID.CompareTo(bID);
            }

            int aPriority = ResourceManagerMono.Instance.GetThemePriority(aType);
            int bPriority = ResourceManagerMono.Instance.GetThemePriority(bType);
            return aPriority.CompareTo(bPriority);
        });

        themeStart = new Dictionary<Utils.LevelTheme, int>();
        _pagesLookUpTable = new Dictionary<int, GameObject>();


        // HotWheels pages are kept only while that event is active or the player owns some of its
        // content.
        if (!DriveAheadStoreAssets.IsHotwheelsEventActive() && !DriveAheadStoreAssets.OwnSomeHotwheelsContent())
        {
            var list = new List<CollectionPageInfo>();
            for (int i = 0; i < collectionsPageInfo.Length; ++i)
            {
                if (collectionsPageInfo[i].theme != Utils.LevelTheme.HotWheels)
                    list.Add(collectionsPageInfo[i]);
            }

            collectionsPageInfo = list.ToArray();
            amountOfPages = collectionsPageInfo.Length;
        }

        radioButtonController.RemoveButtons();
        for (int i = 0; i < collectionsPageInfo.Length; ++i)
        {
            // themeStart keeps the first sorted index of each theme, which ScrollTo uses as that
            // theme's landing page. One radio button is spawned per theme.
            if (!themeStart.ContainsKey(collectionsPageInfo[i].theme))
            {
                themeStart.Add(collectionsPageInfo[i].theme, i);
                radioButtonController.SpawnRadioButton(collectionsPageInfo[i].theme, this, i);
            }

            // Page prefabs keyed by sorted index, read later by LoadPage.
            _pagesLookUpTable.Add(i, collectionsPageInfo[i].gameObject);
        }

        // amountOfPages is reassigned after filtering, so itemCount matches the kept pages.
        itemCount = amountOfPages;
    }

    public override GameObject ObjectAtIndex(int index, bool loadIfNotInCache)
    {
        GameObject obj = null;
        // A cached page is returned whatever loadIfNotInCache says. A new page is built only for
        // an index below itemCount.
        if (_cache.ContainsKey(index))
        {
            obj = _cache[index];
        }
        else if (index < itemCount && loadIfNotInCache)
        {
            obj = LoadPage(index, itemType);
            _cache[index] = obj;
        }

        return obj;
    }

    public override void ObjectHidden(GameObject item)
    {

    }

    public void ItemSelected(GameObject item, ScrollViewBehavior sender)
    {
        // Reports the selected page's theme to the OnCategoryChange listeners.
        CollectionPageInfo collection = item.GetComponent<CollectionPageInfo>();

        if (OnCategoryChange != null)
        {
            OnCategoryChange.Invoke(collection.theme);
        }
    }

    /// <param name="index">Indexed based on loading order</param>
    private GameObject LoadPage(int index, Utils.ItemType itemType)
    {
        if (_pagesLookUpTable.ContainsKey(index))
        {
            // Instantiates a copy of the page prefab and refreshes it before it is shown.
            var go = Instantiate(_pagesLookUpTable[index]);
            CollectionPageController controller = go.GetComponent<CollectionPageController>();
            controller.RefreshPage();
            return go;
        }
        else
        {
            Debug.LogError("couldn't find a page with index " + index);
            return null;
        }
    }

    #endregion

    #region Scroller Tutorial Highlight Helpers on Helmets

    public void ScrollTo(int themeId)
    {
        Debug.Log("Scrolling to " + themeId);
        int i = 0;
        // Takes the key at ordinal position themeId in themeLocations. If themeId reaches the
        // entry count, nothing scrolls.
        foreach (int key in themeLocations.Keys)
        {
            if (i == themeId)
            {
                GoToItem(key);
                break;
            }

            i++;
        }
    }

    public void ScrollTo(Utils.LevelTheme themeToScrollTo)
    {
        // Goes to the theme's first page as recorded in CreateList. A theme that was filtered out
        // logs an error instead.
        if (themeStart.ContainsKey(themeToScrollTo))
        {
            GoToItem(themeStart[themeToScrollTo]);
        }
        else
        {
            Debug.LogError("ERROR! Category for " + themeToScrollTo + " not found in collection!");
        }

    }

    public bool HasTheme(Utils.LevelTheme theme)
    {
        // Reflects the pages kept by the latest CreateList, so HotWheels is absent when it was
        // filtered out.
        return themeStart.ContainsKey(theme);
    }
    #endregion

    #region Private helpers

    private void SubscribeToDialogManagerEvents(bool subscribe)
    {
        // Does nothing without a manager. Handlers are always removed first, so repeated calls
        // with true never stack them, and false just detaches them.
        if (_dialogManager != null)
        {
            _dialogManager.OnShowInventoryDialogStartedEvent -= OnShowDialog;
            _dialogManager.OnHideInventoryDialogCompletedEvent -= OnHideDialog;
            _dialogManager.OnPurchase -= OnInventoryDialogRefresh;

            if (subscribe)
            {
                _dialogManager.OnShowInventoryDialogStartedEvent += OnShowDialog;
                _dialogManager.OnHideInventoryDialogCompletedEvent += OnHideDialog;
                _dialogManager.OnPurchase += OnInventoryDialogRefresh;
            }
        }
    }

    private void OnShowDialog()
    {
        touchEnabled = false;
    }

    private void OnHideDialog()
    {
        // Closing a dialog restores touch except during the CraftVehicle tutorial step, matching
        // OnEnable.
        if (TutorialSteps.CurrentStep is CraftVehicle)
        {
            touchEnabled = false;
        }
        else
        {
            touchEnabled = true;
        }
    }

    private void OnInventoryDialogRefresh()
    {
        // After a purchase, the active slot and every active CollectionSlotController under this
        // view are refreshed.
        if (_activeSlot != null)
        {
            _activeSlot.Refresh();
        }

        CollectionSlotController[] slotContainingControllers = GetComponentsInChildren<CollectionSlotController>();
        for (int i = 0; i < slotContainingControllers.Length; i++)
        {
            slotContainingControllers[i].Refresh();
        }
    }

    #endregion

    #region Fields

    /// <summary>
    /// Instantiated pages keyed by page index.
    /// </summary>
    private Dictionary<int, GameObject> _cache = new Dictionary<int, GameObject>();
    private Dictionary<int, Utils.LevelTheme> themeLocations = new Dictionary<int, Utils.LevelTheme>();
    private Dictionary<CollectionCategory, int> collectionCategories = new Dictionary<CollectionCategory, int>();

    /// <summary>
    /// First page index of each theme, rebuilt in CreateList.
    /// </summary>
    private Dictionary<Utils.LevelTheme, int> themeStart = new Dictionary<Utils.LevelTheme, int>();
    private InventoryPageSlot _activeSlot;

    private Dictionary<int, GameObject> _pagesLookUpTable;

    [SerializeField]
    private InventoryDialogManager _dialogManager;

    #endregion
}
