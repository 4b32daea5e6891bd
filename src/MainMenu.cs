/*
 * Drives the main menu screen on top of MenuScreenBase: it sets guide prompts on entry, shows
 * start-up popups once the menu is displayed, and handles the menu's button clicks. WillEnterMenu
 * decides guide visibility from coins, bolts and helmet stats. DidEnterMenu shows an update
 * notice, refreshes the daily challenge and, after the tutorial is completed, picks either the
 * daily reward popup or the seasonal content dialog, then the raid boss info and the consent
 * follow-up. Most one-off prompts are remembered by adding keys to PlayerData.seenGuideItems.
 * _lman is assigned in Start, so the quit popup relies on Start having run.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class MainMenu : MenuScreenBase
{
    public GameObject socialMediaDropDownButton;

    public GameObject settingsButton;

    public GameObject playButton;

    public GameObject statsButton;

    public GameObject casinoButton;

    public GameObject casinoButtonHighlight;

    public GameObject garageButton;

    public GameObject logo;

    public RectTransform animatedFromBottom;

    public GameObject garageGuide;

    public GameObject prizeMachineGuide;

    [Header("New Content fields")]
    public DADialog newContentDialog;

    private LocalizationManager _lman;

    public BobbleheadController bobblehead;

    [DllImport("__Internal")]
    public static extern bool CanOpenFbURL();

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // Shows the buttons again each time the screen is enabled, undoing any earlier
        // ShowItemsFromUnderPromo(false).
        ShowItemsFromUnderPromo(true);
    }

    protected override void Start()
    {
        base.Start();
        _lman = LocalizationManager.Instance;
    }

    protected override void Update()
    {
        base.Update();
    }

    public override void WillEnterMenu()
    {
        base.WillEnterMenu();

        MenuHandlerScript.ToggleCoinCounter(true);
        
        // The prize machine guide needs at least 500 coins, at least one helmet smash and the
        // GameManager flag. For example, 499 coins keeps it hidden.
        if (PlayerDataManager.Instance.PlayerData.coins >= 500 && PlayerDataManager.Instance.PlayerData.statistics.HelmetSmashed > 0 && GameManager.Instance.showPrizeMachinePopup)
        {
            prizeMachineGuide.SetActive(true);
        }
        else
        {
            prizeMachineGuide.SetActive(false);
        }

        // The garage guide follows the same rule with a 250-bolt threshold.
        if(PlayerDataManager.Instance.PlayerData.bolts >= 250 && PlayerDataManager.Instance.PlayerData.statistics.HelmetSmashed > 0 && GameManager.Instance.showGaragePopup)
        {
            garageGuide.SetActive(true);
        }
        else
        {
            garageGuide.SetActive(false);
        }

        // Deletes an entry in the seenGuideItems so that the prompt shows every Wednesday, rather than once per 7 days, so players
        // who last exited the game before midnight on Tuesday but open the game late on Wednesday still get the pop-up every week
        if (GameManager.Instance.GetServerOrDeviceTime().Date > PlayerDataManager.Instance.PlayerData.iapStoreLastVisitDate.Date)
        {
            if (GameManager.Instance.GetServerOrDeviceTime().Date.DayOfWeek == DayOfWeek.Wednesday)
            {
                PlayerDataManager.Instance.PlayerData.seenGuideItems.Remove("NewIAPOffer");
            }
        }
    }

    public override void Hide()
    {
        base.Hide();
        if (bobblehead != null)
        {
            bobblehead.Hide();
        }
    }

    public override void DidEnterMenu()
    {
        base.DidEnterMenu();

        // The flag is cleared after the popup is shown, so later entries into the menu skip it
        // until something sets the flag again.
        if (_gman.daStoreInfo.updateAvailable)
        {
            var popup = MenuHandlerScript.GetPopup(Utils.Popups.UpdateAvailable);
            Popup.BtnDelegate closePopup = () =>
            {
                popup.Hide();
            };
            Popup.BtnDelegate buy = () =>
            {
                Application.OpenURL("https://play.google.com/store/apps/details?id=com.pribevik.driveahead&hl=en");
            };

            // The body shows the running version without its build number, an arrow and the store
            // version, followed by the localized download message.
            popup.Init(LocalizationManager.Instance.GetString("update_available"), GameManager.CurrentBundleVersionWithoutBuildNumber() + " → " + _gman.daStoreInfo.currentStoreVersion + "\n \n" + LocalizationManager.Instance.GetString("download_the_latest_update_for_content"), string.Empty, string.Empty, string.Empty, null, new Vector2(), closePopup, buy);
            MenuHandlerScript.ShowPopup(popup);

            _gman.daStoreInfo.updateAvailable = false;
        }

        _gman.UpdateDailyChallenge();
        if (bobblehead != null)
        {
            bobblehead.AppearAnimation();
        }

        if (PlayerDataManager.Instance.IsTutorialCompleted())
        {
            var dailyReward = PlayerDataManager.Instance.GetDailyRewardObject();
            var notYetCollectedPopup = MenuHandlerScript.GetDailyRewardPopup();
            // When no popup comes back, the fetched popup is destroyed and the seasonal content
            // dialog is tried instead, so the two never appear in the same pass.
            var popup = dailyReward.TryGetDailyRewardPopup(notYetCollectedPopup);
            if (popup != null)
            {
                MenuHandlerScript.ShowPopup(popup);
            }
            else
            {
                Destroy(notYetCollectedPopup.gameObject);
                InitNewContentPopUp();
            }

            TryToShowRaidBossEventInfo();

            // The age and name prompt follows only when consentAsked equals 1 and the user counts
            // as an EU citizen.
            if (PlayerDataManager.Instance.PlayerData.consentAsked == 1 && DataCollectionSettings.IsUserEUCitizen())
            {
                AskPlayerAgeAndName();
            }
        }
    }

    private void AskPlayerAgeAndName()
    {
        var handler = GetComponentInParent<MenuHandler>();
        Popup popup = handler.GetPopup(Utils.Popups.driversLisenceAchievedPopup);

        // Proceeding opens the licence popup before hiding this one.
        Popup.BtnDelegate proceed = () =>
        {
            ShowDriversLisencePopup();
            popup.Hide();
        };
        Popup.BtnDelegate close = () =>
        {
        };

        popup.Init(LocalizationManager.Instance.GetString("congrats"), LocalizationManager.Instance.GetString("youve_now_earned_your_lisence"), string.Empty, string.Empty, string.Empty, null, new Vector2(), proceed, close);
        handler.ShowPopup(popup);
    }

    private void ShowDriversLisencePopup()
    {
        var handler = GetComponentInParent<MenuHandler>();
        Popup popup = handler.GetPopup(Utils.Popups.driversLisencePopup);

        Popup.BtnDelegate proceed = () =>
        {
        };
        Popup.BtnDelegate close = () =>
        {
        };

        popup.Init(LocalizationManager.Instance.GetString("drive_ahead_racing_lisence"), string.Empty, string.Empty, string.Empty, string.Empty, null, new Vector2(), proceed, close);
        handler.ShowPopup(popup);
    }

    public override void TransitionToPreviousScreen()
    {
        // Display quit game popup
        Popup popup = MenuHandlerScript.GetPopup(Utils.Popups.QuitGamePopup);
        Popup.BtnDelegate cancel = () =>
        {
            popup.Hide();
        };
        Popup.BtnDelegate quit = () =>
        {
            Application.Quit();
        };
        // Cancel is passed before quit, and button2Obj is the button that gets the quit sprites
        // below.
        popup.Init(_lman.GetString("prompt_exit"), _lman.GetString("exit_description"), string.Empty, string.Empty, string.Empty, null, new Vector2(), cancel, quit);
        var buttonBack = SingletonBase<AssetManager>.Instance.GetSprite("button_quit_up");
        var buttonBackDown = SingletonBase<AssetManager>.Instance.GetSprite("button_quit_down");
        popup.SetButtonImage(popup.button2Obj, buttonBack, buttonBackDown);
        MenuHandlerScript.ShowPopup(popup);
    }

    //
    // Public menu button functions
    //

    public void OnClickMultiplayer()
    {
        _gman.selectedGameMode = Utils.GameMode.Multiplayer;
        MatchSettings.Instance.p1AIOn = false;
        MatchSettings.Instance.p2AIOn = false;
        TransitionToNextScreen(Utils.Menus.CarSelection);
    }

    public void OnClickModeSelection()
    {
        // If it is a tutorial match and we should start the tutorial, move on to the next guide phase
        MenuHandlerScript.TransitionToNextScreen(Utils.Menus.ModeSelection);
        // The tutorial advances after the transition starts. With no current tutorial step, the
        // click only changes screens.
        if (TutorialSteps.CurrentStep != null)
        {
            TutorialSteps.CurrentStep.NextPhase();
        }
    }

    public void OnClickInventory()
    {
        MenuHandlerScript.TransitionToNextScreen(Utils.Menus.Inventory);
    }

    public void OnClickDailyChallenge()
    {
        // The click is ignored below player level 1 or when no daily challenge exists yet.
        if (GameManager.Instance.PlayerLevel < 1 || GameManager.Instance.CurrentDailyChallenge == null)
        {
            return;
        }

        var popup = MenuHandlerScript.GetPopup(Utils.Popups.DailyChallengePopup);
        popup.Init(string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, null, new Vector2(), null, null);
        MenuHandlerScript.ShowPopup(popup);
        // Advances the tutorial only while it is incomplete and its current step is the daily
        // challenge step.
        if (!PlayerDataManager.Instance.IsTutorialCompleted() && TutorialSteps.CurrentStep is TutorialStepDailyChallenge)
        {
            TutorialSteps.CurrentStep.NextPhase();
        }
    }

    /// <summary>
    /// Builds and queues a one-time seasonal content dialog. It returns false, changing nothing,
    /// outside a fixed date window, when the item was already seen, on first run, or when
    /// DADialogManager already holds more than two children. Otherwise it returns true after
    /// marking the item seen and saving.
    /// </summary>
    private bool InitNewContentPopUp()
    {
        DateTime todayDateTime = GameManager.Instance.today;
        DateTime endDatTime = new DateTime(2018, 01, 17);
        DateTime startDateTime = new DateTime(2017, 12, 01);

        // Both bounds are inclusive, but the full DateTime is compared, so any time after midnight
        // on the end date already falls outside the window.
        if (todayDateTime < startDateTime || todayDateTime > endDatTime)
        {
            return false;
        }
        // Check if the dialog is already shown
        if (PlayerDataManager.Instance.PlayerData.seenGuideItems.Contains("winter_2017_new_content") || PlayerDataManager.Instance.FirstRun || DADialogManager.Instance.transform.childCount > 2)
        {
            return false;
        }

        // Add sprites
        List<Sprite> sprites = new List<Sprite>();
        List<string> descs = new List<string>();
        List<Vector2> sizes = new List<Vector2>();

        List<int> newCarContent = new List<int>{ 138, 139, 140, 177, 178, 179, 180, 181, 182, 183, 184, 185, 186, 187, 188, 41, 81, 82, 83, 84, 86, 89, 90, 91, 92, 93, 94 };
        List<int> newHelmetContent = new List<int>{116,117,118,119,155,156,157,158,159,160,161,162,163,23,58,59,60,61,62,65,66,67,68,69,70};
        List<int> newArenaContent = new List<int>{ 112, 154, 155, 156, 157, 158, 159, 160, 61, 62, 63, 64, 65, 66, 67, 68 };
        // The three lists are filled together, so index i of sprites, descs and sizes always
        // describes the same item. Car thumbs use scale 2, and helmet and arena thumbs use 2.5.
        foreach (int i in newCarContent)
        {
            var contentInfo = ResourceManagerMono.Instance.GetCarContentInfo(i);
            sprites.Add(contentInfo.Thumb);
            descs.Add(contentInfo.LocalizationKey);
            sizes.Add(new Vector2(2, 2));
        }

        foreach (int i in newHelmetContent)
        {
            var contentInfo = ResourceManagerMono.Instance.GetHelmetContentInfo(i);
            sprites.Add(contentInfo.Thumb);
            descs.Add(contentInfo.LocalizationKey);
            sizes.Add(new Vector2(2.5f, 2.5f));
        }

        foreach (int i in newArenaContent)
        {
            var contentInfo = ResourceManagerMono.Instance.GetArenaContentInfo(i);
            sprites.Add(contentInfo.Thumb);
            descs.Add(contentInfo.LocalizationKey);
            sizes.Add(new Vector2(2.5f, 2.5f));
        }
        // Instantiate the dialog
        GameObject dialog = Instantiate(newContentDialog.gameObject);
        InfoScrollDialog dScript = dialog.GetComponent<InfoScrollDialog>();

        var header = LocalizationManager.Instance.GetFormattedString("x_event_begins", new[] { "winter" });
        // The extra argument is a string array of nulls with one slot per item, which keeps every
        // array the same length.
        dScript.SetUp(sprites.ToArray(), descs.ToArray(), sizes.ToArray(), new string[sizes.Count], header, true, true);

        // Sent it up for prompting from queue
        dScript.transform.SetParent(DADialogManager.Instance.transform, false);
        dScript.transform.localScale = new Vector3(1, 1, 1);
        DADialogManager.Instance.QueueDialogue(dScript);

        // Saved right away so the dialog is not queued again on the next menu entry or after a
        // restart.
        PlayerDataManager.Instance.PlayerData.seenGuideItems.Add("winter_2017_new_content");
        PlayerDataManager.Instance.SaveGame();
        return true;
    }

    private void TryToShowRaidBossEventInfo()
    {
        if (GameManager.Instance.PlayerLevel < 2)
        {
            return;
        }
        // Debug builds use GameManager.today instead of server or device time.
        var now = Debug.isDebugBuild ? GameManager.Instance.today : GameManager.Instance.GetServerOrDeviceTime();
        // The event window is half-open: the start is included and the end is excluded. Nothing
        // shows until remote settings have loaded.
        var eventIsOn = RemoteSettingsManager.Instance.RemoteSettingsLoaded &&
                            now >= RemoteSettingsManager.Instance.RaidBossStartDate &&
                            now < RemoteSettingsManager.Instance.RaidBossEndDate;

        if (!eventIsOn)
        {
            return;
        }
        var infoName = "starChampionEventInfoPopup";
        if (!PlayerDataManager.Instance.PlayerData.seenGuideItems.Contains(infoName))
        {
            var popup = MenuHandlerScript.GetPopup(Utils.Popups.raidBossEventInfoPopup);
            Popup.BtnDelegate proceed = () =>
            {
                // Proceeding moves to mode selection and then hides the popup.
                MenuHandlerScript.TransitionToNextScreen(Utils.Menus.ModeSelection);
                popup.Hide();
            };

            popup.Init(string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, null, new Vector2(), proceed);
            MenuHandlerScript.ShowPopup(popup);

            // The key is added as soon as the popup is shown, so it appears only once, whether or
            // not the player proceeds.
            PlayerDataManager.Instance.PlayerData.seenGuideItems.Add(infoName);
        }
    }

    public void IAPOnClick()
    {
        GameManager.Instance.CurrentIapTarget = "special";
        MenuHandlerScript.TransitionToNextScreen(Utils.Menus.IAPShop);
    }

    public void OnClickOnline()
    {
    }

    public void OnClickEveryplay()
    {
        Debug.Log("Everyplay selected");
        Everyplay.Show();
    }

    public void OnClickFacebook()
    {
        Debug.Log("Facebook selected");
        // Opens the installed app's page link when the package is present; otherwise it opens the
        // web page.
        if (Utils.AndroidSpecific.IsAndroidPackageInstalled("com.facebook.katana"))
        {
            Application.OpenURL("fb://page/000000000000000");
        }
        else
        {
            Application.OpenURL("https://www.facebook.com/DriveAheadGame");
        }
    }

    public void OnClickMoreGames()
    {
        Debug.Log("More Games selected");
        Application.OpenURL("market://search?q=pub:Pribevik+Ltd.");
    }

    public void OnClickAchievements()
    {
        // When the player is not yet signed in, the achievement manager is initialized before
        // authenticating, and the achievements UI opens only from the success callback.
        if (Social.localUser.authenticated)
        {
            Social.ShowAchievementsUI();
        }
        else
        {
            GameManager.Instance.AchievementManager.Initialize();

            Social.localUser.Authenticate((bool success) =>
            {
                // handle success or failure
                if (success)
                {
                    Social.ShowAchievementsUI();
                    // LogInEnabled is stored as 0 after a successful sign-in and as 1 after a
                    // failed one, which is also followed by an info popup.
                    PlayerPrefs.SetInt("LogInEnabled", 0);
                }
                else
                {
                    PlayerPrefs.SetInt("LogInEnabled", 1);
                    Popup popup = MenuHandlerScript.GetPopup(Utils.Popups.Info);
                    Popup.BtnDelegate ok = () =>
                    {
                        popup.Hide();
                    };
                    popup.Init(LocalizationManager.Instance.GetString("sorry"), LocalizationManager.Instance.GetString("couldnt_log_into_googleplay_for_achievements"), string.Empty, string.Empty, string.Empty, null, new Vector2(), ok);
                    MenuHandlerScript.ShowPopup(popup);
                }
            });
        }
    }

    /// <summary>
    /// Shows or hides the garage, casino and play buttons and the logo together.
    /// </summary>
    public void ShowItemsFromUnderPromo(bool show)
    {
        garageButton.SetActive(show);
        casinoButton.SetActive(show);
        playButton.SetActive(show);
        logo.SetActive(show);
    }
    
}
