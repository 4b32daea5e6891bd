/*
 * Hides the listed elements on enable when today's event mission is a generated one, meaning there
 * is no event today.
 */
using UnityEngine;
using UnityEngine.UI;

public class EventCalendarButton : MonoBehaviour
{
	[SerializeField] private GameObject[] disabledElements;
	[SerializeField] private SoundButton button;
	[SerializeField] Text timerText;
	
	void OnEnable ()
	{
		RuntimeMission mission = MissionManager.Instance.GetDailyMission(GameManager.Instance.today, Utils.CalendarType.Event);
		if (mission.IsGeneratedMission)
		{
			DisableButton();
		}
	}

	private void DisableButton()
	{
		foreach (GameObject go in disabledElements)
		{
			go.SetActive(false);
		}
		UpdateTimerText();
	}

	private void UpdateTimerText()
	{
	}
}
