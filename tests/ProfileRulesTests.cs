/*
 * Tests how saved profiles are loaded and repaired. Each test edits the player data and saves.
 * Restart followed by StartMenu then loads the save again as a fresh launch would, and the test
 * checks the result. Saves marked with older versions are backed up and repaired according to
 * their version. The in-a-row daily challenge and a shorter save overwriting a longer one are
 * checked as well. StartMenu supplies one Aliens mission and one helmet as content.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using Serializer;
using Utils;
using Xunit;

public class ProfileRulesTests : GameTest
{
	[Fact]
	public void SaveBefore118IsBackedUpOnceAndRepairedOnceWithTheCoins()
	{
		StartMenu();
		Assert.Null(PlayerDataManager.Instance.GetDailyRewardObject().TryGetDailyRewardPopup(null));
		// Marked as an older version, with data the repair must undo: an unknown level, no cars,
		// no popup list, a finished mission and an overlong nickname.
		Data.saveVersion = "1.17";
		Data.openLevelIds.Add(999);
		Data.openCarIds.Clear();
		Data.pendingAchievementPopups = null;
		Aliens.finishedMissionIds.Add(7);
		Data.nickname = new string('x', 3000);
		PlayerDataManager.Instance.SaveGame();
		// The raw bytes are kept to compare with the backup written on the next start.
		byte[] old = File.ReadAllBytes(Path.Combine(DataPath, "gamedatau"));

		Restart();
		StartMenu();
		Assert.Equal(old, File.ReadAllBytes(Path.Combine(DataPath, "backup1")));
		// The repair sets coins to 1000 and keys to 0, clears finished missions, drops level 999,
		// restores the start cars and recreates the popup list.
		Assert.Equal(1000, Data.coins);
		Assert.Equal(0, Data.keys);
		Assert.Empty(Aliens.finishedMissionIds);
		Assert.DoesNotContain(999, Data.openLevelIds);
		Assert.True(Data.openCarIds.SetEquals(GlobalConstants.startCars));
		Assert.NotNull(Data.pendingAchievementPopups);

		Data.nickname = "";
		// Spending 300 and restarting leaves 700, so the repaired save is not repaired again. The
		// empty nickname survives, and backup1 still holds the first bytes, so the backup is
		// written only once.
		Data.AddCoins(-300, CoinSinkOrSource.PrizeMachineRoll);
		Restart();
		StartMenu();
		Assert.Equal(700, Data.coins);
		Assert.Equal("", Data.nickname);
		Assert.Equal(old, File.ReadAllBytes(Path.Combine(DataPath, "backup1")));
	}

	[Fact]
	public void SaveBefore124GetsTheKeysAndItemsOfItsFinishedMissions()
	{
		StartMenu();
		Data.saveVersion = "1.20";
		// One key before, while mission 7's reward is 3 keys.
		Data.keys = 1;
		Aliens.finishedMissionIds.Add(7);
		Aliens.missionsUnlocked = 3;
		PlayerDataManager.Instance.SaveGame();

		Restart();
		StartMenu();
		Assert.Equal(0, Data.coins);
		Assert.Equal(3, Aliens.missionsUnlocked);
		// Keys end at 3, not 1 + 3 = 4, so the repair does not add the reward to the old count.
		// Helmet 60 comes from the same reward.
		Assert.Equal(3, Data.keys);
		Assert.Contains(60, Data.openHelmetIds);
		// Mission saves are keyed by the template's _missionID, 107, not by its pool id, 7.
		Assert.Equal(MissionCompletionType.Completed, Data.MissionSaves[107].MissionCompletionState);
	}

	[Fact]
	public void InARowChallengeIsResetByALossCountsOnlyAiGamesOutsideMissionsAndCompletesOnce()
	{
		StartMenu();
		DailyChallenge c = Data.dailyChallenge = Challenge("win_x_matches_in_a_row");
		// With p2AIOn set, the game counts as played against AI, the only kind the challenge
		// counts.
		MatchSettings.Instance.p2AIOn = true;
		c.IncreaseConditionTypeBy(Mission.EndConditionType.WinGames, 1);
		Assert.Equal(1, c.status);
		c.IncreaseConditionTypeBy(Mission.EndConditionType.LoseGames, 1);
		Assert.Equal(0, c.status);

		MatchSettings.Instance.p2AIOn = false;
		// Wins with AI off, and wins during a mission, leave the status at 0.
		c.IncreaseConditionTypeBy(Mission.EndConditionType.WinGames, 2);
		MatchSettings.Instance.p2AIOn = true;
		MissionManager.Instance.SetUp(Aliens.missions[0]);
		c.IncreaseConditionTypeBy(Mission.EndConditionType.WinGames, 2);
		Assert.Equal(0, c.status);

		MissionManager.Instance.SetNoMission();
		c.IncreaseConditionTypeBy(Mission.EndConditionType.WinGames, 1);
		c.IncreaseConditionTypeBy(Mission.EndConditionType.WinGames, 1);
		c.IncreaseConditionTypeBy(Mission.EndConditionType.LoseGames, 1);
		c.IncreaseConditionTypeBy(Mission.EndConditionType.WinGames, 1);
		// Win, win, loss, win ends at 3 rather than 1, so the loss after two wins did not reset
		// the streak. The challenge is queued once and counted once.
		Assert.Equal(3, c.status);
		Assert.Equal(new object[] { c }, Data.pendingAchievementPopups.ToArray());
		Assert.Equal(1, Data.statistics.DailyChallengesCompleted);
	}

	[Fact]
	public void ShorterSaveWrittenOverALongerOneLoadsToItsEnd()
	{
		StartMenu();
		// Three hundred guide entries make the first save long.
		Data.seenGuideItems.UnionWith(Enumerable.Range(0, 300).Select(i => "guide" + i));
		PlayerDataManager.Instance.SaveGame();
		long longer = new FileInfo(Path.Combine(DataPath, PlayerDataManager.saveFileName)).Length;
		Data.seenGuideItems.Clear();
		Data.coins = 2;
		PlayerDataManager.Instance.SaveGame();
		// The shorter second save leaves the file at the longer length, so old bytes remain past
		// its content.
		Assert.Equal(longer, new FileInfo(Path.Combine(DataPath, PlayerDataManager.saveFileName)).Length);
		Restart();
		StartMenu();
		// Loading still stops at the new content's end: coins are 2 and the guide list is empty.
		Assert.Equal(2, Data.coins);
		Assert.Empty(Data.seenGuideItems);
	}

	/// <summary>
	/// Single throws unless exactly one definition has the key.
	/// </summary>
	static DailyChallenge Challenge(string key) { return StaticDataObjects.DailyChallenges.Single(c => c.descriptionKey == key).instantiatedChallenge(); }

	static MissionPool Aliens { get { return Data.missionPools.Cast<MissionPool>().Single(p => p.id == MissionPoolType.AliensStadium); } }

	/// <summary>The menu; its content: helmet 60 and Aliens mission 7 (3 keys, helmet 60).</summary>
	static void StartMenu()
	{
		Theme();
		var mission = Asset<MissionTemplate>();
		Set(mission, "id", 7);
		Set(mission, "_missionID", 107);
		Set(mission, "missionPoolType", MissionPoolType.AliensStadium);
		Set(mission, "rewards", new[] { new Reward(RewardType.Keys, 3), new Reward(RewardType.Helmet, 60) });
		var refs = Asset<ContentInfoReferences>();
		Set(refs, "_helmetContentInfoEntries", new[] { Helmet(60, Rarity.Rare, LevelTheme.Halloween) });
		Set(refs, "_stadiumLayouts", Stadiums(mission));
		// The content is installed before the menu loads, so startup reads it.
		ResourceManager(refs);
		Load(Scenes.Menu);
	}

	static ContentInfoScriptable Helmet(int id, Rarity rarity, LevelTheme theme)
	{
		var item = Asset<HelmetContentInfoScriptable>();
		Set(item, "_itemType", ItemType.Helmet);
		Set(item, "_id", id);
		Set(item, "_rarity", rarity);
		Set(item, "_theme", theme);
		return item;
	}

}
