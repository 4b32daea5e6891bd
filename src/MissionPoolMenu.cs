/*
 * Mission-pool screen: a ring view supplies the selected pool, which the player can enter or buy
 * with keys. Entering stores the pool in GameManager, switches the shared background scene to the
 * pool's level in demo mode and changes the music; going back restores the scene's own level and
 * mode. The BackgroundScene is found once and cached, and _currentBGLevel stops redundant reloads.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionPoolMenu : MenuScreenBase
{
	public MissionPoolRingView ringView;

	public Text titleText;

	public Text keyText;

	public Button playButton;

	public GameObject playButtonMiddle;

	public Button unlockButton;

	public GameObject unlockButtonMiddle;

	public GameObject lockedInfo;

	public Text unlockPriceLabel;

	public Text unlockButtonPriceLabel;

	private BackgroundScene _bgScene;

	/// <summary>
	/// Last level loaded into the background; -1 means none, so the first request with any other
	/// level always reloads.
	/// </summary>
	private int _currentBGLevel = -1;

	public void EnterSelectedMissionPool()
	{
		SingletonBase<GameManager>.Instance.CurrentMissionPool = ringView.CurrentPool;
		BgScene();
		// A pool level of 0 falls back to the scene default: a pool with menuBackgroundLevelID 0
		// shows bgLevelID, one with 7 shows level 7.
		int bGLevel = ((ringView.CurrentPool.menuBackgroundLevelID == 0) ? BgScene().bgLevelID : ringView.CurrentPool.menuBackgroundLevelID);
		ChangeBGLevel(bGLevel, Utils.GameMode.Koth);
		MenuHandlerScript.TransitionToNextScreen(Utils.Menus.MissionSelection);
		string text = SingletonBase<GameManager>.Instance.CurrentMissionPool.musicFile;
		if (text == null)
		{
			text = SingletonBase<AudioManager>.Instance.basicMusicFile;
		}
		SingletonBase<AudioManager>.Instance.ChangeMusic(text);
	}

	public void IAPOnClick()
	{
		MenuHandlerScript.TransitionToNextScreen(Utils.Menus.IAPShop);
	}

	public void UnlockSelectedMissionPool()
	{
		// An equal balance is enough: price 30 with 30 keys passes and leaves 0.
		if (ringView.CurrentPool.unlockPrice > SingletonBase<PlayerDataManager>.Instance.PlayerData.keys)
		{
			Debug.Log("Not enough keys to unlock");
			return;
		}
		Serializer.PlayerDataObject playerData = SingletonBase<PlayerDataManager>.Instance.PlayerData;
		// Negated so AddKeys subtracts the price.
		int price = -ringView.CurrentPool.unlockPrice;
		playerData.AddKeys(price, string.Empty);
		ringView.CurrentPool.lockOpened = true;
		SingletonBase<PlayerDataManager>.Instance.SaveGame();
		SingletonBase<GameManager>.Instance.AchievementManager.CompleteAchievementType(AchievementManager.AchievementType.UnlockStadium, (int)ringView.CurrentPool.id);
		MissionPoolItem component = ringView.ObjectAtIndex(ringView.CurrentItem, false).GetComponent<MissionPoolItem>();
		component.Refresh();
		ringView.RefreshButtons(ringView.CurrentPool);
	}

	public override void WillEnterMenu()
	{
		base.WillEnterMenu();
		BgScene().MoveCamera(true);
		titleText.font = SingletonBase<LocalizationManager>.Instance.GetCurrentFontFamily();
	}

	public override void DidEnterMenu()
	{
		base.DidEnterMenu();
		keyText.text = SingletonBase<PlayerDataManager>.Instance.PlayerData.keys.ToString();
	}

	public override void Hide()
	{
		base.Hide();
		BgScene().MoveCamera(false);
	}

	public override void TransitionToPreviousScreen()
	{
		base.TransitionToPreviousScreen();
		ChangeBGLevel(BgScene().bgLevelID, BgScene().gameMode);
		BgScene().LoadBGCars();
	}

	private void ChangeBGLevel(int level, Utils.GameMode gameMode)
	{
		// Asking for the level already loaded does nothing, so the running background is not
		// restarted.
		if (level != _currentBGLevel)
		{
			SingletonBase<MatchSettings>.Instance.level = level;
			SingletonBase<MatchSettings>.Instance.demoMode = true;
			SingletonBase<MatchSettings>.Instance.gameMode = gameMode;
			_currentBGLevel = level;
			BgScene().Retry();
			BgScene().LoadRandomCars();
		}
	}

	private BackgroundScene BgScene()
	{
		if (_bgScene != null)
		{
			return _bgScene;
		}
		_bgScene = Object.FindObjectOfType<BackgroundScene>();
		return _bgScene;
	}
}
