/*
 * Lets the player page the daily calendar between the current month and a limited number of
 * earlier months. _currentDistance holds the offset in months: 0 for the current month and
 * negative for past months, never below -_allowedDistance. That offset decides which paging
 * buttons are interactable. Paging rewrites GameManager's selected daily date and asks the sibling
 * CalendarController to rebuild its grid.
 */
using UnityEngine;
using System;
using UnityEngine.Assertions;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Utils;

public class CalendarPageController : MonoBehaviour
{
    [Tooltip("How many months backwards the players are allowed to move")] [SerializeField] private int _allowedDistance = 1;

    public Button forwardButton;
    public Button backButton;

    private int _currentDistance;

    private CalendarController calendarController;

    private void OnEnable()
    {
        // The CalendarController is fetched once from the same GameObject and reused on later
        // enables.
        if (calendarController == null)
        {
            calendarController = GetComponent<CalendarController>();
        }
        Reset();
    }

    /// <summary>
    /// Derives the starting offset from the month difference between today and the selected date.
    /// The difference is negated and clamped: 3 with _allowedDistance 1 gives -1, and a negative
    /// difference gives 0.
    /// </summary>
    private void Reset()
    {
        DateTime today = SingletonBase<GameManager>.Instance.GetServerOrDeviceTime();

        DateTime selectedDate = (calendarController.Type == CalendarType.Daily) ? SingletonBase<GameManager>.Instance.SelectedDailyMission : SingletonBase<GameManager>.Instance.SelectedEventMission;
        if (Debug.isDebugBuild)
        {
            today = SingletonBase<GameManager>.Instance.today;; //For debugging... viewing specific calendar

        }

        int monthDistance = HelperMethods.GetTimeDifferenceInMonths(today, selectedDate);

        
        if (monthDistance == 0)
        {
            _currentDistance = 0;
        }
        else
        {
            _currentDistance = -monthDistance;
            _currentDistance = Mathf.Clamp(_currentDistance, -_allowedDistance, 0);
        }
        
        ToggleControlButtons();
    }

    /// <summary>
    /// Forward is enabled only away from the current month. Back is enabled only while the offset
    /// is above the limit, so -1 with a limit of 1 disables it.
    /// </summary>
    private void ToggleControlButtons()
    {
        forwardButton.interactable = (_currentDistance != 0);
        backButton.interactable = (_currentDistance > -_allowedDistance);
    }

    private void SwitchCalendarMonth(int direction)
    {
        // Event calendars skip paging entirely.
        if (calendarController.Type == CalendarType.Event) return;
        var selectedDate = SingletonBase<GameManager>.Instance.SelectedDailyMission;

        var today = SingletonBase<GameManager>.Instance.GetServerOrDeviceTime();
        if (Debug.isDebugBuild)
        {
            today = SingletonBase<GameManager>.Instance.today;;

        }
        var newDailyMission = selectedDate.AddMonths(direction);

        // The new date is today when the target month number equals today's; otherwise it is the
        // last day of the target month. Going back from 15 March selects the last day of February.
        var newSelectedDate = today;
        if (newDailyMission.Month != today.Month)
        {
            int daysInMonth = System.DateTime.DaysInMonth(newDailyMission.Year, newDailyMission.Month);
            newSelectedDate = new DateTime(newDailyMission.Year, newDailyMission.Month, daysInMonth);
        }
        SingletonBase<GameManager>.Instance.SelectedDailyMission = newSelectedDate;
        calendarController.RefreshCalendar();
    }

    public void MoveForward()
    {
        // The offset and buttons change before the month switch, including on Event calendars
        // where the switch returns early.
        _currentDistance++;
        _currentDistance = Mathf.Clamp(_currentDistance, -_allowedDistance, 0);
        
        ToggleControlButtons();

        SwitchCalendarMonth(1);

    }

    public void MoveBackwards()
    {
        _currentDistance--;
        _currentDistance = Mathf.Clamp(_currentDistance, -_allowedDistance, 0);
        
        ToggleControlButtons();

        SwitchCalendarMonth(-1);

    }
    /// <summary>
    /// Selects the child slot whose dayNumber equals the date's day and reapplies every slot's
    /// theme.
    /// </summary>
    private void Refresh(DateTime date)
    {
        DACalendarSlot[] slots = GetComponentsInChildren<DACalendarSlot>();
        for (int i = 0; i < slots.Length; i++)
        {
            if (slots[i].dayNumber == date.Day)
            {
                GetComponent<CalendarController>().SelectedDASlot = slots[i];
            }
            slots[i].RefreshSlotTheme();
        }
    }
}
