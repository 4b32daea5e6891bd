/*
 * Runs the raid-boss HUD: a countdown timer, the boss health bar and text, a row of car icons and
 * the end-of-round messages. Update refreshes the timer four times a second, redraws health every
 * frame and rebuilds the car icons whenever the player's car index changes. Scene events drive the
 * rest. A round start shows the health bar and hides any message. A round end picks one of three
 * outcomes: a reward slider, whose two callbacks both lead to victory, or a loss decided by the
 * car index.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class RaidBossUI : MonoBehaviour
{
	[SerializeField]
	private Text _playTimeText;

	[SerializeField]
	private ParticleSystem _timeRunningLowEffect;

	[SerializeField]
	private Animator _timerAnimation;

	[SerializeField]
	private Text _healthText;

	[SerializeField]
	private Image _healthBar;

	[SerializeField]
	private GameOverMessageBox _messageBox;

	[SerializeField]
	private Image[] _cars;

	[SerializeField]
	private GameObject _replayPanel;

	[SerializeField]
	private SliderPanel _sliderPanelScript;

	[SerializeField]
	private Color activeTimerColor;

	[SerializeField]
	private Color inActiveTimerColor;

	[SerializeField]
	private GameObject carDisappearEffect;

	/// <summary>
	/// Starts at -1, so the first Update sees a change and draws the icons; afterwards it holds the
	/// car index the icons were last drawn for.
	/// </summary>
	private int _previousCarIndex = -1;

	float updateRate = 0.25f;
	/// <summary>
	/// The timer value last shown; the low-time effect fires only when the shown value changes.
	/// </summary>
	private int oldIntPlayTime = 90;

	private int currentCar = 0;
	
	public enum GameOverReason
	{
		Victory,
		BossEscaped,
		OutOfCars
	}
	
	private void OnEnable()
	{
		BaseScene.PlayerScored += this.PlayerScored;
		BaseScene.GameStateChanged += this.GameStateChanged;
		
		if (!GameManager.Instance.EveryplayManager.IsSupported)
			_replayPanel.SetActive(false);
		
		SetCarIcons();
	}

	private void OnDisable()
	{
		BaseScene.PlayerScored -= this.PlayerScored;
		BaseScene.GameStateChanged -= this.GameStateChanged;
	}

	private float lastUpdate = 0;

	private void SetCarIcons()
	{
		int i = 0;
		int[] arr = PlayerDataManager.Instance.GetBossCars();
		foreach (int id in arr)
		{
			// A car id of 0 is looked up as car 1. Icons before _previousCarIndex are dimmed, the
			// icon at that index fades out, and later ones are drawn at full white. _cars needs at
			// least as many images as GetBossCars returns.
			CarContentInfoScriptable cInfo = ResourceManagerMono.Instance.GetCarContentInfo(id == 0 ? 1 : id);
			_cars[i].sprite = cInfo.Thumb;
			if (_previousCarIndex > i)
			{
				_cars[i].color = new Color(0, 0, 0, 0.5f);
			}
			else if (_previousCarIndex == i)
			{
				StartCoroutine(FadeCar(_cars[i]));
			}
			else
			{
				_cars[i].color = new Color(1, 1, 1, 1);
			}
			i++;
		}
	}

	private IEnumerator FadeCar(Image car)
	{
		Color c = Color.white;
		float l = 1;

		GameObject effect = Instantiate(carDisappearEffect, car.rectTransform.position, Quaternion.identity);
		effect.transform.parent = car.transform;
		while (l > 0)
		{

			// Brightness falls by 2 per second, so the fade takes about half a second. At l = 0.5
			// the colour is mid grey with alpha 0.75. The end state matches the dimmed icons:
			// black at alpha 0.5.
			l -= Time.deltaTime*2f;
			c.r = c.g = c.b = l;
			c.a = 0.5f + l / 2f;
			car.color = c;
			yield return null;
		}
		car.color = new Color(0, 0, 0, 0.5f);
	}

	void Update()
	{
		// lastUpdate moves by a fixed step instead of jumping to Time.time. After a long frame the
		// timer catches up over the following frames, one step per frame.
		if (Time.time > lastUpdate + updateRate)
		{
			lastUpdate += updateRate;
			UpdatePlayTime();
		}

		// Health is cast to float, so the fill is a fraction from 0 to 1 rather than an integer
		// division.
		_healthBar.fillAmount = (float)PlayerDataManager.Instance.RaidBossInfo.health / PlayerDataManager.Instance.RaidBossInfo.MaxHealth;
		_healthText.text = PlayerDataManager.Instance.RaidBossInfo.health + "/" + PlayerDataManager.Instance.RaidBossInfo.MaxHealth;

		if (_previousCarIndex != MatchSettings.Instance.P1CarIndex)
		{
			SetCarIcons();
			_previousCarIndex = MatchSettings.Instance.P1CarIndex;
		}
	}

	private void UpdatePlayTime()
	{
		if (MissionManager.Instance.IsEventRunning)
		{
			float f = MissionManager.Instance.EventTime;
			// The shown time is three seconds less than the event time, floored at zero. For
			// example, an event time of 8.6 truncates to 8 and shows 5, which is under 6, so the
			// timer pops if it had not already shown 5.
			int intPlayTime = Mathf.Max((int)f - 3, 0);

			if (intPlayTime < 6 && intPlayTime != oldIntPlayTime)
			{
				_timeRunningLowEffect.Play();
				_timerAnimation.Play("pop");
			}
			oldIntPlayTime = intPlayTime;
			this._playTimeText.text = string.Empty + intPlayTime;
			_playTimeText.color = intPlayTime > 0 ? activeTimerColor : inActiveTimerColor;
		}
		else
		{
			_playTimeText.color = inActiveTimerColor;
		}
	}
	
	private void GameStateChanged(GameStateEvent gameStateEvent)
	{
		switch (gameStateEvent)
		{
		case GameStateEvent.RoundStarted:
			_healthBar.transform.parent.parent.gameObject.SetActive(true);
			HideGameOver();
			PlayerDataManager.Instance.SetRaidBossUnavailable();
			break;
			
		case GameStateEvent.RoundEnded:
			bool justCompleted = MissionManager.Instance.IsCurrentlyComplete();
			Debug.LogError("Just Completed A Mission!!!! : " + justCompleted);
			// A completed mission hides the health bar and slides the reward bar into the middle
			// slot after 0.7 s. Either reward choice hides the slider panel and shows victory.
			if (justCompleted)
			{
				_healthBar.transform.parent.parent.gameObject.SetActive(false);
				Slider slider = _sliderPanelScript.missionCompleteBar;
				string missionDescription = LocalizationManager.Instance.GetString("choose_reward");
				slider.Init("", missionDescription, null);
				ChooseMissionReward r = _sliderPanelScript.missionCompleteBar.GetComponent<ChooseMissionReward>();
				r.NormalCallback = delegate
				{
					_sliderPanelScript.gameObject.SetActive(false);
					GameOver(GameOverReason.Victory);
				};
				r.DoubleCallback = delegate
				{
					_sliderPanelScript.gameObject.SetActive(false);
					GameOver(GameOverReason.Victory);
				};
				_sliderPanelScript.RunSlideAction(new SliderPanel.SlideAction(_sliderPanelScript.missionCompleteBar, SliderPanel.Animations.slideInFromRight, 0.7f, _sliderPanelScript.position3));
			}
			else if( MatchSettings.Instance.GetP1CarIndex() > 3)
			{
				GameOver(GameOverReason.OutOfCars);
			}
			else
			{
				GameOver(GameOverReason.BossEscaped);
			}
			break;
			
		case GameStateEvent.GameStarted:
			HideGameOver();
			break;
			
		case GameStateEvent.GameEnded:
			break;
		}
	}
	
	private void PlayerScored(int player, int score, bool playerWon)
	{
	}
	
	public void HideGameOver()
	{
		if (_messageBox.gameObject.activeInHierarchy)
		{
			_messageBox.gameObject.SetActive(false);
		}
	}
	
	public void GameOver(GameOverReason reason)
	{
		string mainMessage = string.Empty;
		string subMessage = string.Empty;
		
		// The event timer is stopped before any message is shown.
		MissionManager.Instance.ToggleEventTimer(false);
		
		switch (reason)
		{
		case GameOverReason.Victory:
			int lastStageCompleted = PlayerDataManager.Instance.RaidBossInfo.LastCompletedStage;
			// With StageCount 3 and LastCompletedStage 0, the message is "phase 1 completed" with
			// the return-to-lobby hint. Once LastCompletedStage + 1 reaches StageCount, the plain
			// win text shows with an empty sub line.
			if (lastStageCompleted + 1 < PlayerDataManager.Instance.RaidBossInfo.StageCount)
			{
				mainMessage = LocalizationManager.Instance.GetFormattedString("phase_x_completed", new string[] { (PlayerDataManager.Instance.RaidBossInfo.LastCompletedStage + 1).ToString() });
				subMessage = LocalizationManager.Instance.GetString("return_to_lobby_for_next_phase");
			}
			else
			{
				mainMessage = LocalizationManager.Instance.GetString("you_win");
				subMessage = string.Empty;
			}
			break;
		case GameOverReason.BossEscaped:
			mainMessage = LocalizationManager.Instance.GetString("boss_escaped");
			subMessage = LocalizationManager.Instance.GetString("almost_had_it");
			break;
		case GameOverReason.OutOfCars:
			mainMessage = LocalizationManager.Instance.GetString("out_of_cars");
			subMessage = LocalizationManager.Instance.GetString("almost_had_it");
			break;
		}
		
		_messageBox.Show(mainMessage, subMessage);
	}
	
	public void PlayLastRecording()
	{
		GameManager.Instance.EveryplayManager.PlayLastRecording();
	}
}
