using System.IO;
using System.Linq;
using System.Reflection;
using Serializer;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Utils;
using Xunit;

public class ProfileTests : GameTest
{
	[Fact]
	public void ProfileIsSavedAndLoadedAcrossRuns()
	{
		StartMenu();
		var manager = PlayerDataManager.Instance;
		// With no save file, this is the first run and the player has the start cars.
		Assert.True(manager.FirstRun);
		Assert.Equal(0, manager.GetCoinsCount());
		Assert.True(manager.PlayerData.openCarIds.SetEquals(GlobalConstants.startCars));

		manager.PlayerData.statistics.HelmetSmashed += 3;
		manager.PlayerData.AddCoins(250, CoinSinkOrSource.AdReward);
		// AddCoins writes the save at once; no explicit save call is made.
		Assert.True(File.Exists(Path.Combine(DataPath, PlayerDataManager.saveFileName)));

		Restart();
		StartMenu();
		manager = PlayerDataManager.Instance;
		Assert.False(manager.FirstRun);
		Assert.Equal(250, manager.GetCoinsCount());
		Assert.Equal(3, manager.PlayerData.statistics.HelmetSmashed);
		Assert.True(manager.PlayerData.openHelmetIds.SetEquals(GlobalConstants.startHelmets));
	}

	[Fact]
	public void CraftingFromTheItemDialogAsksForBoltsThenSpendsThePriceAndGivesTheItem()
	{
		StartMenu(Item<HelmetContentInfoScriptable>(ItemType.Helmet, 40, Rarity.Rare, UnlockedBy.None));
		InventoryDialogManager manager = ItemDialog();
		Engine.Frames(1);
		var player = PlayerDataManager.Instance;
		// This sets the bolts to one under the rare price: price P leaves P - 1.
		player.AddBolts(RewardValues.RARE_BOLTS_PRICE - 1 - player.GetBoltsCount());

		manager.ShowContentItemInfoDialog(ResourceManagerMono.Instance.GetContentInfoForItem(ItemType.Helmet, 40));
		// Three seconds let the dialog finish opening.
		Engine.Run(3f);
		InventoryDialog dialog = manager.GetComponentInChildren<InventoryDialog>();
		Assert.True(dialog.purchaseButton.gameObject.activeInHierarchy);
		Assert.Equal(RewardValues.RARE_BOLTS_PRICE.ToString(), dialog.purchaseButton.GetComponentInChildren<Text>().text);
		dialog.purchaseButton.onClick.Invoke();
		Engine.Frames(1);
		// With too few bolts, the purchase shows the no-bolts popup and never reaches the confirm
		// step.
		Assert.Equal("Not enough bolts", UnityEngine.Object.FindObjectOfType<Popup>().titleObj.GetComponent<Text>().text);
		Assert.False(dialog.confirmButton.gameObject.activeSelf);

		// P - 1 + 11 = P + 10, so after paying P the player keeps 10.
		player.AddBolts(11);
		dialog.purchaseButton.onClick.Invoke();
		// Four seconds let the craft animation end before the confirm button is pressed.
		Engine.Run(4f);
		dialog.confirmButton.onClick.Invoke();
		Assert.Equal(10, player.GetBoltsCount());
		Assert.True(player.PlayerHasHelmet(40));
	}

	[Fact]
	public void PlayerXpCountsOwnedItemsByRarity()
	{
		StartMenu(
			Item<CarContentInfoScriptable>(ItemType.Car, 20, Rarity.Legendary, UnlockedBy.None),
			Item<CarContentInfoScriptable>(ItemType.Car, 21, Rarity.Tournament, UnlockedBy.None),
			Item<HelmetContentInfoScriptable>(ItemType.Helmet, 30, Rarity.Common, UnlockedBy.None),
			Item<HelmetContentInfoScriptable>(ItemType.Helmet, 31, Rarity.IAP, UnlockedBy.None),
			Item<ArenaContentInfoScriptable>(ItemType.Level, 50, Rarity.Rare, UnlockedBy.None),
			Item<ArenaContentInfoScriptable>(ItemType.Level, 51, Rarity.Achievement, UnlockedBy.None));
		var data = PlayerDataManager.Instance.PlayerData;
		// Car 22 is no longer in the content and counts nothing.
		data.openCarIds.UnionWith(new[] { 20, 21, 22 });
		data.openHelmetIds.UnionWith(new[] { 30, 31 });
		data.openLevelIds.UnionWith(new[] { 50, 51 });

		// The ids were added to the sets directly, so the level is recomputed here.
		GameManager.Instance.RefreshPlayerLevel();
		// The expected sum 4 + 0 + 2 + 0 + 3 + 4 = 13 gives level 2.
		Assert.Equal(4 + 0 + 2 + 0 + 3 + 4, GameManager.Instance.PlayerXP);
		Assert.Equal(2, GameManager.Instance.PlayerLevel);
	}

