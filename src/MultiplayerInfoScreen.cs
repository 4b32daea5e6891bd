/*
 * Drives the multiplayer waiting panel. Each Show method fills the main and sub text with
 * localized strings and the current font, and switches the optional win text, ready icon and
 * download button on or off. The opponent-left and disconnected screens start a five-second
 * countdown; when it ends, the default screen returns and the NetworkConnector is asked to find a
 * new game, receiving this panel's GameObject. Back input, from Escape or a button, runs once per
 * enable: in the Game scene it first tells the opponent this player left, then it stops host and
 * client, shuts the transport down and hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using System.Collections;
using Utils;

public class MultiplayerInfoScreen : MonoBehaviour
{
	// need reference here for localization
	public Text mainText;
	public Text subText;
	public GameObject winText;
	public GameObject readyIcon;
	public GameObject downloadButton;
	/// <summary>
	/// Guards OnBackClicked so the shutdown coroutine starts at most once each time the panel is
	/// enabled; OnEnable resets it.
	/// </summary>
	private bool _backClickedAlready = false;

	// Unity callbacks
	void OnEnable()
	{
		if (winText != null)
		{
			winText.SetActive(false);
		}
		ShowDefaultScreen();
		if (readyIcon != null)
		{
			readyIcon.SetActive(false);
		}
		// Switches the input manager's back-button handling off while the panel is shown, because
		// Update reacts to Escape here; OnDisable switches it back on.
		InputManager.Instance.EnableAndroidBackButton(false);
		_backClickedAlready = false;
	}

	void OnDisable()
	{
		InputManager.Instance.EnableAndroidBackButton(true);
	}

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			OnBackClicked();
		}
	}

	// public methods
	public void ShowOpponentLeftScreen(bool showWinMessage)
	{
		mainText.text = LocalizationManager.Instance.GetString("opponent_left");
		mainText.font = LocalizationManager.Instance.GetCurrentFontFamily();
		// The countdown writes only subText, so the win message set below on mainText and winText
		// is left alone.
		StartCoroutine(CountdownToMatchmaking(5f));
		if (showWinMessage && winText != null)
		{
			Text _winText = winText.GetComponent<Text>();
			_winText.text = LocalizationManager.Instance.GetString("you_win");
			_winText.font = LocalizationManager.Instance.GetCurrentFontFamily();
			winText.SetActive(true);
			_winText.color = new Color32(67, 167, 248, 255);
		}
	}

	public void ShowDefaultScreen()
	{
		mainText.text = LocalizationManager.Instance.GetString("waiting_opponent");
		subText.text = LocalizationManager.Instance.GetString("use_same_wifi");
		mainText.font = LocalizationManager.Instance.GetCurrentFontFamily();
		subText.font = LocalizationManager.Instance.GetCurrentFontFamily();
		if (downloadButton != null)
		{
			downloadButton.SetActive(false);
		}
	}

	public void ShowReadyToReplayScreen()
	{
		mainText.text = LocalizationManager.Instance.GetString("waiting_opponent");
		mainText.font = LocalizationManager.Instance.GetCurrentFontFamily();
		// The sub line is cleared, so the wifi hint from the default screen is not shown while
		// waiting for a replay.
		subText.text = string.Empty;
		if (readyIcon != null)
		{
			readyIcon.SetActive(true);
		}
	}

	public void ShowVersionMismatchScreen()
	{
		mainText.text = LocalizationManager.Instance.GetString("update_required");
		mainText.font = LocalizationManager.Instance.GetCurrentFontFamily();
		subText.text = LocalizationManager.Instance.GetString("download");
		subText.font = LocalizationManager.Instance.GetCurrentFontFamily();
		if (downloadButton != null)
		{
			downloadButton.SetActive(true);
		}
	}
	
	public void ShowDisconnectedScreen()
	{
		mainText.text = LocalizationManager.Instance.GetString("network_error");
		mainText.font = LocalizationManager.Instance.GetCurrentFontFamily();
		StartCoroutine(CountdownToMatchmaking(5f));
	}

	public void OnclickDownload()
	{
		Application.OpenURL("market://details?id=com.pribevik.driveahead");
	}

	public void OnBackClicked()
	{
		if (!_backClickedAlready)
		{
			// Looks up the menu by the GameObject name "Canvas". If that lookup throws, the
			// coroutine never starts and the guard flag stays false.
			GameObject.Find("Canvas").GetComponent<MenuHandler>().ToggleCoinCounter(true);
			StartCoroutine(GoBack());
			_backClickedAlready = true;
		}
	}

	private IEnumerator GoBack()
	{
		// The opponent is told only in the Game scene. The host sends an RPC and a client sends a
		// command. Then half a second of unscaled time passes before the connection stops, and it
		// still passes when the time scale is zero.
		if (NetworkManager.networkSceneName.Equals("Game"))
		{
			// disconnect properly from multiplayer game
			MyNetworkManager.disconnectionInfo.disconnectedMyself = true;
			if (NetworkServer.active)
			{
				GameManager.Instance.multiplayerSettings.player.CallRpcOpponentLeft(true);
			}
			else
			{
				GameManager.Instance.multiplayerSettings.player.CallCmdOpponentLeft(true);
			}
			yield return StartCoroutine(CoroutineUtils.WaitForUnscaledSeconds(0.5f));
		}

		// Host and client are checked separately, so a pure client only reaches StopClient.
		if (NetworkServer.active)
		{
			NetworkManager.singleton.StopHost();
		}

		if (NetworkClient.active)
		{
			NetworkManager.singleton.StopClient();
		}

		NetworkConnector connector = GameManager.Instance.GetComponent<NetworkConnector>();
		// Matchmaking is stopped and the transport shut down only when the connector marks the
		// transport as started. The flag is cleared in every case.
		if (connector.networkTransportStarted)
		{
			GameManager.Instance.GetComponent<NetworkConnector>().StopMatchmaking(true);
			NetworkTransport.Shutdown();
		}
		connector.networkTransportStarted = false;

		// Deactivating the panel runs OnDisable, which restores back-button handling.
		gameObject.SetActive(false);
	}

	private IEnumerator CountdownToMatchmaking(float n)
	{
		// Counts down by unscaled frame time and shows whole seconds rounded up. With n = 5 the
		// first frame shows 5, and after 0.3 s n is 4.7, still shown as 5. The text changes to 4
		// once n reaches 4, and it shows 1 for values from 1 down to just above 0.
		while (n > 0)
		{
			subText.text = LocalizationManager.Instance.GetFormattedString("searching_opponent_in_x_seconds", new string[1] { Mathf.Ceil(n).ToString() });
			subText.font = LocalizationManager.Instance.GetCurrentFontFamily();
			yield return null;
			n -= Time.unscaledDeltaTime;
		}

		ShowDefaultScreen();
		var gman = GameManager.Instance;
		// The level is reset to 0 and Multiplayer is selected before FindGame runs.
		MatchSettings.Instance.level = 0;
		gman.selectedGameMode = Utils.GameMode.Multiplayer;
		gman.GetComponent<NetworkConnector>().FindGame(gameObject);
	}

	/// <summary>
	/// Stops matchmaking and restarts the transport from scratch, then starts a host directly; the
	/// client variant below does the same before starting a client.
	/// </summary>
	public void OnDebugStartHostClicked()
	{
		GameManager.Instance.GetComponent<NetworkConnector>().StopMatchmaking(true);
		NetworkTransport.Shutdown();
		NetworkTransport.Init();
		NetworkManager.singleton.StartHost();
	}

	public void OnDebugStartClientClicked()
	{
		GameManager.Instance.GetComponent<NetworkConnector>().StopMatchmaking(true);
		NetworkTransport.Shutdown();
		NetworkTransport.Init();
		NetworkManager.singleton.StartClient();
	}
}
