/*
 * Tests the menu's online services after the tutorial: the PlayFab login and its character
 * inventories, a purchase paid through the fake store, the shop's like button and a rewarded ad.
 * StartMenuAfterTutorial marks the tutorial done before loading the menu. The static helpers build
 * the assets and inspector-held objects that the code under test reads, setting private fields by
 * name. The login test launches twice, deleting the save in between, to check that a synced car
 * comes back from the server.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class OnlineTests : GameTest
{
	static void StartMenuAfterTutorial()
	{
		// Stored before the menu loads so its startup reads the tutorial as finished.
		PlayerPrefs.SetInt("tutorialCompleted", 1);
		Load(Scenes.Menu);
		// Two seconds of engine time let startup work, such as the login answers, finish before
		// the tests inspect it.
		Engine.Run(2f);
	}

	[Fact]
	public void PlayfabLogsInGrantsTheCharactersAndRestoresASyncedCarOnTheNextLaunch()
	{
		var log = new System.Collections.Generic.List<string>();
		// Log messages are collected so that a logged stack trace from PlayfabManager can be
		// detected below.
		Application.LogCallback collect = (message, stack, type) => log.Add(message);
		Application.logMessageReceived += collect;
		// Called before the menu loads because it hooks sceneLoaded to install the car content on
		// that load.
		CarContent(7);
		StartMenuAfterTutorial();
		PlayfabManager playfab = GameManager.Instance.PlayfabManager;

		Assert.True(playfab.LoginSuccesful);
		Assert.Equal(PlayfabManager.LoginResult.NewAccount, playfab.loginResult);
		Assert.False(string.IsNullOrEmpty(playfab.playfabId));
		Assert.Equal(playfab.playfabId, PlayerDataManager.Instance.PlayerData.playfabID);
		Assert.NotNull(playfab.CarCharacterID);
		Assert.NotNull(playfab.HelmetCharacterID);
		// The campaigns and videos answers leave the promotions without an exception.
		Assert.DoesNotContain(log, m => m.Contains("at PlayfabManager."));

		// The car is not owned yet, so finding it in the car character's inventory later proves
		// that the grant was pushed there.
		Assert.DoesNotContain(7, Data.openCarIds);
		GameManager.Instance.AddItemToPlayersCollection(Utils.ItemType.Car, 7, true);
		Engine.Frames(3);
		var inventory = new System.Collections.Generic.List<PlayFab.ClientModels.ItemInstance>();
		// The callback replaces the list. The two frames after the call let the answer arrive
		// before the check.
		PlayFab.PlayFabClientAPI.GetCharacterInventory(new PlayFab.ClientModels.GetCharacterInventoryRequest { CharacterId = playfab.CarCharacterID }, r => inventory = r.Inventory, null);
		Engine.Frames(2);
		Assert.Contains(inventory, i => i.ItemId == PlayfabManager.carItemPrefix + 7);

		// The next launch, with the save gone, keeps the account and reads the car back from its character.
		string firstId = playfab.playfabId;
		Engine.Reset();
		// Only the save file is removed. The login on the next start must still resolve to the
		// same account.
		System.IO.File.Delete(System.IO.Path.Combine(DataPath, PlayerDataManager.saveFileName));
		Scenes.Register();
		CarContent(7);
		StartMenuAfterTutorial();
		Application.logMessageReceived -= collect;
		playfab = GameManager.Instance.PlayfabManager;
		Assert.Equal(PlayfabManager.LoginResult.OldAccount, playfab.loginResult);
		Assert.Equal(firstId, playfab.playfabId);
		Assert.Contains(7, Data.openCarIds);
	}

	/// <summary>The car's entry in the content asset that the resource manager's inspector holds.</summary>
	static void CarContent(int id)
	{
		// A created asset whose private fields are set by name, as the inspector would set them.
		var car = Asset<CarContentInfoScriptable>();
		Set(car, "_id", id);
		var prefab = new GameObject("car" + id);
		// Kept inactive so its CarBehavior does not wake as a scene object, and kept across loads
		// so the menu load does not destroy it.
		prefab.SetActive(false);
		Object.DontDestroyOnLoad(prefab);
		prefab.AddComponent<CarBehavior>();
		Set(car, "_prefab", prefab);
		var refs = Asset<ContentInfoReferences>();
		Set(refs, "_carContentInfoEntries", new[] { car });
		// The handler sets the references on each scene load, once the resource manager exists.
		// Each call adds another handler, and none is removed.
		UnityEngine.SceneManagement.SceneManager.sceneLoaded += (scene, mode) => Set(ResourceManagerMono.Instance, "_contentInfoReferencesAsset", refs);
	}

	[Fact]
	public void AShopPurchaseGrantsItsCoinsOnlyWhenPaid()
	{
		var pack = Asset<IapControllers.IAPContentInfo>();
		// Registered at the resource path with a 1000-coin amount, which the test checks after
		// payment.
		Set(pack, "_IAPSKUString", IAPManager.SKU_WARM_UP_PACK);
		Set(pack, "_coinAmount", 1000);
		Engine.RegisterResource("IAPContentInfos/ContentInfos/WarmUp", pack);
		StartMenuAfterTutorial();
		DialogManager();
		IAPManager iap = GameManager.Instance.IAPManager;
		int coins = Data.coins;
		var shop = Shop();
		Object.FindObjectOfType<MenuHandler>().iapShopMenuObj = shop.gameObject;

		shop.OnButtonClick(IAPManager.SKU_WARM_UP_PACK);
		// The click starts a payment. Two frames later it is no longer processing, yet no coins or
		// bought IAPs have been recorded.
		Assert.True(iap.ProcessingPayment());
		Engine.Frames(2);
		Assert.False(iap.ProcessingPayment());
		Assert.Equal(coins, Data.coins);
		Assert.Empty(Data.GetBoughtIaps());

		// Only the fake store's completion pays: coins rise by exactly 1000 and the SKU is listed
		// once.
		Assert.Equal(PurchaseProcessingResult.Complete, FakeStore.CompletePurchaseForTest(IAPManager.SKU_WARM_UP_PACK));
		Engine.Frames(2);
		Assert.Equal(coins + 1000, Data.coins);
		Assert.Equal(new[] { IAPManager.SKU_WARM_UP_PACK }, Data.GetBoughtIaps());
		// A static flag, cleared so it does not carry into a later test.
		IAPManager.PurchaseEventActive = false;
	}

	/// <summary>The menu's dialog manager as its inspector holds it: a fade screen and the bought-item dialog.</summary>
	static void DialogManager()
	{
		// Built inactive so that no component wakes before all its fields are set. The
		// SetActive(true) at the end wakes them together.
		var manager = new GameObject("DADialogManager", typeof(RectTransform));
		manager.SetActive(false);
		// An empty curve and, below, an empty animation list are all the fade and the dialog's
		// controller get.
		Child(manager, "Fade", typeof(Image), typeof(FadeScreen)).GetComponent<FadeScreen>().fadeEasingCurve = new AnimationCurve();
		var prefab = Child(manager, "BoughtItemDialog", typeof(CoroutineController));
		prefab.GetComponent<CoroutineController>().animations = new CoroutineController.CoroutineGroup[0];
		var dialog = prefab.AddComponent<BoughtItemDialog>();
		dialog.DialogType = DADialogManager.DADialogType.BoughtItemDialog;
		dialog.CoinParticles = new GameObject("CoinParticles");
		dialog.ItemRarity = Child(prefab, "Rarity", typeof(Text)).GetComponent<Text>();
		dialog.glow = Child(prefab, "Glow", typeof(Image)).GetComponent<Image>();
		dialog.infoPanelFrame = Child(prefab, "Frame", typeof(Image)).GetComponent<Image>();
		Child(prefab, "Button", typeof(Image), typeof(Button));
		manager.AddComponent<DADialogManager>().DialogPrefabs = new DADialog[] { dialog };
		manager.SetActive(true);
	}

	static IAPShopMenu Shop() { return new GameObject("IAPShopMenu", typeof(RectTransform), typeof(IAPShopMenu)).GetComponent<IAPShopMenu>(); }

	[Fact]
	public void TheShopsLikeButtonOpensTheBrowserPageAndPaysOnce()
	{
		StartMenuAfterTutorial();
		int coins = Data.coins;
		var shop = Shop();
		var log = new System.Collections.Generic.List<string>();
		Application.LogCallback collect = (message, stack, type) => log.Add(message);
		Application.logMessageReceived += collect;

		// Two clicks open the page twice, but the reward is paid only once.
		shop.LikeOnFBClicked();
		shop.LikeOnFBClicked();
		Application.logMessageReceived -= collect;
		Assert.Equal(2, log.FindAll(m => m == "Application.OpenURL: http://social.example/game-page").Count);
		Assert.Equal(coins + Utils.GlobalConstants.FBLikeRewardAmount, Data.coins);
	}

	[Fact]
	public void RewardedAdForCoinsAddsTheCoinsAfterAMatchAndTheAdIsWatched()
	{
		StartMenuAfterTutorial();
		// One round trip to the game scene and back stands for the match played before the ad.
		Load(Scenes.Game);
		Load(Scenes.Menu);
		var data = PlayerDataManager.Instance.PlayerData;
		int coins = data.coins;

		Assert.True(AdsHelper.Instance.IsAdReady());
		// The reward is not paid on the click, only a few frames later once the ad has been
		// watched. Another ad is ready afterwards.
		Shop().WatchAddClicked();
		Assert.Equal(coins, data.coins);
		Engine.Frames(5);

		Assert.Equal(coins + Utils.GlobalConstants.INTERSTITIAL_COIN_REWARD, data.coins);
		Assert.Equal(1, AdsHelper.Instance.AdsWatchedThisSession);
		Assert.True(AdsHelper.Instance.IsAdReady());
	}
}
