/*
 * Plays full menu-to-match flows for King of the Hill and the event soccer match, then checks
 * coins, scores and statistics through a reloaded save. StartMenu must run first: it fills the
 * static _assets with inactive prefab templates, registers resources by path and builds the
 * content references. Its sceneLoaded handler wires the mode selection and car selection screens
 * on each Menu load, and GameScene registers a Game scene builder that also reads _assets. Fill
 * stands in for the inspector by giving every unset serialized reference its own child object. Hit
 * and SendMessage deliver collisions and triggers by hand.
 */
using System;
using System.Linq;
using System.Reflection;
using Serializer;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using Utils;
using Xunit;

public class ModeMatchTests : GameTest
{
	/// <summary>
	/// Parent of every prefab template, assigned by StartMenu and read by ArenaPrefab and the Game
	/// scene builder.
	/// </summary>
	static GameObject _assets;

	[Fact]
	public void KingOfTheHillPaysACoinPerCheckpointAndKeepsTheArenaHighScore()
	{
		MenuHandler menu = StartMenu();
		// Car 999 is no longer in the content; the random cars leave it out.
		Data.openCarIds.Add(999);
		menu.modeSelectionMenuObj.GetComponent<ModeSelectionMenu>().OnClickKingOfTheHill();
		Engine.Frames(2);
		CarSelectionMenu setup = menu.carSelectionMenuObj.GetComponent<CarSelectionMenu>();
		// The arena list's item 1 selects arena 1, as the next check on the level id confirms.
		setup.scrollViewArenas.GetComponent<ArenaScrollView>().CurrentItem = 1;
		setup.OnClickPlay();
		Engine.Frames(2);
		KothScene koth = GameObject.Find(Loader.SCENE_MANAGER_NAME).GetComponent<KothScene>();
		Assert.Equal(1, koth.Level.id);
		// Dismisses the tutorial overlay so that the match can run.
		GameObject.Find("Canvas").GetComponent<GameUI>().OnTutorialButtonClick();
		int coins = Data.coins;

		for (int kill = 1; kill <= 3; kill++)
		{
			// Each round waits 1.2 s for a fresh opponent, so two cars are present before the next
			// hit.
			Engine.Run(1.2f);
			Assert.Equal(2, koth.cars.Count);
			// Car 0's body hits car 1's helmet, so each round smashes one more helmet.
			Hit(koth.cars[1], koth.cars[0]);
			Engine.Frames(1);
			Assert.Equal(kill, Data.statistics.HelmetSmashed);
		}
		Transform lava = koth.Level.transform.Find("Lava(Clone)");
		float low = lava.position.y;
		// Six more seconds let the sudden death lava rise above where it started.
		Engine.Run(6f);
		Assert.True(lava.position.y > low);
		// A water vehicle's upright helmet rides the lava; any other car dies in it.
		koth.cars[0].isWaterVehicle = true;
		koth.cars[0].Helmet.gameObject.SendMessage("OnTriggerEnter2D", lava.GetComponent<Collider2D>());
		Engine.Frames(1);
		Assert.True(koth.cars[0].alive);
		koth.cars[0].isWaterVehicle = false;
		koth.cars[0].Helmet.gameObject.SendMessage("OnTriggerEnter2D", lava.GetComponent<Collider2D>());
		Engine.Frames(1);
		// Three seconds after the death let the match end and show the final score.
		Engine.Run(3f);
		Assert.True(UnityEngine.Object.FindObjectOfType<KothModeUI>().finalScore.activeSelf);

		PlayerDataManager.Instance.LoadGame();
		// Three smashed helmets pay three coins, and 3 becomes arena 1's high score.
		Assert.Equal(coins + 3, Data.coins);
		Assert.Equal(3, Data.kothHighScores[1]);
		Statistics stats = Data.statistics;
		// One Koth game, four smashed helmets (the three kills plus the player's own death in the
		// lava) and one death by water; the average score is 3 / 1 = 3.
		Assert.Equal(new[] { 1, 4, 1 }, new[] { stats.GamesPlayed1PKot, stats.HelmetSmashed, stats.KilledByWater });
		Assert.Equal(3f, stats.KotAverageScore);
	}

