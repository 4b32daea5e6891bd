/*
 * Sets the event stadium button state on enable. Below player level 2 it is locked with an "opens
 * at level" message. Otherwise today's event mission decides: a generated mission means no event,
 * so the button shows when the next event starts within five days; a real mission enables it and
 * shows how many event days remain.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class EnterEventStadium : MonoBehaviour
{
    [SerializeField] GameObject disabled;
    [SerializeField] Text disabledText;
    [SerializeField] GameObject effects;
    private SoundButton button;

    void OnEnable()
    {
        button = GetComponent<SoundButton>();
        CheckButtonState();
    }

    private void CheckButtonState()
    {
        if (GameManager.Instance.PlayerLevel < 2)
        {
            button.interactable = false;
            disabled.SetActive(true);
            disabledText.text = LocalizationManager.Instance.GetFormattedString("opens_at_level_x", 3.ToString());
            effects.SetActive(false);
            return;
        }

        DateTime date = GameManager.Instance.today;
        // Drops the time of day so every lookup uses midnight dates.
        DateTime today = new DateTime(date.Year, date.Month, date.Day);
        RuntimeMission mission = MissionManager.Instance.GetDailyMission(today, Utils.CalendarType.Event);

        if (mission.IsGeneratedMission)
        {
            effects.SetActive(false);
            disabled.SetActive(true);
            disabledText.text = string.Empty;
            int days = 5;
            DateTime future = today;
            // Checks tomorrow through five days ahead and stops at the first event day; if none is
            // found the text stays empty.
            for(; days > 0; days--)
            {
                future += new TimeSpan(1, 0, 0, 0);
                if(!MissionManager.Instance.GetDailyMission(future, Utils.CalendarType.Event).IsGeneratedMission)
                {
                    string startsIn = LocalizationManager.Instance.GetString("starts_in");
                    disabledText.text = startsIn + "\n" + LocalizationManager.Instance.GetLocalizedTimer(today, future);
                    break;
                }
            }
        }
        else if (!mission.IsGeneratedMission)
        {
            disabled.SetActive(false);
            int days = 90;
            DateTime future = today;
            int remainingDays = 0;
            // Counts every event day in the next 90 days, not only consecutive ones; if the next 4
            // days are events and no later ones, it shows 4.
            for (; days > 0; days--)
            {
                future += new TimeSpan(1, 0, 0, 0);
                if (!MissionManager.Instance.GetDailyMission(future, Utils.CalendarType.Event).IsGeneratedMission)
                {
                    remainingDays++;
                }
            }
            disabledText.text = LocalizationManager.Instance.GetString("ends_in") + " " + remainingDays.ToString() + " " + LocalizationManager.Instance.GetString("days");
            button.interactable = true;
            effects.SetActive(true);
        }
    }
}
