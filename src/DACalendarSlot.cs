/*
 * Drives one day cell of the daily-mission calendar. InitializeCalendarSlot reads the day's
 * mission from MissionManager and picks a DailyMissionStatus from the date, the completion state,
 * the watched list and the ads setting. Every assignment to DailyMissionStatus runs RefreshStatus,
 * which redraws the status icon, interactivity, grey tint or chest. RefreshSlotTheme then lays
 * themed sprites over the slot, and IsSelected swaps between the selected and default sprites for
 * the slot's rarity. Clicking a locked slot offers a rewarded ad and registers the slot as pending
 * with the parent CalendarController; clicking any other slot opens the mission card. Chest slots
 * need SetChestSlotVariables before InitializeChestCalendarSlot, because RefreshStatus hands those
 * stored values to the chest.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The required SoundButton is the slot's clickable button; its interactable flag and spriteState
/// are what RefreshStatus, DisableCalendarSlot and ChangeSlotSprites change.
/// </summary>
[RequireComponent(typeof(SoundButton))]
public class DACalendarSlot : CalendarUIElement
{
    [Header("Slot Components")]
    public Text dateLabel;
    public Image statusIcon;
    public Image missionThemeIcon;
    /// <summary>
    /// Per-rarity sprite sets are matched by rarity. When a theme is active, RefreshSlotTheme
    /// overwrites the Common entry's default sprite and state, so a later deselection uses the
    /// themed look.
    /// </summary>
    public DACalendarSlotSprites[] slotSprites;
    public Sprite emptySlotSprite;
    /// <summary>
    /// Maps a mission theme to its icon. If several entries share a theme, the last one wins,
    /// because the loop in RefreshSlotTheme does not stop at the first match.
    /// </summary>
    public DaCalendarSlotMissionThemeSprites[] missionThemeSprites;
    /// <summary>
    /// Prefab instantiated under this slot when the status becomes Chest.
    /// </summary>
    public GameObject ChestSlot;
    public Utils.CalendarType _type;

    /// <summary>
    /// Chest values are only stored here; they reach the chest through RefreshStatus when the
    /// status is set to Chest.
    /// </summary>
    private int ChestUnlockThreshold;
    private DateTime ChestMonth;
    private RuntimeMission chestMission;
    private bool _isSelected;

    [SerializeField] private DaCalendarSlotComponentIcons slotComponentIcons;

    protected Rarity _missionRarity;
    protected Utils.MissionTheme _missionTheme;
    public DateTime myMissionDate;

    /// <summary>
    /// Backing field for DailyMissionStatus. Writing the field directly would skip RefreshStatus,
    /// so the code here always assigns through the property.
    /// </summary>
    [SerializeField] private DailyMissionStatus _dailyMissionStatus;

    /// <summary>
    /// Day of month of the mission date, or -1 until InitializeCalendarSlot runs.
    /// </summary>
    public int dayNumber = -1;
    /// <summary>
    /// Set false only by SetNoDateForCalendarSlot; RefreshSlotTheme reads it to decide whether to
    /// show the themed empty sprite.
    /// </summary>
    protected bool _hasDate = true;

    public bool IsSelected
    {
        get { return _isSelected; }
        // If no slotSprites entry matches the current rarity, nothing is redrawn and only the flag
        // changes.
        set
        {
            if (value)
            {
                for (int i = 0; i < slotSprites.Length; i++)
                {
                    if (slotSprites[i].rarity == _missionRarity)
                    {
                        ChangeSlotSprites(slotSprites[i].selectedSprite, slotSprites[i].selectedSpriteState);
                    }
                }
            }
            else
            {
                for (int i = 0; i < slotSprites.Length; i++)
                {
                    if (slotSprites[i].rarity == _missionRarity)
                    {
                        // A slot whose status is None goes back to the blank look instead of a
                        // rarity sprite.
                        if (DailyMissionStatus == DailyMissionStatus.None)
                        {
                            SetNoDateForCalendarSlot();
                        }
                        else
                        {
                            ChangeSlotSprites(slotSprites[i].defaultSprite, slotSprites[i].defaultSpriteState);
                        }
                    }
                }
            }

            // The flag is stored after the redraw. During the redraw, RefreshSlotTheme (reached
            // through SetNoDateForCalendarSlot) still sees the old value.
            _isSelected = value;
        }
    }

    public DailyMissionStatus DailyMissionStatus
    {
        get { return _dailyMissionStatus; }
        // Every assignment, even of an unchanged value, reruns RefreshStatus and its redraw.
        protected set
        {
            _dailyMissionStatus = value;
            RefreshStatus();
        }
    }

    /// <summary>
    /// Returns the slot to a dated, clickable, untinted state before a new status is applied.
    /// InitializeCalendarSlot and SetNoDateForCalendarSlot both start with it.
    /// </summary>
    protected void ResetSlot()
    {
        dateLabel.gameObject.SetActive(true);
        statusIcon.gameObject.SetActive(true);
        missionThemeIcon.gameObject.SetActive(true);
        GetComponent<SoundButton>().interactable = true;
        GetComponent<Button>().enabled = true;
        GetComponent<Image>().enabled = true;

        // Undoes the grey tint that DisableCalendarSlot puts on every child Graphic.
        Graphic[] graphics = GetComponentsInChildren<Graphic>();
        for (int i = 0; i < graphics.Length; i++)
        {
            graphics[i].color = new Color(255f, 255f, 255f, 1f);
        }

        // The chest from RefreshStatus is parented under the slot as an extra child. When more
        // than one child exists, the one at index 1 is destroyed so that a reused slot drops an
        // old chest.
        if (transform.childCount > 1)
        {
            Destroy(transform.GetChild(1).gameObject);
            Debug.Log("Destroyed child", null);
        }

        _hasDate = true;
    }

    public void InitializeEmptyCalendarSlot()
    {
        DailyMissionStatus = DailyMissionStatus.None;
    }

    public void InitializeChestCalendarSlot()
    {
        DailyMissionStatus = DailyMissionStatus.Chest;
    }

    public void SetChestSlotVariables(DateTime date, int openThreshold, RuntimeMission mission)
    {
        ChestMonth = date;
        ChestUnlockThreshold = openThreshold;
        chestMission = mission;
    }

    /// <summary>
    /// Resets the slot, then derives its status from the date. The mission lookups below always use
    /// the SuperStar calendar.
    /// </summary>
    public virtual void InitializeCalendarSlot(DateTime currentTime, DateTime missionDate,
        Utils.CalendarType type = Utils.CalendarType.SuperStar)
    {
        ResetSlot();

        var dailyMission = SingletonBase<MissionManager>.Instance
            .GetDailyMission(missionDate, Utils.CalendarType.SuperStar);
        var slotBtn = GetComponent<SoundButton>();

        _missionRarity = dailyMission.Rarity;
        myMissionDate = missionDate;
        _missionTheme = dailyMission.MissionTheme;
        dayNumber = missionDate.Day;

        // Common slots keep their current sprites here, and RefreshSlotTheme at the end applies
        // the Common look. For any other rarity, the first matching slotSprites entry is applied.
        if (dailyMission.Rarity != Rarity.Common)
        {
            for (int i = 0; i < slotSprites.Length; i++)
            {
                var slotSprite = slotSprites[i];
                if (slotSprite.rarity == _missionRarity)
                {
                    ChangeSlotSprites(slotSprite.defaultSprite, slotSprite.defaultSpriteState);
                    break;
                }
            }
        }

        bool isInThePast = HelperMethods.IsInThePast(currentTime, missionDate);
        bool isNow = HelperMethods.IsNow(currentTime, missionDate);
        int missionID = SingletonBase<MissionManager>.Instance
            .GetMissionIDFromDate(missionDate, Utils.CalendarType.SuperStar);
        bool isMissionCompleted = SingletonBase<MissionManager>.Instance.IsMissionCompleted(missionID);
        bool wasMissionWatched = SingletonBase<PlayerDataManager>.Instance.PlayerData.unlockedDailyMissions
            .Contains(missionID);
        bool adsEnabled = SingletonBase<ResourceManagerMono>.Instance.IsAdsEnabled();

        // Example: a past day that is not completed, not in unlockedDailyMissions and has ads
        // enabled becomes Locked; the same day with ads disabled is Open. Today is never Locked,
        // and any later day is Disabled, which greys the slot and turns off interaction.
        if (isInThePast)
        {
            if (isMissionCompleted)
            {
                DailyMissionStatus = DailyMissionStatus.Completed;
            }
            else if (wasMissionWatched || !adsEnabled)
            {
                DailyMissionStatus = DailyMissionStatus.Open;
            }
            else
            {
                DailyMissionStatus = DailyMissionStatus.Locked;
            }
        }
        else if (isNow)
        {
            if (isMissionCompleted)
            {
                DailyMissionStatus = DailyMissionStatus.Completed;
            }
            else
            {
                DailyMissionStatus = DailyMissionStatus.Open;
            }
        }
        else
        {
            DailyMissionStatus = DailyMissionStatus.Disabled;
        }

        dateLabel.text = missionDate.Day.ToString();
        // Removing earlier listeners keeps a reused slot from running several click handlers per
        // tap.
        slotBtn.onClick.RemoveAllListeners();
        slotBtn.onClick.AddListener(() => OnDACalendarSlotOnClick());
        RefreshSlotTheme();
    }

    /// <summary>
    /// Turns the cell into a blank filler, and the order matters here. ResetSlot sets _hasDate
    /// true, and RefreshSlotTheme runs before the flag is cleared at the end, so the themed
    /// empty-sprite branch does not apply during this call.
    /// </summary>
    private void SetNoDateForCalendarSlot()
    {
        ResetSlot();
        RefreshSlotTheme();

        Graphic[] graphics = GetComponentsInChildren<Graphic>();
        for (int i = 0; i < graphics.Length; i++)
        {
            graphics[i].color = new Color(255f, 255f, 255f, 1f);
        }

        // The hidden children and the disabled Button and Image stay that way until ResetSlot runs
        // again.
        dateLabel.gameObject.SetActive(false);
        statusIcon.gameObject.SetActive(false);
        missionThemeIcon.gameObject.SetActive(false);
        GetComponent<Button>().enabled = false;
        GetComponent<Image>().enabled = false;
        _hasDate = false;
    }

    /// <summary>
    /// Greys every child Graphic to 40 percent brightness and blocks clicks; used for the Disabled
    /// status. ResetSlot reverses both.
    /// </summary>
    private void DisableCalendarSlot()
    {
        Graphic[] graphics = GetComponentsInChildren<Graphic>();
        for (int i = 0; i < graphics.Length; i++)
        {
            graphics[i].color = new Color(0.4f, 0.4f, 0.4f, 1f);
        }

        GetComponent<SoundButton>().interactable = false;
    }

    protected override void OnEnable()
    {
        // Only reports missing references; nothing else happens on enable.
        if (dateLabel == null || statusIcon == null)
        {
            Debug.LogError("ERROR! Calendar slot's components not set! ", null);
        }
    }

    /// <summary>
    /// Does nothing when the ThemeManager has no theme, leaving the serialized sprites in place.
    /// </summary>
    public override void RefreshSlotTheme()
    {
        ThemeManager themeManager = SingletonBase<GameManager>.Instance.ThemeManager;
        if (themeManager.HasTheme)
        {
            // For Common slots, the themed up and down sprites replace the serialized Common
            // entry. They are applied now unless the slot is selected, so a selected slot keeps
            // its selected sprite.
            if (_missionRarity == Rarity.Common)
            {
                var defaultSprite = themeManager.GetThemedSprite(CalendarUIElementID.CalendarDefaultSlotUp);
                SpriteState defaultSlotSpriteState = new SpriteState
                {
                    pressedSprite = themeManager.GetThemedSprite(CalendarUIElementID.CalendarDefaultSlotDown),
                    disabledSprite = defaultSprite
                };

                emptySlotSprite = themeManager.GetThemedSprite(CalendarUIElementID.CalendarSlotEmpty);

                for (int i = 0; i < slotSprites.Length; i++)
                {
                    if (slotSprites[i].rarity == Rarity.Common)
                    {
                        slotSprites[i].defaultSprite = defaultSprite;
                        slotSprites[i].defaultSpriteState = defaultSlotSpriteState;
                    }
                }

                if (!_isSelected)
                {
                    ChangeSlotSprites(defaultSprite, defaultSlotSpriteState);
                }
            }

            // Changes the Image only when both the component and the themed empty sprite exist.
            if (!_hasDate)
            {
                var image = GetComponent<Image>();
                Sprite emptySprite = themeManager.GetThemedSprite(CalendarUIElementID.CalendarSlotEmpty);
                if (image != null && emptySprite != null)
                {
                    image.sprite = emptySprite;
                }
            }

            // CalendarDefined and CalendarDefinedGolden share the same themed icon. Other themes
            // come from missionThemeSprites, and the previous icon stays if no entry matches.
            if (_missionTheme == Utils.MissionTheme.CalendarDefined)
            {
                var sprite = themeManager.GetThemedSprite(CalendarUIElementID.CalendarDefaultSlotIcon);
                if (sprite != null)
                {
                    missionThemeIcon.sprite = sprite;
                    missionThemeIcon.SetNativeSize();
                }
            }
            else if (_missionTheme == Utils.MissionTheme.CalendarDefinedGolden)
            {
                var sprite = themeManager.GetThemedSprite(CalendarUIElementID.CalendarDefaultSlotIcon);
                if (sprite != null)
                {
                    missionThemeIcon.sprite = sprite;
                    missionThemeIcon.SetNativeSize();
                }
            }
            else
            {
                for (int i = 0; i < missionThemeSprites.Length; i++)
                {
                    if (_missionTheme == missionThemeSprites[i].missionTheme)
                    {
                        missionThemeIcon.sprite = missionThemeSprites[i].missionThemeIcon;
                        missionThemeIcon.SetNativeSize();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Maps each status to the slot's visuals; a status value without a case changes nothing.
    /// </summary>
    private void RefreshStatus()
    {
        switch (DailyMissionStatus)
        {
            case DailyMissionStatus.None:
                SetNoDateForCalendarSlot();
                break;
            case DailyMissionStatus.Disabled:
                statusIcon.gameObject.SetActive(false);
                DisableCalendarSlot();
                break;
            case DailyMissionStatus.Locked:
                statusIcon.gameObject.SetActive(true);
                statusIcon.sprite = slotComponentIcons.videoLock;
                statusIcon.SetNativeSize();
                GetComponent<SoundButton>().interactable = true;
                break;
            case DailyMissionStatus.Open:
                statusIcon.gameObject.SetActive(false);
                GetComponent<SoundButton>().interactable = true;
                break;
            case DailyMissionStatus.Completed:
                statusIcon.gameObject.SetActive(true);
                statusIcon.sprite = slotComponentIcons.checkMark;
                statusIcon.SetNativeSize();
                GetComponent<SoundButton>().interactable = true;
                break;
            // Chest blanks the slot, hides its own Image and spawns the chest with the values
            // stored by SetChestSlotVariables. Passing false to SetParent keeps the prefab's local
            // layout instead of its world position.
            case DailyMissionStatus.Chest:
                SetNoDateForCalendarSlot();
                GetComponent<Image>().enabled = false;
                GameObject chest = Instantiate(ChestSlot);
                chest.GetComponent<CalendarSlotChest>().Setup(ChestMonth, ChestUnlockThreshold, chestMission);
                chest.transform.SetParent(transform, false);
                break;
        }
    }

    /// <summary>
    /// Sets the resting sprite on the Image and the pressed and disabled sprites on the button
    /// together, so the two always come from the same set.
    /// </summary>
    protected void ChangeSlotSprites(Sprite defaultSprite, SpriteState spriteState)
    {
        Image image = GetComponent<Image>();
        image.sprite = defaultSprite;
        SoundButton slotBtn = GetComponent<SoundButton>();
        slotBtn.spriteState = spriteState;
    }

    /// <summary>
    /// Re-reads the unlock list for this slot's date. If the mission is now in
    /// unlockedDailyMissions, the slot becomes Open and opens its card as if clicked; otherwise
    /// nothing changes.
    /// </summary>
    public virtual void UpdateCalendarSlotInfo()
    {
        RuntimeMission dailyMission = SingletonBase<MissionManager>.Instance
            .GetDailyMission(myMissionDate, Utils.CalendarType.SuperStar);
        if (SingletonBase<PlayerDataManager>.Instance.PlayerData.unlockedDailyMissions
            .Contains(dailyMission.MissionID))
        {
            DailyMissionStatus = DailyMissionStatus.Open;
            OnDACalendarSlotOnClick();
        }
    }

    protected virtual void OnDACalendarSlotOnClick()
    {
        // The OK action records this slot as the pending mission on the parent CalendarController
        // before the rewarded ad is shown.
        if (DailyMissionStatus == DailyMissionStatus.Locked)
        {
            MenuHandler menuHandler = GetComponentInParent<MenuHandler>();
            Popup popup = menuHandler.GetPopup(Utils.Popups.UnlockDailyMission);

            Popup.BtnDelegate cancelButton = () => { popup.Hide(); };
            Popup.BtnDelegate okButton = () =>
            {
                popup.Hide();
                GetComponentInParent<CalendarController>().SetPendingDailyMission(SingletonBase<MissionManager>.Instance
                    .GetDailyMission(myMissionDate, Utils.CalendarType.SuperStar).MissionID, this);
                SingletonBase<AdsHelper>.Instance.ShowRewardedAd(Utils.AdRewardType.UnlockDailyMission,
                    "UnlockDailyMission", 0, 0, null);
            };

            popup.Init(string.Empty,
                SingletonBase<LocalizationManager>.Instance.GetString("watch_a_video_to_unlock"),
                string.Empty, string.Empty, string.Empty, null, Vector2.zero, cancelButton, okButton);
            menuHandler.ShowPopup(popup);
        }
        else
        {
            // Every status other than Locked opens the mission card and records this date and slot
            // as the current selection.
            DailyMissionCard missionCard = GetComponentInParent<CalendarController>().dailyMissionCard;
            missionCard.OpenDailyMissionCard(SingletonBase<MissionManager>.Instance
                .GetDailyMission(myMissionDate, Utils.CalendarType.SuperStar));

            SingletonBase<GameManager>.Instance.SelectedDailyMission = myMissionDate;
            GetComponentInParent<CalendarController>().SelectedDASlot = this;
        }
    }

    /// <summary>
    /// Icons for the status image: checkMark is shown for Completed and videoLock for Locked.
    /// </summary>
    [Serializable]
    private struct DaCalendarSlotComponentIcons
    {
        public Sprite checkMark;
        public Sprite videoLock;
    }
}