	[Fact]
	public void EventSoccerSpendsATicketAndThreeGoalsWinTheMatchEachKillingTheConcedingDriverTillTheKickOff()
	{
		MenuHandler menu = StartMenu();
		// With no tickets, starting the event opens the ticket popup and stays in the menu.
		Data.eventCurrency = 0;
		menu.GetComponentInChildren<Soccer2PButton>().OnClickButton();
		Engine.Frames(2);
		CarSelectionMenu setup = menu.carSelectionMenuObj.GetComponent<CarSelectionMenu>();
		// The event's mission fixes the arena, so the arena list is hidden.
		Assert.False(setup.scrollViewArenas.activeSelf);
		setup.OnClickPlayEvent();
		Engine.Frames(2);
		Assert.Equal(0, Data.eventCurrency);
		Assert.NotNull(menu.GetComponentInChildren<Popup>());
		Assert.Equal(Scenes.Menu, UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);

		Data.eventCurrency = 3;
		setup.OnClickPlayEvent();
		Engine.Frames(2);
		// Three tickets leave 2 after paying for the match.
		Assert.Equal(2, Data.eventCurrency);
		FootballScene soccer = GameObject.Find(Loader.SCENE_MANAGER_NAME).GetComponent<FootballScene>();
		Assert.Equal(3, soccer.MatchLength);
		Assert.All(soccer.cars, car => Assert.False(car.AIControlled));
		// Both cars are human-driven and their helmets are immune, so in this match only goals and
		// the out-of-bounds trigger kill a car.
		Assert.All(soccer.cars, car => Assert.True(car.Helmet.GetComponent<HelmetBehavior>()._immuneHelmet));
		GameObject.Find("Canvas").GetComponent<GameUI>().OnTutorialButtonClick();

		FootballGoal goal = UnityEngine.Object.FindObjectsOfType<FootballGoal>().Single(g => g.scoringPlayer == 1);
		ScoreCounter counter = goal.game;
		// The ball entering the goal for player 1 scores 1:0 and kills player 2's car.
		goal.gameObject.SendMessage("OnTriggerEnter2D", counter.ball.GetComponent<Collider2D>());
		Engine.Frames(2);
		Assert.Equal(new[] { true, false }, new[] { 1, 2 }.Select(p => soccer.cars.Single(c => c.GetPlayer() == p).alive));
		Assert.Equal(1, GameManager.Instance.footballScore1);
		Assert.Equal(0, GameManager.Instance.footballScore2);
		Engine.Run(1f);
		Assert.False(counter.ball.activeSelf);
		// After the ball's respawn time (2 s in ArenaPrefab) the ball is back at its spawn and
		// player 2 is back at spawn point P2 for the kick-off.
		Engine.Run(counter.ballRespawnTime);
		Assert.True(counter.ball.activeSelf);
		Assert.Equal(counter.ballSpawn.transform.position, counter.ball.transform.position);
		Assert.Equal(new[] { soccer.Level.SpawnPositionP2 }, soccer.cars.Where(c => c.GetPlayer() == 2 && c.alive).Select(c => c.transform.position));

		CarBehavior car = soccer.cars.Single(c => c.GetPlayer() == 1);
		car.transform.position = new Vector3(0f, -5000f);
		// The out-of-bounds trigger destroys car 1 and respawns it at spawn point P1.
		UnityEngine.Object.FindObjectOfType<FootballOB>().gameObject.SendMessage("OnTriggerEnter2D", car.Body.GetComponent<Collider2D>());
		Engine.Frames(1);
		// A destroyed Unity object compares as false, so this checks the old car was destroyed.
		Assert.False(car);
		Assert.Equal(soccer.Level.SpawnPositionP1, soccer.cars.Single(c => c.GetPlayer() == 1).transform.position);

		int coins = Data.coins;
		for (int i = 0; i < 2; i++)
		{
			Assert.True(counter.ball.activeSelf);
			goal.gameObject.SendMessage("OnTriggerEnter2D", counter.ball.GetComponent<Collider2D>());
			// Waits past the ball's hide and respawn before each goal, so the ball is active again
			// for the next shot.
			Engine.Run(1f + counter.ballRespawnTime);
		}
		Assert.Equal(3, GameManager.Instance.footballScore1);
		// The third goal wins the match, which pays five coins.
		Assert.Equal(coins + 5, Data.coins);
	}

