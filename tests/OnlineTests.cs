using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class OnlineTests : GameTest
{
	static void StartMenuAfterTutorial()
	{
		PlayerPrefs.SetInt("tutorialCompleted", 1);
		Load(Scenes.Menu);
		Engine.Run(2f);
	}

	[Fact]
	public void PlayfabLogsInWithTheDeviceIdAndKeepsTheAccountOnTheNextLaunch()
	{
		StartMenuAfterTutorial();
		PlayfabManager playfab = GameManager.Instance.PlayfabManager;

		Assert.True(playfab.LoginSuccesful);
		Assert.Equal(PlayfabManager.LoginResult.NewAccount, playfab.loginResult);
		Assert.False(string.IsNullOrEmpty(playfab.playfabId));
		Assert.Equal(playfab.playfabId, PlayerDataManager.Instance.PlayerData.playfabID);
		// grantCharacters is unknown to the server: no character is granted, so no inventory is synced,
		// and the unknown campaigns/youtube answers leave the game's lists as they were.
		Assert.Null(playfab.CarCharacterID);
		Assert.Null(playfab.youtubeContent);
		Assert.Empty(GameManager.Instance.activeCampaigns);

		string firstId = playfab.playfabId;
		Engine.Reset();
		Scenes.Register();
		StartMenuAfterTutorial();
		playfab = GameManager.Instance.PlayfabManager;
		Assert.Equal(PlayfabManager.LoginResult.OldAccount, playfab.loginResult);
		Assert.Equal(firstId, playfab.playfabId);
	}

	[Fact]
	public void UnpaidAndRefusedPurchasesGrantNothing()
	{
		StartMenuAfterTutorial();
		IAPManager iap = GameManager.Instance.IAPManager;
		var data = PlayerDataManager.Instance.PlayerData;
		int coins = data.coins;
		var shop = new GameObject("IAPShopMenu", typeof(RectTransform), typeof(IAPShopMenu)).GetComponent<IAPShopMenu>();

		Assert.True(iap.IsInitialized());
		shop.OnButtonClick(IAPManager.SKU_WARM_UP_PACK);
		Assert.True(iap.ProcessingPayment());
		Engine.Frames(2);
		Assert.False(iap.ProcessingPayment());

		var log = new System.Collections.Generic.List<string>();
		Application.LogCallback collect = (message, stack, type) => log.Add(message);
		Application.logMessageReceived += collect;
		Assert.Equal(PurchaseProcessingResult.Complete, FakeStore.CompletePurchaseForTest(IAPManager.SKU_WARM_UP_PACK));
		Engine.Frames(2);
		Application.logMessageReceived -= collect;
		Assert.Contains("#IAP receipt validation failed for item: " + IAPManager.SKU_WARM_UP_PACK, log);
		Assert.Equal(coins, data.coins);
		Assert.Empty(data.GetBoughtIaps());
		Assert.False(iap.ProcessingPayment());
		IAPManager.PurchaseEventActive = false;
	}

	[Fact]
	public void RewardedAdForCoinsAddsTheCoinsAfterAMatchAndTheAdIsWatched()
	{
		StartMenuAfterTutorial();
		Load(Scenes.Game);
		Load(Scenes.Menu);
		var data = PlayerDataManager.Instance.PlayerData;
		int coins = data.coins;

		Assert.True(AdsHelper.Instance.IsAdReady());
		AdsHelper.Instance.ShowRewardedAd(Utils.AdRewardType.Coins, "Garage Screen", 50);
		Assert.Equal(coins, data.coins);
		Engine.Frames(5);

		Assert.Equal(coins + 50, data.coins);
		Assert.Equal(1, AdsHelper.Instance.AdsWatchedThisSession);
		Assert.True(AdsHelper.Instance.IsAdReady());
	}
}
