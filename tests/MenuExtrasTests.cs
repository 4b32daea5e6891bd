/*
 * Tests three menu extras: the statistics screen, the bobblehead's promotion bubble and the debug
 * tools. StartMenu subscribes a sceneLoaded handler before loading the Menu, so each test's scene
 * callback adds its screens and inspector references on every later Menu load as well. The
 * callback runs before MenuHandler.Start, so the screens exist when the menu enters its first one.
 * The tests then call the UI handlers directly and step the engine with Engine.Frames or
 * Engine.Run so that transitions, coroutines and saves can finish. MainMenuBobblehead and
 * Bobblehead wire the main menu and the bubble that the promotion test reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Serializer;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using Utils;
using Xunit;

public class MenuExtrasTests : GameTest
{

	[Fact]
	public void StatisticsScreenShowsTheCurrentStatisticsEachTimeItIsEnteredAndItsShareButtonGrantsTheAchievement()
	{
		// Assigned inside the StartMenu callback while the Menu scene loads, then read by the test
		// body.
		MenuScreenBase main = null;
		MenuButton button = null;
		StatisticsMenu stats = null;
		StartMenu(handler =>
		{
			main = Screen<MenuScreenBase>(handler.transform);
			// Setting targetMenu to Statistics makes button.Transition open the statistics screen
			// from the main menu.
			button = Child(main.gameObject, "StatisticsButton", typeof(MenuButton)).GetComponent<MenuButton>();
			button.targetMenu = Menus.Statistics;
			stats = Screen<StatisticsMenu>(handler.transform, s =>
			{
				s.contentGameObject = Child(s.gameObject, "Content", typeof(RectTransform)).GetComponent<RectTransform>();
				GameObject assets = new GameObject("Assets");
				// The parent is inactive, so the prefab templates under it run none of their
				// components until the menu instantiates them.
				assets.SetActive(false);
				s.scrollTilePrefab = s.leftTilePrefab = s.rightTilePrefab = Child(assets, "Tile", typeof(RectTransform));
				// Value is added before Title, so GetComponentsInChildren returns each tile's
				// texts as value then title, which puts values at even indexes and titles at odd
				// ones.
				Child(s.scrollTilePrefab, "Value", typeof(Text));
				Child(s.scrollTilePrefab, "Title", typeof(Text));
				s.headerTilePrefab = s.footerTilePrefab = Child(assets, "Header", typeof(RectTransform));
				s.screenshotCamPrefab = Child(assets, "Camera", typeof(Camera));
				s.screenshotCanvasPrefab = Child(assets, "Canvas", typeof(RectTransform), typeof(Canvas));
				handler.notifyPopoupPrefab = Child(assets, "Notify", typeof(RectTransform), typeof(Popup));
			});
			handler.mainMenuObj = main.gameObject;
			handler.statisticsMenuObj = stats.gameObject;
		}, Items(Enumerable.Range(1, 8), Enumerable.Range(1, 10), Enumerable.Range(1, 5)));
		GameManager.Instance.AchievementManager.Initialize();
		// The statistics change after the menu has loaded but before the screen is entered, so the
		// values checked later must have been read when the screen opened.
		Data.statistics.HelmetSmashed += 7;
		Data.statistics.gamesPlayed1PScore = 12;
		Data.statistics.IncreasePlayTimesToCar(3);
		Data.statistics.AddKillToNemesis(4);

		button.Transition();
		Engine.Frames(1);
		Transitioned(main, stats);
		Text[] texts = stats.contentGameObject.GetComponentsInChildren<Text>();
		// The index in Where counts positions in texts, so i % 2 splits the paired tile texts into
		// values and titles.
		string[] values = texts.Where((t, i) => i % 2 == 0).Select(t => t.text).ToArray();
		string[] titles = texts.Where((t, i) => i % 2 == 1).Select(t => t.text).ToArray();
		// Twenty values mean forty texts, which is twenty tiles of one value and one title each.
		Assert.Equal(20, values.Length);
		// Each ratio is owned over available: 5/8 = 62.5%, 5/10 = 50.0%, 5/5 = 100.0%, followed by
		// the twelve single-player games.
		Assert.Equal(new[] { "5/8    62.5%", "5/10    50.0%", "5/5    100.0%", "12" }, values.Take(4));
		Assert.Equal("Single player matches played", titles[3]);
		Assert.Equal("7", values[Array.IndexOf(titles, "Helmets smashed")]);
		// IncreasePlayTimesToCar(3) makes car 3 the favourite, and its name key "car3" is what the
		// tile shows; nemesis 4 gives "car4" the same way.
		Assert.Equal("car3", values[Array.IndexOf(titles, "Favourite car")]);
		Assert.Equal("car4", values[Array.IndexOf(titles, "Deadliest nemesis")]);

		stats.TransitionToPreviousScreen();
		Transitioned(stats, main);
		// Granting exactly car 7's bolt price makes the purchase affordable, so it must succeed.
		PlayerDataManager.Instance.AddBolts(ResourceManagerMono.Instance.GetContentInfoForItem(ItemType.Car, 7).GetBoltPrice());
		Assert.True(PlayerDataManager.Instance.PurchaseContentItemWithBolts(ItemType.Car, 7));
		button.Transition();
		Engine.Frames(1);
		Transitioned(main, stats);
		// Owning one more car turns the first row into 6/8 = 75.0%, which shows the screen
		// rebuilds its tiles on each entry.
		Assert.Equal("6/8    75.0%", stats.contentGameObject.GetComponentInChildren<Text>().text);

		stats.ShareButtonOnClick();
		// A second of engine time lets the share flow finish before the achievements are read.
		Engine.Run(1f);
		IAchievement[] reported = null;
		Social.LoadAchievements(a => reported = a);
		// One frame lets the LoadAchievements callback run and fill reported.
		Engine.Frames(1);
		Assert.Equal(100.0, reported.Single(a => a.id == "YOUR_ACHIEVEMENT_ID_17").percentCompleted);
	}

	[Fact]
	public void BobbleheadShowsTheKothPromotionOnceAndItsButtonStartsAKothMatch()
	{
		// While false, the first Menu load inside StartMenu builds no main menu, so the bubble is
		// built only on the reload after the collection and promotion count are set.
		bool mainMenu = false;
		BobbleheadBubble bubble = null;
		StartMenu(handler => { if (mainMenu) bubble = MainMenuBobblehead(handler); }, Enumerable.Range(60, 4).Select(id => Item<HelmetContentInfoScriptable>(ItemType.Helmet, id, Rarity.Legendary)).ToArray());
		// Owning the four legendary helmets 60 to 63 raises the player to level 3, which the next
		// line checks.
		foreach (int id in Enumerable.Range(60, 4)) GameManager.Instance.AddItemToPlayersCollection(ItemType.Helmet, id);
		Assert.Equal(3, GameManager.Instance.PlayerLevel);
		// Starts the promotion counter at 2, so showing one promotion makes it 3.
		Data.seenPromotionItemsCount = 2;

		mainMenu = true;
		Load(Scenes.Menu);
		Engine.Run(1f);
		Assert.Equal(14, bubble.item.id);
		Assert.True(bubble.button1.activeSelf);
		Assert.Equal("King of the Hill is waiting for you!", bubble.textElement.text);
		// Once the promotion has been shown, no further promotion item is available in this visit.
		Assert.False(GameManager.Instance.PromotionManager.IsNextPromotionItemAvailable());
		// Reloading the save proves the seen record was written: item 14 seen once, with lastIndex
		// 2 and the counter raised to 3.
		PlayerDataManager.Instance.LoadGame();
		PromotionSeenData seen = Data.seenPromotionItems[14];
		Assert.Equal(new[] { 1, 2, 3 }, new[] { seen.times, seen.lastIndex, Data.seenPromotionItemsCount });

		bubble.Btn1Selected();
		// Two frames let the scene load finish before the active scene is checked.
		Engine.Frames(2);
		Assert.Equal(Scenes.Game, SceneManager.GetActiveScene().name);
		Assert.Equal(new[] { GameMode.Koth, GameMode.Koth }, new[] { MatchSettings.Instance.gameMode, GameManager.Instance.selectedGameMode });
		Assert.True(MatchSettings.Instance.p2AIOn);

		Load(Scenes.Menu);
		Engine.Run(1f);
		// On the next visit the bubble offers item 7, while item 14 keeps times at 1 and item 7 is
		// recorded with lastIndex 3.
		Assert.Equal(7, bubble.item.id);
		Assert.Equal(new[] { 1, 3 }, new[] { Data.seenPromotionItems[14].times, Data.seenPromotionItems[7].lastIndex });
	}

	[Fact]
	public void DebugToolsEditCoinsAndCompleteTheMissionOnlyInADebugBuild()
	{
		// The variable decides whether the debug tools exist; its old value is restored in finally
		// so later tests see it unchanged.
		string old = Environment.GetEnvironmentVariable("UNITY_DEBUG_BUILD");
		try
		{
			// Without the variable, neither the menu's DebugToolsBehaviour nor the game's
			// InGameDebugMenu is present.
			Environment.SetEnvironmentVariable("UNITY_DEBUG_BUILD", null);
			StartMenu(handler => { });
			Assert.Null(UnityEngine.Object.FindObjectOfType<DebugToolsBehaviour>());
			Load(Scenes.Game);
			Assert.Null(UnityEngine.Object.FindObjectOfType<InGameDebugMenu>());

			Environment.SetEnvironmentVariable("UNITY_DEBUG_BUILD", "1");
			Load(Scenes.Menu);
			DebugToolsBehaviour tools = UnityEngine.Object.FindObjectOfType<DebugToolsBehaviour>();
			tools.ChangeCoinBalance(500);
			Assert.Equal(500, Data.coins);
			tools.ChangeCoinBalance(-800);
			// Removing 800 from 500 leaves 0 rather than -300, so the balance stops at zero.
			Assert.Equal(0, Data.coins);
			tools.AddPlayedKothGames();
			// Reloading the save proves the added Koth game was saved, not only counted in memory.
			PlayerDataManager.Instance.LoadGame();
			Assert.Equal(1, Data.statistics.GamesPlayed1PKot);

			MissionTemplate template = Asset<MissionTemplate>();
			// One CollectItems condition of 3, set up before the Game loads, gives the debug menu
			// a mission that is not yet complete.
			Set(template, "endConditions", new[] { new EndCondition(true, EndConditionType.CollectItems, 3) });
			MissionManager.Instance.SetUp(new RuntimeMission(template));
			Load(Scenes.Game);
			InGameDebugMenu debug = UnityEngine.Object.FindObjectOfType<InGameDebugMenu>();
			Assert.True(debug.gameObject.activeSelf);
			// Gives GameUI a coin counter object before OnClickGiveCoins runs.
			GameObject.Find("Canvas").GetComponent<GameUI>().coinCounter = new GameObject("CoinCounter");

			debug.OnClickGiveCoins();
			// The balance was 0 after the clamp, so giving coins adds exactly 60.
			Assert.Equal(60, Data.coins);
			Assert.False(MissionManager.Instance.IsCurrentlyComplete());
			debug.OnClickCompleteCurrentMission();
			Assert.True(MissionManager.Instance.IsCurrentlyComplete());
		}
		finally
		{
			Environment.SetEnvironmentVariable("UNITY_DEBUG_BUILD", old);
		}
	}

	/// <summary>The main menu as the menu's first screen, which MenuHandler.Start enters, with its bobblehead.</summary>
	static BobbleheadBubble MainMenuBobblehead(MenuHandler handler)
	{
		handler.coinCounterPrefab = Child(handler.gameObject, "CoinCounter");
		// All six button references point at one child, which is enough for MainMenu to run.
		MainMenu main = Screen<MainMenu>(handler.transform, m => m.garageButton = m.casinoButton = m.playButton = m.logo = m.garageGuide = m.prizeMachineGuide = Child(m.gameObject, "Button"));
		handler.mainMenuObj = main.gameObject;
		// The bobblehead comes from the loaded scene; Bobblehead then gives it the inspector
		// fields and the bubble.
		main.bobblehead = UnityEngine.Object.FindObjectOfType<BobbleheadController>();
		return Bobblehead(main.bobblehead);
	}

	/// <summary>The bobblehead's inspector: its rotation points, curves and default bubble (text, button, dismiss button).</summary>
	static BobbleheadBubble Bobblehead(BobbleheadController bobblehead)
	{
		bobblehead.rotationPoint = Child(bobblehead.gameObject, "Rotation");
		bobblehead.handRotationPoint = Child(bobblehead.gameObject, "Hand");
		bobblehead.easingCurve = new AnimationCurve();
		bobblehead.wobbleCurve = new AnimationCurve();
		GameObject go = Child(bobblehead.gameObject, "Bubble", typeof(RectTransform));
		// The bubble starts hidden, like the bobblehead's default bubble before it speaks.
		go.SetActive(false);
		BobbleheadBubble bubble = go.AddComponent<BobbleheadBubble>();
		bubble.textElement = Child(go, "Text", typeof(Text)).GetComponent<Text>();
		bubble.button1 = Child(go, "Button1", typeof(Button));
		bubble.button1Text = Child(bubble.button1, "Text", typeof(Text)).GetComponent<Text>();
		bubble.dismissButton = Child(go, "Dismiss", typeof(SoundButton)).GetComponent<SoundButton>();
		bobblehead.defaultBubble = bubble;
		return bubble;
	}

	/// <summary>Starts the menu after the tutorial with the given content as ResourceManagerMono's inspector asset; scene adds the screens the test needs before the menu starts.</summary>
	static void StartMenu(Action<MenuHandler> scene, params ContentInfoScriptable[] items)
	{
		// Marks the tutorial done so the Menu load opens the menu instead of the tutorial.
		PlayerPrefs.SetInt("tutorialCompleted", 1);
		Theme();
		ContentInfoReferences references = Asset<ContentInfoReferences>();
		// The items are split by ItemType into the three lists; ItemType.Level entries are the
		// arenas.
		Set(references, "_carContentInfoEntries", items.Where(i => i.ItemType == ItemType.Car).ToArray());
		Set(references, "_helmetContentInfoEntries", items.Where(i => i.ItemType == ItemType.Helmet).ToArray());
		Set(references, "_arenaContentInfoEntries", items.Where(i => i.ItemType == ItemType.Level).ToArray());
		// The handler stays subscribed after StartMenu returns, so it runs on every later scene
		// load, but only Menu loads call scene.
		SceneManager.sceneLoaded += (s, mode) =>
		{
			// The references asset is set again on each load, before the scene's Start methods
			// run, so ResourceManagerMono always reads the test's content.
			Set(ResourceManagerMono.Instance, "_contentInfoReferencesAsset", references);
			if (s.name == Scenes.Menu) scene(UnityEngine.Object.FindObjectOfType<MenuHandler>());
		};
		Load(Scenes.Menu);
	}

	static ContentInfoScriptable[] Items(IEnumerable<int> cars, IEnumerable<int> helmets, IEnumerable<int> arenas)
	{
		// The first Select is cast to the base type so that the helmet and arena sequences can be
		// concatenated onto it.
		return cars.Select(id => (ContentInfoScriptable)Item<CarContentInfoScriptable>(ItemType.Car, id))
			.Concat(helmets.Select(id => Item<HelmetContentInfoScriptable>(ItemType.Helmet, id)))
			.Concat(arenas.Select(id => Item<ArenaContentInfoScriptable>(ItemType.Level, id))).ToArray();
	}
}
