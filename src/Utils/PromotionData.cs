/*
 * Defines the static catalogue of menu promotion bubbles: each entry is built by
 * PromotionItem.ItemWithAction, whose configuration delegate fills in the item's id, text keys,
 * timing values, priority and callbacks. The canShow, onShow and button delegates are stored on
 * the item rather than run here. When the caller invokes them, they read live state from the
 * GameManager, PlayerDataManager, RemoteSettingsManager, store and localization singletons. Most
 * entries share one persistence pattern: a button or onShow adds a key to
 * PlayerData.seenGuideItems, and canShow checks for that key, so a promotion the player acted on
 * stops qualifying. Several canShow delegates also write back into the item or into captured
 * locals (description replacement strings, text keys, priority, the chosen video), so those values
 * are only current after canShow has run.
 */
using System;
using System.Text;
using System.Collections.Generic;
using UnityEngine;

namespace Utils
{
    /// <summary>
    /// Holds no instance state; its only member is the static table below, which is built when the
    /// class is first used.
    /// </summary>
    public class PromotionData
    {
        /// <summary>
        /// Each ItemWithAction call receives the item being configured as i. Locals declared inside
        /// a configuration delegate are captured by the lambdas assigned to that item, so canShow,
        /// onShow and the buttons of one entry share them, and the lambdas can read and change i
        /// itself.
        /// </summary>
        public static PromotionItem[] PromotionItems = new PromotionItem[] {
            PromotionItem.ItemWithAction(delegate(PromotionItem i) {
                // Greeting entry: it cannot be dismissed, uses priority 0, and has no canShow,
                // buttons or video assigned in this block.
                i.id = 1;
                i.textKeys = new string[] {
                    "hello"
                };
                i.dismissable = false;
                i.priority = 0;
            }),

            PromotionItem.ItemWithAction(delegate(PromotionItem i) {
                i.id = 2;
                i.textKeys = new string[] {
                    "watch_cool_replay"
                };
                // The 86400 entries below carry a 24hr comment, which puts these spacing values in
                // seconds, so 900 here is a fifteen-minute gap between shows.
                i.minTimeBetweenShows = 900;
                i.priority = 50;
                i.minShowDelay = 4;
                i.dismissable = false;
                // The replay request asks for normal replays from the past week, sorted by likes
                // and capped at 20 results.
                i.video = ReplayVideoRequest.RequestWithAction(delegate(ReplayVideoRequest r) {
                    r.sortElement = ReplayVideoRequest.SortElement.Likes;
                    r.limit = 20;
                    r.sinceDateType = ReplayVideoRequest.SinceDateType.Week;
                    r.specialContentType = ReplayVideoRequest.SpecialContentType.Normal;
                });
                // The only condition is the player's region: the item is withheld when
                // PlayerRegion is CN.
                i.canShow = delegate() { return SingletonBase<GameManager>.Instance.PlayerRegion != CountryCodes.CN; };
            }),

            PromotionItem.ItemWithAction(delegate(PromotionItem i) {
                // Both keys are captured by btn1 and canShow. canShow only checks the click key,
                // so the item keeps qualifying until the button has run.
                string guideItemName = "promotionitem-5";
                string guideClickName = "seriously-crossromo-clicked";
                i.id = 5;
                i.textKeys = new string[] { "seriously_cross_promo" };
                i.minIndex = 5;
                i.minTimeBetweenShows = 3600;
                i.priority = 1000;
                i.dismissable = true;
                i.btn1TextKey = "try_it_out";
                i.bubblePrefabName = "Menus/BubbleSeriously";
                // The button first adds the item key and saves, then adds the click key and opens
                // the external link. From then on the click key hides the item through canShow.
                i.btn1Delegate = delegate (IMenuScreen a) 
                {
                    SingletonBase<PlayerDataManager>.Instance.PlayerData.seenGuideItems.Add(guideItemName);
                    SingletonBase<PlayerDataManager>.Instance.SaveGame();
                    SingletonBase<PlayerDataManager>.Instance.PlayerData.seenGuideItems.Add(guideClickName);
                    UnityEngine.Application.OpenURL("https://220167.measurementapi.com/serve?action=click&publisher_id=220167&site_id=79312");
                };
                // All three conditions must hold: the region is not CN, the click key is absent,
                // and ShouldShowCampaign reports this promotion's remote campaign as on.
                i.canShow = () => { return (SingletonBase<GameManager>.Instance.PlayerRegion != CountryCodes.CN) && !SingletonBase<PlayerDataManager>.Instance.PlayerData.seenGuideItems.Contains(guideClickName) && SingletonBase<GameManager>.Instance.ShouldShowCampaign("Seriously"); };
                i.onShow = () => {};
            }),

            PromotionItem.ItemWithAction(delegate(PromotionItem i) {
                i.id = 6;
                i.textKeys = new string[] {
                    "watch_best_replays"
                };
                i.priority = 1000;
                i.dismissable = false;
                i.minTimeBetweenShows = 1800;
                // Asks for up to five best-replay entries from the past month, sorted by creation
                // time.
                i.video = ReplayVideoRequest.RequestWithAction(delegate(ReplayVideoRequest r) {
                r.sortElement = ReplayVideoRequest.SortElement.CreatedAt;
                r.limit = 5;
                r.sinceDateType = ReplayVideoRequest.SinceDateType.Month;
                r.specialContentType = ReplayVideoRequest.SpecialContentType.BestReplays;
                    });
                // canShow has a side effect besides the region gate. It keeps only the digit
                // characters of the loaded video's title and stores them as the single description
                // replacement string; for example, a title "Best Replays 12" gives "12". Because
                // it reads i.loadedVideo.title, it needs the video request to have been loaded
                // before canShow is called.
                i.canShow = () => { 
                    if(SingletonBase<GameManager>.Instance.PlayerRegion == CountryCodes.CN) { return false; };
                    string title = i.loadedVideo.title;
                    StringBuilder sb = new StringBuilder();
                    for (int t = 0; t < title.Length; t++)
                    {
                        // Char.IsDigit accepts any Unicode decimal digit, not only ASCII 0 to 9,
                        // so digits from other scripts are kept as well.
                        if (Char.IsDigit(title[t]))
                        {
                            sb.Append(title[t]);
                        }
                    }
                    i.promotionItemDescriptionReplaceStrings = new string[]
                    {
                        sb.ToString()
                    };
                    return true;
                };
            }),

            PromotionItem.ItemWithAction(delegate(PromotionItem i) {
                i.id = 17;
                i.textKeys = new string[] {
                    "watch_best_replays"
                };
                // This entry uses the same best-replays request as id 6 but with a single result,
                // a higher priority value and a 300-second spacing.
                i.priority = 4000;
                i.dismissable = false;
                i.minTimeBetweenShows = 300;
                i.video = ReplayVideoRequest.RequestWithAction(delegate(ReplayVideoRequest r) {
                r.sortElement = ReplayVideoRequest.SortElement.CreatedAt;
                r.limit = 1;
                r.sinceDateType = ReplayVideoRequest.SinceDateType.Month;
                r.specialContentType = ReplayVideoRequest.SpecialContentType.BestReplays;
                    });
                // Uses the same digit extraction as id 6, then builds a per-video key from
                // "brSeen" plus the digits; for example, "Best Replays 12" gives "brSeen12". Once
                // btn1 has stored that key, the item stops qualifying for that video. A later
                // video whose title carries other digits produces a new key, so the item qualifies
                // again.
                i.canShow = () => { 
                    if(SingletonBase<GameManager>.Instance.PlayerRegion == CountryCodes.CN) { return false; };
                    string title = i.loadedVideo.title;   
                    StringBuilder sb = new StringBuilder();
                    for (int t = 0; t < title.Length; t++)
                    {
                        if (Char.IsDigit(title[t]))
                        {
                            sb.Append(title[t]);
                        }
                    }
                    string digit = sb.ToString();
                    string clickGuide = "brSeen" + digit;
                    if(SingletonBase<PlayerDataManager>.Instance.PlayerData.seenGuideItems.Contains(clickGuide))
                    {
                        return false;
                    }
                    // The description replacement string is only set on the path that returns
                    // true, so for an already-seen video it keeps whatever value an earlier call
                    // left.
                    i.promotionItemDescriptionReplaceStrings = new string[]
                    {
                        digit
                    };
                    return true;
                };
                // The button rebuilds the key from the current loadedVideo title instead of a
                // stored value. It therefore marks the video canShow checked only if the loaded
                // video has not changed in between. The key is saved right away so it persists
                // across sessions.
                i.btn1Delegate = (IMenuScreen m) =>
                {
                    string title = i.loadedVideo.title;
                    StringBuilder sb = new StringBuilder();
                    for (int t = 0; t < title.Length; t++)
                    {
                        if (Char.IsDigit(title[t]))
                        {
                            sb.Append(title[t]);
                        }
                    }
                    string digit = sb.ToString();
                    string clickGuide = "brSeen" + digit;
                    SingletonBase<PlayerDataManager>.Instance.PlayerData.seenGuideItems.Add(clickGuide);
                    SingletonBase<PlayerDataManager>.Instance.SaveGame();
                };
            }),

            PromotionItem.ItemWithAction(delegate(PromotionItem i) {
                i.id = 14;
                i.textKeys = new string[] {
                    "x_is_waiting_for_you"
                };
                // The replacement string is fixed at configuration time here, unlike the video
                // entries, which compute theirs inside canShow.
                i.promotionItemDescriptionReplaceStrings = new string[]
                {
                    "kot_mode"
                };
                // Priorities in this table range from 0 up to 11000, and several entries share a
                // value (10095, 10097, 10094, 11000). How ties are ordered is left to the code
                // that reads the table.
                i.priority = 10098;
                i.maxViewCount = 1;
                i.minIndex = 2;
                i.dismissable = true;
                i.btn1TextKey = string.Empty;
                // Sets up a one-player GameMode.Koth match directly, without going through menus.
                // Both sides get a one-element car array (new int[1] holds a single 0), player 2
                // is AI-controlled, the level and both helmets are index 0, demo mode is off and
                // no mission is active. The Game scene is then loaded.
                i.btn1Delegate = delegate (IMenuScreen menu) {
                    SingletonBase<GameManager>.Instance.selectedGameMode = GameMode.Koth;
                    // The music switches to the basic track before the scene load is requested.
                    SingletonBase<AudioManager>.Instance.ChangeMusic(SingletonBase<AudioManager>.Instance.basicMusicFile);
                    SingletonBase<MissionManager>.Instance.SetNoMission();
                    SingletonBase<MatchSettings>.Instance.SetP1Cars(new int[1]);
                    SingletonBase<MatchSettings>.Instance.SetP2Cars(new  int[1]);
                    SingletonBase<MatchSettings>.Instance.p2AIOn = true;
                    SingletonBase<MatchSettings>.Instance.demoMode = false;
                    SingletonBase<MatchSettings>.Instance.level = 0;
                    SingletonBase<MatchSettings>.Instance.p1Helmet = 0;
                    SingletonBase<MatchSettings>.Instance.p2Helmet = 0;
                    SingletonBase<MatchSettings>.Instance.gameMode = GameMode.Koth;
                    UnityEngine.SceneManagement.SceneManager.LoadScene("Game");
                    SingletonBase<GameManager>.Instance.activeScene = Scenes.Main;
                };
                // Qualifies only for players at level 3 or above whose one-player count in this
                // mode (GamesPlayed1PKot) is still 0. Playing one such game hides it permanently.
                i.canShow = delegate ()
                {
                    if (SingletonBase<PlayerDataManager>.Instance.PlayerData.statistics.GamesPlayed1PKot > 0)
                        return false;
                    if (SingletonBase<GameManager>.Instance.PlayerLevel < 3)
                        return false;
                    return true;
                };
            }),

            PromotionItem.ItemWithAction(delegate(PromotionItem i) {
                i.id = 7;
                i.textKeys = new string[] {
                    "explore_and_complete_missions"
                };
                i.priority = 10097;
                i.maxViewCount = 1;
                i.minIndex = 3;
                i.dismissable = true;
                i.btn1TextKey = string.Empty;
                // The button only navigates to the mission menu. It stores no key, so the item is
                // hidden through canShow once a mission is completed.
                i.btn1Delegate = delegate (IMenuScreen menu) {
                    menu.TransitionToNextScreen(Menus.MissionMenu);
                };
                // Hidden as soon as missionsCompleted is above 0, or while PlayerLevel is below 2.
                i.canShow = delegate ()
                {
                    if (SingletonBase<PlayerDataManager>.Instance.PlayerData.missionsCompleted > 0)
                        return false;
                    if (SingletonBase<GameManager>.Instance.PlayerLevel < 2)
                        return false;
                    return true;
                };
            }),

            PromotionItem.ItemWithAction(delegate(PromotionItem i) {
                i.id = 13;
                i.textKeys = new string[] {
                    "get_new_content_from_prize_machine"
                };
                i.priority = 10099;
                i.maxViewCount = 2;
                i.minIndex = 1;
                i.dismissable = true;
                i.btn1TextKey = string.Empty;
                // The button only navigates to the prize machine; the hide condition comes from
                // coins and unlock counts, not from a stored key.
                i.btn1Delegate = delegate (IMenuScreen menu) {
                    menu.TransitionToNextScreen(Menus.PrizeMachine);
                };
                // Hidden when the player has fewer than 1000 coins, or when unlocked cars, helmets
                // and levels together exceed 16. For example, 1200 coins with 10 + 4 + 3 = 17
                // unlocks is hidden, while 1200 coins with exactly 16 unlocks qualifies.
                i.canShow = delegate ()
                {
                    if (SingletonBase<PlayerDataManager>.Instance.PlayerData.coins < 1000 || ((SingletonBase<PlayerDataManager>.Instance.PlayerData.openCarIds.Count +
                            SingletonBase<PlayerDataManager>.Instance.PlayerData.openHelmetIds.Count + SingletonBase<PlayerDataManager>.Instance.PlayerData.openLevelIds.Count > 16)))
                        return false;
                    return true;
                };
            }),

            PromotionItem.ItemWithAction(delegate(PromotionItem i) {
                i.id = 33;
                i.textKeys = new string[] {
                    "check_out_collection"
                };
                i.priority = 10090;
                i.maxViewCount = 1;
                i.minIndex = 4;
                i.dismissable = true;
                i.btn1TextKey = string.Empty;
                i.btn1Delegate = delegate (IMenuScreen menu) {
                    menu.TransitionToNextScreen(Menus.Inventory);
                };
                // canShow performs no state check, so whether this entry appears depends only on
                // how the caller treats the fields set above.
                i.canShow = delegate ()
                {
                    return true;
                };
            }),

            PromotionItem.ItemWithAction(delegate(PromotionItem i) {
                i.id = 15;
                i.textKeys = new string[] {
                    "like_on_facebook"
                };
                i.priority = 10096;
                i.maxViewCount = 1;
                i.minIndex = 4;
                i.dismissable = true;
                // Hidden in region CN, and once the like reward flag has been set by the button
                // below.
                i.canShow = delegate ()
                {
                    if (SingletonBase<GameManager>.Instance.PlayerRegion == CountryCodes.CN) { return false; };
                    return !SingletonBase<PlayerDataManager>.Instance.PlayerData.fbLikeRewardReclaimed;
                };
                i.btn1TextKey = string.Empty;
                // Opens the page in the Facebook app when its Android package is installed, and in
                // the browser otherwise. The page opens on every press, before the reward check.
                i.btn1Delegate = delegate (IMenuScreen a)
                {
                    if (AndroidSpecific.IsAndroidPackageInstalled("com.facebook.katana"))
                    {
                        UnityEngine.Application.OpenURL("fb://profile/968322113211944");
                    }
                    else
                    {
                        UnityEngine.Application.OpenURL("http://www.facebook.com/DriveAheadGame");
                    }

                    GameManager gm = SingletonBase<GameManager>.Instance;

                    // The reward is granted only once. On a press after the flag is set, the
                    // method returns here, so no coins are added and the bubble is not dismissed
                    // by this code.
                    if (SingletonBase<PlayerDataManager>.Instance.PlayerData.fbLikeRewardReclaimed)
                        return;

                    // The flag is set before coins are added and the game is saved, so the saved
                    // data always pairs the coin grant with the claimed flag.
                    SingletonBase<PlayerDataManager>.Instance.PlayerData.fbLikeRewardReclaimed = true;
                    // The coins are booked with source CoinSinkOrSource.FacebookLike, and the same
                    // constant amount drives the flying-coin animation, so the shown and credited
                    // amounts agree.
                    SingletonBase<PlayerDataManager>.Instance.PlayerData.AddCoins(GlobalConstants.FBLikeRewardAmount, CoinSinkOrSource.FacebookLike);
                    SingletonBase<PlayerDataManager>.Instance.SaveGame();
                    gm.PlayFlyingCoins(GlobalConstants.FBLikeRewardAmount, true);
                    // Dismissal runs last, after the reward is stored and the animation is
                    // started.
                    SingletonBase<GameManager>.Instance.PromotionManager.DismissPromotionItem();
                };
            }),

            PromotionItem.ItemWithAction(delegate(PromotionItem i) {
                i.id = 21;
                i.textKeys = new string[] {
                    "check_out_calendar"
                };
                i.priority = 10097;
                i.maxViewCount = 1;
                i.minIndex = 1;
                i.dismissable = true;
                i.btn1TextKey = string.Empty;
                i.btn1Delegate = delegate (IMenuScreen menu) {
                    menu.TransitionToNextScreen(Menus.SuperstarStadium);
                };
                i.canShow = delegate ()
                {
                    // Qualifies only at PlayerLevel 4 or above. The button stores no key, so
                    // repeats are left to the view and spacing fields.
                    if (SingletonBase<GameManager>.Instance.PlayerLevel < 4)
                        return false;
                    return true;
                };
            }),

            PromotionItem.ItemWithAction(delegate(PromotionItem i) {
                i.id = 22;
                i.textKeys = new string[] {
                    "boss_fight_available_now"
                };
                i.priority = 10097;
                i.maxViewCount = 1;
                i.minIndex = 1;
                i.dismissable = true;
                i.btn1TextKey = string.Empty;
                i.btn1Delegate = delegate (IMenuScreen menu) {
                    menu.TransitionToNextScreen(Menus.SuperstarStadium);
                };
                i.canShow = delegate ()
                {
                    // Qualifies on one fixed calendar day. DateTime.Equals compares the full tick
                    // value, so GameManager.today must hold that day's midnight exactly, with no
                    // time of day, for the check to succeed.
                    DateTime date = SingletonBase<GameManager>.Instance.today;
                    DateTime promotionTime = new DateTime(2016, 10, 28);

                    if (date.Equals(promotionTime))
                        return true;
                    return false;                            
                };
            }),

            PromotionItem.ItemWithAction(delegate(PromotionItem i) {
                i.id = 20;
                i.dismissable = false;
                i.textKeys = new string[] {
                    "checkout_this_cool_video"
                };
                i.minTimeBetweenShows = 900;
                i.priority = 10094;
				i.minIndex = 0;
                i.bubblePrefabName = "Menus/BobbleheadYoutubeBubble";
                // entry is a local shared by canShow and btn1. canShow writes the chosen video id
                // into Key and the creator name into Value, and btn1 reads them. btn1 therefore
                // acts on whatever the most recent canShow call picked, and canShow must have
                // returned true before the button is used.
                KeyValuePair<string, string> entry = new KeyValuePair<string, string>();
                i.btn1TextKey = string.Empty;
                i.btn1Delegate = delegate(IMenuScreen a)
                {
                    StringBuilder sb = new StringBuilder();
                    sb.Append(entry.Value);
                    sb.Append("_");
                    sb.Append(entry.Key);
                    // The analytics payload records the player's stored country code and tags the
                    // bubble as the source of the click.
                    List<KeyValuePair<string, object>> keyvaluepair = new List<KeyValuePair<string, object>>()
                    {
                        new KeyValuePair<string, object>("Country_code", SingletonBase<PlayerDataManager>.Instance.PlayerData.countryCode),
                        new KeyValuePair<string, object>("From", "YoutubeBobbleHead")
                    };

                    // The event is sent before the video key is stored and before the page opens.
                    AnalyticsController.GenericAnalyticsEvent("CrossPromoClickedSports", keyvaluepair);

                    // Storing the video id in seenGuideItems and saving makes the next canShow
                    // call skip this video and move on to the next unseen one.
                    SingletonBase<PlayerDataManager>.Instance.PlayerData.seenGuideItems.Add(entry.Key);
                    SingletonBase<PlayerDataManager>.Instance.SaveGame();

                    // The video id from entry.Key is appended to the watch address, so the
                    // dictionary keys must be plain video ids.
                    UnityEngine.Application.OpenURL("https://www.youtube.com/watch?v=" + entry.Key);
                    SingletonBase<GameManager>.Instance.PromotionManager.DismissPromotionItem();
                };
                i.canShow = () => {
                    if (SingletonBase<GameManager>.Instance.PlayerRegion == CountryCodes.CN) { return false; };
                    // Takes the first key in the dictionary's enumeration order that is neither in
                    // seenGuideItems nor rejected by ShouldShowCampaign for that key. A null
                    // dictionary, an empty one, or one where every id is seen or rejected gives
                    // false.
                    Dictionary<string, string> youtubeList =  SingletonBase<GameManager>.Instance.GetYoutubeContent();
                    if (youtubeList != null)
                    {
                        foreach(string cl in youtubeList.Keys)
                        {
                            if(!SingletonBase<PlayerDataManager>.Instance.PlayerData.seenGuideItems.Contains(cl) && SingletonBase<GameManager>.Instance.ShouldShowCampaign(cl))
                            {
                                // The chosen pair is written to the shared entry before the text
                                // is set, so btn1 later opens the same video that the text
                                // describes.
                                entry = new KeyValuePair<string, string>(cl, youtubeList[cl]);
                                // A non-empty value is used as a creator name and switches the
                                // text to the "by x" variant. With an empty value the text keys
                                // go back to the plain video text.
                                if (!entry.Value.Equals(string.Empty))
                                {
                                    i.textKeys = new string[] { "check_out_cool_video_by_x" };
                                    i.promotionItemDescriptionReplaceStrings = new string[] { entry.Value };
                                }
                                else
                                {
                                    i.textKeys = new string[] { "checkout_this_cool_video" };
                                }
                                 return true;
                            }
                        }
                        return false;
                    }
                    else
                    {
                        return false;
                    }
                };
                i.onShow = () => {};
            }),

            PromotionItem.ItemWithAction(delegate(PromotionItem i) {
                i.id = 23;
                // The click key is captured by btn1 and canShow. Once the button has added it, the
                // item no longer qualifies even while the sale continues.
                string guideClickName = "festive-iap-prices-clicked";
                i.textKeys = new string[] { "check_festival_prices" };
                i.priority = 10095;
                i.minTimeBetweenShows = 86400;    //24hr
                i.minIndex = 1;
                i.dismissable = true;
                i.bubblePrefabName = "Menus/BobbleheadXmasBubble";
                i.btn1TextKey = string.Empty;
                i.btn1Delegate = (IMenuScreen menu) => 
                {
                    // The key is added before navigating to the IAP shop, so returning to the menu
                    // does not bring the bubble back.
                    SingletonBase<PlayerDataManager>.Instance.PlayerData.seenGuideItems.Add(guideClickName);
                    menu.TransitionToNextScreen(Menus.IAPShop);
                };
                // Qualifies only while the store reports the holiday sale as active and the player
                // has not clicked through.
                i.canShow = () => { return (!SingletonBase<PlayerDataManager>.Instance.PlayerData.seenGuideItems.Contains(guideClickName) && DriveAheadStoreAssets.IsChristmasHolidaySaleActive()); };
            }),

            PromotionItem.ItemWithAction(delegate(PromotionItem i) {
                i.id = 24;
                string guideClickName = "festive-calendar-seen";
                i.textKeys = new string[] { "check_festival_calendar" };
                i.priority = 10094;
                i.minTimeBetweenShows = 7200;  //2hr
                i.minIndex = 1;
                i.dismissable = true;
                i.bubblePrefabName = "Menus/BobbleheadXmasBubble";
                i.btn1TextKey = string.Empty;
                i.btn1Delegate = (IMenuScreen menu) => 
                {
                    SingletonBase<PlayerDataManager>.Instance.PlayerData.seenGuideItems.Add(guideClickName);
                    menu.TransitionToNextScreen(Menus.SuperstarStadium);
                };
                // The window compares today.Date against midnight bounds, so both the first and
                // the last day count in full. Level 4 or above and the absence of the click key
                // are also required.
                i.canShow = () =>
                {
                    DateTime start = new DateTime(2016,12,01);
                    DateTime finish = new DateTime(2016,12,31);
                    DateTime date = SingletonBase<GameManager>.Instance.today.Date;
                    // The level check is computed even when the window check fails; all four
                    // conditions are combined in the single return expression.
                    bool levelSufficient = SingletonBase<GameManager>.Instance.PlayerLevel >= 4;
                    return !SingletonBase<PlayerDataManager>.Instance.PlayerData.seenGuideItems.Contains(guideClickName) && date >= start && date <= finish && levelSufficient;
                };
            }),

            PromotionItem.ItemWithAction(delegate(PromotionItem i) {
                i.id = 28; 
                string guideClickName = "subscribe_to_youtube";   
                i.textKeys = new string [] { "subscribe_to_youtube"};
                i.priority = 10095;
                i.minTimeBetweenShows = 86400;    //24hr
                i.minIndex = 1;
                i.maxViewCount = 3;
                i.dismissable = true;
                i.bubblePrefabName = "Menus/BobbleheadSubscribeYoutubeBubble";
                i.btn1TextKey = string.Empty;
                i.btn1Delegate = (IMenuScreen menu) => 
                {
                    SingletonBase<PlayerDataManager>.Instance.PlayerData.seenGuideItems.Add(guideClickName);
                    UnityEngine.Application.OpenURL("https://www.youtube.com/user/PribevikGames");
                };
                i.canShow = () => { return (SingletonBase<GameManager>.Instance.PlayerRegion != CountryCodes.CN) && !SingletonBase<PlayerDataManager>.Instance.PlayerData.seenGuideItems.Contains(guideClickName) && !SingletonBase<GameManager>.Instance.ShouldShowCampaign("SubscribeToYoutube"); };
            }),

            PromotionItem.ItemWithAction(delegate(PromotionItem i) {
                i.id = 29;
                string guideClickName = "check_out_the_new_racing_missions";
                i.textKeys = new string [] { "check_out_the_new_racing_missions"};
                i.priority = 10095;
                i.minIndex = 1;
                i.maxViewCount = 1;
                i.dismissable = true;
                i.btn1TextKey = string.Empty;
                i.btn1Delegate = (IMenuScreen menu) => 
                {
                    // The key is stored and the bubble dismissed before the transition, so the
                    // menu change happens last.
                    SingletonBase<PlayerDataManager>.Instance.PlayerData.seenGuideItems.Add(guideClickName);
                    SingletonBase<GameManager>.Instance.PromotionManager.DismissPromotionItem();
                    menu.TransitionToNextScreen(Menus.SuperstarStadium);

                };
                // today is cut to its Date, so the 23:59 on the finish bound changes nothing: the
                // last day's midnight is already inside the range. Level 4 and the absence of the
                // click key are also required.
                i.canShow = () => {
                    DateTime start = new DateTime(2017,04,01,0,0,0);
                    DateTime finish = new DateTime(2017,04,23,23,59,0);
                    DateTime date = SingletonBase<GameManager>.Instance.today.Date;
                    bool levelSufficient = SingletonBase<GameManager>.Instance.PlayerLevel >= 4;
                    return !SingletonBase<PlayerDataManager>.Instance.PlayerData.seenGuideItems.Contains(guideClickName) && date >= start && date <= finish && levelSufficient;
                };
            }),

            PromotionItem.ItemWithAction(delegate(PromotionItem i) {
                i.id = 23;
                string guideClickName = "check_out_the_grand_racing_sales_clicked";
                i.textKeys = new string[] { "check_out_the_grand_racing_sales" };
                i.priority = 10095;
                i.minTimeBetweenShows = 86400;    //24hr
                i.minIndex = 1;
                i.dismissable = true;
                i.btn1TextKey = string.Empty;
                i.btn1Delegate = (IMenuScreen menu) => 
                {
                    // Same pattern as the festive sale entry: the click key ends the promotion,
                    // and the button then opens the IAP shop.
                    SingletonBase<PlayerDataManager>.Instance.PlayerData.seenGuideItems.Add(guideClickName);
                    menu.TransitionToNextScreen(Menus.IAPShop);
                };
                // Qualifies only while the store reports the grand prix sale active and the click
                // key is absent.
                i.canShow = () => { return (!SingletonBase<PlayerDataManager>.Instance.PlayerData.seenGuideItems.Contains(guideClickName) && DriveAheadStoreAssets.IsGrandPrixSaleActive()); };
            }),

            PromotionItem.ItemWithAction(delegate(PromotionItem i) {
                i.id = 30;
                string guideClickName = "we_added_stickers_to_imessage";
                i.textKeys = new string[] { "we_added_stickers_to_imessage" };
                i.priority = 10095;
                i.minIndex = 0;
                i.maxViewCount = 1;
                i.dismissable = true;
                // The bubble prefab is named per entry. Entries without bubblePrefabName leave
                // that choice to the item's default.
                i.bubblePrefabName = "Menus/BobbleheadBubbleStickers";
                i.btn1TextKey = string.Empty;
                i.btn1Delegate = (IMenuScreen menu) => 
                {
                    SingletonBase<PlayerDataManager>.Instance.PlayerData.seenGuideItems.Add(guideClickName);
                    SingletonBase<GameManager>.Instance.PromotionManager.DismissPromotionItem();
                };
                i.canShow = () => { return (SingletonBase<PlayerDataManager>.Instance.PlayerData.seenGuideItems.Contains(guideClickName) && false); };
            }),

            PromotionItem.ItemWithAction(delegate(PromotionItem i) {
                // Follows the same cross-promotion pattern as id 5: an item key is added and
                // saved, then a click key is added, and canShow checks only the click key.
                string guideItemName = "promotionitem-29";
                string guideClickName = "zeptolab-cats-small-crosspromo-clicked";
                i.id = 32;
                i.textKeys = new string[]
                { 
                    "ready_to_rumble"
                };
                i.minIndex = 10;
                i.minTimeBetweenShows = 1800f;
                i.maxViewCount = 3;
                i.dismissable = true;
                i.priority = 10093;
                i.btn1TextKey = "try_out_this_game_we_love";
                i.bubblePrefabName = "Menus/BubbleCatsPromo";
                // Unlike id 5, this button also dismisses the bubble after opening the external
                // link.
                i.btn1Delegate = delegate (IMenuScreen a) 
                {
                    SingletonBase<PlayerDataManager>.Instance.PlayerData.seenGuideItems.Add(guideItemName);
                    SingletonBase<PlayerDataManager>.Instance.SaveGame();
                    SingletonBase<PlayerDataManager>.Instance.PlayerData.seenGuideItems.Add(guideClickName);
                    UnityEngine.Application.OpenURL("http://m.onelink.me/1a383b52");
                    SingletonBase<GameManager>.Instance.PromotionManager.DismissPromotionItem();
                };
                i.btn2Delegate = delegate (IMenuScreen a) {};
                // Requires a region other than CN, no stored click key, and ShouldShowCampaign on
                // for this promotion's campaign name.
                i.canShow = () => { return (SingletonBase<GameManager>.Instance.PlayerRegion != CountryCodes.CN) && !SingletonBase<PlayerDataManager>.Instance.PlayerData.seenGuideItems.Contains(guideClickName) && SingletonBase<GameManager>.Instance.ShouldShowCampaign("zeptolabCatsBobblehead"); };
                i.onShow = () => {};
            }),

            PromotionItem.ItemWithAction(delegate(PromotionItem i) {
                i.id = 33;
                // The click key doubles as the text key, so the same string both labels the bubble
                // and marks it as clicked.
                string guideClickName = "check_out_limited_time_offer";
                i.textKeys = new string[] {
                    guideClickName
                };
                i.priority = 10150;
                i.dismissable = true;
                i.bubblePrefabName = "Menus/BubbleStarterPack";
                i.minTimeBetweenShows = 300;
                i.btn1TextKey = string.Empty;
                i.btn1Delegate = delegate (IMenuScreen menu) {
                    SingletonBase<PlayerDataManager>.Instance.PlayerData.seenGuideItems.Add(guideClickName);
                    // CurrentIapTarget receives the lower-cased enum name, so IAPTarget.Special
                    // becomes "special". It is set before the transition so the value is already
                    // in place when the IAP shop screen opens.
                    SingletonBase<GameManager>.Instance.CurrentIapTarget = GameManager.IAPTarget.Special.ToString().ToLower();
                    menu.TransitionToNextScreen(Menus.IAPShop);
                };
                // Hidden after the first click, or whenever the store reports the starter pack
                // inactive.
                i.canShow = () => {
                    return (!SingletonBase<PlayerDataManager>.Instance.PlayerData.seenGuideItems.Contains(guideClickName) && DriveAheadStoreAssets.IsStarterPackActive());
                };
            }),

            PromotionItem.ItemWithAction(delegate(PromotionItem i) {
                string guideItemName = "promotionitem-30";
                string guideClickName = "zeptolab-cats-small-crosspromo-2-clicked";
                // This second cross-promotion variant differs from id 32 in its keys, bubble
                // prefab and campaign name; its button flow is the same.
                i.id = 34;
                i.textKeys = new string[]
                { 
                    "ready_to_rumble"
                };
                i.minIndex = 10;
                i.minTimeBetweenShows = 1800f;
                i.maxViewCount = 3;
                i.dismissable = true;
                i.priority = 10093;
                i.btn1TextKey = "try_out_this_game_we_love";
                i.bubblePrefabName = "Menus/BubbleCatsPromo2";
                i.btn1Delegate = delegate (IMenuScreen a) 
                {
                    SingletonBase<PlayerDataManager>.Instance.PlayerData.seenGuideItems.Add(guideItemName);
                    SingletonBase<PlayerDataManager>.Instance.SaveGame();
                    SingletonBase<PlayerDataManager>.Instance.PlayerData.seenGuideItems.Add(guideClickName);
                    UnityEngine.Application.OpenURL("http://m.onelink.me/1a383b52");
                    SingletonBase<GameManager>.Instance.PromotionManager.DismissPromotionItem();
                };
                i.btn2Delegate = delegate (IMenuScreen a) {};
                // The campaign name checked here differs from id 32's, so each variant can be
                // switched on remotely on its own.
                i.canShow = () => { return (SingletonBase<GameManager>.Instance.PlayerRegion != CountryCodes.CN) && !SingletonBase<PlayerDataManager>.Instance.PlayerData.seenGuideItems.Contains(guideClickName) && SingletonBase<GameManager>.Instance.ShouldShowCampaign("zeptolabCats2Bobblehead"); };
                i.onShow = () => {};
            }),

            PromotionItem.ItemWithAction(delegate(PromotionItem i) {
                string guideItemName = "promotionitem-35";
                string guideClickName = "hot_wheels-small-clicked";
                i.id = 36;
                i.textKeys = new string[]
                {
                    "hot_wheels_content_now_available"
                };
                i.btn1TextKey = "check_out_the_store";
                i.bubblePrefabName = "Menus/BubbleHotWheels";
                // The button saves the item key, dismisses, and sets a fixed shop tab name as the
                // IAP target before opening the shop. The target must be set before the transition
                // so the shop sees it.
                i.btn1Delegate = delegate (IMenuScreen menu)
                {
                    SingletonBase<PlayerDataManager>.Instance.PlayerData.seenGuideItems.Add(guideItemName);
                    SingletonBase<PlayerDataManager>.Instance.SaveGame();
                    SingletonBase<GameManager>.Instance.PromotionManager.DismissPromotionItem();
                    SingletonBase<GameManager>.Instance.CurrentIapTarget = "hotwheelsTab";
                    menu.TransitionToNextScreen(Menus.IAPShop);
                };
                i.btn2Delegate = delegate (IMenuScreen a){};
                i.canShow = () => { return false; };
                i.onShow = () => {};
            }),

            PromotionItem.ItemWithAction(delegate(PromotionItem i) {
                string guideClickName = "hotwheels_trailer_clicked";
                i.id = 37;
                i.textKeys = new string[]
                {
                    "hotwheels_check_out_the_trailer"
                };
                i.minIndex = 0;
                i.minTimeBetweenShows = 1800f;
                i.dismissable = true;
                i.priority = 11000;
                i.btn1TextKey = string.Empty;
                i.bubblePrefabName = "Menus/BubbleHotWheelsYoutube";
                // Stores the click key, opens the trailer address and then dismisses. The key is
                // added without a save call in this button.
                i.btn1Delegate = delegate (IMenuScreen a) 
                {
                    SingletonBase<PlayerDataManager>.Instance.PlayerData.seenGuideItems.Add(guideClickName);
                    UnityEngine.Application.OpenURL("https://www.youtube.com/watch?v=eia1kwKXwM0&feature=youtu.be");
                    SingletonBase<GameManager>.Instance.PromotionManager.DismissPromotionItem();
                };
                i.btn2Delegate = delegate (IMenuScreen a) {};
                i.canShow = () => { return false; };
                i.onShow = () => {};
            }),

            PromotionItem.ItemWithAction(delegate(PromotionItem i) {
                string guideItemName = "promotionitem-39";
                string guideClickName = "hot_wheels-final-clicked";
                i.id = 39;
                i.minIndex = 0;
                i.priority = 11000;
                i.maxViewCount = 5;
                i.textKeys = new string[]
                {
                    "hurry_hw_ends_x"
                };
                i.btn1TextKey = "check_out_the_store";
                i.bubblePrefabName = "Menus/BubbleHotWheels";
                // Same flow as id 36: the item key is saved, the bubble is dismissed, the shop tab
                // target is set, and then the shop opens.
                i.btn1Delegate = delegate (IMenuScreen menu)
                {
                    SingletonBase<PlayerDataManager>.Instance.PlayerData.seenGuideItems.Add(guideItemName);
                    SingletonBase<PlayerDataManager>.Instance.SaveGame();
                    SingletonBase<GameManager>.Instance.PromotionManager.DismissPromotionItem();
                    SingletonBase<GameManager>.Instance.CurrentIapTarget = "hotwheelsTab";
                    menu.TransitionToNextScreen(Menus.IAPShop);
                };
                i.btn2Delegate = delegate (IMenuScreen a){};
                i.canShow = () => { return false; };
                i.onShow = () => {};
            }),

            PromotionItem.ItemWithAction(delegate(PromotionItem i) {
                i.id = 40;
                string guideClickName = "get_the_legendary_spectacle_arenas";
                i.textKeys = new string[] { "get_the_legendary_spectacle_arenas" };
                i.priority = 10095;
                i.minTimeBetweenShows = 86400;    //24hr
                i.minIndex = 1;
                i.maxViewCount = 5;
                i.dismissable = true;
                i.bubblePrefabName = "Menus/GoToStoreBubble";
                i.btn1TextKey = "check_out_the_store";
                i.btn1Delegate = (IMenuScreen menu) => 
                {
                    // The click key is added and the Special target is set, as in id 33, before
                    // the IAP shop opens.
                    SingletonBase<PlayerDataManager>.Instance.PlayerData.seenGuideItems.Add(guideClickName);
                    SingletonBase<GameManager>.Instance.CurrentIapTarget = GameManager.IAPTarget.Special.ToString().ToLower();
                    menu.TransitionToNextScreen(Menus.IAPShop);
                };
                i.canShow = () => {
                    // All three level ids 151, 152 and 153 must be unlocked; if any one is missing
                    // the item is hidden. After that it also needs the click key to be absent and
                    // the SpectacleArenaPackCampaign flag to be on.
                    if (!SingletonBase<PlayerDataManager>.Instance.PlayerData.openLevelIds.Contains(152) || !SingletonBase<PlayerDataManager>.Instance.PlayerData.openLevelIds.Contains(153) || !SingletonBase<PlayerDataManager>.Instance.PlayerData.openLevelIds.Contains(151))
                        return false;
                    return (!SingletonBase<PlayerDataManager>.Instance.PlayerData.seenGuideItems.Contains(guideClickName) && SingletonBase<GameManager>.Instance.ShouldShowCampaign("SpectacleArenaPackCampaign"));
                };
            }),

            PromotionItem.ItemWithAction(delegate(PromotionItem i) {
                i.id = 41;
                string guideClickName = "check_out_new_weekly_offer_promo";
                i.textKeys = new string[] { "check_out_new_weekly_offer" };
                i.priority = 10095;
                i.dismissable = true;
                i.bubblePrefabName = "Menus/GoToStoreWinter";
                i.btn1TextKey = "check_out_the_store";
                i.btn1Delegate = (IMenuScreen menu) => 
                {
                    SingletonBase<PlayerDataManager>.Instance.PlayerData.seenGuideItems.Add(guideClickName);
                    SingletonBase<GameManager>.Instance.CurrentIapTarget = GameManager.IAPTarget.Special.ToString().ToLower();
                    menu.TransitionToNextScreen(Menus.IAPShop);
                };
                // Qualifies only inside the fixed date window (both bounds inclusive) and only on
                // Wednesdays and Fridays. A seenPromotionItems record for id 41 whose lastDateTime
                // differs from today makes it return false. With no record it returns true.
                // Outside the window or on any other weekday the result is false.
                i.canShow = () => {
                    DateTime today = SingletonBase<GameManager>.Instance.today;
                    DateTime end = new DateTime(2018,01,17);
                    DateTime start = new DateTime(2017,12,01);
                    if (today <= end && today >= start)
                    {
                        if (today.DayOfWeek == DayOfWeek.Friday || today.DayOfWeek == DayOfWeek.Wednesday)
                        {
                            // The record is looked up by the literal 41, which matches this
                            // entry's id, so a change to the id must be matched here.
                            if (SingletonBase<PlayerDataManager>.Instance.PlayerData.seenPromotionItems.ContainsKey(41) && SingletonBase<PlayerDataManager>.Instance.PlayerData.seenPromotionItems[41].lastDateTime != today)
                                return false;
                            return true;
                        }
                    }
                    else
                        return false;
                    return false;
                };
            }),

            PromotionItem.ItemWithAction(delegate(PromotionItem i) {
                    i.id = 42;
                    string guideClickName = "chinese_new_year_event_began_play_today_mission";
                    i.textKeys = new string[] {"the_x_event_has_begun"};
                    // The same replacement string is supplied three times, so every placeholder
                    // the text uses receives the same event name.
                    i.promotionItemDescriptionReplaceStrings = new string[] {
                        "chinese_new_year",
                        "chinese_new_year",
                        "chinese_new_year"
                    };
                    i.priority = 10100;
                    i.dismissable = true;
                    i.bubblePrefabName = "Menus/BubbleChinese";
                    i.btn1TextKey = string.Empty;
                    i.maxViewCount = 1;
                    i.btn1Delegate = delegate (IMenuScreen menu) 
                    {
                        SingletonBase<PlayerDataManager>.Instance.PlayerData.seenGuideItems.Add(guideClickName);
                        menu.TransitionToNextScreen(Menus.SuperstarStadium);
                    };
                    // Requires PlayerLevel 4 or above, today inside the inclusive window,
                    // ownership of content checked by DriveAheadStoreAssets, and no stored click
                    // key. A single button press therefore ends the event notice.
                    i.canShow = () =>
                    {
                        DateTime today = SingletonBase<GameManager>.Instance.today;
                        DateTime end = new DateTime(2018, 03, 12);
                        DateTime start = new DateTime(2018, 02, 14);
                        // The level check runs first, so players below level 4 never reach the
                        // date and ownership checks.
                        if (SingletonBase<GameManager>.Instance.PlayerLevel < 4)
                            return false;
                        if (today >= start && today <= end && DriveAheadStoreAssets.OwnSomeHotwheelsContent())
                        {
                            if (SingletonBase<PlayerDataManager>.Instance.PlayerData.seenGuideItems.Contains(guideClickName))
                                return false;
                            return true;
                        }
                        return false;
                    };
            }),

            PromotionItem.ItemWithAction(delegate(PromotionItem i) {
                    i.id = 43;
                    i.maxViewCount = 30;
                    i.minTimeBetweenShows = 1800f;
                    string guideClickName = "GoSeeWinterHWBuyerTargeted";
                    i.textKeys = new string[] { "check_out_new_weekly_offer" };
                    i.priority = 10095;
                    i.dismissable = true;
                    i.bubblePrefabName = "Menus/GoToStoreWinter";
                    i.btn1TextKey = "check_out_the_store";
                    i.btn1Delegate = (IMenuScreen menu) =>
                    {
                        SingletonBase<PlayerDataManager>.Instance.PlayerData.seenGuideItems.Add(guideClickName);
                        SingletonBase<GameManager>.Instance.CurrentIapTarget = GameManager.IAPTarget.Special.ToString().ToLower();
                        menu.TransitionToNextScreen(Menus.IAPShop);
                    };
                    // Uses the same date window as id 41, but gates only on content ownership,
                    // with no click or weekday check. Repeats are left to the view count and
                    // spacing values above.
                    i.canShow = () => {
                        DateTime today = SingletonBase<GameManager>.Instance.today;
                        DateTime end = new DateTime(2018, 01, 17);
                        DateTime start = new DateTime(2017, 12, 01);
                        if (today >= start && today <= end)
                        {
                            if(DriveAheadStoreAssets.OwnSomeHotwheelsContent())
                                return true;
                            else
                                return false;
                        }
                        else
                            return false;
                    };
                    i.onShow = () => { };
            }),

            PromotionItem.ItemWithAction(delegate(PromotionItem i) {
                i.id = 44;
                i.textKeys = new string[] {
                    "boss_is_ready_to_fight"
                };
                i.priority = 11000;
                i.maxViewCount = 0;
                i.minTimeBetweenShows = 86400;
                i.minIndex = 3;
                i.dismissable = true;
                i.btn1TextKey = string.Empty;
                i.btn1Delegate = delegate (IMenuScreen menu) {
                    menu.TransitionToNextScreen(Menus.RaidBoss);
                };
                i.canShow = delegate ()
                {
                    // Debug builds use GameManager.today, while release builds ask
                    // GetServerOrDeviceTime, so forced test dates only affect debug builds.
                    DateTime date = Debug.isDebugBuild ? SingletonBase<GameManager>.Instance.today : SingletonBase<GameManager>.Instance.GetServerOrDeviceTime();
                    DateTime startPromotionTime = SingletonBase<RemoteSettingsManager>.Instance.RaidBossStartDate;
                    DateTime endPromotionTime = SingletonBase<RemoteSettingsManager>.Instance.RaidBossEndDate;
                    // The start bound is inclusive and the end bound exclusive: at the exact
                    // RaidBossEndDate moment the item no longer qualifies. Both bounds come from
                    // remote settings on each call.
                    if (date >= startPromotionTime && date < endPromotionTime)
                        return true;
                    return false;
                };
            }),

            PromotionItem.ItemWithAction(delegate(PromotionItem i) {
                // guideClickName is shared by canShow and onShow. canShow fills it from remote
                // settings, and onShow stores it, so onShow records the name read by the last
                // canShow call.
                string guideClickName = string.Empty;
                i.id = 45;
                i.maxViewCount = int.MaxValue;
                i.minTimeBetweenShows = 3600;
                i.minShowDelay = 0;
                i.textKeys = new string[]
                {
                    "bobblehead_cloud_message"
                };
                i.priority = 50;
                i.dismissable = true;
                i.btn1TextKey = string.Empty;
                // Returns false until remote settings have loaded. After that, each call refreshes
                // the guide name and overwrites i.priority with the remote value, even when the
                // item does not end up qualifying.
                i.canShow = () =>
                {
                    if (SingletonBase<RemoteSettingsManager>.Instance.RemoteSettingsLoaded)
                    {
                        guideClickName = SingletonBase<RemoteSettingsManager>.Instance.BobbleheadCloudMessageGuideName;
                        i.priority = SingletonBase<RemoteSettingsManager>.Instance.BobbleheadCloudMessagePriority;
                        // The message must be switched on remotely and its current guide name must
                        // not yet be in seenGuideItems. A new guide name sent remotely makes the
                        // item qualify again.
                        if (SingletonBase<RemoteSettingsManager>.Instance.BobbleheadCloudMessageActive && !SingletonBase<PlayerDataManager>.Instance.PlayerData.seenGuideItems.Contains(guideClickName))
                        {
                            string value = string.Empty;
                            // Looks up the message by the current language's enum name and falls
                            // back to the English entry. If neither is present, value stays empty
                            // and the item does not qualify.
                            if (SingletonBase<RemoteSettingsManager>.Instance.BobbleheadCloudMessage.TryGetValue(SingletonBase<LocalizationManager>.Instance.language.ToString(), out value)
                                || SingletonBase<RemoteSettingsManager>.Instance.BobbleheadCloudMessage.TryGetValue(LocalizationManager.Languages.English.ToString(), out value))
                            {
                                // The remote text is registered under the item's own text key for
                                // the current language, so displaying textKeys[0] shows the remote
                                // message instead of a bundled string.
                                SingletonBase<LocalizationManager>.Instance.AddStringForCurrentLanguage(i.textKeys[0], value);
                                return true;
                            }
                        }
                    }
                    return false;
                };
                // The guide name is recorded when the bubble is shown, not when it is clicked, so
                // after one show the same guide name blocks the item.
                i.onShow = () =>
                {
                    SingletonBase<PlayerDataManager>.Instance.PlayerData.seenGuideItems.Add(guideClickName);
                };
            }),

            PromotionItem.ItemWithAction(delegate(PromotionItem i) {
                    i.id = 46;
				    string guideItemName = "tutorial1";
                    i.textKeys = new string[] {
                        "use_your_coins_in_prize_machine"
                    };
                    i.priority = 0;
                    i.dismissable = true;
                    i.btn1TextKey = string.Empty;
                    i.maxViewCount = 0;
                    // Qualifies only while PlayerDataManager reports the tutorial as incomplete.
                    // Entries 46 to 50 share this same check and differ only in id and text key.
                    i.canShow = delegate ()
                    {
                        if (!SingletonBase<PlayerDataManager>.Instance.IsTutorialCompleted())
                            return true;
                        return false;
                    };
            }),

            PromotionItem.ItemWithAction(delegate(PromotionItem i) {
                    i.id = 47;
    				string guideItemName = "tutorial2";
                    i.textKeys = new string[] {
                        "lets_test_your_new_vehicles"
                    };
                    i.priority = 0;
                    i.dismissable = true;
                    i.btn1TextKey = string.Empty;
                    i.maxViewCount = 0;
                    // Same tutorial gate as id 46: this entry stops qualifying once
                    // IsTutorialCompleted returns true.
                    i.canShow = delegate ()
                    {
                        if (!SingletonBase<PlayerDataManager>.Instance.IsTutorialCompleted())
                            return true;
                        return false;
                    };
            }),

            PromotionItem.ItemWithAction(delegate(PromotionItem i) {
                    i.id = 48;
                    string guideItemName = "tutorial3";
                    i.textKeys = new string[] {
                        "duplicate_items_are_converted_to_bolts"
                    };
                    i.priority = 0;
                    i.dismissable = true;
                    i.btn1TextKey = string.Empty;
                    i.maxViewCount = 0;
                    // Same tutorial gate as id 46; completing the tutorial hides this tip along
                    // with the others.
                    i.canShow = delegate ()
                    {
                        if (!SingletonBase<PlayerDataManager>.Instance.IsTutorialCompleted())
                            return true;
                        return false;
                    };
            }),

            PromotionItem.ItemWithAction(delegate(PromotionItem i) {
                    i.id = 49;
                    string guideItemName = "tutorial4";
                    i.textKeys = new string[] {
                        "spin_prizemachine_popup_text_1"
                    };
                    i.priority = 0;
                    i.dismissable = true;
                    i.btn1TextKey = string.Empty;
                    i.maxViewCount = 0;
                    // Same tutorial gate as id 46, with priority 0 like the other tutorial tips.
                    i.canShow = delegate ()
                    {
                        if (!SingletonBase<PlayerDataManager>.Instance.IsTutorialCompleted())
                            return true;
                        return false;
                    };
            }),

            PromotionItem.ItemWithAction(delegate(PromotionItem i) {
                    i.id = 50;
                    string guideItemName = "tutorial5";
                    i.textKeys = new string[] {
                        "complete_challenges_to_earn_more_coins"
                    };
                    i.priority = 0;
                    i.dismissable = true;
                    i.btn1TextKey = string.Empty;
                    i.maxViewCount = 0;
                    // Same tutorial gate as id 46; this is the last entry in the table.
                    i.canShow = delegate ()
                    {
                        if (!SingletonBase<PlayerDataManager>.Instance.IsTutorialCompleted())
                            return true;
                        return false;
                    };
            })
        };
    }
}
