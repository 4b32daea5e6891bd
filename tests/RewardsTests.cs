/*
 * Tests the reward flows: prize machine rolls, the daily login reward, daily challenges and
 * achievements. StartMenu loads the menu and swaps in a ContentInfoReferences asset built from the
 * given items before a second of run time, so GameManager starts with exactly that content. The
 * screen helpers rebuild what each screen's inspector would hold under the menu canvas, including
 * a private forced reward set by reflection. SetNow fixes the clock, so the daily rules can be
 * stepped day by day.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Serializer;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using Utils;
using Xunit;

public class RewardsTests : GameTest
{

	[Fact]
	public void PrizeMachineRollChargesCoinsAndGivesTheForcedPrizeThenTheWeightedDuplicateAsBolts()
	{
		StartMenu(Car(19, Rarity.Rare, UnlockedBy.SlotMachine));
		Data.coins = 1000;
		PrizeMachineMenu menu = PrizeMachine(1, ItemType.Car, 19);
		Button roll = GameObject.Find("RollButton").GetComponent<Button>();
		// Car 19 is the only prize-machine item in the content, so the weighted pick returns it.
		Assert.Equal(19, PrizeMachineMenu.GetWeightedPrize(true).ID);

		// The first roll is the forced one: 1000 coins drop to 500 and car 19 is granted.
		roll.onClick.Invoke();
		Assert.Equal(500, Data.coins);
		Assert.Equal(1, Data.prizeMachineRolls);
		Assert.Contains(19, Data.openCarIds);

		// Closing and reopening the screen readies it for the next roll.
		menu.gameObject.SetActive(false);
		menu.gameObject.SetActive(true);
		int bolts = Data.bolts;
		roll.onClick.Invoke();
		Assert.Equal(0, Data.coins);
		Assert.Equal(2, Data.prizeMachineRolls);
		// Car 19 is already owned, so the second roll pays the Rare duplicate's bolts instead, and
		// its cost takes the last 500 coins.
		Assert.Equal(bolts + RewardValues.GetDuplicateBoltReward(Rarity.Rare), Data.bolts);

		menu.gameObject.SetActive(false);
		menu.gameObject.SetActive(true);
		// With 0 coins, the third roll changes nothing: coins and the roll count stay as they
		// were.
		roll.onClick.Invoke();
		Assert.Equal(0, Data.coins);
		Assert.Equal(2, Data.prizeMachineRolls);
	}

	[Fact]
	public void PrizeMachineForcedHelmetRewardGivesThatHelmet()
	{
		StartMenu(Car(60, Rarity.Rare, UnlockedBy.SlotMachine), Helmet(60, Rarity.Legendary, UnlockedBy.Achievement));
		Data.coins = 500;
		// Car 60 and helmet 60 share an id. The forced reward's item type decides that the helmet
		// is granted.
		PrizeMachine(1, ItemType.Helmet, 60);
		GameObject.Find("RollButton").GetComponent<Button>().onClick.Invoke();
		Assert.Contains(60, Data.openHelmetIds);
		Assert.DoesNotContain(60, Data.openCarIds);
	}

	[Fact]
	public void DailyRewardCountsConsecutiveDaysPaysCoinsAndAnItemOnTheFifthDay()
	{
		PlayerPrefs.SetInt("tutorialCompleted", 1);
		StartMenu();
		// The first start saves a profile, and after the restart the next start is not a first
		// run.
		Restart();
		StartMenu(Helmet(60, Rarity.Legendary, UnlockedBy.SlotMachine));
		Assert.False(PlayerDataManager.Instance.FirstRun);
		MainMenu main = MainMenuScreen();
		DailyReward reward = PlayerDataManager.Instance.GetDailyRewardObject();
		DateTime day1 = new DateTime(2024, 3, 4, 10, 0, 0);

		SetNow(day1);
		int coins = Data.coins;
		EnterMainMenu(main);
		Assert.Equal(1, reward.consecutiveDays);
		// The next reward falls due at the following midnight, and day 1 pays 100 coins.
		Assert.Equal(day1.Date.AddDays(1), reward.nextRewardTime);
		Assert.Equal(coins + 100, Data.coins);

		// Twelve hours later, 22:00 the same day, is before that midnight, so no popup is shown.
		SetNow(day1.AddHours(12));
		Assert.False(EnterMainMenu(main));
		for (int day = 2; day <= 5; day++)
		{
			// Each following day at 10:00 falls after the due time, so the count rises to 5. By
			// the fifth day, helmet 60 has been granted.
			SetNow(day1.AddDays(day - 1));
			Assert.True(EnterMainMenu(main));
			Assert.Equal(day, reward.consecutiveDays);
		}
		Assert.Contains(60, Data.openHelmetIds);

		// Day 7 comes after the rewarded day 5 with day 6 skipped, so the count starts again at 1.
		SetNow(day1.AddDays(6));
		Assert.True(EnterMainMenu(main));
		Assert.Equal(1, reward.consecutiveDays);
	}

	/// <summary>The main menu's screen under the menu canvas, with the daily reward popup's prefab on its handler.</summary>
	static MainMenu MainMenuScreen()
	{
		MenuHandler handler = UnityEngine.Object.FindObjectOfType<MenuHandler>();
		handler.dailyRewardPopUpPrefab = DailyRewardPopupPrefab();
		// All four button fields share one child object.
		MainMenu main = Screen<MainMenu>(handler.transform, m => m.garageButton = m.casinoButton = m.playButton = m.logo = Child(m.gameObject, "Button"));
		main.gameObject.SetActive(true);
		return main;
	}

	/// <summary>The main menu's transition ends: true when a daily reward popup was shown, which the player then closes.</summary>
	static bool EnterMainMenu(MainMenu main)
	{
		main.DidEnterMenu();
		Engine.Run(1f);
		DailyRewardPopup popup = UnityEngine.Object.FindObjectOfType<DailyRewardPopup>();
		if (popup == null) return false;
		// Hidden, with a frame to let that take effect, so that a later call looks for a new
		// popup.
		popup.Hide();
		Engine.Frames(1);
		return true;
	}

	[Fact]
	public void DailyChallengeIsGeneratedForTheDayAndCompletedByTheStatistics()
	{
		StartMenu(Helmet(60, Rarity.Legendary, UnlockedBy.SlotMachine), Helmet(61, Rarity.Legendary, UnlockedBy.SlotMachine));
		DateTime today = new DateTime(2024, 3, 4, 10, 0, 0);
		SetNow(today);
		GameManager.Instance.AddItemToPlayersCollection(ItemType.Helmet, 60);
		GameManager.Instance.AddItemToPlayersCollection(ItemType.Helmet, 61);
		Assert.Equal(1, GameManager.Instance.PlayerLevel);

		GameManager.Instance.UpdateDailyChallenge();
		DailyChallenge challenge = Data.dailyChallenge;
		// With two helmets owned, at level 1, the challenge drawn for that date is to crash 10
		// helmets by the next midnight.
		Assert.Equal("crash_x_helmets", challenge.descriptionKey);
		Assert.Equal(10, challenge.requirement);
		Assert.Equal(today.Date.AddDays(1), challenge.deadline);

		MatchSettings.Instance.p2AIOn = true;
		// Status follows the statistic: 4 smashes give 4, short of 10. Seven more reach 11, which
		// completes the challenge, queues its popup and records its key once.
		Data.statistics.HelmetSmashed += 4;
		Assert.Equal(4, challenge.status);
		Assert.Empty(Data.pendingAchievementPopups);
		Data.statistics.HelmetSmashed += 7;
		Assert.Equal(new object[] { challenge }, Data.pendingAchievementPopups.ToArray());
		Assert.Equal(1, Data.statistics.DailyChallengesCompleted);
		Assert.Equal(new[] { challenge.IdKey() }, Data.completedDailyChallenges);

		GameManager.Instance.UpdateDailyChallenge();
		// Within the same day the existing challenge instance is kept, and the next day draws a
		// new one.
		Assert.Same(challenge, Data.dailyChallenge);
		SetNow(today.AddDays(1));
		GameManager.Instance.UpdateDailyChallenge();
		Assert.Equal("win_x_matches_in_classic", Data.dailyChallenge.descriptionKey);
		Assert.Equal(2, Data.dailyChallenge.requirement);
	}

	[Fact]
	public void AchievementsReportProgressAndUnlockItemsWhoseConditionIsMet()
	{
		StartMenu(Helmet(153, Rarity.Achievement, UnlockedBy.Achievement), Helmet(52, Rarity.Achievement, UnlockedBy.Achievement));
		MainMenuScreen().OnClickAchievements();
		Engine.Frames(1);
		// Opening the achievements authenticates the local user, so the reported progress can be
		// read back.
		Assert.True(Social.localUser.authenticated);

		Data.statistics.MissionCompleted = 20;
		GameManager.Instance.GiveRewards(new[] { new Reward(RewardType.BossAchievement, 3) }, true);
		Data.statistics.SuperStarMissionCompleted = 25;
		// Of the two achievement helmets, only 153 has its condition met, so it alone is unlocked
		// and opened.
		List<StaticDataObjects.AchievementCondition> unlocked = GameManager.Instance.UnlockItems(ItemType.Helmet);

		IAchievement[] reported = null;
		Social.LoadAchievements(a => reported = a);
		Engine.Frames(1);
		Assert.Equal(100.0, Progress(reported, "YOUR_ACHIEVEMENT_ID_08"));
		Assert.Equal(40.0, Progress(reported, "YOUR_ACHIEVEMENT_ID_09"));
		Assert.Equal(20.0, Progress(reported, "YOUR_ACHIEVEMENT_ID_10"));
		Assert.Equal(100.0, Progress(reported, "YOUR_ACHIEVEMENT_ID_35"));
		Assert.Null(Progress(reported, "YOUR_ACHIEVEMENT_ID_34"));
		Assert.Equal(153, Assert.Single(unlocked).itemToBeUnlockedID);
		Assert.Contains(153, Data.openHelmetIds);
		Assert.DoesNotContain(52, Data.openHelmetIds);
	}

	static double? Progress(IAchievement[] reported, string id)
	{
		IAchievement a = reported.FirstOrDefault(r => r.id == id);
		// Null marks an achievement that was never reported, as distinct from 0 percent.
		return a == null ? (double?)null : a.percentCompleted;
	}

	/// <summary>Starts the app on the menu with the given content as the inspector's ContentInfoReferences asset, past GameManager.Start.</summary>
	static void StartMenu(params ContentInfoScriptable[] items)
	{
		Theme();
		// The references are swapped in after the scene loads and before the second of run time,
		// so GameManager starts with this content.
		Load(Scenes.Menu, 1);
		ContentInfoReferences refs = ScriptableObject.CreateInstance<ContentInfoReferences>();
		// Items are sorted into the car, helmet and arena lists by their item type.
		Set(refs, "_carContentInfoEntries", items.Where(i => i.ItemType == ItemType.Car).ToArray());
		Set(refs, "_helmetContentInfoEntries", items.Where(i => i.ItemType == ItemType.Helmet).ToArray());
		Set(refs, "_arenaContentInfoEntries", items.Where(i => i.ItemType == ItemType.Level).ToArray());
		Set(ResourceManagerMono.Instance, "_contentInfoReferencesAsset", refs);
		Engine.Run(1f);
	}

	static ContentInfoScriptable Helmet(int id, Rarity rarity, UnlockedBy by) { return Item<HelmetContentInfoScriptable>(ItemType.Helmet, id, rarity, by); }

	static ContentInfoScriptable Car(int id, Rarity rarity, UnlockedBy by) { return Item<CarContentInfoScriptable>(ItemType.Car, id, rarity, by); }

	/// <summary>The prize machine screen under the menu canvas, with what its inspector holds: the machine prefab, the camera, the buttons and a forced reward.</summary>
	static PrizeMachineMenu PrizeMachine(int forcedRoll, ItemType forcedType, int forcedId)
	{
		PrizeMachineMenu menu = Screen<PrizeMachineMenu>(UnityEngine.Object.FindObjectOfType<MenuHandler>().transform);
		GameObject go = menu.gameObject;
		new GameObject("PrizeMachineCamera", typeof(Camera), typeof(CameraResizer), typeof(CameraMover));
		GameObject assets = new GameObject("Assets");
		// The holder is inactive, so the machine template stays dormant. GameObject.Find only sees
		// active objects, so the RollButton the tests find is an active copy, not this template.
		assets.SetActive(false);
		GameObject machine = Child(assets, "PrizeMachine");
		Child(machine, "SpawnPoint");
		Child(Child(machine, "RollButton", typeof(Button)), "hilight");
		Child(machine, "3XChangeBubble");
		Child(machine, "Canvas", typeof(Canvas));
		menu.prizeMachinePrefab = machine;
		menu.DebugMenu = Child(go, "DebugMenu");
		menu.backButtonUI = Child(go, "Back", typeof(Button)).GetComponent<Button>();
		menu.IAPButtonUI = Child(go, "Iap", typeof(Button)).GetComponent<Button>();
		Set(menu, "_adButton", Child(go, "Ad", typeof(Button)).GetComponent<Button>());
		// ForcedReward is a private nested type, so it is created and filled by reflection.
		Type rewardType = typeof(PrizeMachineMenu).GetNestedType("ForcedReward", BindingFlags.NonPublic);
		object forced = Activator.CreateInstance(rewardType);
		Set(forced, "roll", forcedRoll);
		Set(forced, "itemType", forcedType);
		Set(forced, "id", forcedId);
		// An array typed as ForcedReward, rather than an object array, is what can be assigned to
		// the field.
		Array forcedRewards = Array.CreateInstance(rewardType, 1);
		forcedRewards.SetValue(forced, 0);
		Set(menu, "forcedRewards", forcedRewards);
		// Activated last, once every field is set.
		go.SetActive(true);
		return menu;
	}

	/// <summary>The daily reward popup prefab: the day strips (Day1-Day5 with their images and labels), lights, sparkles and buttons its code looks up.</summary>
	static GameObject DailyRewardPopupPrefab()
	{
		GameObject assets = new GameObject("Assets");
		assets.SetActive(false);
		GameObject root = Child(assets, "DailyRewardPopup");
		DailyRewardPopup popup = root.AddComponent<DailyRewardPopup>();
		popup.closeButton = Child(root, "Close");
		popup.spinButton = Child(root, "Spin");
		popup.exclamationBubble = Child(root, "Bubble");
		popup.timeUntilRewardObj = Child(root, "Timer");
		Child(popup.timeUntilRewardObj, "Label", typeof(Text));
		popup.spinLights = Enumerable.Range(0, 5).Select(i => Child(root, "Light" + i)).ToArray();
		popup.sparkles = Enumerable.Range(0, 5).Select(i => Child(root, "Sparkle" + i, typeof(ParticleSystem)).GetComponent<ParticleSystem>()).ToArray();
		// Three panels, each with Day1 to Day5 strips holding three images and two labels, plus
		// five lights and five sparkles, named as the popup's code looks them up.
		GameObject[] panels = { Child(root, "First", typeof(RectTransform), typeof(Animator)), Child(root, "Next", typeof(RectTransform), typeof(Animator)), Child(root, "NextAnimated", typeof(RectTransform), typeof(Animator)) };
		foreach (GameObject panel in panels)
			for (int i = 1; i <= 5; i++)
			{
				GameObject day = Child(panel, "Day" + i);
				foreach (string image in new[] { "BaseImage", "Glow", "CheckMark" }) Child(day, image, typeof(Image));
				foreach (string label in new[] { "DayLabel", "RewardLabel" }) Child(day, label, typeof(Text));
			}
		popup.firstSetOfDaysPanel = panels[0];
		popup.nextSetOfDaysPanel = panels[1];
		popup.nextSetOfDaysAnimatedPanel = panels[2];
		return root;
	}
}
