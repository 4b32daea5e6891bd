// The scene table: for each scene of the build, the root objects and the game's own scripts it holds.
// Nothing is assigned that the inspector would assign: what the game doesn't find itself stays unassigned.
using UnityEngine;
using UnityEngine.EventSystems;

public static class Scenes
{
	public const string Splash = "splash", Tutorial = "tutorial", Menu = "Menu", Game = "Game";

	public static void Register()
	{
		Engine.RegisterScene(0, Splash, BuildSplash);
		Engine.RegisterScene(1, Tutorial, BuildTutorial);
		Engine.RegisterScene(2, Menu, BuildMenu);
		Engine.RegisterScene(3, Game, BuildGame);
	}

	/// <summary>The managers placed in the scenes that use them straight away; each keeps its first instance across loads.</summary>
	static void Managers()
	{
		new GameObject("PlayerDataManager", typeof(PlayerDataManager));
		new GameObject("GameManager", typeof(GameManager), typeof(NetworkConnector));
		new GameObject("MatchSettings", typeof(MatchSettings));
		new GameObject("MissionManager", typeof(MissionManager));
		new GameObject("ResourceManagerMono", typeof(ResourceManagerMono));
		new GameObject("AssetManager", typeof(AssetManager));
		new GameObject("AudioManager", typeof(AudioSource), typeof(AudioSource), typeof(AudioManager));
		new GameObject("LocalizationManager", typeof(LocalizationManager));
		new GameObject("ContentManager", typeof(ContentManager));
		new GameObject("AdsHelper", typeof(AdsHelper));
		new GameObject("AnalyticsController", typeof(AnalyticsController));
		new GameObject("RemoteSettingsManager", typeof(RemoteSettingsManager));
		new GameObject("InputManager", typeof(InputManager));
		new GameObject("UnityAdNetwork", typeof(UnityAdNetwork));
		new GameObject("DebugTools", typeof(DebugToolsBehaviour));
		new GameObject("EventSystem", typeof(EventSystem));
	}

	static GameObject Camera()
	{
		return new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
	}

	static void BuildSplash()
	{
		Camera();
		new GameObject("SplashScreen", typeof(SplashScreen));
	}

	static void BuildTutorial()
	{
		Managers();
		Camera();
		new GameObject(Loader.SCENE_MANAGER_NAME, typeof(AudioSource), typeof(TutorialScene));
	}

	static void BuildMenu()
	{
		Managers();
		Camera();
		new GameObject("NetworkManager", typeof(MyNetworkManager));
		var canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas), typeof(MenuHandler)).transform;
		foreach (System.Type t in new[] { typeof(MultiplayerInfoScreen), typeof(DADialogManager), typeof(TutorialSteps), typeof(PlayerLevel), typeof(BobbleheadController) })
			new GameObject(t.Name, typeof(RectTransform), t).transform.SetParent(canvas, false);
		new GameObject(Loader.SCENE_MANAGER_NAME, typeof(BackgroundScene));
	}

	static void BuildGame()
	{
		Camera().AddComponent<CameraResizer>();
		new GameObject("Loader", typeof(Loader));
		var canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas), typeof(GameUI)).transform;
		foreach (System.Type t in new[] { typeof(HudUI), typeof(ClassicModeUI), typeof(KothModeUI), typeof(FootballModeUI), typeof(MissionModeUI), typeof(RaidBossUI), typeof(DailyChallengeUI), typeof(SliderPanel), typeof(ChooseMissionReward), typeof(GameOverOffer), typeof(GameOverPanel), typeof(InGameDebugMenu) })
			new GameObject(t.Name, typeof(RectTransform), t).transform.SetParent(canvas, false);
		new GameObject("EventSystem", typeof(EventSystem));
	}
}
