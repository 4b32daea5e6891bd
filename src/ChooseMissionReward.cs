/*
 * Shows the end-of-mission coin reward choice and pays it out. OnEnable reads the base and
 * ad-doubled amounts, shows them times the game manager's reward multiplier, and either centres
 * the single reward when ads are off or starts a sparkle loop around the doubled option. Each
 * click handler grants coins, completes the mission, saves, logs the choice, then runs a
 * caller-supplied callback or loads the menu. OnDisable restores the layout and stops the sparkle
 * loop, so the panel can be shown again.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Utils;

public partial class ChooseMissionReward : MonoBehaviour {

	private GameManager _gman;

	// Parents for animation
	public RectTransform normalRewardParent;
	public GameObject doubleRewardParent;

	public RectTransform doubleRewardCoffin;

	// Reward numbers
	public Text normalRewardText;
	public Text doubleRewardText;

	// Topic
	public Text topic;

	/// <summary>
	/// Optional continuation after a choice; whichever one runs, both are cleared afterwards so a
	/// later showing cannot reuse them. When the matching one is null, the click loads the menu
	/// instead.
	/// </summary>
	public System.Action NormalCallback;
	public System.Action DoubleCallback;

	/// <summary>
	/// Base amounts without the multiplier, which is applied again wherever a figure is shown, paid
	/// or logged.
	/// </summary>
	private int _normalReward;
	private int _doubleReward;

	/// <summary>
	/// Set by the first click so a second tap on either button cannot pay out twice.
	/// </summary>
	private bool _rewardCollected;

	/// <summary>
	/// Authored anchors of the normal reward, saved in Awake so OnDisable can undo the centring
	/// done in OnEnable.
	/// </summary>
	private Vector2 _normalCoffinAnchorMin;
	private Vector2 _normalCoffinAnchorMax;

	// Particle system... just fake it with images I think
	public GameObject sparklePrefab;
	Utils.DynamicGameObjectPool sparklePool;

	void Awake () {
		_normalCoffinAnchorMin = normalRewardParent.anchorMin;
		_normalCoffinAnchorMax = normalRewardParent.anchorMax;
	}

	void OnEnable() {
		_gman = SingletonBase<GameManager>.Instance;

		// With no active mission the panel keeps whatever text and layout it already had.
		if(SingletonBase<MissionManager>.Instance.Mission == null) {
			return;
		}

		_normalReward = SingletonBase<MissionManager>.Instance.CoinRewardAmount();
		_doubleReward = SingletonBase<MissionManager>.Instance.CoinRewardAmountWithAd();

		normalRewardText.text = (_normalReward * _gman.GetRewardMultiplier()).ToString();
		doubleRewardText.text = (_doubleReward * _gman.GetRewardMultiplier()).ToString();

		if(!SingletonBase<ResourceManagerMono>.Instance.IsAdsEnabled()) {
			doubleRewardParent.SetActive(false);			
			// Setting both x anchors to 0.5 centres the normal reward horizontally while its y
			// anchors stay as authored.
			normalRewardParent.anchorMin = new Vector2(0.5f, normalRewardParent.anchorMin.y);
			normalRewardParent.anchorMax = new Vector2(0.5f, normalRewardParent.anchorMax.y);

			topic.text = SingletonBase<LocalizationManager>.Instance.GetString("your_gift");
		} else {
			topic.text = SingletonBase<LocalizationManager>.Instance.GetString("choose_reward");


			StartCoroutine(Sparkle());
		}

	}

	void OnDisable() {
		doubleRewardParent.SetActive(true);
		normalRewardParent.anchorMin = _normalCoffinAnchorMin;
		normalRewardParent.anchorMax = _normalCoffinAnchorMax;

		StopAllCoroutines();
	}

	public void OnClickNormalReward() {
		if (_rewardCollected) return;
		_rewardCollected = true;
		// Coins, the recorded award, mission rewards, the interstitial counter and completion all
		// change before SaveGame, so one save holds them together.
		SingletonBase<PlayerDataManager>.Instance.PlayerData.AddCoins(
				_normalReward * _gman.GetRewardMultiplier(), Utils.CoinSinkOrSource.MissionReward, string.Empty);

		SingletonBase<PlayerDataManager>.Instance.coinsAwardedFromMission = _normalReward * _gman.GetRewardMultiplier();

		SingletonBase<MissionManager>.Instance.GiveRewards(SingletonBase<MissionManager>.Instance.Mission, false);

		// If ads are ready, add +1 interstitial counter
		if(SingletonBase<AdsHelper>.Instance.IsAdReady()) {
			SingletonBase<PlayerDataManager>.Instance.PlayerData.interstitialCounter ++;
		}
		SingletonBase<MissionManager>.Instance.CompleteMission(true);
		SingletonBase<PlayerDataManager>.Instance.SaveGame();

		AnalyticsController.PlayerChoseMissionRewardEvent(false, _normalReward * _gman.GetRewardMultiplier(), _doubleReward * _gman.GetRewardMultiplier());

		if(NormalCallback != null) {
			NormalCallback();
			NormalCallback = null;
			DoubleCallback = null;
		} else {
			GoToMenu();
		}
	}

	public void OnClickDoubleReward() {
		if (_rewardCollected) return;
		_rewardCollected = true;
		// Only the base amount times the multiplier is paid here; the extra part is passed to the
		// rewarded ad below.
		SingletonBase<PlayerDataManager>.Instance.PlayerData.AddCoins(
				_normalReward * _gman.GetRewardMultiplier(), Utils.CoinSinkOrSource.MissionReward, string.Empty);

		SingletonBase<PlayerDataManager>.Instance.coinsAwardedFromMission = _normalReward * _gman.GetRewardMultiplier();

		SingletonBase<MissionManager>.Instance.GiveRewards(SingletonBase<MissionManager>.Instance.Mission, false);
		SingletonBase<MissionManager>.Instance.CompleteMission(true);
		SingletonBase<PlayerDataManager>.Instance.SaveGame();

		AnalyticsController.PlayerChoseMissionRewardEvent(true, _normalReward * _gman.GetRewardMultiplier(), _doubleReward * _gman.GetRewardMultiplier());

		// Show ad
		if(SingletonBase<ResourceManagerMono>.Instance.IsAdsEnabled() && SingletonBase<AdsHelper>.Instance.IsAdReady()) {
			// The ad gets the extra and full amounts without the multiplier: with 50 normal and
			// 100 doubled it receives 50 and 100. If ads are off or none is ready, only the normal
			// amount was paid.
			SingletonBase<AdsHelper>.Instance.ShowRewardedAd(Utils.AdRewardType.Coins, "DoubleMissionReward", _doubleReward - _normalReward, _doubleReward, null);
		}

		if(DoubleCallback != null) {
			DoubleCallback();
			NormalCallback = null;
			DoubleCallback = null;
		} else {
			GoToMenu();
		}
	}

	private void GoToMenu() {
		SceneManager.LoadScene("Menu");
		SingletonBase<GameManager>.Instance.activeScene = Utils.Scenes.Menu;
	}

	IEnumerator Sparkle() {
		sparklePool = new Utils.DynamicGameObjectPool(sparklePrefab, 10, 2, doubleRewardCoffin);

		while(true) {

			yield return StartCoroutine(CoroutineUtils.WaitForUnscaledSeconds(0.4f));

			// Find random sparkle point around parent window
			Vector2 sparklePoint = doubleRewardCoffin.anchoredPosition + new Vector2(Random.Range(-90, 90), Random.Range(-60, 60));

			// Use object pool to instantiate particle effect
			GameObject sparkle = sparklePool.AcquireObject();
			RectTransform sparkleRT = sparkle.GetComponent<RectTransform>();
			sparkleRT.anchoredPosition = sparklePoint;
		}
	}


}
