using System;
using System.Linq;
using System.Reflection;
using Serializer;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Utils;
using Xunit;
using Object = UnityEngine.Object;

public class ClassicMatchTests : GameTest
{
	static GameObject _assets;
	ModeSelectionMenu _modes;
	ModeSelectionMenu2P _modes2P;
	CarSelectionMenu _cars;

	[Fact]
	public void ClassicMatchAgainstTheAiPaysTheWinTwiceWithTheGoldenHelmetAndCountsTheStatistics()
	{
		StartMenu(6, 999);
		Assert.Equal("crash_x_helmets", Data.dailyChallenge.descriptionKey);
		Data.statistics.GamesPlayed1PScore = 5;
		int coins = Data.coins;
		_modes.OnClickClassic1P();
		Transitioned(_modes, _cars);
		_cars.OnClickPlay();
		ClassicScene scene = StartGame();
		int nemesis = scene.cars.Single(c => c.GetPlayer() == 2).id;
		// Player 1 loses the first round and player 2 the next five.
		foreach (int loser in new[] { 1, 2, 2, 2, 2, 2 }) Smash(scene, loser);

		Assert.Equal(coins + 50, Data.coins);
		Statistics stats = Data.statistics;
		// Played goes from 5 to 6. The one lost round rules out a flawless victory. All six
		// smashes are counted.
		Assert.Equal(new[] { 6, 1, 0, 6 }, new[] { stats.GamesPlayed1PScore, stats.GamesWon1PScore, stats.FlawlessVictories, stats.HelmetSmashed });
		Assert.Equal(1, stats.deadliestNemesisDict[nemesis]);
		Assert.Equal(5, Data.gameDifficulty);
		Assert.Equal(6, Data.dailyChallenge.status);
		PlayerDataManager.Instance.LoadGame();
		Assert.Equal(coins + 50, Data.coins);
		Assert.Equal(6, Data.statistics.GamesPlayed1PScore);
	}

	[Fact]
	public void LocalTwoPlayerMatchPaysFiveCoinsAndCountsTheTwoPlayerGame()
	{
		StartMenu();
		int coins = Data.coins;
		_modes.OnClickClassic2P();
		Transitioned(_modes, _modes2P);
		_modes2P.OnClickLocal();
		Transitioned(_modes2P, _cars);
		_cars.OnClickPlay();
		ClassicScene scene = StartGame();
		Assert.All(scene.cars, c => Assert.False(c.AIControlled));
		// Player 2 wins. The pay of 5 coins and the two-player count do not depend on which side
		// won.
		foreach (int loser in new[] { 2, 1, 1, 1, 1, 1 }) Smash(scene, loser);

		Assert.Equal(coins + 5, Data.coins);
		Assert.Equal(1, Data.statistics.GamesPlayed2PScore);
		Assert.Equal(0, Data.statistics.GamesPlayed1PScore);
		Assert.Equal(0, Data.gameDifficulty);
	}

	[Fact]
	public void KrampusHelmetOutsideAMissionShieldsItsCarAfterASmashAndDiesOnTheThird()
	{
		StartMenu();
		foreach (CarBehavior prefab in _assets.GetComponentsInChildren<CarBehavior>(true))
		{
			GameObject helmet = prefab.transform.Find("Helmet").gameObject;
			Object.DestroyImmediate(helmet.GetComponent<HelmetBehavior>());
			helmet.AddComponent<KrampusHelmetBehaviour>().energyShield = Child(helmet, "Shield", typeof(CircleCollider2D), typeof(SpriteRenderer));
		}
		_modes.OnClickClassic2P();
		Transitioned(_modes, _modes2P);
		_modes2P.OnClickLocal();
		Transitioned(_modes2P, _cars);
		_cars.OnClickPlay();
		ClassicScene scene = StartGame();
		CarBehavior car = scene.cars.Single(c => c.GetPlayer() == 1);
		Collider2D shield = car.Helmet.transform.Find("Shield").GetComponent<Collider2D>();

		Smash(scene, 1);
		Assert.True(car.alive);
		Assert.True(shield.enabled);
		Engine.Run(5f);
		Assert.False(shield.enabled);
		Smash(scene, 1);
		Engine.Run(5f);
		Smash(scene, 1);
		// The car may already be destroyed. Unity's bool operator then gives false before alive is
		// read.
		Assert.False(car && car.alive);
	}

