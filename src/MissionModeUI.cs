/*
 * Shows the mission pop-up by setting the Animator's "show" bool, with a tutorial text that
 * appears once a per-frame countdown runs out. _popupShowing records whether the bool was set, so
 * hiding only touches the Animator when the pop-up is showing.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MissionModeUI : MonoBehaviour
{
	public Animator popUpAnimator;
	private int _showParam;		// animator parameter - called "show"
	public Text progressText;

	public LocalizedLabel missionTitleText;
	public LocalizedLabel missionNameText;
	public LocalizedLabel missionDescriptionText;
	public Text tutorialText;

	private bool _popupShowing;

	public float timeToShow = 2f;
	public float delay = 2f;

	void Awake()
	{
		// Hashed once so later SetBool calls skip the string lookup.
		_showParam = Animator.StringToHash("show");
	}

	void Start()
	{
		// Shows the pop-up at start when a mission exists, except in RaidBoss mode.
		if (SingletonBase<GameManager>.Instance.selectedGameMode != Utils.GameMode.RaidBoss
			&& SingletonBase<MissionManager>.Instance.Mission != null)
		{
			ShowMissionPopUp(false);
		}
	}

	void Update()
	{
		// Drops by a fixed 0.016 per frame, so the default 2 reaches zero after 125 frames.
		delay -= 0.016f;
		if (delay <= 0 && tutorialText.gameObject.activeInHierarchy == false)
			tutorialText.gameObject.SetActive(true);
	}

	public void ShowMissionPopUp(bool missionCompleted)
	{
		// Hidden while the pop-up opens; Update shows it again once delay has run out.
		tutorialText.gameObject.SetActive(false);

		if (missionCompleted)
		{
			missionTitleText.SetKey("mission_complete");
		}
		else
		{
			missionNameText.SetKey(SingletonBase<MissionManager>.Instance.Mission.MissionName);

			// Description placeholders are filled only when the mission supplies replacement
			// strings.
			if (SingletonBase<MissionManager>.Instance.Mission.MissionDescriptionReplaceStrings != null)
			{
				missionDescriptionText.SetKey(SingletonBase<MissionManager>.Instance.Mission.MissionDescrption,
											SingletonBase<MissionManager>.Instance.Mission.MissionDescriptionReplaceStrings);
			}
			else
			{
				missionDescriptionText.SetKey(SingletonBase<MissionManager>.Instance.Mission.MissionDescrption);
			}
		}

		popUpAnimator.SetBool(_showParam, true);
		_popupShowing = true;
	}

	public void ShowMissionPopup()
	{
		popUpAnimator.SetBool(_showParam, true);
		_popupShowing = true;
	}

	public void HideMissionPopup()
	{
		if (_popupShowing)
		{
			popUpAnimator.SetBool(_showParam, false);
			_popupShowing = false;
		}
	}

	/// <summary>
	/// Waits delay unscaled seconds, measured at the end of each frame, then closes the pop-up if
	/// it was showing when the wait began.
	/// </summary>
	IEnumerator HideMissionPopUp(float delay)
	{
		if (_popupShowing)
		{
			float timeElapsed = 0f;

			while (timeElapsed < delay)
			{
				timeElapsed += Time.unscaledDeltaTime;
				yield return new WaitForEndOfFrame();
			}

			popUpAnimator.SetBool(_showParam, false);
			_popupShowing = false;
		}
	}
}
