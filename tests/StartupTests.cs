/*
 * Starts the game from the splash scene under different save-file and PlayerPrefs states, then
 * checks which scene startup lands in and what it leaves behind. Each test seeds state before
 * Load, advances the game with Engine.Run, then asserts on the active scene, the singletons,
 * PlayerPrefs and the save file in persistentDataPath.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class StartupTests : GameTest
{
	[Fact]
	public void NewPlayerGoesFromSplashToTutorial()
	{
		Load(Scenes.Splash, 1);
		Engine.Run(15f);

		Assert.Equal(Scenes.Tutorial, SceneManager.GetActiveScene().name);
		Assert.NotNull(SingletonBase<GameManager>.Instance);
		Assert.NotNull(SingletonBase<PlayerDataManager>.Instance.PlayerData);
		Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "gamedatau")));
		Assert.False(PlayerPrefs.HasKey("countryCode"));
	}

	[Fact]
	public void SaveFileWithoutTutorialKeysGoesToMenu()
	{
		// A default PlayerDataObject stands for an existing player whose PlayerPrefs hold no
		// tutorial keys; startup must mark the tutorial done and skip it.
		using (var file = File.Create(Path.Combine(Application.persistentDataPath, "gamedatau")))
			new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Serialize(file, new Serializer.PlayerDataObject());
		Load(Scenes.Splash, 1);
		Engine.Run(15f);

		Assert.Equal(Scenes.Menu, SceneManager.GetActiveScene().name);
		Assert.Equal(1, PlayerPrefs.GetInt("tutorialCompleted"));
		Assert.False(SingletonBase<PlayerDataManager>.Instance.FirstRun);
	}

	[Fact]
	public void DamagedSaveFileIsKeptAndTheStartGoesOn()
	{
		string save = Path.Combine(Application.persistentDataPath, "gamedatau");
		File.WriteAllBytes(save, new byte[] { 1, 2, 3 });
		var log = new System.Collections.Generic.List<string>();
		Application.LogCallback collect = (message, stack, type) => log.Add(message);
		// The handler is removed right after the run so later tests don't keep filling this list.
		Application.logMessageReceived += collect;
		Load(Scenes.Splash, 1);
		Engine.Run(15f);
		Application.logMessageReceived -= collect;

		Assert.Equal(Scenes.Menu, SceneManager.GetActiveScene().name);
		Assert.DoesNotContain(log, m => m.Contains("at PlayerDataManager.LoadGame"));
		// The three bytes must survive, so startup has to leave the unreadable save in place.
		Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(save));
	}

	[Fact]
	public void LastTutorialStepEndsTutorialAndSchedulesReminders()
	{
		PlayerPrefs.SetInt("tutorialStep", (int)TutorialSteps.Steps.DailyChallenge);
		SceneManager.sceneLoaded += (scene, mode) => new GameObject("Dimmer", typeof(RectTransform), typeof(Image), typeof(HighlightDimmer));
		Load(Scenes.Menu, 5);

		Assert.Equal(1, PlayerPrefs.GetInt("tutorialCompleted"));
		Assert.Null(TutorialSteps.CurrentStep);
		int last = PlayerPrefs.GetInt("notificationcount");
		Assert.Equal(4, last);
		var days = new System.Collections.Generic.List<double>();
		// With notificationcount at 4, the ids 1 to 4 are read; rounding absorbs the time between
		// scheduling and DateTime.Now, giving 1, 3, 7 and 14.
		for (int id = last - 3; id <= last; id++)
			days.Add(System.Math.Round((LocalNotificationAndroid.scheduled[id].fireTime - System.DateTime.Now).TotalDays));
		Assert.Equal(new double[] { 1, 3, 7, 14 }, days);
		Assert.Equal("A new daily mission is available!", LocalNotificationAndroid.scheduled[last - 3].message);
	}
}
