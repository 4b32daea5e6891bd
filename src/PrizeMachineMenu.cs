/*
 * Runs the prize machine screen. A roll spends PRIZE_MACHINE_COST coins and picks a prize, either
 * from an inspector entry keyed to the roll count or by rarity weighting over slot-machine
 * content. The prize is granted at once, and a chain of coroutines then only presents the result.
 * _state moves from NotRunning to RollAnimation, ExplosionAnimation and PopUpAnimation, and each
 * coroutine checks it on entry, so a tap on the roll button can skip ahead by stopping all
 * coroutines and starting the next stage. _isRunning keeps the back, shop and ad buttons disabled
 * until hidePrizePopup closes the popup and resets both flags.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PrizeMachineMenu : MenuScreenBase
{
    /// <summary>
    /// Inspector entry that replaces the random prize on one exact roll number, compared against
    /// the player's 1-based prizeMachineRolls count after it is incremented.
    /// </summary>
    [Serializable]
    class ForcedReward
    {
        public int roll;
        public Utils.ItemType itemType;
        public int id;
    }

    /// <summary>
    /// Pool of eligible prizes bucketed by rarity, built fresh on every roll by GetWeightedPrize.
    /// An item may appear several times in a bucket, which raises its odds inside that bucket, and
    /// each bucket's count also scales that rarity's share of the roll.
    /// </summary>
    private class Weighting
    {
        /// <summary>
        /// Per-entry weights. A rarity's chance is its entry count times its weight, divided by the
        /// sum over all three rarities.
        /// </summary>
        private float commonWeight = 15.0f;
        private float rareWeight = 10.0f;
        private float legendaryWeight = 5.0f;

        public int commonTotal = 0;
        public int rareTotal = 0;
        public int legendaryTotal = 0;

        public List<ContentInfoScriptable> commonEntries = new List<ContentInfoScriptable>();
        public List<ContentInfoScriptable> rareEntries = new List<ContentInfoScriptable>();
        public List<ContentInfoScriptable> legendaryEntries = new List<ContentInfoScriptable>();

        /// <summary>
        /// Items rejected by the current theme template are never added. An item whose Theme
        /// matches the active weighted theme is added changeMultiplier times instead of once. For
        /// example, a multiplier of 3 puts a themed rare in rareEntries three times and adds 3 to
        /// rareTotal. Rarities other than the three listed are ignored.
        /// </summary>
        public void addToRarityGroup(ContentInfoScriptable item)
        {
            if (!item.IsAllowedInCurrentThemeTemplate())
                return;
              int rarityLoop = 1;
              ThemeManager temp = GameManager.Instance.ThemeManager;
              if(temp.HasTheme && temp.Theme.useWeightedTheme && temp.Theme.weightedTheme == item.Theme)
              {
                rarityLoop = temp.Theme.changeMultiplier;
              }
             
              for(int i = rarityLoop; i >0;--i)
              {
                  if(item.Rarity == Rarity.Common)
                  {
                    commonTotal++;
                    commonEntries.Add(item);
                  }
                  if(item.Rarity == Rarity.Rare)
                  {
                    rareTotal++;
                    rareEntries.Add(item);
                  }
                  if(item.Rarity == Rarity.Legendary)
                  {
                    legendaryTotal++;
                    legendaryEntries.Add(item);
                  }
              }
            
        }

        /// <summary>
        /// Returns a percentage (0 to 100), not a fraction. With 4 common, 2 rare and 1 legendary
        /// entries the weights are 60, 20 and 5 out of 85, giving about 70.6, 23.5 and 5.9.
        /// </summary>
        public float getWeightedChange(Rarity rarity)
        {
            float option = 0.0f;

            switch (rarity)
            {
                case Rarity.Common:
                    option = commonTotal * commonWeight;
                    break;
                case Rarity.Rare:
                    option = rareTotal * rareWeight;
                    break;
                case Rarity.Legendary:
                    option = legendaryTotal * legendaryWeight;
                    break;
            }

            float total = (commonTotal * commonWeight) + (rareTotal * rareWeight) + (legendaryTotal * legendaryWeight);

            return (option / total) * 100.0f;
        }

        /// <summary>
        /// Splits 0–100 into consecutive bands: common first, then rare, and legendary takes
        /// whatever is left above both. Using the 70.6 / 23.5 example, r = 80 falls in the rare
        /// band (70.6 to 94.1).
        /// </summary>
        public Rarity getWeightedRarity()
        {
            float r = UnityEngine.Random.Range(0.0f, 100.0f);
            if (r < getWeightedChange(Rarity.Common))
                return Rarity.Common;
            else if (r >= getWeightedChange(Rarity.Common) && r < getWeightedChange(Rarity.Common) + getWeightedChange(Rarity.Rare))
                return Rarity.Rare;
            else
                return Rarity.Legendary;
        }

        /// <summary>
        /// A rarity other than None skips the weighted draw. If the chosen rarity's list is empty,
        /// the if/else chain falls through to a uniform pick from the common list.
        /// </summary>
        public ContentInfoScriptable getWeightedRandomItem(Rarity triggedRarity = Rarity.None, bool useWeightedTheme = false, Utils.LevelTheme weightedTheme = Utils.LevelTheme.Default, int multiplier = 9)
        {
            Rarity tempRarity;
            if (triggedRarity == Rarity.None)
            {
                tempRarity = getWeightedRarity();
            }
            else
            {
                tempRarity = triggedRarity;
            }

            if (tempRarity == Rarity.Legendary && legendaryEntries.Count > 0)
            {
                return legendaryEntries[UnityEngine.Random.Range(0, legendaryEntries.Count)];
            }
            else if (tempRarity == Rarity.Rare && rareEntries.Count > 0)
            {
                return rareEntries[UnityEngine.Random.Range(0, rareEntries.Count)];
            }
            else if (tempRarity == Rarity.Common && commonEntries.Count > 0)
            {
                return commonEntries[UnityEngine.Random.Range(0, commonEntries.Count)];
            }

            return commonEntries[UnityEngine.Random.Range(0, commonEntries.Count)]; // in case the list was emtpy
        }
    }

    // For adding new debug forcerewards, just add more similiar units into the list in Inspector!
    [SerializeField]
    private ForcedReward[] forcedRewards;

    /// <summary>
    /// Percent chance, compared against an integer from 0 to 99, that a cow body drops after the
    /// loot box. 18 means 18 of the 100 possible values qualify.
    /// </summary>
    public float cowChange = 18.0f;
    public GameObject prizeMachinePrefab;
    /// <summary>
    /// Created once in Awake, then only toggled active and inactive, so every roll reuses the same
    /// instance.
    /// </summary>
    private GameObject _prizeMachine; // The PrizeMachine instance
    private Transform _dropPoint;
    /// <summary>
    /// Rest position of the machine. x is fixed by the constructor and y is copied from the
    /// camera's original height in Awake. Shake and drop animations offset from it, and it is also
    /// the target of the gift's transition animation.
    /// </summary>
    private Vector3 _origin;

    public GameObject prizeBox; // The loot box piece that falls onto the screen
    public GameObject animatedGift;
    public GameObject prizeCow;

    private Button _rollButton;
    public Button backButtonUI;
    public Button IAPButtonUI;

    [SerializeField] private Button _adButton;

    private GameObject _changeBubble;
    public GameObject DebugMenu;
    public GameObject inventoryPanel;
    public CoroutineController inventoryController;
    public bool videoMode = false;

    /// <summary>
    /// The coroutines advance this strictly in the order listed. TransitionBoxAnimation and
    /// PrizePopupAnimation each run only from the preceding state, so a repeated or late call does
    /// nothing.
    /// </summary>
    enum MachineState
    {
        NotRunning,
        RollAnimation,      // The state where machine is running the angry head animation
        ExplosionAnimation, // The loot box is now the center of action, it changes form and whatnot. Then it turns into the PopUpAnimation state.
        PopUpAnimation      // The prize is now revealed in a popup window. One must close the window to return the the NotRunning state.
    }

    private CameraMover _prizeMachineCamera; // The camera that's following behind

    private ContentInfoScriptable _prize;    // The prize in the loot box
    private GameObject _popup;         // The prize popup window instance
    private GameObject _physicBox;     // The current loot box piece instance
    /// <summary>
    /// Computed in HandlePrize before the reward is granted, so it reflects ownership before this
    /// roll. It selects the duplicate audio, popup animation and bolt reward.
    /// </summary>
    private bool _isDuplicate;

    /// <summary>
    /// True from a paid or debug roll until hidePrizePopup. While set, back and shop navigation are
    /// refused and the roll button acts as a skip.
    /// </summary>
    private bool _isRunning;

    public FadeScreen popupFadeScreen;
    public GameObject popupContent;

    // Used to only run one machine instance at a time
    private Coroutine _rollMachineAnimation;
    private Coroutine _machineShakeAnimation;
    private Coroutine _popUpAnimation = null;

    private MachineState _state;

    public Sprite commonCarSprite;
    public Sprite rareCarSprite;
    public Sprite legendaryCarSprite;
    public Sprite commonHelmetSprite;
    public Sprite rareHelmetSprite;
    public Sprite legendaryHelmetSprite;
    public Sprite commonLevelSprite;
    public Sprite rareLevelSprite;
    public Sprite legendaryLevelSprite;

    private AudioManager _audioMan;
    private GameObject _transitionBox;

    public PrizeMachineMenu()
    {
        // Fixed x for the machine and camera target. y is filled in from the camera later in
        // Awake.
        _origin = new Vector3(1000.0f, 0.0f, 0.0f);
    }

    protected override void Awake()
    {
        base.Awake();

        // Players starting this screen with at least 500 coins have the GameManager's prize
        // machine popup flag cleared.
        if (PlayerDataManager.Instance.PlayerData.coins >= 500)
        {
            GameManager.Instance.showPrizeMachinePopup = false;
        }

        _audioMan = SingletonBase<AudioManager>.Instance;

        // Both the camera and the machine's children are looked up by object name, so renaming
        // them in the scene or prefab breaks this setup.
        var prizeMachineCamera = GameObject.Find("PrizeMachineCamera").GetComponent<Camera>();
        _prizeMachineCamera = prizeMachineCamera.gameObject.GetComponent<CameraMover>();

        _origin.y = _prizeMachineCamera.originalCameraHeight;

        _prizeMachine = Instantiate(prizeMachinePrefab, _origin, Quaternion.identity);
        _dropPoint = _prizeMachine.transform.Find("SpawnPoint").transform;

        Transform[] trans = _prizeMachine.GetComponentsInChildren<Transform>();

        // Every child transform is scanned, and the last one with each name wins. If no
        // "RollButton" child exists, _rollButton stays null and the listener line below fails.
        foreach (Transform tran in trans)
        {
            if (tran.name == "RollButton")
            {
                _rollButton = tran.gameObject.GetComponent<Button>();
            }

            if (tran.name == "3XChangeBubble")
            {
                _changeBubble = tran.gameObject;
            }
        }

        _rollButton.onClick.AddListener(() =>
        {
            OnRollButtonClick();
        });

        var c = _prizeMachine.transform.Find("Canvas").GetComponent<Canvas>();

        // The machine's world-space canvas needs this camera to render and receive clicks.
        c.worldCamera = prizeMachineCamera;

        // The machine stays hidden until OnEnable shows it together with the camera.
        _prizeMachine.SetActive(false);

        if (!Debug.isDebugBuild)
        {
            DebugMenu.SetActive(false);
        }
        

    }

    protected override void OnEnable()
    {
        base.OnEnable();

        _prizeMachineCamera.showCamera();
        _prizeMachine.SetActive(true);

        // Each opening of the screen starts unlocked, even if a previous visit left a roll
        // unfinished.
        _isRunning = false;
        MenuHandlerScript.ToggleCoinCounterHitbox(false);
    }

    public override void Hide()
    {
        _prizeMachineCamera.hideCamera();
        MenuHandlerScript.ToggleCoinCounterHitbox(true);
        // The camera is hidden immediately, but the machine object is deactivated 0.3 seconds
        // later via a string-named Invoke.
        Invoke("DisablePrizeMachine", 0.3f);

        base.Hide();
    }

    public override void TransitionToPreviousScreen()
    {
        // Leaving mid-roll is refused. On a successful exit, either prize machine tutorial step is
        // completed.
        if (!_isRunning)
        {
            base.TransitionToPreviousScreen();

            if (TutorialSteps.CurrentStep is PlayPrizeMachineOne || TutorialSteps.CurrentStep is PlayPrizeMachineTwo)
            {
                TutorialSteps.CurrentStep.Complete();
            }
        }
    }

    private void DisablePrizeMachine()
    {
        _prizeMachine.SetActive(false);
    }

    public void IapButtonOnClick()
    {
        if (!_isRunning)
        {
            MenuHandlerScript.TransitionToNextScreen(Utils.Menus.IAPShop);
        }
    }

    public void OnClickAdButton()
    {
        // Disabled immediately so a second tap cannot request another ad. Re-enabling is left to
        // SetButtonsInteractable when a roll ends.
        _adButton.interactable = false;

        // The tutorial phase is advanced before readiness is known. If no ad is ready it is
        // stepped back below, and if one is ready it is advanced a second time after the ad is
        // requested.
        if (TutorialSteps.CurrentStep is PlayPrizeMachineOne)
        {
            TutorialSteps.CurrentStep.NextPhase();
        }

        if (!AdsHelper.Instance.IsAdReady())
        {
            Popup popup = MenuHandlerScript.GetPopup(Utils.Popups.Info);
            Popup.BtnDelegate okDelegate = () => popup.Hide();

            popup.Init(LocalizationManager.Instance.GetString("error"), LocalizationManager.Instance.GetString("no_internet"), string.Empty,
                string.Empty, string.Empty, null, default(Vector2), okDelegate, okDelegate);

            MenuHandlerScript.ShowPopup(popup, true);

            Canvas c2 = popup.gameObject.GetComponent<Canvas>();

            // Overrides the popup canvas sorting so this error popup draws in the UI layer at
            // order 30001.
            c2.overrideSorting = true;
            c2.sortingLayerName = "UI";
            c2.sortingOrder = 30001;

            if (TutorialSteps.CurrentStep is PlayPrizeMachineOne)
            {
                TutorialSteps.CurrentStep.PreviousPhase();
            }
        }
        else
        {
            // Requests a rewarded ad that pays 50 coins, tagged with this button's source name.
            AdsHelper.Instance.ShowRewardedAd(Utils.AdRewardType.Coins, "PrizeMachineWatchAdButton",
                50);

            if (TutorialSteps.CurrentStep is PlayPrizeMachineOne)
            {
                TutorialSteps.CurrentStep.NextPhase();
            }
        }
    }

    /// <summary>
    /// Builds a Weighting pool and draws one item. Cars are always scanned. Helmets and levels are
    /// scanned unless forceType is set to some other type. On a duplicate roll (25 of 100 integer
    /// outcomes, or always when alwaysDuplicate is true), only items the player already owns enter
    /// the pool.
    /// </summary>
    public static ContentInfoScriptable GetWeightedPrize(bool alwaysDuplicate = false, Rarity forcedRarity = Rarity.None,
        bool forceType = false, Utils.ItemType forcedType = Utils.ItemType.Car)
    {
        GameManager man = GameManager.Instance;
        Weighting weighting = new Weighting();

        bool isDuplicate = false;

        // An integer from 0 to 99 below 25 gives a 25% chance that this roll is restricted to
        // owned items.
        if (UnityEngine.Random.Range(0, 100) < 25 || alwaysDuplicate)
        {
            isDuplicate = true;
        }

        var cars =
            ResourceManagerMono.Instance.GetCarContentInfos(Utils.UnlockedBy.SlotMachine);

        var helmets =
            ResourceManagerMono.Instance.GetHelmetContentInfos(Utils.UnlockedBy.SlotMachine);

        var levels =
            ResourceManagerMono.Instance.GetArenaContentInfos(Utils.UnlockedBy.SlotMachine);

        bool isChina = false;

        if (PlayerDataManager.Instance.PlayerData.countryCode != null &&
            PlayerDataManager.Instance.PlayerData.countryCode == "CN")
        {
            isChina = true;
        }


        for (int i = 0; i < cars.Length; i++)
        {
            var contentInfo = cars[i];

            // When a duplicate roll is chosen, only owned items qualify. With nothing owned the
            // pool is empty and the prize is rolled again below.
            if (!isDuplicate || PlayerDataManager.Instance.PlayerData.openCarIds.Contains(contentInfo.ID))
            {
                weighting.addToRarityGroup(contentInfo);
            }
        }

        if (!forceType || forcedType == Utils.ItemType.Helmet)
        {
            for (int i = 0; i < helmets.Length; i++)
            {
                var contentInfo = helmets[i];

                if (!isDuplicate || PlayerDataManager.Instance.PlayerData.openHelmetIds.Contains(contentInfo.ID))
                {
                    weighting.addToRarityGroup(contentInfo);
                }
            }
        }

        if (!forceType || forcedType == Utils.ItemType.Level)
        {
            for (int i = 0; i < levels.Length; i++)
            {
                var contentInfo = levels[i];

                if (!isDuplicate || PlayerDataManager.Instance.PlayerData.openLevelIds.Contains(contentInfo.ID))
                {
                    weighting.addToRarityGroup(contentInfo);
                }
            }
        }

        // A duplicate roll for a player who owns none of these items has nothing to pick from,
        // so the prize is rolled again.
        if (isDuplicate && weighting.commonTotal + weighting.rareTotal + weighting.legendaryTotal == 0)
        {
            // The retry clears alwaysDuplicate but keeps the 25% random duplicate chance. A player
            // who owns nothing therefore keeps re-rolling until a non-duplicate pool is drawn.
            return GetWeightedPrize(false, forcedRarity, forceType, forcedType);
        }

        // Only forcedRarity is passed on. getWeightedRandomItem's other parameters keep their
        // defaults.
        ContentInfoScriptable result = weighting.getWeightedRandomItem(forcedRarity);

        return result;
    }

    /// <summary>
    /// Called before any animation starts, so the coins are spent and the item granted even if the
    /// player leaves or skips later. The roll counter is incremented first, which makes the first
    /// roll ever number 1 for forced-reward matching.
    /// </summary>
    private void HandlePrize(bool alwaysDuplicate = false, Rarity fromRarity = Rarity.None)
    {
        GameManager man = GameManager.Instance;

        PlayerDataManager.Instance.PlayerData.prizeMachineRolls++;

        _prize = null;

        // An inspector forced reward for this roll number takes priority over rarity weighting,
        // including the debug forced-rarity rolls.
        _prize = CheckForcedRewards(PlayerDataManager.Instance.PlayerData.prizeMachineRolls);

        if (_prize == null)
        {
            _prize = GetWeightedPrize(alwaysDuplicate, fromRarity);
        }

        // Has to run before GiveRewardToPlayer so the ownership check sees the collection as it
        // was before this prize.
        _isDuplicate = CheckDuplicate(_prize);

        PlayerDataManager.Instance.PlayerData.AddCoins(-Utils.GlobalConstants.PRIZE_MACHINE_COST, Utils.CoinSinkOrSource.PrizeMachineRoll, "");

        GiveRewardToPlayer();

        man.PlayFlyingCoins(-Utils.GlobalConstants.PRIZE_MACHINE_COST);
    }

    /// <summary>
    /// Returns the first entry whose roll equals the count. An entry with an item type other than
    /// Car, Helmet or Level does not match, and the loop moves on. Returns null when nothing
    /// matches.
    /// </summary>
    private ContentInfoScriptable CheckForcedRewards(int roll)
    {
        foreach (ForcedReward reward in forcedRewards)
        {
            if (roll == reward.roll)
            {
                switch (reward.itemType)
                {
                    case Utils.ItemType.Car:
                        return ResourceManagerMono.Instance.GetCarContentInfo(reward.id);
                    case Utils.ItemType.Helmet:
                        return ResourceManagerMono.Instance.GetHelmetContentInfo(reward.id);
                    case Utils.ItemType.Level:
                        return ResourceManagerMono.Instance.GetArenaContentInfo(reward.id);
                }
            }
        }

        return null;
    }

    private void GiveRewardToPlayer()
    {
        GameManager man = GameManager.Instance;

        bool isNew = !_isDuplicate;



        if (isNew)
        {
            // New items are added with the first flag true. Duplicates use the same call with it
            // false.
            man.AddItemToPlayersCollection(_prize.ItemType, _prize.ID, true, true, false, "PrizeMachine");

            Debug.Log("Item added. New xp amount " + man.GetPlayerXp() + ", new player level " + man.PlayerLevel);


            // Owned cars, helmets and levels are summed and 15 is subtracted before the total is
            // sent as the items-won achievement value. Each per-type achievement below uses that
            // type's count minus 5.
            int cars = (PlayerDataManager.Instance.PlayerData.openCarIds.Count +
                        PlayerDataManager.Instance.PlayerData.openHelmetIds.Count +
                        PlayerDataManager.Instance.PlayerData.openLevelIds.Count) - 15;
            SingletonBase<GameManager>.Instance.AchievementManager.SetAchievementValue(
                AchievementManager.AchievementType.WinItemsFromCasino, cars);

            SingletonBase<GameManager>.Instance.AchievementManager.SetAchievementValue(
                AchievementManager.AchievementType.WinArenasFromCasino,
                PlayerDataManager.Instance.PlayerData.openLevelIds.Count - 5);
            SingletonBase<GameManager>.Instance.AchievementManager.SetAchievementValue(
                AchievementManager.AchievementType.WinCarsFromCasino,
                PlayerDataManager.Instance.PlayerData.openCarIds.Count - 5);
            SingletonBase<GameManager>.Instance.AchievementManager.SetAchievementValue(
                AchievementManager.AchievementType.WinHelmetsFromCasino,
                PlayerDataManager.Instance.PlayerData.openHelmetIds.Count - 5);
        }
        else
        {
            man.AddItemToPlayersCollection(_prize.ItemType, _prize.ID, false, true, false, "PrizeMachine");
        }

        PlayerDataManager.Instance.SaveGame();
        
        // Owned share of all slot-machine content, in whole percent from integer division. For
        // example, 30 owned of 120 gives 25, which selects the "<25%" label, and 31 of 120 gives
        // 25 as well.
        int totalOpenContent =
            PlayerDataManager.Instance.PlayerData.openCarIds.Count +
            PlayerDataManager.Instance.PlayerData.openHelmetIds.Count +
            PlayerDataManager.Instance.PlayerData.openLevelIds.Count;
        
        int totalUnlockableContent = SingletonBase
            <ResourceManagerMono>.Instance.GetCarContentInfos(Utils.UnlockedBy.SlotMachine).Length +
            SingletonBase<ResourceManagerMono>.Instance.GetArenaContentInfos(Utils.UnlockedBy.SlotMachine).Length +
            SingletonBase<ResourceManagerMono>.Instance.GetHelmetContentInfos(Utils.UnlockedBy.SlotMachine).Length;

        var perc = (totalOpenContent * 100) / totalUnlockableContent;
        string unlocksLogEvent;
        if (perc <= 25)
        {
            unlocksLogEvent = "Unlocked <25%";
        }else if (perc <= 50)
        {
            unlocksLogEvent = "Unlocked 25-50%";
        }else if (perc <= 75)
        {
            unlocksLogEvent = "Unlocked 50-75%";
        }
        else
        {
            unlocksLogEvent = "Unlocked >75%";
        }
    }

    /// <summary>
    /// Looks up the prize's ID in the owned list for its item type. Any other item type counts as
    /// not owned.
    /// </summary>
    private bool CheckDuplicate(ContentInfoScriptable prize)
    {
        GameManager man = GameManager.Instance;

        if (_prize.ItemType == Utils.ItemType.Car)
        {
            if (PlayerDataManager.Instance.PlayerData.openCarIds.Contains(prize.ID))
            {
                return true;
            }
        }

        if (_prize.ItemType == Utils.ItemType.Helmet)
        {
            if (PlayerDataManager.Instance.PlayerData.openHelmetIds.Contains(prize.ID))
            {
                return true;
            }
        }

        if (_prize.ItemType == Utils.ItemType.Level)
        {
            if (PlayerDataManager.Instance.PlayerData.openLevelIds.Contains(prize.ID))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Moves the machine +1.5, -1.5, -1.5 and +1.5 on x over four frames. It cycles between
    /// origin+1.5, origin and origin-1.5 with no net drift, and loops until stopped externally.
    /// </summary>
    IEnumerator ShakeHead()
    {
        float speed = 1.5f;

        while (true)
        {
            _prizeMachine.transform.position += new Vector3(speed, 0.0f, 0.0f);
            yield return null;

            _prizeMachine.transform.position += new Vector3(-speed, 0.0f, 0.0f);
            yield return null;

            _prizeMachine.transform.position += new Vector3(-speed, 0.0f, 0.0f);
            yield return null;

            _prizeMachine.transform.position += new Vector3(speed, 0.0f, 0.0f);
            yield return null;
        }
    }

    private void SetButtonsInteractable(bool isInteractable)
    {
        backButtonUI.interactable = isInteractable;
        IAPButtonUI.interactable = isInteractable;
        _adButton.interactable = isInteractable;
        // The roll button itself stays clickable during a roll so it can act as a skip. Only its
        // "hilight" child is hidden.
        _rollButton.transform.Find("hilight").gameObject.SetActive(isInteractable);
    }

     public void OnRollButtonClick()
    {
        // During a tutorial a click while running is ignored, so tutorial rolls cannot be skipped.
        // Otherwise a tutorial click advances the step before anything else happens.
        if(TutorialSteps.CurrentStep != null && _isRunning)
          return;
        if(TutorialSteps.CurrentStep != null)
        {
            TutorialSteps.CurrentStep.NextPhase();
        }
        GameManager man = GameManager.Instance;
        _changeBubble.SetActive(false);

        if (_isRunning)
        {
            if (_state == MachineState.RollAnimation)
            {
                // Stops the shake and the roll sequence. The machine is snapped back to _origin
                // because ShakeHead may have left it offset.
                StopAllCoroutines();

                _prizeMachine.transform.position = _origin;

                StartCoroutine(TransitionBoxAnimation());
            }
            else if (_state == MachineState.ExplosionAnimation)
            {
                // Stops the charge animation and jumps to the reveal. PrizePopupAnimation still
                // plays the blast for the existing transition box.
                StopAllCoroutines();

                StartCoroutine(PrizePopupAnimation());
            }
        }
        else
        {
            if (PlayerDataManager.Instance.PlayerData.coins < Utils.GlobalConstants.PRIZE_MACHINE_COST)
            {
                // The "not enough coins" popup is shown only once the tutorial is finished. During
                // the tutorial a click without enough coins does nothing.
                if (PlayerDataManager.Instance.IsTutorialCompleted() && TutorialSteps.CurrentStep == null)
                {
                    _audioMan.FXPlayOneShot("Can't afford button release", true);

                    Popup popup = MenuHandlerScript.GetPopup(Utils.Popups.NoCoins);
                    
                    string header = string.Empty;
                    string description = LocalizationManager.Instance.GetString("get_more_coins");
                    Popup.BtnDelegate okDelegate = () =>
                    {
                        popup.Hide();
                    };
                    Popup.BtnDelegate moreCoinsDelegate = () =>
                    {
                        popup.Hide();
                        // Sets the shop target before IapButtonOnClick, which opens the shop only
                        // when no roll is running.
                        GameManager.Instance.CurrentIapTarget = "normal";
                        IapButtonOnClick();
                    };
                    popup.Init(header, description, string.Empty, string.Empty, string.Empty,null,  default(Vector2), okDelegate, moreCoinsDelegate);
                    MenuHandlerScript.ShowPopup(popup, true);
                }
            }
            else
            {
                // The order matters: the lock is taken before the prize is chosen and coins are
                // spent, then the presentation starts.
                _isRunning = true;
                SetButtonsInteractable(false);
                HandlePrize();
                _rollMachineAnimation = StartCoroutine(RollingAnimation());
            }
        }
    }

    IEnumerator RollingAnimation()
    {
        _state = MachineState.RollAnimation;

        // Ten pulses at 0.1-second intervals, about one second of shaking.
        int timesToShake = 10;
        float collisionRadius = 40.0f;
        float collisionForce = 444.0f;

        _audioMan.FXPlayOneShot("Loot machine heavy", 0.7f, 1.0f, 1.0f, true);


        Vector3 copyOrigin = _origin;

        _machineShakeAnimation = StartCoroutine(ShakeHead());
        int k = 0;

        while (timesToShake > 0)
        {
            Vector3 pos = _prizeMachine.transform.position;
            pos.y -= collisionRadius;
            // Each pulse samples a 40-unit circle 40 units below the machine, shifted by -125 to
            // +124 on x, since the integer Range upper bound is exclusive.
            pos.x += -125 + UnityEngine.Random.Range(0, 250);

            timesToShake--;
            // k flips 1, 0, 1, 0, so the layer test below alternates between layers 22 and 23 on
            // successive pulses.
            k = 1 - k;

            Collider2D[] overlappingObjects = Physics2D.OverlapCircleAll(pos, collisionRadius);

            foreach (Collider2D overlappingObject in overlappingObjects)
            {
                var rgbody = overlappingObject.gameObject.GetComponent<Rigidbody2D>();

                if (rgbody != null && overlappingObject.gameObject.layer == 23 - k)
                {
                    Vector2 bulletToObject = pos - overlappingObject.transform.position;
                    bulletToObject = bulletToObject.normalized;
                    // The impulse pushes each body away from the pulse centre. Scaling by mass
                    // gives every body the same velocity change whatever its mass.
                    rgbody.AddForce(-bulletToObject * rgbody.mass * collisionForce, ForceMode2D.Impulse);
                }
            }

            yield return new WaitForSeconds(0.1f);
        }

        StopCoroutine(_machineShakeAnimation);

        // Restores the position captured before shaking, because the shake can be stopped at any
        // of its offset frames.
        _prizeMachine.transform.position = copyOrigin;

        _audioMan.FXPlayOneShot("Loot falls to slot", 0.85f, 1.0f, 1.0f, true);

        yield return new WaitForSeconds(0.5f);

        // Create the loot box
        _physicBox = Instantiate(prizeBox, _dropPoint.transform.position, Quaternion.identity);
        // Parented to the machine so it moves and deactivates with it.
        _physicBox.transform.SetParent(_prizeMachine.transform);
        SwapSprite(_physicBox);

        Rigidbody2D rigidBody = _physicBox.GetComponent<Rigidbody2D>();

        rigidBody.AddForce(new Vector2(UnityEngine.Random.Range(-2000.0f, 2000.0f), -12000.0f) * rigidBody.mass);
        rigidBody.AddTorque(UnityEngine.Random.Range(-8000.0f, 8000.0f) * rigidBody.mass);

        float animationForce = 1.50f;

        // Two frames down and two frames up by 1.5 units give a small recoil that ends back at the
        // same position.
        _prizeMachine.transform.position += new Vector3(0.0f, -animationForce, 0.0f);
        yield return null;
        _prizeMachine.transform.position += new Vector3(0.0f, -animationForce, 0.0f);
        yield return null;

        _prizeMachine.transform.position += new Vector3(0.0f, animationForce, 0.0f);
        yield return null;
        _prizeMachine.transform.position += new Vector3(0.0f, animationForce, 0.0f);
        yield return null;

        yield return new WaitForSeconds(0.40f);

        if (UnityEngine.Random.Range(0, 100) < cowChange)
        {
            GameObject cow = Instantiate(prizeCow, _dropPoint.transform.position + new Vector3(0f, 16f), Quaternion.identity);
            cow.transform.SetParent(_prizeMachine.transform);

            // The force and torque are applied to the cow prefab's first child rather than its
            // root.
            rigidBody = cow.transform.GetChild(0).GetComponent<Rigidbody2D>(); ;

            rigidBody.AddForce(new Vector2(UnityEngine.Random.Range(-6000.0f, 6000.0f), -6000.0f) * rigidBody.mass);
            rigidBody.AddTorque(UnityEngine.Random.Range(-5000.0f, 5000.0f) * rigidBody.mass);
            _audioMan.FXPlayOneShot("cow1", 0.7f, 1.0f, 1.0f, true);
        }

        yield return new WaitForSeconds(0.40f);

        _audioMan.FXPlayOneShot("Lootbox flies to screen", 0.7f, 1.0f, 1.0f, true);

        // Started without being stored in _rollMachineAnimation. A skip still cancels it through
        // StopAllCoroutines.
        StartCoroutine(TransitionBoxAnimation());
    }


    public IEnumerator TransitionBoxAnimation() // The transition box is the loot box that moves from the loot box slot onto the screen where the loot box gets opened by the player. 
    {
        // Runs only from RollAnimation. It is entered either at the end of RollingAnimation or
        // from a skip tap, where it may start before the physical box exists.
        if (_state == MachineState.RollAnimation)
        {
            // Change the state of the machine
            _state = MachineState.ExplosionAnimation;

            // Take the position of the physical loot box piece and destroy the piece
            Vector3 pieceCopyPos;
            // A box destroyed earlier compares as null in Unity, so a skip before this roll's box
            // spawned starts the gift at the drop point instead.
            if (_physicBox != null)
            {
                pieceCopyPos = _physicBox.transform.position;
                Destroy(_physicBox);
            }
            else
            {
                pieceCopyPos = _dropPoint.position;
            }

            // Create the loot box
            _transitionBox = Instantiate(animatedGift, pieceCopyPos, Quaternion.identity);

            giftMovementAnimation giftAnimation = _transitionBox.GetComponent<giftMovementAnimation>();

            SwapSprite(_transitionBox);

            // First run the transition animation
            yield return StartCoroutine(giftAnimation.GetTransitionAnimation(_origin)); // _origin, the new position

            // After it has reached the screen, then start the charging animation based on items raroty
            Rarity rarity = _prize.Rarity;


            // A rarity other than the three listed plays no charge and goes straight to the
            // reveal.
            switch (rarity)
            {
                case Rarity.Common:
                    _audioMan.FXPlayOneShot("Common Loot prepares to open", true);
                    yield return StartCoroutine(giftAnimation.GetCommonChargeAnimation());
                    break;
                case Rarity.Rare:
                    _audioMan.FXPlayOneShot("Rare Lootbox prepares to open", true);
                    yield return StartCoroutine(giftAnimation.GetRareChargeAnimation());
                    break;
                case Rarity.Legendary:
                    _audioMan.FXPlayOneShot("Legendary loot prepares to open", true);
                    yield return StartCoroutine(giftAnimation.GetLegendaryChargeAnimation());
                    break;
            }

            StartCoroutine(PrizePopupAnimation());
            yield break;
        }
    }

    public IEnumerator PrizePopupAnimation() // This is where we reveal the item that's inside the loot box
    {
        // Entering PopUpAnimation first means any further call to this coroutine does nothing, and
        // hidePrizePopup becomes allowed.
        if (_state == MachineState.ExplosionAnimation)
        {
            _state = MachineState.PopUpAnimation;

            // Destroy the transition state loot box, it has served its purpose
            if (_transitionBox != null)
            {
                giftMovementAnimation giftAnimation = _transitionBox.GetComponent<giftMovementAnimation>();

                Rarity rarity = _prize.Rarity;

                switch (rarity)
                {
                    case Rarity.Common:
                        _audioMan.FXPlayOneShot("Common Lootbox Blast", 1.5f, 1.0f, 0.0f, true);
                        yield return StartCoroutine(giftAnimation.GetCommonAnimation());
                        break;
                    case Rarity.Rare:
                        _audioMan.FXPlayOneShot("Rare Lootbox Blast", 2.0f, 1.0f, 0.0f, true);
                        yield return StartCoroutine(giftAnimation.GetRareAnimation());
                        // Only the rare reveal refreshes the machine's counters.
                        _prizeMachine.GetComponent<CounterUpdater>().UpdateCounters();
                        break;
                    case Rarity.Legendary:
                        _audioMan.FXPlayOneShot("Legendary loot blast v1", 2.0f, 1.0f, 0.0f, true);
                        yield return StartCoroutine(giftAnimation.GetLegendaryAnimation());
                        break;
                }

                Destroy(_transitionBox);
            }

            if (_isDuplicate)
            {
                _audioMan.FXPlayOneShot("Car Is dublicate", true);
            }
            else
            {
                _audioMan.FXPlayOneShot("New Item", true);
            }

            // Create the popup box
            _popup = Instantiate(popupContent, this.transform.position, Quaternion.identity);

            _popup.transform.SetParent(this.transform);
            // Scale is reset after parenting so the popup is shown at its prefab scale under this
            // menu.
            _popup.transform.localScale = Vector3.one;
            Transform[] trans = _popup.GetComponentsInChildren<Transform>();

            foreach (Transform tran in trans)
            {
                if (tran.name == "InvisibleButton")
                {
                    var button = tran.gameObject.GetComponent<Button>();

                    button.onClick.AddListener(() =>
                    {
                        hidePrizePopup();
                    });
                }

                // Set the amount of particles based on item rarity
                if (tran.name == "BoltParticles")
                {
                    // Bolt particle emission is multiplied by 50, 100 or 250 for common, rare and
                    // legendary. Any other rarity keeps 50.
                    float amount = 50;

                    if (_prize.Rarity == Rarity.Common) amount = 50;
                    else if (_prize.Rarity == Rarity.Rare) amount = 100;
                    else if (_prize.Rarity == Rarity.Legendary) amount = 250;

                    ParticleSystem pS = tran.gameObject.GetComponent<ParticleSystem>();
                    ParticleSystem.MinMaxCurve curv = pS.emission.rate;
                    ParticleSystem.EmissionModule emmod = pS.emission;
                    // emission.rate is a copy, so the curve is edited and then assigned back to
                    // the module for the change to apply.
                    curv.curveMultiplier = amount;
                    emmod.rate = curv;

                    tran.GetComponent<ParticleAttraction>().target = inventoryPanel.transform;
                }


            }

            _popup.GetComponent<PrizeMachineFillData>().fillInfo(_prize, _isDuplicate);

            _popup.GetComponent<CoroutineController>().RunAnimations("appear", false,false);

            yield return new WaitForSeconds(0.2f);

            yield return StartCoroutine(popupFadeScreen.GetFadeInAnimation());

            if(!_isDuplicate)
                inventoryController.RunAnimations("show",false ,false );

            yield return null;

            // New items show the unlock panel with no bolts. Duplicates show the bolt reward for
            // the prize's rarity instead.
            inventoryPanel.GetComponent<fillInventoryPanelData>().fillInfo(_prize.ItemType, _isDuplicate ? false : true, 
                                                                            (_isDuplicate ? RewardValues.GetDuplicateBoltReward(_prize.Rarity): 0));

            if (_isDuplicate)
            {
                _popup.GetComponent<CoroutineController>().RunAnimations("duplicate", false, false);

                yield return new WaitForSeconds(1.6f);

                _audioMan.FXPlayOneShot("Dublicate car gets destroyed", true);
                inventoryController.RunAnimations("boltincrease", false, false);

                yield return new WaitForSeconds(1.2f);

                _audioMan.FXPlayOneShot("Boltrain", true);
            }
            else
            {
                yield return new WaitForSeconds(0.9f);

                inventoryController.RunAnimations("poptext", false, false);

                _audioMan.FXPlayOneShot("Boltrain", true);
            }





            // The popup stays open in PopUpAnimation until the player taps its invisible button,
            // which calls hidePrizePopup.
            yield break;
        }
    }

    public void hidePrizePopup()
    {
        // Taps on the popup before the reveal has begun are ignored.
        if(_state != MachineState.PopUpAnimation)
            return;
        // Cuts any remaining reveal steps. The fade-out is started afterwards so this stop does
        // not cancel it.
        StopAllCoroutines();
        StartCoroutine(popupFadeScreen.GetFadeOutAnimation());
        _popup.GetComponent<CoroutineController>().RunAnimations("hide", true);
        inventoryPanel.SetActive(false);
        SetButtonsInteractable(true);
        _isRunning = false;
        _state = MachineState.NotRunning;

        // This is the only place a paid roll returns to NotRunning and unlocks the buttons.
        GameManager.Instance.NotifyPlayerDataChange();
        if(TutorialSteps.CurrentStep != null)
        {
            TutorialSteps.CurrentStep.NextPhase();
        }
    }

    /// <summary>
    /// Sets the gift's sprite by prize rarity and item type. Prizes from the active weighted theme
    /// use the theme manager's sprites, and others use the inspector sprites. Combinations not
    /// listed leave the prefab sprite unchanged. Returns the same object it was given.
    /// </summary>
    private GameObject SwapSprite(GameObject gift)
    {
        ThemeManager thememan = GameManager.Instance.ThemeManager;

        if(thememan.HasTheme && thememan.Theme.useWeightedTheme && _prize.Theme == thememan.Theme.weightedTheme)
        {
            if(_prize.Rarity == Rarity.Common)
              {
                if(_prize.ItemType == Utils.ItemType.Car)
                  gift.GetComponent<SpriteRenderer>().sprite = thememan.GetThemedSprite(CalendarUIElementID.CommonCarBox);
                if(_prize.ItemType == Utils.ItemType.Helmet)
                  gift.GetComponent<SpriteRenderer>().sprite = thememan.GetThemedSprite(CalendarUIElementID.CommonHelmetBox);
                if(_prize.ItemType == Utils.ItemType.Level)
                  gift.GetComponent<SpriteRenderer>().sprite = thememan.GetThemedSprite(CalendarUIElementID.CommonLevelBox);
              }
            if(_prize.Rarity == Rarity.Rare)
              {
                if(_prize.ItemType == Utils.ItemType.Car)
                  gift.GetComponent<SpriteRenderer>().sprite = thememan.GetThemedSprite(CalendarUIElementID.RareCarBox);
                if(_prize.ItemType == Utils.ItemType.Helmet)
                  gift.GetComponent<SpriteRenderer>().sprite = thememan.GetThemedSprite(CalendarUIElementID.RareHelmetBox);
                if(_prize.ItemType == Utils.ItemType.Level)
                  gift.GetComponent<SpriteRenderer>().sprite = thememan.GetThemedSprite(CalendarUIElementID.RareLevelBox);
              }
            if(_prize.Rarity == Rarity.Legendary)
              {
                if(_prize.ItemType == Utils.ItemType.Car)
                  gift.GetComponent<SpriteRenderer>().sprite = thememan.GetThemedSprite(CalendarUIElementID.LegendaryCarBox);
                if(_prize.ItemType == Utils.ItemType.Helmet)
                  gift.GetComponent<SpriteRenderer>().sprite = thememan.GetThemedSprite(CalendarUIElementID.LegandaryHelmetBox);
                if(_prize.ItemType == Utils.ItemType.Level)
                  gift.GetComponent<SpriteRenderer>().sprite = thememan.GetThemedSprite(CalendarUIElementID.LegandaryLevelBox);
              }
              return gift;  
        }
        else
        {
              if(_prize.Rarity == Rarity.Common)
              {
                 if(_prize.ItemType == Utils.ItemType.Car)
                  gift.GetComponent<SpriteRenderer>().sprite = commonCarSprite;
                   if(_prize.ItemType == Utils.ItemType.Helmet)
                  gift.GetComponent<SpriteRenderer>().sprite = commonHelmetSprite;
                   if(_prize.ItemType == Utils.ItemType.Level)
                  gift.GetComponent<SpriteRenderer>().sprite = commonLevelSprite;
              }
              if(_prize.Rarity == Rarity.Rare)
              {
                  if(_prize.ItemType == Utils.ItemType.Car)
                  gift.GetComponent<SpriteRenderer>().sprite = rareCarSprite;
                   if(_prize.ItemType == Utils.ItemType.Helmet)
                  gift.GetComponent<SpriteRenderer>().sprite = rareHelmetSprite;
                   if(_prize.ItemType == Utils.ItemType.Level)
                  gift.GetComponent<SpriteRenderer>().sprite = rareLevelSprite;
              }
              if(_prize.Rarity == Rarity.Legendary)
              {
                  if(_prize.ItemType == Utils.ItemType.Car)
                  gift.GetComponent<SpriteRenderer>().sprite = legendaryCarSprite;
                   if(_prize.ItemType == Utils.ItemType.Helmet)
                  gift.GetComponent<SpriteRenderer>().sprite = legendaryHelmetSprite;
                   if(_prize.ItemType == Utils.ItemType.Level)
                  gift.GetComponent<SpriteRenderer>().sprite = legendaryLevelSprite;
              }  
            
        }
        
        
        return gift;
    }
    public void showPopup()
    {
        // Has an effect only while _state is ExplosionAnimation, because the coroutine checks the
        // state on entry.
        _popUpAnimation = StartCoroutine(PrizePopupAnimation());
    }

    public void GiveCommonReward()
    {
        // Debug-only rolls with a forced rarity. They still spend coins and grant the item through
        // HandlePrize but skip the coin check, and a forced reward for the roll number still takes
        // precedence.
        if (_isRunning || !Debug.isDebugBuild) return;

        _state = MachineState.RollAnimation;
        HandlePrize(false, Rarity.Common);
        _isRunning = true;
        SetButtonsInteractable(false);

        StartCoroutine(RollingAnimation());
    }

    public void GiveRareReward()
    {
        if (_isRunning || !Debug.isDebugBuild) return;

        _state = MachineState.RollAnimation;
        HandlePrize(false, Rarity.Rare);
        _isRunning = true;
        SetButtonsInteractable(false);
        

        StartCoroutine(RollingAnimation());
    }

    public void GiveLegendaryReward()
    {
        if (_isRunning || !Debug.isDebugBuild) return;

        _state = MachineState.RollAnimation;
        HandlePrize(false, Rarity.Legendary);
        _isRunning = true;
        SetButtonsInteractable(false);
        

        StartCoroutine(RollingAnimation());
    }

    public void GiveDuplicateReward()
    {
        if (_isRunning || !Debug.isDebugBuild) return;

        _state = MachineState.RollAnimation;
        // alwaysDuplicate limits the pool to owned items, unless the player owns none, in which
        // case GetWeightedPrize re-rolls with the flag cleared.
        HandlePrize(true);
        _isRunning = true;
        SetButtonsInteractable(false);
        

        StartCoroutine(RollingAnimation());
    }

    public void HideDebugButtons()
    {
        // Hides the debug panel. Awake also hides it outside debug builds.
        DebugMenu.SetActive(false);
    }
}
