/*
 * Builds a month grid for either the daily or the event calendar and tracks which day slot is
 * selected. InitCalendar reads the selected date for this calendar's type from GameManager. It
 * then walks the child DACalendarSlot components in order, filling day slots, then padding slots,
 * then chest slots whose unlock amounts and missions come from the matching calendar manager. The
 * selection is kept in sync with GameManager in both directions: the stored date picks the slot
 * during the build, and assigning a slot writes its date back. Unlocking a mission takes two
 * calls: SetPendingDailyMission stores the ID and slot, and ResolvePendingDailyMission records and
 * saves it.
 */
using UnityEngine;
using System;
using System.Globalization;
using Array = System.Array;
using Utils;
using UnityEngine.UI;

public class CalendarController : MonoBehaviour
{
    public DailyMissionCard dailyMissionCard;
    public SelectedSlot selectedSlotFrame;
    public Text monthText;

    [SerializeField] private CalendarType type;

    /// <summary>
    /// Zero-based slot index where chest slots begin. Padding slots fill the grid up to it because
    /// `day` keeps counting through them, so with 37 the first chest lands on slot 37 whatever the
    /// month length.
    /// </summary>
    [SerializeField] private int chestStartSlot = 37;

    protected int year;
    protected int month;

    /// <summary>
    /// Held between SetPendingDailyMission and ResolvePendingDailyMission. An ID of -1 means
    /// nothing is pending, and resolve rejects any ID that is not above zero.
    /// </summary>
    private DACalendarSlot pendingDASlot;
    private int pendingDailyMissionID = -1;
    public CalendarType Type { get { return type; } }

    private bool _isInitialized = false;

    private DACalendarSlot _selectedDASlot;
    public DACalendarSlot SelectedDASlot
    {
        get { return _selectedDASlot; }
        // Deselects the previous slot, stores the new one and copies its mission date into
        // GameManager's selected daily or event date. It then marks the slot selected and moves
        // the highlight frame onto it. The value must be non-null because its date and transform
        // are read.
        set
        {
            if (_selectedDASlot != null)
            {
                _selectedDASlot.IsSelected = false;
            }

            _selectedDASlot = value;

            if (type == CalendarType.Daily)
            {
                SingletonBase<GameManager>.Instance.SelectedDailyMission = value.myMissionDate;
            }

            if (type == CalendarType.Event)
            {
                SingletonBase<GameManager>.Instance.SelectedEventMission = value.myMissionDate;
            }

            _selectedDASlot.IsSelected = true;
            selectedSlotFrame.MoveToPosition(_selectedDASlot.transform.position);
        }
    }

    /// <summary>
    /// Rebuilds the grid every time the calendar is shown, then reapplies the theme to every child
    /// slot.
    /// </summary>
    protected virtual void OnEnable()
    {
        InitCalendar();

        var slots = GetComponentsInChildren<DACalendarSlot>();
        for (int i = 0; i < slots.Length; i++)
        {
            slots[i].RefreshSlotTheme();
        }
    }

    /// <summary>
    /// Maps 1 to 12 to a localized month name; any other number gives an empty string.
    /// </summary>
    protected string GetMonthName(int month)
    {
        var loc = SingletonBase<LocalizationManager>.Instance;
        switch (month)
        {
            case 1:
                return loc.GetString("january_month");
            case 2:
                return loc.GetString("february_month");
            case 3:
                return loc.GetString("march_month");
            case 4:
                return loc.GetString("april_month");
            case 5:
                return loc.GetString("may_month");
            case 6:
                return loc.GetString("june_month");
            case 7:
                return loc.GetString("july_month");
            case 8:
                return loc.GetString("august_month");
            case 9:
                return loc.GetString("september_month");
            case 10:
                return loc.GetString("october_month");
            case 11:
                return loc.GetString("november_month");
            case 12:
                return loc.GetString("december_month");
            default:
                return String.Empty;
        }
    }

    public void RefreshCalendar()
    {
        InitCalendar();
    }

