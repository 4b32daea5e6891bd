/*
 * Tests menu jobs end to end: the settings toggles, unlocking mission pools with keys, completing
 * missions, the debug hardcore-mission buttons, Wi-Fi discovery, the Game scene's mode controller
 * and the GDPR data request. Each test loads the Menu scene, builds the screen it needs from bare
 * RectTransform objects through Ui and Screen, and drives it through its click handlers or Click.
 * Results are read from PlayerPrefs, the mixer, the player data or a local HTTP listener. Where
 * saving matters, PlayerDataManager.LoadGame reloads the save so the assertion covers what was
 * persisted. Content gives ResourceManagerMono its stadium layouts, and PoolCard is the ring's
 * card template.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using Serializer;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Networking;
using UnityEngine.UI;
using Xunit;

public class MenuJobsTests : GameTest
{
	[Fact]
	public void SettingsButtonsToggleThePrefsAndMuteTheMixer()
	{
		// A mixer with Ambient and FX groups, registered under the resource name the menu loads it
		// by.
		var mixer = new AudioMixer("Ambient", "FX");
		Engine.RegisterResource("AudioMixer1", mixer);
		Load(Scenes.Menu);
		Engine.Run(1f);
		Assert.Equal(1, PlayerPrefs.GetInt("MusicEnabled"));

		// Created without a parent; the settings screen receives it as its scroll view content.
		Transform content = Ui<RectTransform>(null, "Content").transform;
		Screen<SettingsMenu>(Canvas, s =>
		{
			// Each setting item is a Button holding an Image, plus a Text, which SettingsMenu
			// copies once per setting.
			var prefab = Ui<RectTransform>(null, "SettingItem").gameObject;
			Ui<Image>(Ui<Button>(prefab.transform, "Button").transform, "Image");
			Ui<Text>(prefab.transform, "Text");
			s.settingItemPrefab = prefab;
			s.scrollViewContent = (RectTransform)content;
			Set(s, "everyplayButton", new GameObject("Everyplay"));
			s.gameObject.SetActive(true);
		});
		// Three settings are built, in the order clicked below: music, sound effects, random
		// objects.
		Assert.Equal(3, content.childCount);

		Click(content.GetChild(0).Find("Button"));
		Assert.Equal(0, PlayerPrefs.GetInt("MusicEnabled"));
		// -80 dB is the mixer's floor, so the music is muted; enabling it again returns it to 0
		// dB.
		Assert.Equal(-80f, Mixer(mixer, "ambientVol"));
		Click(content.GetChild(0).Find("Button"));
		Assert.Equal(1, PlayerPrefs.GetInt("MusicEnabled"));
		Assert.Equal(0f, Mixer(mixer, "ambientVol"));

		Click(content.GetChild(1).Find("Button"));
		Assert.Equal(0, PlayerPrefs.GetInt("SoundFXEnabled"));
		// The sound-effects toggle mutes both the effects and the car engine parameters.
		Assert.Equal(-80f, Mixer(mixer, "fxVol"));
		Assert.Equal(-80f, Mixer(mixer, "carEngineVol"));

		Click(content.GetChild(2).Find("Button"));
		Assert.Equal(0, PlayerPrefs.GetInt("RandomObjectsEnabled"));
	}

	[Fact]
	public void KeysUnlockTheSelectedStadiumOnlyWhenThereAreEnough()
	{
		// Gives ResourceManagerMono an empty stadium layout for each pool.
		Content();
		Load(Scenes.Menu);
		PlayerDataObject data = PlayerDataManager.Instance.PlayerData;
		GameObject card = PoolCard();
		// Every pool's scroll view item name resolves to the same card template, so the ring can
		// build a card for each pool.
		foreach (MissionPool pool in data.missionPools) Engine.RegisterResource(pool.scrollViewItemPrefabName, card);
		MissionPoolRingView ring = null;
		MissionPoolMenu menu = Screen<MissionPoolMenu>(Canvas, m =>
		{
			m.titleText = Ui<Text>(m.transform, "Title");
			m.playButton = Ui<Button>(m.transform, "Play");
			m.playButtonMiddle = Ui<RectTransform>(m.transform, "PlayMiddle").gameObject;
			m.unlockButton = Ui<Button>(m.transform, "Unlock");
			m.unlockButtonMiddle = Ui<RectTransform>(m.transform, "UnlockMiddle").gameObject;
			m.lockedInfo = Ui<RectTransform>(m.transform, "LockedInfo").gameObject;
			m.unlockPriceLabel = Ui<Text>(m.transform, "Price");
			m.unlockButtonPriceLabel = Ui<Text>(m.transform, "UnlockPrice");
			m.ringView = ring = Ui<MissionPoolRingView>(m.transform, "Ring");
			m.gameObject.SetActive(true);
		});
		// Two frames let the menu and its ring view build their cards.
		Engine.Frames(2);
		data.keys = 4;
		// Index 3 is the aliens stadium, still locked, so the screen shows its locked info.
		ring.CurrentItem = 3;
		MissionPool aliens = ring.CurrentPool;
		Assert.Equal(MissionPoolType.AliensStadium, aliens.id);
		Assert.True(menu.lockedInfo.activeSelf);

		menu.UnlockSelectedMissionPool();
		// With 4 keys the unlock is refused and nothing is spent.
		Assert.Equal(4, data.keys);
		Assert.False(aliens.lockOpened);

		data.keys = 7;
		// RefreshButtons re-reads the key count, so the unlock button appears now that 7 keys are
		// enough.
		ring.RefreshButtons(aliens);
		Assert.True(menu.unlockButton.gameObject.activeSelf);
		menu.UnlockSelectedMissionPool();

		// The unlock costs 5 keys: 7 - 5 leaves 2, and 4 was below the price.
		Assert.Equal(2, data.keys);
		Assert.True(aliens.lockOpened);
		Assert.True(menu.playButton.gameObject.activeSelf);
		Assert.False(menu.unlockButton.gameObject.activeSelf);
		// The ring's card for the pool hides its lock image once the pool is open.
		Assert.False(ring.ObjectAtIndex(3, false).GetComponent<MissionPoolItem>().lockImage.gameObject.activeSelf);
		// Reloading the save shows both the spent keys and the open lock were persisted.
		PlayerDataManager.Instance.LoadGame();
		Assert.Equal(2, PlayerDataManager.Instance.PlayerData.keys);
		Assert.True(PlayerDataManager.Instance.PlayerData.missionPools.Cast<MissionPool>().Single(p => p.id == MissionPoolType.AliensStadium).lockOpened);
	}

	[Fact]
	public void MissionIsCompletedOnClaimOnceItsConditionIsMet()
	{
		var template = Asset<MissionTemplate>();
		Set(template, "_missionID", 101);
		Set(template, "missionPoolType", MissionPoolType.ClassicStadium);
		// The first mission needs two CollectItems steps and the second needs one; both belong to
		// the classic stadium.
		Set(template, "endConditions", new[] { new EndCondition(true, Utils.EndConditionType.CollectItems, 2) });
		Set(template, "useInvisibleHelmetForP2", true);
		var second = Asset<MissionTemplate>();
		Set(second, "_missionID", 102);
		Set(second, "missionPoolType", MissionPoolType.ClassicStadium);
		Set(second, "endConditions", new[] { new EndCondition(true, Utils.EndConditionType.CollectItems, 1) });
		// The templates are passed in order, so classic.missions[0] is mission 101 and missions[1]
		// is 102.
		Content(template, second);
		Load(Scenes.Menu);
		MissionManager missions = MissionManager.Instance;
		PlayerDataObject data = PlayerDataManager.Instance.PlayerData;
		MissionPool classic = data.missionPools.Cast<MissionPool>().Single(p => p.id == MissionPoolType.ClassicStadium);
		RuntimeMission mission = classic.missions[0];
		Assert.Equal(1, classic.missionsUnlocked);
		Assert.True(mission.UseInvisibleHelmetForP2);

		missions.SetUp(mission);
		// Each call adds one step, so the mission is complete only after the second call (2 of 2).
		missions.IncreaseConditionTypeBy(Utils.EndConditionType.CollectItems);
		Assert.False(missions.IsCurrentlyComplete());
		missions.IncreaseConditionTypeBy(Utils.EndConditionType.CollectItems);
		Assert.True(missions.IsCurrentlyComplete());
		// A mission that is complete stays the current mission until it is claimed.
		Assert.Same(mission, missions.Mission);

		// Claiming clears the current mission, saves it as Completed, counts it in the statistics
		// and unlocks the next mission (1 becomes 2).
		missions.CompleteMission(true);
		Assert.Null(missions.Mission);
		Assert.Equal(Utils.MissionCompletionType.Completed, data.MissionSaves[101].MissionCompletionState);
		Assert.Equal(1, data.statistics.MissionCompleted);
		Assert.Equal(2, classic.missionsUnlocked);
		Assert.True(missions.FirstCompletion);

		// The second mission, after a first one that has no hardcore version.
		missions.SetUp(classic.missions[1]);
		// Setting up another mission resets FirstCompletion, and claiming it unlocks a third
		// mission.
		Assert.False(missions.FirstCompletion);
		missions.CompleteMission(true);
		Assert.Equal(3, classic.missionsUnlocked);
	}

	[Fact]
	public void DebugToolsOpenAndCloseAllHardcoreMissionsPassOverAMissionWithoutOne()
	{
		var plain = Asset<MissionTemplate>();
		Set(plain, "_missionID", 201);
		var hardcore = Asset<MissionTemplate>();
		Set(hardcore, "_missionID", 203);
		Set(hardcore, "isHardCoreVersion", true);
		var withHardcore = Asset<MissionTemplate>();
		Set(withHardcore, "_missionID", 202);
		Set(withHardcore, "hardcoreVersion", hardcore);
		// Every template ends after one won game; only 202 points at a hardcore version, 203.
		foreach (MissionTemplate t in new[] { plain, hardcore, withHardcore }) Set(t, "endConditions", new[] { new EndCondition(true, Utils.EndConditionType.WinGames, 1) });
		// Only 201 and 202 go into the pool; 203 is reached through 202's hardcore reference.
		Content(plain, withHardcore);
		Load(Scenes.Menu);
		PlayerDataObject data = PlayerDataManager.Instance.PlayerData;
		var selector = new GameObject("Selector", typeof(RectTransform));
		selector.SetActive(false);
		// The selector template carries the four buttons that DebugToolsMissionPoolList wires on
		// each copy.
		foreach (string button in new[] { "UpButton", "DownButton", "openAllButton", "CloseAllButton" }) Ui<Button>(selector.transform, button);
		var template = selector.AddComponent<DebugToolsNumberSelector>();
		template.label = Ui<Text>(selector.transform, "Label");
		template.numberLabel = Ui<Text>(selector.transform, "Number");
		var go = new GameObject("MissionPools", typeof(RectTransform));
		go.AddComponent<DebugToolsMissionPoolList>().template = template;
		// One frame lets the list build its selectors from the player's pools.
		Engine.Frames(1);
		int pool = data.missionPools.Cast<MissionPool>().ToList().FindIndex(p => p.id == plain.MissionPoolType);
		// Each pool gets two selectors and the second of each pair serves hardcore missions, so
		// pool 0 uses child 1 and pool 2 uses child 5.
		Transform hardcoreSelector = go.transform.GetChild(2 * pool + 1);

		Click(hardcoreSelector.Find("openAllButton"));
		// Opening all hardcore missions passes over 201, which has none, and still completes 203.
		Assert.Equal(Utils.MissionCompletionType.Completed, data.MissionSaves[203].MissionCompletionState);
		Click(hardcoreSelector.Find("CloseAllButton"));
		// Closing them removes 203's save entry instead of marking it incomplete.
		Assert.False(data.MissionSaves.ContainsKey(203));
	}

	[Fact]
	public void WifiStartsBroadcastDiscoveryAndBackStopsIt()
	{
		Load(Scenes.Menu);
		// The coin counter prefab is replaced by a bare object whose active state is checked after
		// going back.
		GameObject.Find("Canvas").GetComponent<MenuHandler>().coinCounterPrefab = new GameObject("CoinCounter");
		var info = GameObject.Find("MultiplayerInfoScreen").GetComponent<MultiplayerInfoScreen>();
		// The info screen is wired while inactive; choosing Wi-Fi shows it.
		info.gameObject.SetActive(false);
		info.mainText = Ui<Text>(info.transform, "Main");
		info.subText = Ui<Text>(info.transform, "Sub");
		var menu = Screen<ModeSelectionMenu2P>(Canvas, m => m.gameObject.SetActive(true));

		menu.OnClickWifi();
		// Two and a half seconds let broadcast discovery start; nothing is hosting, so no game is
		// found.
		Engine.Run(2.5f);

		Assert.True(info.gameObject.activeSelf);
		Assert.Equal(Utils.GameMode.Multiplayer, GameManager.Instance.selectedGameMode);
		Assert.True(NetworkTransport.IsBroadcastDiscoveryRunning());
		Assert.False(NetworkConnector.gameFound);

		info.OnBackClicked();
		// Two frames let the back handler stop the transport and restore the menu.
		Engine.Frames(2);

		Assert.False(NetworkTransport.IsBroadcastDiscoveryRunning());
		Assert.False(NetworkTransport.IsStarted);
		Assert.False(info.gameObject.activeSelf);
		Assert.True(GameObject.Find("Canvas").GetComponent<MenuHandler>().coinCounterPrefab.activeSelf);
	}

	[Fact]
	public void GameSceneGetsTheControllerOfTheModeAndBackReturnsToTheMenu()
	{
		Load(Scenes.Menu);
		MatchSettings.Instance.gameMode = Utils.GameMode.Koth;
		// With Koth selected, the Game scene's SceneManager object gets a KothScene.
		Load(Scenes.Game);

		Assert.NotNull(GameObject.Find("SceneManager").GetComponent<KothScene>());

		GameObject.Find("Canvas").GetComponent<GameUI>().OnClickBack();
		// Two frames let the load back to the Menu finish before the active scene is checked.
		Engine.Frames(2);
		Assert.Equal(Scenes.Menu, UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void GdprRequestRefusesABadEmailAndPostsAValidRequestOnceToTheRegulationsAddress()
	{
		// Port 0 lets the OS pick a free port; the listener is stopped so that HttpListener can
		// bind the same port.
		var port = new TcpListener(IPAddress.Loopback, 0);
		port.Start();
		string url = "http://127.0.0.1:" + ((IPEndPoint)port.LocalEndpoint).Port + "/regulations/";
		port.Stop();
		using var listener = new HttpListener();
		listener.Prefixes.Add(url);
		listener.Start();
		// The request reads its address from this variable, which is cleared in finally; the using
		// declaration closes the listener.
		Environment.SetEnvironmentVariable("REGULATIONS_URL", url);
		try
		{
			Load(Scenes.Menu);
			var go = new GameObject("GDPRDataRequest", typeof(RectTransform));
			go.SetActive(false);
			go.transform.SetParent(GameObject.Find("Canvas").transform, false);
			var request = go.AddComponent<GDPRDataRequest>();
			// Fill gives the request's references objects named after their fields, which lets the
			// lines below find them by name.
			Fill(request);
			foreach (string checkmark in new[] { "checkmarkDataRetrieve", "checkmarkDataErasure", "checkmarkUnderstood" }) go.transform.Find(checkmark).gameObject.SetActive(false);
			go.SetActive(true);
			Engine.Frames(1);
			InputField email = go.transform.Find("emailText").GetComponent<InputField>();
			Text error = go.transform.Find("errorMessage").GetComponent<Text>();
			// Waiting for a request starts before anything is sent, so the POST cannot be missed.
			Task<HttpListenerContext> posted = listener.GetContextAsync();

			email.text = "player@example";
			request.OnClickDataRetrieve();
			request.OnClickIUnderstood();
			request.SendRequest();
			Engine.Run(0.5f);
			// An address without a top-level domain is refused with a fully opaque error, and no
			// POST arrives within 100 ms.
			Assert.Equal("Please enter a valid email address.", error.text);
			Assert.Equal(1f, error.color.a);
			Assert.False(posted.Wait(100));

			email.text = "player@example.com";
			request.SendRequest();
			// The request is sent as engine frames run, so frames are pumped, up to 200 at 10 ms
			// each, until the POST arrives.
			for (int i = 0; i < 200 && !posted.IsCompleted; i++) { Engine.Frames(1); Thread.Sleep(10); }
			// A valid address hides the error again by setting its alpha to 0.
			Assert.Equal(0f, error.color.a);
			Assert.True(posted.IsCompleted);
			HttpListenerRequest post = posted.Result.Request;
			Assert.Equal("POST", post.HttpMethod);
			var form = HttpUtility.ParseQueryString(new StreamReader(post.InputStream).ReadToEnd());
			// The form body carries the email, the request type chosen by OnClickDataRetrieve, the
			// id type, and an advertising id that must parse as a GUID.
			Assert.Equal(new[] { "player@example.com", "retrieve", "com.driveaheadgame.adid" }, new[] { form["email"], form["requestType"], form["idType"] });
			Assert.True(Guid.TryParse(form["adId"], out _));
			// Closing the response finishes the request on the game side.
			posted.Result.Response.Close();
			Task<HttpListenerContext> again = listener.GetContextAsync();
			Engine.Run(0.5f);
			// A second request must not arrive, so each SendRequest posts once.
			Assert.False(again.Wait(200));
		}
		finally
		{
			Environment.SetEnvironmentVariable("REGULATIONS_URL", null);
		}
	}

	/// <summary>The content asset the inspector gives ResourceManagerMono: a stadium layout per pool, holding the given missions.</summary>
	static void Content(params MissionTemplate[] missions)
	{
		var content = Asset<ContentInfoReferences>();
		Set(content, "_stadiumLayouts", Stadiums(missions));
		ResourceManager(content);
	}


	/// <summary>
	/// The ring's card template: inactive, with a Content child holding the images, the lock and
	/// the completed-missions text, and one background sprite.
	/// </summary>
	static GameObject PoolCard()
	{
		var card = new GameObject("PoolCard", typeof(RectTransform));
		card.SetActive(false);
		var item = card.AddComponent<MissionPoolItem>();
		Transform content = Ui<RectTransform>(card.transform, "Content");
		Ui<Image>(content, "Image");
		Ui<Image>(content, "ScreenBG");
		item.lockImage = Ui<Image>(content, "Lock");
		item.completedMissionsText = Ui<Text>(content, "Completed");
		item.bgSprites = new Sprite[1];
		return card;
	}

	static float Mixer(AudioMixer mixer, string name)
	{
		// Fails the test if the mixer has no exposed parameter by that name.
		Assert.True(mixer.GetFloat(name, out float value));
		return value;
	}

	/// <summary>The scene's Canvas, which the menu screens stand under.</summary>
	static Transform Canvas { get { return GameObject.Find("Canvas").transform; } }

	static T Ui<T>(Transform parent, string name) where T : Component
	{
		var go = new GameObject(name, typeof(RectTransform));
		// A null parent leaves the object at the scene root.
		if (parent != null) go.transform.SetParent(parent, false);
		// T may be RectTransform, which the object already has, so the existing component is
		// returned instead of adding a second one.
		return go.GetComponent<T>() ?? go.AddComponent<T>();
	}

}
