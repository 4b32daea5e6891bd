// The scene table: for each scene of the build, the root objects and the game's own scripts it holds.
// Of what the inspector would assign, only blank placeholders for the art and the few objects that the scripts read at once to start.
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Scenes
{
	public const string Splash = "splash", Tutorial = "tutorial", Menu = "Menu", Game = "Game";

	public static void Register()
	{
		Engine.RegisterScene(0, Splash, BuildSplash);
		Engine.RegisterScene(1, Tutorial, BuildTutorial);
		Engine.RegisterScene(2, Menu, BuildMenu);
		Engine.RegisterScene(3, Game, BuildGame);
		Engine.RegisterResource("AudioMixer1", new UnityEngine.Audio.AudioMixer("Ambient", "FX", "CarEngine"));
	}

	/// <summary>A blank UI object under the given parent, holding the component that the inspector would assign.</summary>
	static T Placeholder<T>(string name, Transform parent) where T : Component
	{
		var go = new GameObject(name, typeof(RectTransform), typeof(T));
		go.transform.SetParent(parent, false);
		return go.GetComponent<T>();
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
		var debugTools = new GameObject("DebugTools", typeof(DebugToolsBehaviour)).GetComponent<DebugToolsBehaviour>();
		debugTools.debugButtonImage = Placeholder<Image>("DebugButton", debugTools.transform);
		new GameObject("EventSystem", typeof(EventSystem));
	}

	static GameObject Camera()
	{
		return new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
	}

	static void BuildSplash()
	{
		Camera();
		var splash = new GameObject("SplashScreen", typeof(SplashScreen)).GetComponent<SplashScreen>();
		foreach (string f in new[] { "_DASplashimage", "_DASplashimageIPad", "_MGSplashimage" })
			typeof(SplashScreen).GetField(f, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(splash, Placeholder<Image>(f, splash.transform));
		splash.ProgressBar = Placeholder<UnityEngine.UI.Slider>("ProgressBar", splash.transform);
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
		Camera().AddComponent<CameraResizer>();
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
		foreach (System.Type t in new[] { typeof(HudUI), typeof(ClassicModeUI), typeof(KothModeUI), typeof(FootballModeUI), typeof(MissionModeUI), typeof(RaidBossUI), typeof(DailyChallengeUI), typeof(SliderPanel), typeof(GameOverOffer), typeof(GameOverPanel), typeof(InGameDebugMenu) })
			new GameObject(t.Name, typeof(RectTransform), t).transform.SetParent(canvas, false);
		// The bars are hidden until a result slides one in.
		SliderPanel sliders = canvas.GetComponentInChildren<SliderPanel>();
		sliders.missionCompleteBar = Placeholder<Slider>("MissionCompleteBar", sliders.transform);
		sliders.missionCompleteBar.gameObject.AddComponent<ChooseMissionReward>();
		sliders.missionCompleteBar.gameObject.SetActive(false);
		new GameObject("EventSystem", typeof(EventSystem));
	}
}
