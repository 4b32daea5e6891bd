/*
 * Checks that the daily mission generator never picks a mission type weighted zero, over 40
 * consecutive days. Start loads the menu with an empty stadium layout per pool after the
 * generator's assets are registered.
 */
using System;
using System.Reflection;
using Serializer;
using UnityEngine;
using Utils;
using Xunit;

public class MissionRulesTests : GameTest
{
	[Fact]
	public void GeneratedDailyMissionsNeverTakeAMissionTypeWeightedZero()
	{
		Start();
		MissionGenerator generator = MissionManager.Instance.MissionGenerator;
		// Koth gets weight zero for both common and rare; Classic keeps its default weights, so it
		// is the only type that can be drawn.
		generator.missionTypes = new[]
		{
			new MissionGenerator.MissionType { name = MissionGenerator.MissionTypeEnums.KOTH_DEFAULT, weightCommon = 0, weightRare = 0 },
			new MissionGenerator.MissionType { name = MissionGenerator.MissionTypeEnums.CLASSIC_DEFAULT },
		};
		for (int day = 0; day < 40; day++)
			Assert.Equal(GameMode.Classic, MissionManager.Instance.GetDailyMission(new DateTime(2024, 1, 1).AddDays(day)).GameMode);
	}

	/// <summary>The menu with an empty calendar, an empty stadium layout per pool and the generator's assets.</summary>
	static void Start()
	{
		Generator();
		var content = Asset<ContentInfoReferences>();
		Set(content, "_stadiumLayouts", Stadiums());
		ResourceManager(content);
		Load(Scenes.Menu);
		// Two seconds let the menu and the mission manager finish starting.
		Engine.Run(2f);
	}
}
