/*
 * Two-player mode screen offering local play or a Wi-Fi match. On entry it reads the disconnection
 * info left by MyNetworkManager, shows the matching message on the sibling MultiplayerInfoScreen,
 * then clears that info so the message appears only once. Wi-Fi play activates the same info
 * screen and hands it to NetworkConnector to find a game.
 */
using System.Collections.Generic;
using UnityEngine;

public class ModeSelectionMenu2P : MenuScreenBase
{
	private GameObject _multiplayerInfoScreen;

	private GameObject GetMultiplayerInfoScreen()
	{
		if (_multiplayerInfoScreen == null)
		{
			// Looked up once by name among the parent's children, then cached.
			_multiplayerInfoScreen = base.transform.parent.Find("MultiplayerInfoScreen").gameObject;
		}
		return _multiplayerInfoScreen;
	}

	protected override void Start()
	{
	}

	protected override void OnEnable()
	{
		base.OnEnable();
	}

	public override void DidEnterMenu()
	{
		base.DidEnterMenu();
		// Messages only appear when the player did not disconnect themselves; any other error
		// shows nothing.
		if (!MyNetworkManager.disconnectionInfo.disconnectedMyself && MyNetworkManager.disconnectionInfo.error == MultiplayerErrors.OpponentLeft)
		{
			GetMultiplayerInfoScreen().SetActive(true);
			GetMultiplayerInfoScreen().GetComponent<MultiplayerInfoScreen>().ShowOpponentLeftScreen(false);
		}
		else if (!MyNetworkManager.disconnectionInfo.disconnectedMyself && MyNetworkManager.disconnectionInfo.error == MultiplayerErrors.OpponentLeftMidGame)
		{
			GetMultiplayerInfoScreen().SetActive(true);
			GetMultiplayerInfoScreen().GetComponent<MultiplayerInfoScreen>().ShowOpponentLeftScreen(true);
		}
		else if (!MyNetworkManager.disconnectionInfo.disconnectedMyself && MyNetworkManager.disconnectionInfo.error == MultiplayerErrors.NetworkProblem)
		{
			GetMultiplayerInfoScreen().SetActive(true);
			GetMultiplayerInfoScreen().GetComponent<MultiplayerInfoScreen>().ShowDisconnectedScreen();
		}
		// Reset on every entry, whether or not a message was shown.
		MyNetworkManager.disconnectionInfo.error = MultiplayerErrors.None;
		MyNetworkManager.disconnectionInfo.disconnectedMyself = false;
	}

	public void OnClickLocal()
	{
		_gman.selectedGameMode = Utils.GameMode.Classic;
		// Local matches start both players with helmet 0.
		SingletonBase<MatchSettings>.Instance.p1Helmet = 0;
		SingletonBase<MatchSettings>.Instance.p2Helmet = 0;
		TransitionToNextScreen(Utils.Menus.CarSelection);
	}

	public void OnClickWifi()
	{
		// The level is forced to 0 before searching, and the coin counter is hidden.
		SingletonBase<MatchSettings>.Instance.level = 0;
		_gman.selectedGameMode = Utils.GameMode.Multiplayer;
		GameObject multiplayerInfoScreen = GetMultiplayerInfoScreen();
		multiplayerInfoScreen.SetActive(true);
		SingletonBase<GameManager>.Instance.GetComponent<NetworkConnector>().FindGame(multiplayerInfoScreen);
		MenuHandlerScript.ToggleCoinCounter(false);
	}

	public void OnClickSports()
	{
		List<KeyValuePair<string, object>> properties = new List<KeyValuePair<string, object>>
		{
			new KeyValuePair<string, object>("Country_code", SingletonBase<PlayerDataManager>.Instance.PlayerData.countryCode),
			new KeyValuePair<string, object>("From", "ModeSelectionMenu2P")
		};
		// Same analytics event as the main mode menu, tagged with this screen's name.
		AnalyticsController.GenericAnalyticsEvent("CrossPromoClickedSports", properties, 0f, true);
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.pribevik.driveaheadsports");
	}
}
