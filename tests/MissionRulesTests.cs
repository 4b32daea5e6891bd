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
	public void GeneratedDailyMissionsNeverTakeAMissionTypeWeightedZero()
	{
		Start();
		MissionGenerator generator = MissionManager.Instance.MissionGenerator;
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
		var generator = ScriptableObject.CreateInstance<MissionGenerator>();
		generator.missionTypes = new[] { new MissionGenerator.MissionType { name = MissionGenerator.MissionTypeEnums.CLASSIC_DEFAULT } };
		generator.timedThemes = new MissionGenerator.TimedTheme[0];
		Engine.RegisterResource("Random Generator/Generator", generator);
		var monsters = ScriptableObject.CreateInstance<RandomMissionData>();
		(monsters.carpool, monsters.helmetpool, monsters.levelpool) = (new List<CarID> { CarID.monster }, new List<HelmetID>(), new List<LevelID> { (LevelID)1 });
		monsters.tags = new[] { MissionGeneratorTags.NormalCars, MissionGeneratorTags.NormalLevels };
		Engine.RegisterResource("Random Generator/Custom Themes/monsters", monsters);
		var content = Asset<ContentInfoReferences>();
		Set(content, "_stadiumLayouts", Enum.GetValues(typeof(MissionPoolType)).Cast<MissionPoolType>().Select(type =>
		{
			var layout = Asset<MissionLayout>();
			Set(layout, "_stadiumType", type);
			Set(layout, "_missions", new MissionTemplate[0]);
			return layout;
		}).ToArray());
		var go = new GameObject("ResourceManagerMono");
		go.SetActive(false);
		Set(go.AddComponent<ResourceManagerMono>(), "_contentInfoReferencesAsset", content);
		go.SetActive(true);
		Load(Scenes.Menu);
		Engine.Run(2f);
	}
}
