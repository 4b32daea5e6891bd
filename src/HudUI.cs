/*
 * Drives the HUD's countdown labels and pause label from static events that OnEnable subscribes to
 * and OnDisable removes. One Text, suddenDeathTimer, shows either the last seconds before sudden
 * death or a mission's remaining time. On the server, the tick at five seconds also sends an RPC,
 * so clients run a local coroutine that feeds the same tick method. Pausing borrows that text and
 * remembers its visibility and content for unpausing, while game and round start and end events
 * toggle a flag that stops the tick handlers from showing it again.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

/// <summary>
/// The suddenDeathTimer can be used to countdown in sudden death mode or in mission time limit wins,
/// but not both at the same time. The mission timer will always take precedence.
/// </summary>
public partial class HudUI : MonoBehaviour
{
	public Text suddenDeathTimer;
	public Text mpCountdownTimer;
	public GameObject pauseText;

	/// <summary>
	/// Cached in Awake along with the starting scale, so the label can be restored to full size
	/// after ScaleOut has shrunk it.
	/// </summary>
	private RectTransform suddenDeathTimerRt;
	private Vector3 suddenDeathTimerOriginalScale;
	/// <summary>
	/// Set by any mission tick and cleared only in OnEnable; while true, sudden-death ticks return
	/// at once.
	/// </summary>
	private bool _timerUsedForMissions;
	/// <summary>
	/// Set when a game or round ends or mission time goes below zero, and cleared when a game or
	/// round starts; stops both tick handlers from reactivating the label.
	/// </summary>
	private bool _keepSuddenDeathTimerHidden;
	/// <summary>
	/// Non-null only while ScaleOut runs; ShowPauseText stops it and ScaleOut clears it when done.
	/// </summary>
	private Coroutine _scaleDownCoroutine;
	/// <summary>
	/// Snapshot taken by ShowPauseText and restored by HidePauseText.
	/// </summary>
	private bool _activeBeforePause;
	private string _textBeforePause;
	/// <summary>
	/// Kept so a game or round end can stop the client-side countdown.
	/// </summary>
	private Coroutine _suddenDeathCountdownRoutineClient;

	private void Awake()
	{
		suddenDeathTimerRt = suddenDeathTimer.gameObject.GetComponent<RectTransform>();
		suddenDeathTimerOriginalScale = suddenDeathTimerRt.localScale;

		suddenDeathTimer.color = new Color32(0, 198, 88, 255);
	}

	private void OnEnable()
	{
		// Cleared on every enable, so a sudden-death countdown can use the label again until a
		// mission tick claims it.
		_timerUsedForMissions = false;

		BaseScene.SuddenDeathTimerTick += SuddenDeathTimerTick;
		BaseScene.MissionTimerTick += MissionTimerTick;
		BaseScene.GameStateChanged += GameStateChanged;
		MultiplayerScene.CountdownTick += CountdownTick;
		Multiplayer.StartSuddenDeathTimer += StartSuddenDeathCountdown;
	}

	private void OnDisable()
	{
		BaseScene.SuddenDeathTimerTick -= SuddenDeathTimerTick;
		BaseScene.MissionTimerTick -= MissionTimerTick;
		BaseScene.GameStateChanged -= GameStateChanged;
		MultiplayerScene.CountdownTick -= CountdownTick;
		Multiplayer.StartSuddenDeathTimer -= StartSuddenDeathCountdown;
	}

	/// <summary>
	/// secondsLeft counts down to sudden death: above 5 hides the label, 5 to 0 shows the number
	/// with a beep, -1 shows the localized sudden-death text, -2 starts the shrink-out, and values
	/// below -2 change no label. For example, tick 3 sets "3" and beeps, and tick 0 also switches
	/// the music.
	/// </summary>
	private void SuddenDeathTimerTick(int secondsLeft)
	{
		if (_timerUsedForMissions)
			return;

		int howLongToShowSuddenDeath = 5;

		if (Plugins.MusicDirector.instance != null)
			Plugins.MusicDirector.instance.suddenDeathTimerSecondsLeft = (uint)secondsLeft;

		if (Plugins.MusicDirector.instance != null && secondsLeft == 0)
			Plugins.MusicDirector.instance.PlayMusic("game_play_three_hot", 0.4f, true, true, 1f, 0f, true);

		// Only the server, and only on the tick equal to 5, tells clients to start their own
		// countdown of the same length.
		if (NetworkServer.active && secondsLeft == howLongToShowSuddenDeath)
			SingletonBase<GameManager>.Instance.multiplayerSettings.player.CallRpcStartSuddenDeathCountdown(howLongToShowSuddenDeath);

		if (secondsLeft > howLongToShowSuddenDeath)
		{
			if (suddenDeathTimer.gameObject.activeSelf)
				suddenDeathTimer.gameObject.SetActive(false);
		}
		else if (secondsLeft >= -2)
		{
			// Scale is reset on reactivation because an earlier ScaleOut may have left it at or
			// below zero.
			if (!suddenDeathTimer.gameObject.activeSelf && !_keepSuddenDeathTimerHidden)
			{
				suddenDeathTimer.gameObject.SetActive(true);
				suddenDeathTimerRt.localScale = suddenDeathTimerOriginalScale;
				Debug.Log("Orig Scale: " + suddenDeathTimerRt.localScale);
			}

			if (secondsLeft == -1)
				suddenDeathTimer.text = SingletonBase<LocalizationManager>.Instance.GetString("sudden_death");
			else if (secondsLeft == -2)
				_scaleDownCoroutine = StartCoroutine(ScaleOut());
			else if (secondsLeft <= howLongToShowSuddenDeath)
			{
				suddenDeathTimer.text = secondsLeft.ToString();
				SingletonBase<AudioManager>.Instance.FXPlayOneShot("beep3", 0.3f, 1f, 0f, false);
			}
		}
	}

	/// <summary>
	/// Negative values hide the label, and 0 shows the localized "go". Positive values show the
	/// number, with one color for 3 and up, separate colors for 2 and 1, and another for 0.
	/// </summary>
	private void CountdownTick(int secondsLeft)
	{
		if (secondsLeft < 0 && mpCountdownTimer.gameObject.activeSelf)
		{
			mpCountdownTimer.gameObject.SetActive(false);
		}

		if (secondsLeft >= 0)
		{
			if (!mpCountdownTimer.gameObject.activeSelf)
			{
				mpCountdownTimer.gameObject.SetActive(true);
			}

			if (secondsLeft >= 3)
			{
				mpCountdownTimer.color = new Color32(255, 52, 52, 255);

			}
			else if (secondsLeft == 2)
			{
				mpCountdownTimer.color = new Color32(255, 152, 52, 255);
			}
			else if (secondsLeft == 1)
			{
				mpCountdownTimer.color = new Color32(255, 248, 52, 255);
			}
			else
			{
				mpCountdownTimer.color = new Color32(0, 198, 88, 255);
			}

			if (secondsLeft == 0)
				mpCountdownTimer.text = SingletonBase<LocalizationManager>.Instance.GetString("go");
			else
				mpCountdownTimer.text = secondsLeft.ToString();
		}
	}

	/// <summary>
	/// If the label is visible and not shrinking, its text is saved to restore later; otherwise it
	/// is marked as hidden before pause and shown anyway. Any shrink is stopped and the scale
	/// reset, so the label appears at full size.
	/// </summary>
	public void ShowPauseText()
	{
		if (suddenDeathTimer.gameObject.activeSelf && _scaleDownCoroutine == null)
		{
			_activeBeforePause = true;
			_textBeforePause = suddenDeathTimer.text;
		}
		else
		{
			_activeBeforePause = false;
			suddenDeathTimer.gameObject.SetActive(true);
		}

		if (_scaleDownCoroutine != null)
		{
			StopCoroutine(_scaleDownCoroutine);
			_scaleDownCoroutine = null;
		}

		suddenDeathTimerRt.localScale = suddenDeathTimerOriginalScale;

		pauseText.SetActive(true);

		pauseText.GetComponent<Text>().text = SingletonBase<LocalizationManager>.Instance.GetString("paused");
	}

	public void HidePauseText()
	{
		// A label that was hidden or mid-shrink at pause is hidden again instead of restored.
		if (_activeBeforePause)
		{
			suddenDeathTimerRt.localScale = suddenDeathTimerOriginalScale;
			suddenDeathTimer.text = _textBeforePause;
		}
		else
		{
			suddenDeathTimer.gameObject.SetActive(false);
		}

		pauseText.SetActive(false);
	}

	/// <summary>
	/// Subtracts 0.05 from x and y each frame until x is no longer positive, so a scale of 1 takes
	/// about 20 frames. It then hides the label and clears its handle.
	/// </summary>
	private IEnumerator ScaleOut()
	{
		var pulseAdd = new Vector3(0.05f, 0.05f, 0);

		while (suddenDeathTimerRt.localScale.x > 0)
		{
			suddenDeathTimerRt.localScale -= pulseAdd;
			yield return 0;
		}

		suddenDeathTimer.gameObject.SetActive(false);
		_scaleDownCoroutine = null;
	}

	/// <summary>
	/// Claims the shared label for the mission. A negative value hides it until the next game or
	/// round start, and the text is blank unless the mission sets ShowTimer.
	/// </summary>
	private void MissionTimerTick(int secondsLeft)
	{
		_timerUsedForMissions = true;

		if (!suddenDeathTimer.gameObject.activeSelf && !_keepSuddenDeathTimerHidden)
		{
			suddenDeathTimer.gameObject.SetActive(true);
		}

		if (secondsLeft < 0)
		{
			_keepSuddenDeathTimerHidden = true;
			suddenDeathTimer.gameObject.SetActive(false);
		}

		if (SingletonBase<MissionManager>.Instance.Mission != null && SingletonBase<MissionManager>.Instance.Mission.ShowTimer)
			suddenDeathTimer.text = secondsLeft.ToString();
		else
			suddenDeathTimer.text = string.Empty;

		if (SingletonBase<MissionManager>.Instance.Mission != null)
		{
			// Elapsed time is WinTime minus the time left, e.g. WinTime 60 with 45 left gives 15.
			SingletonBase<GameManager>.Instance.secondsSurvided = (int)(SingletonBase<MissionManager>.Instance.Mission.WinTime - secondsLeft);
		}
	}

	private void GameStateChanged(GameStateEvent gameStateEvent)
	{
		if (gameStateEvent == GameStateEvent.GameEnded || gameStateEvent == GameStateEvent.RoundEnded)
		{
			_keepSuddenDeathTimerHidden = true;
			suddenDeathTimer.gameObject.SetActive(false);
			if (_suddenDeathCountdownRoutineClient != null)
			{
				StopCoroutine(_suddenDeathCountdownRoutineClient);
			}
		}
		else if (gameStateEvent == GameStateEvent.GameStarted || gameStateEvent == GameStateEvent.RoundStarted)
		{
			_keepSuddenDeathTimerHidden = false;
		}
	}

	private void StartSuddenDeathCountdown(int timer)
	{
		_suddenDeathCountdownRoutineClient = StartCoroutine(SuddenDeathCountdownClientSide(timer));
	}

	/// <summary>
	/// Counts down in unscaled time and calls SuddenDeathTimerTick once each time the ceiling of
	/// the remaining time changes. From 5 it ticks 5, 4 … 0, -1, -2, then -3 and -4, which leave
	/// the label unchanged, and stops once the timer reaches -5 or below.
	/// </summary>
	private IEnumerator SuddenDeathCountdownClientSide(float timer)
	{
		// Starting one above the first value makes the first frame fire its tick.
		int previousTime = (int)(timer + 1);
		while (timer > -5)
		{
			int newTime = (int)Mathf.Ceil(timer);
			if (newTime != previousTime)
			{
				SuddenDeathTimerTick(newTime);
				previousTime = newTime;
			}

			// Frames lasting a second or more do not advance the timer, so one long frame cannot
			// skip several ticks.
			if (Time.unscaledDeltaTime < 1f)
				timer = timer - Time.unscaledDeltaTime;

			yield return null;
		}
	}
}
