/*
 * Runs the tutorial flow through the tutorial and menu scenes, and checks nickname validation.
 * Hooks on SceneManager.sceneLoaded build the objects and inspector fields each scene needs, and
 * Set writes private fields by reflection. Content registers the car and resource data used by the
 * first two tests, while FillTutorial and Highlightable build scene objects. Each test then calls
 * scene or component methods directly and steps the engine with Engine.Run or Engine.Frames before
 * asserting on PlayerPrefs, PlayerData and components.
 */
using System.Linq;
using System.Reflection;
using Serializer;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Utils;
using Xunit;

public class TutorialTests : GameTest
{
	[Fact]
	public void TutorialSceneGivesTheLootBoxCarAndHandsOverToTheMenu()
	{
		Content();
		// Only the tutorial scene is filled; the hook also fires on later loads, such as the menu
		// at the end.
		SceneManager.sceneLoaded += (scene, mode) => { if (scene.name == Scenes.Tutorial) FillTutorial(); };
		Load(Scenes.Tutorial, 3);
		var tutorial = UnityEngine.Object.FindObjectOfType<TutorialScene>();
		Assert.Equal(300f, Camera.main.transform.position.y);

		// The test clicks twice before it expects car 19, the only car registered in Content,
		// among the open cars.
		tutorial.OnClickOpenLootbox();
		tutorial.OnClickOpenLootbox();
		Assert.Contains(19, PlayerDataManager.Instance.PlayerData.openCarIds);
		Engine.Run(5f);
		BoughtItemDialog popup = UnityEngine.Object.FindObjectsOfType<BoughtItemDialog>().Single();
		// Closing the popup through its InvisibleButton is what the test expects to start the
		// camera's panDown.
		popup.transform.Find("InvisibleButton").GetComponent<Button>().onClick.Invoke();
		Engine.Run(1f);
		Assert.True(Camera.main.GetComponent<Animator>().GetBool("panDown"));

		int coins = PlayerDataManager.Instance.PlayerData.coins;
		tutorial.OnClickReceivePrize();
		Engine.Run(2f);
		Assert.Equal(coins + 700, PlayerDataManager.Instance.PlayerData.coins);
		Assert.Equal((int)TutorialSteps.Steps.PlayPrizeMachineOne, PlayerPrefs.GetInt("tutorialStep"));
		// The -1 default tells an unset key apart from an explicit 0, so the tutorial must have
		// written tutorialCompleted as not done.
		Assert.Equal(0, PlayerPrefs.GetInt("tutorialCompleted", -1));
		Assert.Equal(Scenes.Tutorial, SceneManager.GetActiveScene().name);
		// The menu load comes only after more time, so the scene is checked both before and after
		// it.
		Engine.Run(3f);
		Assert.Equal(Scenes.Menu, SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void MenuResumesTheSavedStepAndTheInventoryMovesItOn()
	{
		Content();
		PlayerPrefs.SetInt("tutorialStep", (int)TutorialSteps.Steps.CraftVehicle);
		GameObject craft = null, back = null;
		// craft and back are assigned inside the hook, so they hold values only after Load
		// returns.
		SceneManager.sceneLoaded += (scene, mode) =>
		{
			new GameObject("Dimmer", typeof(RectTransform), typeof(Image), typeof(HighlightDimmer));
			craft = Highlightable("Craft", 0);
			back = Highlightable("Back", 1);
		};
		Load(Scenes.Menu, 5);
		Assert.Equal("CraftVehicle", TutorialSteps.CurrentStep.GetType().Name);
		Assert.True(UnityEngine.Object.FindObjectOfType<HighlightDimmer>().GetComponent<Image>().enabled);
		// A highlighted object gets its own Canvas with a high sortingOrder, which lifts it above
		// the dimmer; the test sees a highlight end when that Canvas is removed.
		Assert.Equal(30001, craft.GetComponent<Canvas>().sortingOrder);

		InventoryView view = Screen<InventoryView>(GameObject.Find("Canvas").transform);
		view.gameObject.SetActive(true);
		// Entering the inventory must move tutorialPhase to 1, which shifts the highlight from
		// Craft (phase 0) to Back (phase 1).
		view.DidEnterMenu();
		Engine.Frames(2);
		Assert.Equal(1, PlayerPrefs.GetInt("tutorialPhase"));
		Assert.Null(craft.GetComponent<Canvas>());
		Assert.NotNull(back.GetComponent<Canvas>());

		view.TransitionToPreviousScreen();
		Assert.Equal((int)TutorialSteps.Steps.DailyChallenge, PlayerPrefs.GetInt("tutorialStep"));
		Assert.Null(back.GetComponent<Canvas>());
		Assert.Equal(1, PlayerPrefs.GetInt("tutorialCompleted"));
		Assert.Null(TutorialSteps.CurrentStep);
	}

	[Fact]
	public void NicknameWithABadWordShowsItsErrorInEnglish()
	{
		Load(Scenes.Menu);
		var licence = new GameObject("DriversLisence", typeof(RectTransform)).AddComponent<DriversLisence>();
		var nickname = new GameObject("Nickname", typeof(RectTransform), typeof(InputField)).GetComponent<InputField>();
		var error = new GameObject("Error", typeof(RectTransform), typeof(Text)).GetComponent<Text>();
		Set(licence, "nicknameField", nickname);
		Set(licence, "errorText", error);
		// One frame lets the new component run its startup before the nickname is checked.
		Engine.Frames(1);
		nickname.text = "bastard";
		licence.TypingEnded();
		Assert.Equal("Invalid nickname. Please choose another one.", error.text);
	}

	/// <summary>
	/// Builds a UI object that is highlighted during the CraftVehicle step in the given phase.
	/// </summary>
	static GameObject Highlightable(string name, int phase)
	{
		var go = new GameObject(name, typeof(RectTransform));
		// The object stays inactive while the component is added and configured, so its Awake and
		// OnEnable see the filled arrays once it is activated.
		go.SetActive(false);
		var h = go.AddComponent<HighlightableTutorialObject>();
		Set(h, "_highlightSteps", new[] { TutorialSteps.Steps.CraftVehicle });
		Set(h, "_highlightPhases", new[] { phase });
		go.SetActive(true);
		return go;
	}

	/// <summary>What the game loads itself: car 19 in the content asset, the stadium layouts, the BgScreen prefab and the mixer.</summary>
	static void Content()
	{
		// Id 19 matches the car the lootbox test expects in openCarIds.
		var car = Item<CarContentInfoScriptable>(ItemType.Car, 19, Rarity.Legendary, UnlockedBy.None);
		var refs = ScriptableObject.CreateInstance<ContentInfoReferences>();
		Set(refs, "_carContentInfoEntries", new[] { car });
		Set(refs, "_helmetContentInfoEntries", new HelmetContentInfoScriptable[0]);
		Set(refs, "_arenaContentInfoEntries", new ArenaContentInfoScriptable[0]);
		Set(refs, "_stadiumLayouts", Stadiums());
		// The references are set again on every scene load, so the ResourceManagerMono instance
		// present after that load holds them.
		SceneManager.sceneLoaded += (scene, mode) => Set(ResourceManagerMono.Instance, "_contentInfoReferencesAsset", refs);
		Engine.RegisterResource("Scene/BgScreen", BgScreen(Assets()));
	}

	/// <summary>The tutorial scene's inspector: arena with its two spawns, the UI objects, animators, the coin chest and the prize popup prefab.</summary>
	static void FillTutorial()
	{
		var t = UnityEngine.Object.FindObjectOfType<TutorialScene>();
		Camera.main.gameObject.AddComponent<CameraResizer>();
		Camera.main.gameObject.AddComponent<Animator>();
		GameObject arena = new GameObject("Arena");
		// The arena stays inactive until both spawn children and the empty sudden-death arrays are
		// in place, so the Arena's startup sees them.
		arena.SetActive(false);
		Child(arena, "Spawn1");
		Child(arena, "Spawn2");
		Arena a = arena.AddComponent<Arena>();
		a.suddenDeathDelays = new Arena.SuddenDeathDelay[0];
		a.suddenDeathTypes = new SuddenDeathType[0];
		arena.SetActive(true);
		Set(t, "_arena", a);
		GameObject ui = new GameObject("ClassicModeUI", typeof(RectTransform));
		ui.SetActive(false);
		Set(t, "_classicModeUI", ui.AddComponent<ClassicModeUI>());
		foreach (string f in new[] { "_tutorialView", "_controls", "_spotLightLeft", "_spotLightRight", "_prizeView", "_coinView", "boxSprite", "tapToOpenText", "rewardChestClosed", "rewardChestOpen", "rewardChestOpenUp", "rewardButton", "rightButtonHighlight" })
			Set(t, f, new GameObject(f));
		foreach (string f in new[] { "highlightEffects", "buildUpEffects", "explosionEffects", "cameraFlashes" })
			Set(t, f, new ParticleSystem[0]);
		foreach (string f in new[] { "chestClickPulse", "chestClickSparkles" })
			Set(t, f, new GameObject(f, typeof(ParticleSystem)).GetComponent<ParticleSystem>());
		foreach (string f in new[] { "_stadionAnimator", "_introSequence", "VictoryAnimation" })
			Set(t, f, new GameObject(f, typeof(Animator)).GetComponent<Animator>());
		var coins = new GameObject("Coins", typeof(RectTransform), typeof(Text)).AddComponent<CoinCounterAnimation>();
		coins.plusCoinsText = new GameObject("Plus", typeof(RectTransform), typeof(Text), typeof(CircleOutline), typeof(ShowCoinUpdate)).GetComponent<Text>();
		Set(t, "coinAnimation", coins);
		GameObject popup = Child(Assets(), "PrizePopup", typeof(RectTransform), typeof(CoroutineController));
		popup.GetComponent<CoroutineController>().animations = new CoroutineController.CoroutineGroup[0];
		var dialog = popup.AddComponent<BoughtItemDialog>();
		dialog.ItemRarity = Child(popup, "Rarity", typeof(RectTransform), typeof(Text)).GetComponent<Text>();
		dialog.glow = Child(popup, "Glow", typeof(RectTransform), typeof(Image)).GetComponent<Image>();
		dialog.infoPanelFrame = Child(popup, "Frame", typeof(RectTransform), typeof(Image)).GetComponent<Image>();
		dialog.CoinParticles = Child(popup, "CoinParticles");
		// The lootbox test closes the popup by invoking this button's onClick.
		Child(popup, "InvisibleButton", typeof(RectTransform), typeof(Image), typeof(Button));
		Set(t, "_prizeMachinePopupPrefab", popup);
	}
}