	/// <summary>The game scene that the menu loaded, its match started from the tutorial view's button.</summary>
	static ClassicScene StartGame()
	{
		Engine.Frames(3);
		Assert.Equal(Scenes.Game, SceneManager.GetActiveScene().name);
		GameObject.Find("Canvas").GetComponent<GameUI>().OnTutorialButtonClick();
		Engine.Frames(2);
		return GameObject.Find("SceneManager").GetComponent<ClassicScene>();
	}

	/// <summary>What the physics reports when the other car's body hits the given player's helmet; then the round's end and the next round.</summary>
	static void Smash(ClassicScene scene, int player)
	{
		CarBehavior victim = scene.cars.Single(c => c.GetPlayer() == player), other = scene.cars.Single(c => c.GetPlayer() != player);
		var collision = new Collision2D(other.Body.GetComponent<Collider2D>(), victim.Helmet.GetComponent<Collider2D>());
		// The collision handler is non-public, so it is called through reflection as the physics
		// would call it.
		typeof(HelmetBehavior).GetMethod("OnCollisionEnter2D", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(victim.Helmet.GetComponent<HelmetBehavior>(), new object[] { collision });
		// Waits past the new-round delay so that the next round has started before the following
		// smash.
		Engine.Run(scene.newRoundDelay + 0.5f);
	}

	/// <summary>Starts the menu on the mode selection screen, with the other screens and the content the inspector holds (cars 2-7, 15, 19; helmets 1-6, 999; arenas 1-5), the player owning the given helmets too.</summary>
	void StartMenu(params int[] ownedHelmets)
	{
		PlayerPrefs.SetInt("tutorialCompleted", 1);
		Theme();
		_assets = Assets();
		Engine.RegisterResource("Scene/BgScreen", BgScreen(_assets));
		Engine.RegisterResource("Effects/TyreDust", Child(_assets, "TyreDust", typeof(ParticleSystem)));
		ContentInfoReferences refs = ScriptableObject.CreateInstance<ContentInfoReferences>();
		Set(refs, "_carContentInfoEntries", new[] { 2, 3, 4, 5, 6, 7, 15, 19 }.Select(id => Item<CarContentInfoScriptable>(ItemType.Car, id, CarPrefab(_assets, id))).ToArray());
		GameObject helmet = Child(_assets, "Helmet", typeof(SpriteRenderer));
		Set(refs, "_helmetContentInfoEntries", Enumerable.Range(1, 6).Append(999).Select(id => Item<HelmetContentInfoScriptable>(ItemType.Helmet, id, helmet)).ToArray());
		Set(refs, "_arenaContentInfoEntries", Enumerable.Range(1, 5).Select(id => Item<ArenaContentInfoScriptable>(ItemType.Level, id, ArenaPrefab(id))).ToArray());
		Set(refs, "_arenaBackgroundEntries", new[] { Background() });
		Set(refs, "_arenaElementInfos", new[] { Element(_assets, ArenaElementID.LeftSpikeWall), Element(_assets, ArenaElementID.RightSpikeWall) });
		Set(refs, "_stadiumLayouts", Stadiums());
		SceneManager.sceneLoaded += (s, mode) =>
		{
			// Runs for every loaded scene, the Game scene included, before the return that limits
			// the rest to the menu.
			Set(ResourceManagerMono.Instance, "_contentInfoReferencesAsset", refs);
			if (s.name != Scenes.Menu) return;
			MenuHandler handler = Object.FindObjectOfType<MenuHandler>();
			handler.modeSelectionMenuObj = (_modes = Screen<ModeSelectionMenu>(handler.transform, m => Fill(m, typeof(SoundButton), typeof(Text)))).gameObject;
			handler.modeSelection2PMenuObj = (_modes2P = Screen<ModeSelectionMenu2P>(handler.transform)).gameObject;
			handler.carSelectionMenuObj = (_cars = Screen<CarSelectionMenu>(handler.transform, CarSelectionInspector)).gameObject;
			GameManager.Instance.initialMenuOrder.Add(Menus.ModeSelection);
		};
		// BuildGame is private and static, so it is bound through reflection.
		var build = (Action)Delegate.CreateDelegate(typeof(Action), typeof(Scenes).GetMethod("BuildGame", BindingFlags.NonPublic | BindingFlags.Static));
		Engine.RegisterScene(3, Scenes.Game, () => { build(); GameInspector(); });
		Load(Scenes.Menu);
		// Added after Load, once GameManager exists.
		foreach (int id in ownedHelmets) GameManager.Instance.AddItemToPlayersCollection(ItemType.Helmet, id);
		Engine.Run(1f);
	}

	/// <summary>What the Game scene's inspector holds: the loader's effects, the UI panels and what they show.</summary>
	static void GameInspector()
	{
		Loader loader = Object.FindObjectOfType<Loader>();
		loader.helmetHitEffect = Child(_assets, "HitEffect", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
		loader.victoryStarPrefab = Child(_assets, "VictoryStar");
		GameUI ui = Object.FindObjectOfType<GameUI>();
		ClassicModeUI classic = Object.FindObjectOfType<ClassicModeUI>();
		classic._gameOverOffer = Object.FindObjectOfType<GameOverOffer>();
		ui.panelClassicModeUI = classic.gameObject;
		ui.panelKothModeUI = Object.FindObjectOfType<KothModeUI>().gameObject;
		// FindObjectOfType sees only active objects, so every panel must be looked up before the
		// deactivation below.
		ui.panelMissionModeUI = Object.FindObjectOfType<MissionModeUI>().gameObject;
		ui.panelDailyChallengeUI = Object.FindObjectOfType<DailyChallengeUI>().gameObject;
		ui.panelRaidBossUI = Object.FindObjectOfType<RaidBossUI>().gameObject;
		ui.panelSliders = Object.FindObjectOfType<SliderPanel>().gameObject;
		ui.panelGameOverMenu = Object.FindObjectOfType<GameOverPanel>().gameObject;
		Fill(ui);
		foreach (Type t in new[] { typeof(FootballModeUI), typeof(MissionModeUI), typeof(GameOverOffer) })
			((Component)Object.FindObjectOfType(t)).gameObject.SetActive(false);
		GameOverPanel gameOver = ui.panelGameOverMenu.GetComponent<GameOverPanel>();
		Fill(gameOver, typeof(Text));
		Child(gameOver.buttonPanelObj, "Setup");
		classic.gameObject.AddComponent<Animator>();
		classic.sliderPanel = ui.panelSliders;
		Child(classic.gameObject, "P1GrayStars", typeof(RectTransform));
		Child(classic.gameObject, "P2GrayStars", typeof(RectTransform));
		Fill(classic, typeof(Text), typeof(Animator));
		Fill(ui.panelSliders.GetComponent<SliderPanel>(), typeof(CanvasGroup), typeof(Animator));
		Fill(Object.FindObjectOfType<HudUI>(), typeof(Text));
		DailyChallengeUI daily = Object.FindObjectOfType<DailyChallengeUI>();
		Fill(daily, typeof(Text));
		daily.extraPopup = null; // optional: this scene has none
	}

	/// <summary>The inspector's references of a script that nothing else sets: a child per object (with the given components), empty lists.</summary>
	static void Fill(MonoBehaviour script, params Type[] components)
	{
		Type[] ui = components.Prepend(typeof(RectTransform)).ToArray();
		// Stops at MonoBehaviour, so Unity's own fields are never filled.
		for (Type t = script.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				object value = f.GetValue(script);
				// Because && binds before ||, a field is skipped if it is already set (non-null
				// and not an empty array), if Unity would not serialize it (neither public nor
				// marked SerializeField), or if it is hidden or non-serialized.
				if (value != null && !(value is Array a && a.Length == 0) || !(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.IsDefined(typeof(HideInInspector)) || f.IsDefined(typeof(NonSerializedAttribute))) continue;
				if (f.FieldType == typeof(GameObject)) f.SetValue(script, Child(script.gameObject, f.Name, ui));
				else if (typeof(Component).IsAssignableFrom(f.FieldType) && !f.FieldType.IsAbstract) f.SetValue(script, Child(script.gameObject, f.Name, ui.Append(f.FieldType).ToArray()).GetComponent(f.FieldType));
				else if (f.FieldType == typeof(GameObject[])) f.SetValue(script, Enumerable.Range(0, 5).Select(i => Child(script.gameObject, f.Name + i, ui)).ToArray());
				else if (f.FieldType.IsArray) f.SetValue(script, Array.CreateInstance(f.FieldType.GetElementType(), 0));
			}
	}

	static GameObject ArenaPrefab(int id)
	{
		GameObject arena = Child(_assets, "Arena" + id);
		Arena a = arena.AddComponent<Arena>();
		a.id = id;
		a.suddenDeathTypes = new SuddenDeathType[0];
		a.suddenDeathDelays = new Arena.SuddenDeathDelay[0];
		Child(arena, "Spawn1").transform.position = new Vector3(-100f, 0f);
		Child(arena, "Spawn2").transform.position = new Vector3(100f, 0f);
		return arena;
	}

	static ArenaBackground Background()
	{
		GameObject go = Child(_assets, "ArenaBackground");
		ArenaBackground bg = go.AddComponent<ArenaBackground>();
		bg.crowd = Child(go, "Crowd", typeof(SpriteRenderer), typeof(Animator));
		bg.cameraFlash = Child(go, "Flash", typeof(Animator));
		bg.screenPlaceHolder = Child(go, "Screen");
		return bg;
	}

	static T Item<T>(ItemType type, int id, GameObject prefab) where T : ContentInfoScriptable
	{
		T item = ScriptableObject.CreateInstance<T>();
		Set(item, "_itemType", type);
		Set(item, "_id", id);
		Set(item, "_gameAvailibility", UnlockedBy.IAP);
		Set(item, "_rarity", Rarity.Legendary);
		Set(item, "_nameKey", "item" + id);
		Set(item, "_prefab", prefab);
		Set(item, "_thumb", Sprite.Create(null, new Rect(0, 0, 8, 8), Vector2.zero));
		// Arenas have no red variant, so only cars and helmets get red assets.
		if (type != ItemType.Level)
		{
			Set(item, "_redPrefab", prefab);
			Set(item, "_redThumb", Sprite.Create(null, new Rect(0, 0, 8, 8), Vector2.zero));
		}
		return item;
	}

	/// <summary>The car selection screen's inspector: the five lists with their item prefab, and its buttons.</summary>
	static void CarSelectionInspector(CarSelectionMenu menu)
	{
		GameObject tile = Child(_assets, "Tile", typeof(RectTransform));
		CarSelectionScrollViewItem item = tile.AddComponent<CarSelectionScrollViewItem>();
		item.nameObj = Child(tile, "Name", typeof(Text));
		item.infobuttonObj = Child(tile, "Info", typeof(Button));
		item.imageObj = Child(tile, "Image", typeof(Image));
		item.questionMark = Child(tile, "QuestionMark");
		// The third argument is the player: 1 for blue, 2 for red and 0 for the shared arena list.
		menu.scrollViewCarsBlue = List<CarScrollView>(menu, tile, 1, false);
		menu.scrollViewCarsRed = List<CarScrollView>(menu, tile, 2, false);
		menu.scrollViewHelmetsBlue = List<HelmetScrollView>(menu, tile, 1, false);
		menu.scrollViewHelmetsRed = List<HelmetScrollView>(menu, tile, 2, false);
		menu.scrollViewArenas = List<ArenaScrollView>(menu, tile, 0, false);
		// Runs last, so the lists assigned above count as set and are skipped.
		Fill(menu, typeof(SoundButton), typeof(Image));
	}
}