    protected virtual void InitCalendar()
    {
        Debug.Log("InitCalendar");
        DateTime date = (type == CalendarType.Daily) ? SingletonBase<GameManager>.Instance.SelectedDailyMission : SingletonBase<GameManager>.Instance.SelectedEventMission;
        DateTime today = SingletonBase<GameManager>.Instance.GetServerOrDeviceTime();
        // In debug builds GameManager's `today` replaces server or device time, so a chosen day
        // can be viewed as the current one.
        if (Debug.isDebugBuild)
        {
            today = SingletonBase<GameManager>.Instance.today; ;
        }

        JulianCalendar calendar = new JulianCalendar();
        // The day count of the selected month decides how many slots receive real dates.
        int maxDays = calendar.GetDaysInMonth(date.Year, date.Month);

        DateTime firstDay = new DateTime(date.Year, date.Month, 1);
        int dayOfWeek = (int)firstDay.DayOfWeek;

        monthText.text = GetMonthName(date.Month);

        DACalendarSlot[] slots = GetComponentsInChildren<DACalendarSlot>();
        int i = 0;
        int day = 1;
        int chestCount = 0;
        bool firstPlaced = false;

        YearMonth h = new YearMonth(date.Year, date.Month);

        int amountOfChest = 0;
        int[] UnlockAmounts = new int[0];
        RuntimeMission[] chestMissions = new RuntimeMission[0];

        // A calendar type other than Daily or Event leaves the chest count at zero and the arrays
        // empty, so no chest slot is placed.
        if (type == CalendarType.Daily)
        {
            amountOfChest = SingletonBase<MissionManager>.Instance.CalendarManager.GetChestAmountInMonth(h);
            UnlockAmounts = SingletonBase<MissionManager>.Instance.CalendarManager.GetUnlockAmountsForChests(h);
            chestMissions = SingletonBase<MissionManager>.Instance.CalendarManager.GetChestMissions(h);
        }

        if (type == CalendarType.Event)
        {
            amountOfChest = SingletonBase<MissionManager>.Instance.EventCalendarManager.GetChestAmountInMonth(h);
            UnlockAmounts = SingletonBase<MissionManager>.Instance.EventCalendarManager.GetUnlockAmountsForChests(h);
            chestMissions = SingletonBase<MissionManager>.Instance.EventCalendarManager.GetChestMissions(h);
        }

        // Example with 31 days and chestStartSlot 37: slots 0 to 30 get days 1 to 31. Slots 31 to
        // 36 take `day` 32 to 37, which is not above 37, so they become padding. Slot 37 sees day
        // 38 and takes the first chest.
        for (int j = 0; j < slots.Length; j++)
        {
            if (day <= maxDays)
            {
                slots[j].InitializeCalendarSlot(today, new DateTime(date.Year, date.Month, day), type);
                // Matching the selected date selects this slot, which also writes the same date
                // back to GameManager.
                if (day == date.Day)
                {
                    SelectedDASlot = slots[j];
                }
                day++;
            }
            else if (day > chestStartSlot && !firstPlaced && amountOfChest != 0)
            {
                Debug.Log("Placing chest");
                // Chest slots do not advance `day`, so the slots that follow keep taking chests
                // until amountOfChest are placed. Both arrays are indexed by chestCount and need
                // at least that many entries.
                slots[j].SetChestSlotVariables(date, UnlockAmounts[chestCount], chestMissions[chestCount]);
                slots[j].InitializeChestCalendarSlot();
                chestCount++;
                if (chestCount >= amountOfChest)
                {
                    firstPlaced = true;
                }
            }
            else
            {
                // Padding slots still advance `day` so it can climb past chestStartSlot.
                slots[j].InitializeEmptyCalendarSlot();
                day++;
            }
        }
        _isInitialized = true;
    }

    public void ResolvePendingDailyMission()
    {
        // The ID is added to the unlocked list that matches this calendar's type before the game
        // is saved.
        if (pendingDailyMissionID > 0)
        {
            if (type == CalendarType.Daily)
            {
                SingletonBase<PlayerDataManager>.Instance.PlayerData.unlockedDailyMissions.Add(pendingDailyMissionID);
            }

            if (type == CalendarType.Event)
            {
                SingletonBase<PlayerDataManager>.Instance.PlayerData.unlockedEventMissions.Add(pendingDailyMissionID);
            }

            // Save
            SingletonBase<PlayerDataManager>.Instance.SaveGame();

            // The slot re-reads its info only after the save. The pending state is then cleared,
            // so a second resolve logs an error instead of adding the ID again.
            if (pendingDASlot != null)
            {
                pendingDASlot.UpdateCalendarSlotInfo();
            }
            pendingDailyMissionID = -1;
            pendingDASlot = null;
        }
        else
        {
            Debug.LogError("ERROR! pending daily mission not set");
        }
    }

    /// <summary>
    /// The first half of the unlock sequence: it stores the mission and the slot to refresh, and
    /// ResolvePendingDailyMission completes it.
    /// </summary>
    public void SetPendingDailyMission(int missionID, DACalendarSlot slot)
    {
        pendingDailyMissionID = missionID;
        pendingDASlot = slot;
    }
}
