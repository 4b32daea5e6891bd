// The scene table: for each scene of the build, the root objects and the game's own scripts it holds.
// Only scripts that are in the build yet are placed; nothing is assigned that the inspector would assign.
using UnityEngine;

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
		new GameObject("LocalizationManager", typeof(LocalizationManager));
		new GameObject("AssetManager", typeof(AssetManager));
		new GameObject("InputManager", typeof(InputManager));
		new GameObject("UnityAdNetwork", typeof(UnityAdNetwork));
	}

	static void BuildSplash()
	{
		new GameObject("Main Camera") { tag = "MainCamera" };
	}

	static void BuildTutorial()
	{
		Managers();
		new GameObject("Main Camera") { tag = "MainCamera" };
	}

	static void BuildMenu()
	{
		Managers();
		new GameObject("Main Camera") { tag = "MainCamera" };
		new GameObject("Canvas", typeof(RectTransform));
	}

	static void BuildGame()
	{
		new GameObject("Main Camera") { tag = "MainCamera" };
		new GameObject("Canvas", typeof(RectTransform));
	}
}