	/// <summary>The car's helmet hits the other car's body, as the physics reports it to the helmet.</summary>
	static void Hit(CarBehavior victim, CarBehavior other)
	{
		victim.Helmet.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D(other.Body.GetComponent<Collider2D>(), victim.Helmet.GetComponent<Collider2D>()));
	}

	/// <summary>Starts the app on the mode selection screen, with the content, resources and screens the inspector gives the menu and the match.</summary>
	static MenuHandler StartMenu()
	{
		Theme();
		_assets = Assets();
		// These prefabs are loaded by path during the match, so each is registered under that
		// path.
		Engine.RegisterResource("Scene/BgScreen", BgScreen(_assets));
		Engine.RegisterResource("Effects/TyreDust", Child(_assets, "TyreDust", typeof(ParticleSystem)));
		Engine.RegisterResource("Level Items/HelmetShieldEffect", Child(_assets, "Shield"));
		GameObject lava = Child(_assets, "Lava", typeof(PolygonCollider2D));
		// Putting the lava on the Water layer makes the helmet treat it as water in the checks
		// above.
		lava.layer = LayerMask.NameToLayer("Water");
		Engine.RegisterResource("Sudden Death Prefabs/Lava", lava);

		ContentInfoReferences refs = Asset<ContentInfoReferences>();
		Set(refs, "_carContentInfoEntries", new[] { 2, 3, 4, 5, 6, 7, 15, 19 }.Select(id => Item<CarContentInfoScriptable>(ItemType.Car, id, CarPrefab(_assets, id))).ToArray());
		Set(refs, "_helmetContentInfoEntries", Enumerable.Range(1, 6).Select(id => Item<HelmetContentInfoScriptable>(ItemType.Helmet, id, Child(_assets, "Helmet" + id, typeof(SpriteRenderer)))).ToArray());
		Set(refs, "_arenaContentInfoEntries", Enumerable.Range(1, 6).Select(id => Item<ArenaContentInfoScriptable>(ItemType.Level, id, ArenaPrefab(id))).ToArray());
		GameObject background = Child(_assets, "ArenaBackground", typeof(ArenaBackground));
		Fill(background.GetComponent<ArenaBackground>());
		Set(refs, "_arenaBackgroundEntries", new[] { background.GetComponent<ArenaBackground>() });
		Set(refs, "_arenaElementInfos", new[] { Element(_assets, ArenaElementID.LeftSpikeWall), Element(_assets, ArenaElementID.RightSpikeWall) });
		Set(refs, "_stadiumLayouts", Stadiums());
		GameObject listItem = Child(_assets, "ListItem", typeof(RectTransform));
		Fill(listItem.AddComponent<CarSelectionScrollViewItem>());
		GameObject ticketPopup = Child(_assets, "TicketPopup", typeof(RectTransform), typeof(Canvas));
		Fill(ticketPopup.AddComponent<Popup>());

		UnityEngine.SceneManagement.SceneManager.sceneLoaded += (scene, mode) =>
		{
			if (scene.name != Scenes.Menu) return;
			Set(ResourceManagerMono.Instance, "_contentInfoReferencesAsset", refs);
			// Sudden death starts after 10 seconds; the menu order opens the app on the mode
			// selection screen.
			GameManager.Instance.suddenDeathTime = 10f;
			GameManager.Instance.initialMenuOrder.AddRange(new[] { Menus.Main, Menus.ModeSelection });
			MenuHandler handler = UnityEngine.Object.FindObjectOfType<MenuHandler>();
			handler.eventCurrencyIapPopupPrefab = ticketPopup;
			handler.modeSelectionMenuObj = Screen<ModeSelectionMenu>(handler.transform, m => { Child(m.gameObject, "Soccer2P", typeof(Soccer2PButton)); Fill(m); }).gameObject;
			handler.carSelectionMenuObj = Screen<CarSelectionMenu>(handler.transform, m =>
			{
				m.scrollViewCarsBlue = List<CarScrollView>(m, listItem, 1);
				m.scrollViewCarsRed = List<CarScrollView>(m, listItem, 2);
				m.scrollViewHelmetsBlue = List<HelmetScrollView>(m, listItem, 1);
				m.scrollViewHelmetsRed = List<HelmetScrollView>(m, listItem, 2);
				m.scrollViewArenas = List<ArenaScrollView>(m, listItem, 1);
				Set(m, "eventTemplates", new[] { new EventMissionTemplate { requiredGameMode = GameMode.EventSoccer, missionTemplate = Soccer(), elementsEnabled = new GameObject[0], elementsDisabled = new GameObject[0] } });
				Fill(m);
			}).gameObject;
		};
		Load(Scenes.Menu, 1);
		Engine.Run(1f);
		// Registered after the Menu has loaded, so the Game scene is built on the first Game load.
		GameScene();
		return UnityEngine.Object.FindObjectOfType<MenuHandler>();
	}

	/// <summary>The Game scene as the host builds it, with what the inspector gives its Loader and UI: the panels GameUI switches, and an object for every other reference.</summary>
	static void GameScene()
	{
		// Binds the private static Scenes.BuildGame so that the builder below can run it.
		var build = (Action)Delegate.CreateDelegate(typeof(Action), typeof(Scenes).GetMethod("BuildGame", BindingFlags.NonPublic | BindingFlags.Static));
		Engine.RegisterScene(3, Scenes.Game, () =>
		{
			build();
			UnityEngine.Object.FindObjectOfType<Loader>().helmetHitEffect = Child(_assets, "HitEffect", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
			GameUI ui = UnityEngine.Object.FindObjectOfType<GameUI>();
			Func<string, GameObject> panel = name => ui.transform.Find(name).gameObject;
			ui.panelClassicModeUI = panel("ClassicModeUI");
			ui.panelKothModeUI = panel("KothModeUI");
			ui.panelMissionModeUI = panel("MissionModeUI");
			ui.panelDailyChallengeUI = panel("DailyChallengeUI");
			ui.panelRaidBossUI = panel("RaidBossUI");
			ui.panelGameOverMenu = panel("GameOverPanel");
			ui.panelSliders = panel("SliderPanel");
			panel("KothModeUI").GetComponent<KothModeUI>().sliderPanel = ui.panelSliders;
			GameObject buttons = Child(ui.panelGameOverMenu, "Buttons", typeof(RectTransform), typeof(Animator));
			Child(buttons, "Setup");
			ui.panelGameOverMenu.GetComponent<GameOverPanel>().buttonPanelObj = buttons;
			// Fills every behaviour under the UI, inactive ones included.
			foreach (MonoBehaviour mb in ui.GetComponentsInChildren<MonoBehaviour>(true)) Fill(mb);
			// Fill gave extraPopup an object, so it is set back to null.
			ui.GetComponentInChildren<DailyChallengeUI>().extraPopup = null;
			// These panels start hidden, as the match expects.
			foreach (string name in new[] { "FootballModeUI", "MissionModeUI", "GameOverOffer", "InGameDebugMenu" }) panel(name).SetActive(false);
		});
	}

	/// <summary>What the inspector gives an object: each unset reference gets a UI object of its own (a child, holding the referenced component).</summary>
	static void Fill(MonoBehaviour target, int depth = 0)
	{
		foreach (FieldInfo f in target.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
		{
			Type type = f.FieldType;
			bool go = type == typeof(GameObject);
			// Only fields the inspector shows are filled: public or [SerializeField], not
			// [HideInInspector], and typed as GameObject or a concrete Component.
			if (!(f.IsPublic || f.IsDefined(typeof(SerializeField), true)) || f.IsDefined(typeof(HideInInspector), true) || (!go && (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract))) continue;
			// References that are already set are kept.
			if (f.GetValue(target) as UnityEngine.Object != null) continue;
			// The child carries the common UI components, so most referenced types are found on
			// it; any other type is added.
			GameObject child = Child(target.gameObject, f.Name, typeof(RectTransform), typeof(CanvasGroup), typeof(Animator), typeof(Text), typeof(Image), typeof(SoundButton));
			Component c = go ? null : child.GetComponent(type) ?? child.AddComponent(type);
			f.SetValue(target, go ? (object)child : c);
			// Recurses one level only: behaviours created here get their own references filled,
			// but theirs are not filled in turn.
			if (c is MonoBehaviour && depth == 0) Fill((MonoBehaviour)c, 1);
		}
	}

	/// <summary>The event's soccer match: a football mission in the football arena, 6.</summary>
	static MissionTemplate Soccer()
	{
		MissionTemplate mission = Asset<MissionTemplate>();
		Set(mission, "_missionID", 900);
		Set(mission, "gameMode", GameMode.Football);
		// Restricts the mission to arena 6, which the arena list cannot change.
		Set(mission, "levelPool", new[] { (LevelID)6 });
		return mission;
	}

	/// <summary>An arena with three spawn points and lava as its sudden death; arena 6 is the football arena, with a ball, its spawn point, a goal for each side and an out-of-bounds trigger.</summary>
	static GameObject ArenaPrefab(int id)
	{
		GameObject arena = Child(_assets, "Arena" + id);
		Arena a = arena.AddComponent<Arena>();
		a.id = id;
		a.suddenDeathDelays = new Arena.SuddenDeathDelay[0];
		a.suddenDeathWaterType = SuddenDeathWater.WaterType.Lava;
		// Spawn points sit at x = -100, 0 and 100 for i = 1, 2 and 3.
		for (int i = 1; i <= 3; i++) Child(arena, "Spawn" + i).transform.position = new Vector3(100f * (i - 2), 0f);
		// Arenas 1 to 5 end here; only arena 6 gets the football setup.
		if (id < 6) return arena;
		a.isFootballArena = true;
		ScoreCounter counter = Child(arena, "ScoreCounter").AddComponent<ScoreCounter>();
		counter.ball = Child(counter.gameObject, "Ball", typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(SpriteRenderer), typeof(Football));
		counter.blueGoalLights = Child(arena, "BlueGoalLights");
		counter.redGoalLights = Child(arena, "RedGoalLights");
		counter.ballSpawn = Child(arena, "BallSpawn");
		counter.ballSpawn.transform.position = new Vector3(0f, 200f);
		counter.ballHiddenPosition = Child(arena, "BallHidden");
		// The ball stays hidden for 2 s after a goal before it returns to its spawn.
		counter.ballRespawnTime = 2f;
		Child(arena, "OutOfBounds", typeof(PolygonCollider2D)).AddComponent<FootballOB>().game = counter;
		foreach (int player in new[] { 1, 2 })
		{
			FootballGoal goal = Child(arena, "Goal" + player, typeof(PolygonCollider2D)).AddComponent<FootballGoal>();
			goal.game = counter;
			goal.scoringPlayer = player;
		}
		return arena;
	}

	static T Item<T>(ItemType type, int id, GameObject prefab) where T : ContentInfoScriptable
	{
		T item = ScriptableObject.CreateInstance<T>();
		Set(item, "_itemType", type);
		Set(item, "_id", id);
		Set(item, "_gameAvailibility", UnlockedBy.IAP);
		Set(item, "_nameKey", "item_" + id);
		Set(item, "_prefab", prefab);
		// Every item gets a 64 by 64 thumbnail sprite with no texture.
		Sprite thumb = Sprite.Create(null, new Rect(0f, 0f, 64f, 64f), Vector2.zero);
		Set(item, "_thumb", thumb);
		// Arenas below 6 are allowed in Koth, which keeps the football arena out of it; cars and
		// helmets use the same prefab and thumbnail for the red side.
		if (type == ItemType.Level) Set(item, "_allowedInKoth", id < 6);
		else { Set(item, "_redPrefab", prefab); Set(item, "_redThumb", thumb); }
		return item;
	}
}