	/// <summary>Loads the menu with the assets the game finds: the default theme, and the content asset the inspector gives ResourceManagerMono (the items and an empty layout per stadium).</summary>
	static void StartMenu(params ContentInfoScriptable[] items)
	{
		Theme();
		var references = ScriptableObject.CreateInstance<ContentInfoReferences>();
		Set(references, "_carContentInfoEntries", items.Where(i => i.ItemType == ItemType.Car).ToArray());
		Set(references, "_helmetContentInfoEntries", items.Where(i => i.ItemType == ItemType.Helmet).ToArray());
		Set(references, "_arenaContentInfoEntries", items.Where(i => i.ItemType == ItemType.Level).ToArray());
		Set(references, "_stadiumLayouts", Stadiums());
		// The handler runs on every scene load, so the loaded ResourceManagerMono gets these
		// references, not the scene's own.
		SceneManager.sceneLoaded += (scene, mode) => Set(ResourceManagerMono.Instance, "_contentInfoReferencesAsset", references);
		Load(Scenes.Menu);
	}

	/// <summary>The garage's item dialog under the menu canvas as the scene holds it: a fade screen and the hidden dialog with its texts, thumb, rarity frame, buttons (the purchase button with its price label and states) and craft effects, each animation with its curve; and the menu's no-bolts popup.</summary>
	static InventoryDialogManager ItemDialog()
	{
		Transform canvas = GameObject.Find("Canvas").transform;
		var popup = new GameObject("NoBoltsPopup", typeof(RectTransform), typeof(Popup));
		// The popup is kept inactive, as a prefab.
		popup.SetActive(false);
		popup.GetComponent<Popup>().titleObj = Child(popup, "Title", typeof(RectTransform), typeof(Text));
		canvas.GetComponent<MenuHandler>().noBoltsPopupPrefab = popup;
		var manager = Child(canvas.gameObject, "InventoryDialogManager", typeof(RectTransform)).AddComponent<InventoryDialogManager>();
		var fade = Child(manager.gameObject, "Fade", typeof(RectTransform), typeof(Image), typeof(FadeScreen)).GetComponent<FadeScreen>();
		fade.fadeEasingCurve = new AnimationCurve();
		fade.fadeEasingSpeed = 2f;
		var dialogObject = Child(manager.gameObject, "Dialog", typeof(RectTransform), typeof(ScaleAnimationEffect));
		// The dialog starts hidden, as it is in the scene, until the manager shows it.
		dialogObject.SetActive(false);
		var dialog = dialogObject.AddComponent<InventoryDialog>();
		Fill(dialog);
		dialog.craftBoltParticles.AddComponent<ParticleSystem>();
		dialog.itemRarityFrame.gameObject.AddComponent<Image>();
		dialog.itemThumb.gameObject.AddComponent<Image>();
		Child(dialog.itemThumb.gameObject, "Fade", typeof(RectTransform), typeof(Image));
		dialog.itemThumb.scaleCurve = dialog.itemThumb.fadeCurve = new AnimationCurve();
		dialog.itemThumb.animationSpeed = 2f;
		dialog.purchaseButton.gameObject.AddComponent<Image>();
		Set(dialog.purchaseButton.gameObject.AddComponent<ButtonState>(), "_buttonStateSets", new[] { ButtonStateID.Available, ButtonStateID.NotAvailable }.Select(id => new ButtonStateSet { buttonStateID = id }).ToArray());
		Child(dialog.purchaseButton.gameObject, "Price", typeof(RectTransform), typeof(Text));
		foreach (Button button in new[] { dialog.purchaseButton, dialog.confirmButton, dialog.storeButton }) button.gameObject.AddComponent<ScaleAnimationEffect>();
		// Inactive children are included, so every scale effect, the hidden dialog's too, gets
		// curves.
		foreach (ScaleAnimationEffect effect in manager.GetComponentsInChildren<ScaleAnimationEffect>(true))
			effect.scaleInEasing = effect.scaleOutEasing = new AnimationCurve();
		return manager;
	}
}
