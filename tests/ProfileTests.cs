using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Serializer;
using UnityEngine;
using UnityEngine.SceneManagement;
using Utils;
using Xunit;

public class ProfileTests : GameTest
{
	[Fact]
	public void ProfileIsSavedAndLoadedAcrossRuns()
	{
		StartMenu();
		var manager = PlayerDataManager.Instance;
		Assert.True(manager.FirstRun);
		Assert.Equal(0, manager.GetCoinsCount());
		Assert.True(manager.PlayerData.openCarIds.SetEquals(GlobalConstants.startCars));

		manager.PlayerData.statistics.HelmetSmashed += 3;
		manager.PlayerData.AddCoins(250, CoinSinkOrSource.AdReward);
		Assert.True(File.Exists(Path.Combine(DataPath, PlayerDataManager.saveFileName)));

		Engine.Reset();
		Scenes.Register();
		StartMenu();
		manager = PlayerDataManager.Instance;
		Assert.False(manager.FirstRun);
		Assert.Equal(250, manager.GetCoinsCount());
		Assert.Equal(3, manager.PlayerData.statistics.HelmetSmashed);
		Assert.True(manager.PlayerData.openHelmetIds.SetEquals(GlobalConstants.startHelmets));
	}

	[Fact]
	public void CraftingWithBoltsSpendsThePriceAndGivesTheItem()
	{
		StartMenu(Item<HelmetContentInfoScriptable>(ItemType.Helmet, 40, Rarity.Rare));
		var manager = PlayerDataManager.Instance;
		manager.AddBolts(RewardValues.RARE_BOLTS_PRICE - 1 - manager.GetBoltsCount());

		Assert.False(manager.PurchaseContentItemWithBolts(ItemType.Helmet, 40));
		Assert.Equal(RewardValues.RARE_BOLTS_PRICE - 1, manager.GetBoltsCount());
		Assert.False(manager.PlayerHasHelmet(40));

		manager.AddBolts(11);
		Assert.True(manager.PurchaseContentItemWithBolts(ItemType.Helmet, 40));
		Assert.Equal(10, manager.GetBoltsCount());
		Assert.True(manager.PlayerHasHelmet(40));
	}

	[Fact]
	public void PlayerXpCountsOwnedItemsByRarity()
	{
		StartMenu(
			Item<CarContentInfoScriptable>(ItemType.Car, 20, Rarity.Legendary),
			Item<CarContentInfoScriptable>(ItemType.Car, 21, Rarity.Tournament),
			Item<HelmetContentInfoScriptable>(ItemType.Helmet, 30, Rarity.Common),
			Item<HelmetContentInfoScriptable>(ItemType.Helmet, 31, Rarity.IAP),
			Item<ArenaContentInfoScriptable>(ItemType.Level, 50, Rarity.Rare),
			Item<ArenaContentInfoScriptable>(ItemType.Level, 51, Rarity.Achievement));
		var data = PlayerDataManager.Instance.PlayerData;
		data.openCarIds.UnionWith(new[] { 20, 21 });
		data.openHelmetIds.UnionWith(new[] { 30, 31 });
		data.openLevelIds.UnionWith(new[] { 50, 51 });

		GameManager.Instance.RefreshPlayerLevel();
		Assert.Equal(4 + 0 + 2 + 0 + 3 + 4, GameManager.Instance.PlayerXP);
		Assert.Equal(2, GameManager.Instance.PlayerLevel);
	}

	/// <summary>Loads the menu with the assets the game finds: the default theme, and the content asset the inspector gives ResourceManagerMono (the items and an empty layout per stadium).</summary>
	static void StartMenu(params ContentInfoScriptable[] items)
	{
		var theme = ScriptableObject.CreateInstance<DAThemeTemplate>();
		theme.themeName = "default_theme";
		Engine.RegisterResource("ThemeTemplates/default_theme", theme);
		var references = ScriptableObject.CreateInstance<ContentInfoReferences>();
		Set(references, "_carContentInfoEntries", items.Where(i => i.ItemType == ItemType.Car).ToArray());
		Set(references, "_helmetContentInfoEntries", items.Where(i => i.ItemType == ItemType.Helmet).ToArray());
		Set(references, "_arenaContentInfoEntries", items.Where(i => i.ItemType == ItemType.Level).ToArray());
		Set(references, "_stadiumLayouts", ((MissionPoolType[])Enum.GetValues(typeof(MissionPoolType))).Select(type =>
		{
			var layout = ScriptableObject.CreateInstance<MissionLayout>();
			Set(layout, "_stadiumType", type);
			Set(layout, "_missions", new MissionTemplate[0]);
			return layout;
		}).ToArray());
		SceneManager.sceneLoaded += (scene, mode) => Set(ResourceManagerMono.Instance, "_contentInfoReferencesAsset", references);
		Load(Scenes.Menu);
	}

	static T Item<T>(ItemType type, int id, Rarity rarity) where T : ContentInfoScriptable
	{
		var item = ScriptableObject.CreateInstance<T>();
		Set(item, "_itemType", type);
		Set(item, "_id", id);
		Set(item, "_nameKey", "item" + id);
		Set(item, "_rarity", rarity);
		if (type == ItemType.Car)
		{
			var prefab = new GameObject("car" + id);
			prefab.SetActive(false);
			UnityEngine.Object.DontDestroyOnLoad(prefab);
			prefab.AddComponent<CarBehavior>().rarity = rarity;
			Set(item, "_prefab", prefab);
		}
		return item;
	}

}
