using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Serializer;
using UnityEngine;
using Utils;
using Xunit;

public class MissionRulesTests : GameTest
{
	[Fact]
	public void StadiumMissionsUnlockInOrderAndHardcoreVersionsKeepTheirOwnCount()
	{
		MissionTemplate[] missions = Enumerable.Range(1, 3).Select(i =>
		{
			MissionTemplate hardcore = Template(1100 + i);
			Set(hardcore, "isHardCoreVersion", true);
			MissionTemplate mission = Template(100 + i);
			Set(mission, "hardcoreVersion", hardcore);
			return mission;
		}).ToArray();
		Set(missions[0], "useInvisibleHelmetForP2", true);
		Set(missions[1], "useInvisibleCarForP2", true);
		Start(new MissionLayout[0], missions);
		MissionPool pool = Data.missionPools.Cast<MissionPool>().Single(p => p.id == MissionPoolType.ClassicStadium);
		GameManager game = GameManager.Instance;
		Assert.Equal(new[] { false, true, false, true }, new[] { 101, 102, 1101, 1102 }.Select(game.IsMissionLocked));
		Assert.True(MissionManager.Instance.GetMission(1102).IsHardCoreVersion);
		Assert.True(pool.missions[0].UseInvisibleHelmetForP2);
		Assert.False(pool.missions[1].UseInvisibleHelmetForP2);

		Play(pool.missions[0]);
		Play(pool.missions[0]);
		Assert.Equal(2, pool.missionsUnlocked);
		Assert.False(game.IsMissionLocked(102));
		Assert.Equal(1, Data.statistics.MissionCompleted);

		Play(pool.missions[0].HardcoreVersion);
		Assert.Equal(2, pool.hardcoreMissionsUnlocked);
		Assert.Equal(2, pool.missionsUnlocked);
		Assert.Equal(1, Data.statistics.HardcoreMissionCompleted);
		Assert.True(game.IsMissionLocked(1103));
		Play(pool.missions[1]);
		Assert.Equal(3, pool.missionsUnlocked);
	}

	[Fact]
	public void CalendarLoadsThisAndLastMonthAcrossTheNewYearAndARestrictedDayIsGenerated()
	{
		PlayerPrefs.SetString("countryCode", "cn");
		MissionTemplate restricted = Template(0);
		Set(restricted, "_restrictions", new[] { CountryCodes.CN });
		Start(new[] { Month(2023, 11, Template(0)), Month(2023, 12, Template(0)), Month(2024, 1, null, restricted) }, new MissionTemplate[0]);
		GameManager.Instance.today = new DateTime(2024, 1, 15);
		Assert.Equal(CountryCodes.CN, GameManager.Instance.PlayerRegion);

		RuntimeMission december = MissionManager.Instance.GetDailyMission(new DateTime(2023, 12, 1));
		Assert.False(december.IsGeneratedMission);
		Assert.True(MissionManager.Instance.GetDailyMission(new DateTime(2023, 11, 1)).IsGeneratedMission);
		RuntimeMission generated = MissionManager.Instance.GetDailyMission(new DateTime(2024, 1, 2));
		Assert.True(generated.IsGeneratedMission);
		Assert.Equal(MissionManager.Instance.GetMissionIDFromDate(new DateTime(2024, 1, 2)), generated.MissionID);

		Play(december);
		Assert.True(MissionManager.Instance.IsMissionCompleted(MissionManager.Instance.GetMissionIDFromDate(new DateTime(2023, 12, 1))));
		Assert.Equal(1, Data.statistics.SuperStarMissionCompleted);
		Assert.Equal(0, Data.statistics.MissionCompleted);
	}

	[Fact]
	public void GeneratedDailyMissionsNeverTakeAMissionTypeWeightedZero()
	{
		Start(new MissionLayout[0], new MissionTemplate[0]);
		MissionGenerator generator = MissionManager.Instance.MissionGenerator;
		generator.missionTypes = new[]
		{
			new MissionGenerator.MissionType { name = MissionGenerator.MissionTypeEnums.KOTH_DEFAULT, weightCommon = 0, weightRare = 0 },
			new MissionGenerator.MissionType { name = MissionGenerator.MissionTypeEnums.CLASSIC_DEFAULT },
		};
		for (int day = 0; day < 40; day++)
			Assert.Equal(GameMode.Classic, MissionManager.Instance.GetDailyMission(new DateTime(2024, 1, 1).AddDays(day)).GameMode);
	}

	static void Play(RuntimeMission mission)
	{
		MissionManager.Instance.SetUp(mission);
		MissionManager.Instance.CompleteMission();
	}

	/// <summary>The menu with these calendar months, a stadium layout per pool and the generator's assets.</summary>
	static void Start(MissionLayout[] calendar, MissionTemplate[] stadium)
	{
		var generator = ScriptableObject.CreateInstance<MissionGenerator>();
		generator.missionTypes = new[] { new MissionGenerator.MissionType { name = MissionGenerator.MissionTypeEnums.CLASSIC_DEFAULT } };
		generator.timedThemes = new MissionGenerator.TimedTheme[0];
		Engine.RegisterResource("Random Generator/Generator", generator);
		var monsters = ScriptableObject.CreateInstance<RandomMissionData>();
		(monsters.carpool, monsters.helmetpool, monsters.levelpool) = (new List<CarID> { CarID.monster }, new List<HelmetID>(), new List<LevelID> { (LevelID)1 });
		monsters.tags = new[] { MissionGeneratorTags.NormalCars, MissionGeneratorTags.NormalLevels };
		Engine.RegisterResource("Random Generator/Custom Themes/monsters", monsters);
		var content = Asset<ContentInfoReferences>();
		Set(content, "_calendarLayouts", calendar);
		Set(content, "_stadiumLayouts", Enum.GetValues(typeof(MissionPoolType)).Cast<MissionPoolType>().Select(type =>
		{
			var layout = Asset<MissionLayout>();
			Set(layout, "_stadiumType", type);
			Set(layout, "_missions", stadium.Where(m => m.MissionPoolType == type).ToArray());
			return layout;
		}).ToArray());
		var go = new GameObject("ResourceManagerMono");
		go.SetActive(false);
		Set(go.AddComponent<ResourceManagerMono>(), "_contentInfoReferencesAsset", content);
		go.SetActive(true);
		Load(Scenes.Menu);
		Engine.Run(2f);
	}

	static MissionLayout Month(int year, int month, params MissionTemplate[] days)
	{
		var layout = Asset<MissionLayout>();
		Set(layout, "_year", year);
		Set(layout, "_month", month);
		Set(layout, "_missions", days);
		return layout;
	}

	static MissionTemplate Template(int id)
	{
		var template = Asset<MissionTemplate>();
		Set(template, "_missionID", id);
		Set(template, "endConditions", new[] { new EndCondition(true, EndConditionType.WinGames, 1) });
		Set(template, "rewards", new[] { new Reward(RewardType.Coins, 10) });
		return template;
	}

}
