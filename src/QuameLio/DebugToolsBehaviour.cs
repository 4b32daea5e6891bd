/*
 * Drives an in-game debug panel that edits the player's saved data and the game's notion of today.
 * DebugToolsBehaviour is a singleton whose public methods are wired to UI controls. They write
 * straight into the PlayerDataManager, GameManager and MissionManager singletons, many of them
 * persist with SaveGame, and many end by reloading the Menu scene so other screens rebuild from
 * the new state. DebugToolsContentButton instances sit beneath it and stand for a car, helmet,
 * level, mission or theme. Clicking one toggles ownership through AddContentToPlayer or
 * RemoveContentFromPlayer, and bulk edits raise OnDebugToolsRefreshed so every subscribed button
 * redraws from the data.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using QuameLio;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Content buttons find this component with GetComponentInParent rather than through the singleton,
/// so they must be placed beneath it in the hierarchy.
/// </summary>
public class DebugToolsBehaviour : SingletonBase<DebugToolsBehaviour> {

    public delegate void DoOnDebugToolsRefreshed();
    /// <summary>
    /// Raised after bulk edits in AddAllContentItems and RemoveAllContentItems. Starting it with an
    /// empty delegate means invoking it with no subscribers does nothing.
    /// </summary>
    public event DoOnDebugToolsRefreshed OnDebugToolsRefreshed = delegate () { };

    private GameManager _gman;
    /// <summary>
    /// Set in Start to this object itself, so HideDebugMenu hides the whole panel.
    /// </summary>
    private GameObject testingMenu;

    public GameObject tabViewPrefab;
    /// <summary>
    /// Replaced by ReloadDebugTools with a fresh instance of tabViewPrefab; ToggleActive flips
    /// whichever instance is current.
    /// </summary>
    public GameObject tabView;

    public Text dailyMissionName;

    public Image debugButtonImage;
    /// <summary>
    /// Starts true, so Start draws the debug button opaque.
    /// </summary>
    private bool _isDebugButtonVisible = true;

    private void Start() {
        // Destroy only takes effect at the end of the frame, so the rest of Start still runs in a
        // release build.
        if(!Debug.isDebugBuild) {
            Destroy(gameObject);
        }

        _gman = SingletonBase<GameManager>.instance;
        testingMenu = gameObject;

        SetDebugToolsButtonVisibility(_isDebugButtonVisible);
    }

    public void ToggleActive() {
        tabView.SetActive(!tabView.activeInHierarchy);
    }

    public void ReloadContentTabs() {
        // Passing true includes inactive tabs, so hidden tabs are reloaded as well.
        DebugToolsScrollView[] contentTabs = GetComponentsInChildren<DebugToolsScrollView>(true);
                foreach(DebugToolsScrollView contentTab in contentTabs) {
                contentTab.Reload();
        }
        // These lookups also search inactive children, and both lists must exist under this object
        // for the calls to succeed.
        GetComponentInChildren<DebugToolsMissionPoolList>(true).Reload();
        GetComponentInChildren<DebugToolsMissionList>(true).Reload();
    }

    /// <summary>
    /// Adds one id to the matching open-id set. The sets are HashSets, so adding an id that is
    /// already present changes nothing. Missions cannot be added this way and only log an error.
    /// Nothing is saved here; ApplyChanges persists.
    /// </summary>
    public void AddContentToPlayer(DebugToolsContentItemType debugToolsItemType, int id) {
        switch(debugToolsItemType) {
                case DebugToolsContentItemType.CAR:
                SingletonBase<PlayerDataManager>.Instance.PlayerData.openCarIds.Add(id);
                break;
            case DebugToolsContentItemType.HELMET:
                SingletonBase<PlayerDataManager>.Instance.PlayerData.openHelmetIds.Add(id);
                break;
            case DebugToolsContentItemType.LEVEL:
                SingletonBase<PlayerDataManager>.Instance.PlayerData.openLevelIds.Add(id);
                break;
            case DebugToolsContentItemType.MISSION:
                Debug.LogError("Not Implemented");
                break;
        }
    }

    /// <summary>
    /// Mirror of AddContentToPlayer, and removing an absent id is a no-op. For missions it does not
    /// edit a set; it erases that mission's save through MissionManager instead.
    /// </summary>
    public void RemoveContentFromPlayer(DebugToolsContentItemType debugToolsItemType, int id) {
        switch(debugToolsItemType) {
            case DebugToolsContentItemType.CAR:
                SingletonBase<PlayerDataManager>.Instance.PlayerData.openCarIds.Remove(id);
                break;
            case DebugToolsContentItemType.HELMET:
                SingletonBase<PlayerDataManager>.Instance.PlayerData.openHelmetIds.Remove(id);
                break;
            case DebugToolsContentItemType.LEVEL:
                SingletonBase<PlayerDataManager>.Instance.PlayerData.openLevelIds.Remove(id);
                break;
            case DebugToolsContentItemType.MISSION:
                SingletonBase<MissionManager>.instance.EraseMissionSave(id);
                break;
        }
    }

    /// <summary>
    /// Adds every car, helmet or arena id that the resource manager lists for the slot machine, IAP
    /// and achievement unlock sources. It then raises the refresh event so the buttons redraw.
    /// Nothing is saved until ApplyChanges.
    /// </summary>
    public void AddAllContentItems(DebugToolsContentItemType itemType) {
        GameManager gameman = SingletonBase<GameManager>.Instance;
        ContentInfoScriptable[] contentInfos = null;
        HashSet<int> openItemIds = null;

        switch(itemType) {
            case DebugToolsContentItemType.CAR:
                contentInfos = SingletonBase<ResourceManagerMono>.instance.GetCarContentInfos(new Utils.UnlockedBy[] { Utils.UnlockedBy.SlotMachine, Utils.UnlockedBy.IAP, Utils.UnlockedBy.Achievement });
                openItemIds = SingletonBase<PlayerDataManager>.Instance.PlayerData.openCarIds;
                break;
            case DebugToolsContentItemType.HELMET:
                contentInfos = SingletonBase<ResourceManagerMono>.instance.GetHelmetContentInfos(new Utils.UnlockedBy[] { Utils.UnlockedBy.SlotMachine, Utils.UnlockedBy.IAP, Utils.UnlockedBy.Achievement });
                openItemIds = SingletonBase<PlayerDataManager>.Instance.PlayerData.openHelmetIds;
                break;
            case DebugToolsContentItemType.LEVEL:
                contentInfos = SingletonBase<ResourceManagerMono>.instance.GetArenaContentInfos(new Utils.UnlockedBy[] { Utils.UnlockedBy.SlotMachine, Utils.UnlockedBy.IAP, Utils.UnlockedBy.Achievement });
                openItemIds = SingletonBase<PlayerDataManager>.Instance.PlayerData.openLevelIds;
                break;
            case DebugToolsContentItemType.MISSION:
                    // Missions have no bulk unlock, and returning here also skips the refresh
                    // event.
                    return;
        }

        foreach(ContentInfoScriptable contentInfo in contentInfos) {
            openItemIds.Add(contentInfo.ID);
        }

        NotifyUIElements();
    }

    /// <summary>
    /// Resets one category to a fixed starter set written inline. Clear runs before UnionWith, so
    /// afterwards the set holds exactly those five ids.
    /// </summary>
    public void RemoveAllContentItems(DebugToolsContentItemType itemType) {
        GameManager gameman = SingletonBase<GameManager>.Instance;
        HashSet<int> openItemIds = null;

        switch(itemType) {
            case DebugToolsContentItemType.CAR:
                openItemIds = SingletonBase<PlayerDataManager>.Instance.PlayerData.openCarIds;
                openItemIds.Clear();
                openItemIds.UnionWith(new int[] { 7, 8, 9, 11, 15 });
                break;
            case DebugToolsContentItemType.HELMET:
                openItemIds = SingletonBase<PlayerDataManager>.Instance.PlayerData.openHelmetIds;
                openItemIds.Clear();
                openItemIds.UnionWith(new int[] { 1, 5, 13, 14, 24 });
                break;
            case DebugToolsContentItemType.LEVEL:
                openItemIds = SingletonBase<PlayerDataManager>.Instance.PlayerData.openLevelIds;
                openItemIds.Clear();
                openItemIds.UnionWith(new int[] { 1, 2, 7, 19, 21 });
                break;
            case DebugToolsContentItemType.MISSION:
                // Mission saves are wiped directly. The early return skips the refresh event, so
                // mission buttons keep their current look until they are reloaded.
                SingletonBase<PlayerDataManager>.Instance.PlayerData.MissionSaves.Clear();
                return;
            default:
                return;
        }

        NotifyUIElements();
    }

    private void NotifyUIElements() {
        if(OnDebugToolsRefreshed != null) OnDebugToolsRefreshed();
    }

    /// <summary>
    /// Saves, recalculates the player level from the updated data, and only then reloads the Menu
    /// scene, so the new scene starts from what was written.
    /// </summary>
    public void ApplyChanges() {
        SingletonBase<PlayerDataManager>.Instance.SaveGame();
        SingletonBase<GameManager>.Instance.RefreshPlayerLevel();
        SceneManager.LoadScene("Menu");
    }

    public void ReloadDebugTools() {
        // DestroyImmediate removes the old TabViewParent at once rather than at frame end, so the
        // new instance given the same name is the only child a later transform.Find can return.
        DestroyImmediate(transform.Find("TabViewParent").gameObject);
        GameObject tabViewGO = GameObject.Instantiate(tabViewPrefab, Vector3.zero, Quaternion.identity);
        tabViewGO.name = "TabViewParent";
        tabView = tabViewGO;
        // Passing false keeps the prefab's local position, rotation and scale instead of
        // converting them to keep its world placement.
        tabView.transform.SetParent(transform, false);
    }

    /// <summary>
    /// Only reloads the Menu scene.
    /// </summary>
    public void ToggleContentManagement() {
        SceneManager.LoadScene("Menu");
    }

    /// <summary>
    /// Uses the same unlock sources as AddAllContentItems but covers all three categories at once.
    /// It then saves and reloads through ApplyChanges instead of raising the refresh event.
    /// </summary>
    public void OpenAllCarsLevelsHelmets() {
        if(!Debug.isDebugBuild) { return; }

        CarContentInfoScriptable[] cInfos = SingletonBase<ResourceManagerMono>.Instance.GetCarContentInfos(new Utils.UnlockedBy[] { Utils.UnlockedBy.SlotMachine, Utils.UnlockedBy.IAP, Utils.UnlockedBy.Achievement });
        HelmetContentInfoScriptable[] hInfos = SingletonBase<ResourceManagerMono>.Instance.GetHelmetContentInfos(new Utils.UnlockedBy[] { Utils.UnlockedBy.SlotMachine, Utils.UnlockedBy.IAP, Utils.UnlockedBy.Achievement });
        ArenaContentInfoScriptable[] lInfos = SingletonBase<ResourceManagerMono>.Instance.GetArenaContentInfos(new Utils.UnlockedBy[] { Utils.UnlockedBy.SlotMachine, Utils.UnlockedBy.IAP, Utils.UnlockedBy.Achievement });

        for(int i = 0; i < cInfos.Length; i++) {
            SingletonBase<PlayerDataManager>.Instance.PlayerData.openCarIds.Add(cInfos[i].ID);
        }

        for(int i = 0; i < hInfos.Length; i++) {
            SingletonBase<PlayerDataManager>.Instance.PlayerData.openHelmetIds.Add(hInfos[i].ID);
        }

        for(int i = 0; i < lInfos.Length; i++) {
            SingletonBase<PlayerDataManager>.Instance.PlayerData.openLevelIds.Add(lInfos[i].ID);
        }

        ApplyChanges();
    }

    /// <summary>
    /// Resets cars, arenas and helmets to the starting sets in Utils.GlobalConstants. Clearing
    /// first drops anything unlocked since, and ApplyChanges then saves and reloads.
    /// </summary>
    public void OpenBasicCarsLevelsHelmets() {
        if(!Debug.isDebugBuild) { return; }

        SingletonBase<PlayerDataManager>.Instance.PlayerData.openCarIds.Clear();
        SingletonBase<PlayerDataManager>.Instance.PlayerData.openLevelIds.Clear();
        SingletonBase<PlayerDataManager>.Instance.PlayerData.openHelmetIds.Clear();

        SingletonBase<PlayerDataManager>.Instance.PlayerData.openCarIds.UnionWith(Utils.GlobalConstants.startCars);
        SingletonBase<PlayerDataManager>.Instance.PlayerData.openLevelIds.UnionWith(Utils.GlobalConstants.startArenas);
        SingletonBase<PlayerDataManager>.Instance.PlayerData.openHelmetIds.UnionWith(Utils.GlobalConstants.startHelmets);

        ApplyChanges();
    }

    public void HideFPSCounter() {
        if(!Debug.isDebugBuild) { return; }

        SingletonBase<GameManager>.Instance.showFPSCounter = false;
    }

    /// <summary>
    /// Adds amount, which is negative to subtract, and clamps at zero: with 30 coins and amount -50
    /// the balance becomes 0, not -20. The flying-coin effect gets the absolute amount, so losses
    /// animate too.
    /// </summary>
    public void ChangeCoinBalance(int amount) {
        if(!Debug.isDebugBuild) { return; }

        SingletonBase<PlayerDataManager>.Instance.PlayerData.coins = Math.Max(0, SingletonBase<PlayerDataManager>.Instance.PlayerData.coins + amount);
        SingletonBase<PlayerDataManager>.Instance.SaveGame();
        SingletonBase<GameManager>.Instance.PlayFlyingCoins(Math.Abs(amount), false);
    }

    /// <summary>
    /// Saves at once and plays the flying-coin effect with a count of 1.
    /// </summary>
    public void SetCoinsToZero() {
        if(!Debug.isDebugBuild) { return; }

        SingletonBase<PlayerDataManager>.Instance.PlayerData.coins = 0;
        SingletonBase<PlayerDataManager>.Instance.SaveGame();
        SingletonBase<GameManager>.Instance.PlayFlyingCoins(Math.Abs(1), false);
    }

    /// <summary>
    /// Same clamp-at-zero rule as ChangeCoinBalance, without the coin effect.
    /// </summary>
    public void ChangeKeyBalance(int amount) {
        if(!Debug.isDebugBuild) { return; }

        SingletonBase<PlayerDataManager>.Instance.PlayerData.keys = Math.Max(0, SingletonBase<PlayerDataManager>.Instance.PlayerData.keys + amount);
        SingletonBase<PlayerDataManager>.Instance.SaveGame();
    }

    public void SetKeysToZero() {
        if(!Debug.isDebugBuild) { return; }

        SingletonBase<PlayerDataManager>.Instance.PlayerData.keys = 0;
        SingletonBase<PlayerDataManager>.Instance.SaveGame();
    }

    /// <summary>
    /// Same clamp-at-zero rule, applied to bolts.
    /// </summary>
    public void ChangeBoltBalance(int amount) {
        if(!Debug.isDebugBuild) { return; }

        SingletonBase<PlayerDataManager>.Instance.PlayerData.bolts = Math.Max(0, SingletonBase<PlayerDataManager>.Instance.PlayerData.bolts + amount);
        SingletonBase<PlayerDataManager>.Instance.SaveGame();
    }


    public void SetBoltsToZero() {
        if(!Debug.isDebugBuild) { return; }

        SingletonBase<PlayerDataManager>.Instance.PlayerData.bolts = 0;
        SingletonBase<PlayerDataManager>.Instance.SaveGame();
    }

    /// <summary>
    /// Only sets the static flag on MissionRingView. The AddAllContentItems call returns straight
    /// away for missions, so no saved data changes.
    /// </summary>
    public void OpenAllMissions() {
        if(!Debug.isDebugBuild) { return; }

        MissionRingView.ALL_MISSIONS_OPEN = true;
        AddAllContentItems(DebugToolsContentItemType.MISSION);
    }

    /// <summary>
    /// Clears the flag and wipes every mission save in memory; nothing is written to disk here.
    /// </summary>
    public void CloseAllMissions() {
        if(!Debug.isDebugBuild) { return; }

        MissionRingView.ALL_MISSIONS_OPEN = false;
        RemoveAllContentItems(DebugToolsContentItemType.MISSION);
    }

    /// <summary>
    /// Deactivates the whole panel, since testingMenu is this object; deactivating does not destroy
    /// the singleton.
    /// </summary>
    public void HideDebugMenu() {
        if(!Debug.isDebugBuild) { return; }

        testingMenu.SetActive(false);
    }

    /// <summary>
    /// Loads the language that follows the current one, passed by its enum name, then reloads Menu
    /// so the texts are rebuilt.
    /// </summary>
    public void ChangeLanguage() {
        if(!Debug.isDebugBuild) { return; }

        SingletonBase<LocalizationManager>.Instance.LoadLanguage(SingletonBase<LocalizationManager>.Instance.GetNextLanguage().ToString());
        SceneManager.LoadScene("Menu");
    }

    public void SetDropDownLanguage() {
        if(!Debug.isDebugBuild) { return; }

        // The dropdown index is cast straight to LocalizationManager.Languages, so the dropdown's
        // option order has to match the enum's order.
        int id = GameObject.Find("LanguageDropdownmenu").GetComponent<Dropdown>().value;
        SingletonBase<LocalizationManager>.Instance.LoadLanguage(((LocalizationManager.Languages)id).ToString());
        SceneManager.LoadScene("Menu");
    }

    /// <summary>
    /// Each statistics counter bump is saved immediately.
    /// </summary>
    public void AddPlayedKothGames() {
        if(!Debug.isDebugBuild) { return; }

        SingletonBase<PlayerDataManager>.Instance.PlayerData.statistics.gamesPlayed1PKot++;
        SingletonBase<PlayerDataManager>.Instance.SaveGame();
    }

    public void AddCompletedMissionCount() {
        if(!Debug.isDebugBuild) { return; }

        SingletonBase<PlayerDataManager>.Instance.PlayerData.statistics.missionCompleted++;
        SingletonBase<PlayerDataManager>.Instance.SaveGame();
    }

    public void FaceBookLiked() {
        if(!Debug.isDebugBuild) { return; }

        SingletonBase<PlayerDataManager>.Instance.PlayerData.fbLikeRewardReclaimed = true;
        SingletonBase<PlayerDataManager>.Instance.SaveGame();
    }

    /// <summary>
    /// Moves the game date one day forward from midnight of the current today. It points both
    /// dailyMissionDate and SelectedDailyMission at the new day and writes that day's SuperStar
    /// mission name into the label before reloading Menu.
    /// </summary>
    public void CreateNextDailyMission() {
        if(!Debug.isDebugBuild) { return; }

        SingletonBase<GameManager>.Instance.today = SingletonBase<GameManager>.Instance.today.Date.AddDays(1d);
        SingletonBase<GameManager>.Instance.dailyMissionDate = SingletonBase<GameManager>.Instance.today;
        SingletonBase<GameManager>.instance.SelectedDailyMission = SingletonBase<GameManager>.Instance.today;
        Debug.Log("today: " + SingletonBase<GameManager>.Instance.today.Day + " / " + SingletonBase<GameManager>.Instance.today.Month + " / " + SingletonBase<GameManager>.Instance.today.Year);
        dailyMissionName.text = "Current daily mission:\n" + SingletonBase<MissionManager>.Instance.GetDailyMission(SingletonBase<GameManager>.Instance.today, Utils.CalendarType.SuperStar).MissionName;
        SceneManager.LoadScene("Menu");
    }


    /// <summary>
    /// Same steps as CreateNextDailyMission, one day back.
    /// </summary>
    public void CreatePreviousDailyMission() {
        if(!Debug.isDebugBuild) { return; }

        SingletonBase<GameManager>.Instance.today = SingletonBase<GameManager>.Instance.today.Date.AddDays(-1);
        SingletonBase<GameManager>.Instance.dailyMissionDate = SingletonBase<GameManager>.Instance.today;
        SingletonBase<GameManager>.instance.SelectedDailyMission = SingletonBase<GameManager>.Instance.today;
        Debug.Log("today: " + SingletonBase<GameManager>.Instance.today.Day + " / " + SingletonBase<GameManager>.Instance.today.Month + " / " + SingletonBase<GameManager>.Instance.today.Year);
        dailyMissionName.text = "Current daily mission:\n" + SingletonBase<MissionManager>.Instance.GetDailyMission(SingletonBase<GameManager>.Instance.today, Utils.CalendarType.SuperStar).MissionName;
        SceneManager.LoadScene("Menu");
    }

    /// <summary>
    /// Jumps to the last day of the month. On day 10 of a 31-day month it adds 21 days and lands on
    /// day 31.
    /// </summary>
    public void OpenWholeMonth() {
        if(!Debug.isDebugBuild) { return; }

        DateTime dat = SingletonBase<GameManager>.Instance.today.Date;
        int numberOfDaysInMonth = DateTime.DaysInMonth(dat.Year, dat.Month);

        // On the last day the jump below would add zero days. So it first steps into the next
        // month, and the jump then lands on that month's last day.
        if(numberOfDaysInMonth == dat.Day) {
            SingletonBase<GameManager>.Instance.today = SingletonBase<GameManager>.Instance.today.Date.AddDays(1d);
            dat = SingletonBase<GameManager>.Instance.today.Date;
            numberOfDaysInMonth = DateTime.DaysInMonth(dat.Year, dat.Month);
        }

        SingletonBase<GameManager>.Instance.today = SingletonBase<GameManager>.Instance.today.Date.AddDays(numberOfDaysInMonth - dat.Day);
        SingletonBase<GameManager>.Instance.dailyMissionDate = SingletonBase<GameManager>.Instance.today;

        Debug.Log("today: " + SingletonBase<GameManager>.Instance.today.Day + " / " + SingletonBase<GameManager>.Instance.today.Month + " / " + SingletonBase<GameManager>.Instance.today.Year);
        SceneManager.LoadScene("Menu");
    }

    /// <summary>
    /// Subtracting the day of the month lands on the previous month's last day: on day 10, going
    /// back ten days ends on the day before the 1st. Only dailyMissionDate follows the new date;
    /// SelectedDailyMission is left as it was.
    /// </summary>
    public void PreviousMonth() {
        if(!Debug.isDebugBuild) { return; }

        DateTime dat = SingletonBase<GameManager>.Instance.today.Date;
        int numberOfDaysInMonth = DateTime.DaysInMonth(dat.Year, dat.Month);

        SingletonBase<GameManager>.Instance.today = SingletonBase<GameManager>.Instance.today.Date.AddDays(-dat.Day);
        SingletonBase<GameManager>.Instance.dailyMissionDate = SingletonBase<GameManager>.Instance.today;

        Debug.Log("today: " + SingletonBase<GameManager>.Instance.today.Day + " / " + SingletonBase<GameManager>.Instance.today.Month + " / " + SingletonBase<GameManager>.Instance.today.Year);

        dailyMissionName.text = "Current daily mission:\n" + SingletonBase<MissionManager>.Instance.GetDailyMission(SingletonBase<GameManager>.Instance.today, Utils.CalendarType.SuperStar).MissionName;
        SceneManager.LoadScene("Menu");
    }

    /// <summary>
    /// Shows nothing itself. When ads are enabled and an interstitial is ready, it only sets the
    /// player's interstitial counter to 3.
    /// </summary>
    public void ShowInterstitial() {
        if(!Debug.isDebugBuild) { return; }

        if(SingletonBase<ResourceManagerMono>.Instance.IsAdsEnabled() && SingletonBase<AdsHelper>.Instance.IsInterstitialReady()) {
            SingletonBase<PlayerDataManager>.Instance.PlayerData.interstitialCounter = 3;
        }
    }

    public void ShowRewardedAd() {
        if(!Debug.isDebugBuild) { return; }

        // The rewarded ad plays only when ads are enabled and one is ready. It uses reward type
        // None, so it is a display test.
        if(SingletonBase<ResourceManagerMono>.Instance.IsAdsEnabled() && SingletonBase<AdsHelper>.Instance.IsAdReady()) {
            SingletonBase<AdsHelper>.Instance.ShowRewardedAd(Utils.AdRewardType.None, "Debug Tools", 10, 0, null);
        }
    }

    /// <summary>
    /// For each day of the month that today falls in, asks MissionManager for that date's SuperStar
    /// mission id and adds it to unlockedDailyMissions, then saves and reloads. The month length
    /// comes from a JulianCalendar.
    /// </summary>
    public void UnlockAllCalendarMissions() {
        DateTime today = SingletonBase<GameManager>.Instance.today.Date;
        JulianCalendar julianCal = new JulianCalendar();

        int daysInMonth = julianCal.GetDaysInMonth(today.Year, today.Month);
        Debug.Log("Days in month: " + daysInMonth );
        for(int i = 1;i <= daysInMonth; i++) {
            int missionId = SingletonBase<MissionManager>.instance.GetMissionIDFromDate(new DateTime(today.Year, today.Month, i), Utils.CalendarType.SuperStar);
            SingletonBase<PlayerDataManager>.Instance.PlayerData.unlockedDailyMissions.Add(missionId);
            Debug.Log("Unlocked mission for " + new DateTime(today.Year, today.Month, i));
        }

        ApplyChanges();
    }

    /// <summary>
    /// Same day-by-day loop as UnlockAllCalendarMissions, but it marks each date's SuperStar daily
    /// mission completed through MissionManager.
    /// </summary>
    public void CompleteAllCalendarMissions() {
        DateTime today = SingletonBase<GameManager>.Instance.today.Date;
        JulianCalendar julianCal = new JulianCalendar();

        int daysInMonth = julianCal.GetDaysInMonth(today.Year, today.Month);
        Debug.Log("Days in month: " + daysInMonth);
        for(int i = 1;i <= daysInMonth;i++) {

            RuntimeMission mission = SingletonBase<MissionManager>.Instance.GetDailyMission(new DateTime(today.Year, today.Month, i), Utils.CalendarType.SuperStar);
            SingletonBase<MissionManager>.Instance.CompleteMission(mission.MissionID);
            Debug.Log("Completed mission for " + new DateTime(today.Year, today.Month, i));
        }

        ApplyChanges();
    }

    /// <summary>
    /// Adds event currency tagged with the Debug source. Nothing is saved here.
    /// </summary>
    public void OnClickChangeTickets(int amount) {
        SingletonBase<PlayerDataManager>.Instance.PlayerData.AddEventCurrency(amount, Utils.EventCurrencySinkOrSource.Debug, String.Empty);
    }

    /// <summary>
    /// The raid boss handlers below only change the in-memory RaidBossInfo; none of them calls
    /// SaveGame.
    /// </summary>
    public void OnClickBossStatus(bool available) {
        SingletonBase<PlayerDataManager>.Instance.RaidBossInfo.available = available;
    }

    /// <summary>
    /// stage must be a valid index into RaidBossStageHealths. The boss takes that stage's maximum
    /// health and is healed to it.
    /// </summary>
    public void OnClickSetPhase(int stage) {
        SingletonBase<PlayerDataManager>.Instance.RaidBossInfo.stage = stage;
        SingletonBase<PlayerDataManager>.Instance.RaidBossInfo.MaxHealth = SingletonBase<PlayerDataManager>.Instance.RaidBossInfo.RaidBossStageHealths[stage];
        SingletonBase<PlayerDataManager>.Instance.RaidBossInfo.health = SingletonBase<PlayerDataManager>.Instance.RaidBossInfo.MaxHealth;
    }

    public void OnClickSetBossHealthLow() {
        // Ten percent of max health, truncated by the int cast: 1000 gives 100, and 15 gives 1.
        SingletonBase<PlayerDataManager>.Instance.RaidBossInfo.health = (int)(SingletonBase<PlayerDataManager>.Instance.RaidBossInfo.MaxHealth * 0.1f);
    }

    public void OnClickSetBossHealthFull() {
        SingletonBase<PlayerDataManager>.Instance.RaidBossInfo.health = SingletonBase<PlayerDataManager>.Instance.RaidBossInfo.MaxHealth;
    }

    public void OnClickCompleteEvent() {
        SingletonBase<PlayerDataManager>.Instance.RaidBossInfo.completionCount = 1;
    }

    /// <summary>
    /// Resets the completion count and also clears lootCollected.
    /// </summary>
    public void OnClickUnCompleteEvent() {
        SingletonBase<PlayerDataManager>.Instance.RaidBossInfo.completionCount = 0;
        SingletonBase<PlayerDataManager>.Instance.RaidBossInfo.lootCollected = false;
    }

    public void OnClickForceTutorial() {
        // Flips the stored flag between 0 and 1; any stored value other than 1 becomes 1. Save
        // writes it to disk right away.
        int forceTutorial = PlayerPrefs.GetInt("forceTutorial", 0);
        int newForceTutorial = forceTutorial == 1 ? 0 : 1;
        PlayerPrefs.SetInt("forceTutorial", newForceTutorial);
        PlayerPrefs.Save();
    }


    public void ToggleDebugToolsButtonVisibility() {
        _isDebugButtonVisible = !_isDebugButtonVisible;
        SetDebugToolsButtonVisibility(_isDebugButtonVisible);
    }

    /// <summary>
    /// The colour follows _isDebugButtonVisible, and both callers pass that same field, so the
    /// argument and the field agree. Only the alpha changes, between 1 and 0; the image object
    /// stays active.
    /// </summary>
    private void SetDebugToolsButtonVisibility(bool visible) {
        if(_isDebugButtonVisible) {
            debugButtonImage.color = new Color(1,1,1,1);
        } else {
            debugButtonImage.color = new Color(1,1,1,0);
        }
    }
}


namespace QuameLio {
    /// <summary>
    /// One button in a debug list, set up by one of three InitContentButton overloads: for a
    /// content item, a mission or a theme. For items and missions, its toggled state is written
    /// straight into player data through the parent DebugToolsBehaviour.
    /// </summary>
    public class DebugToolsContentButton : MonoBehaviour {

        /// <summary>
        /// Set in the inspector and searched by MissionPoolType to colour mission buttons and
        /// choose their icon.
        /// </summary>
        public QuameLioMissionTheme[] missionThemes;

        private int id;
        private DebugToolsContentItemType debugToolsItemType;

        private Image[] _buttonImages;
        private Text[] _buttonTexts;


        /// <summary>
        /// Setting this does more than store the flag: Toggle also adds the item to player data or
        /// removes it.
        /// </summary>
        public bool IsToggled {
            get {
                return _isToggeled;
            }
            set {
                _isToggeled = value;
                Toggle(_isToggeled);
            }
        }

        /// <summary>
        /// Starts true, so the item overload keeps it true for an unlocked item while calling
        /// Toggle(true) directly.
        /// </summary>
        private bool _isToggeled = true;

        private DebugToolsBehaviour _subscribedTools;

        private void OnDestroy() {
            if(_subscribedTools != null) {
                _subscribedTools.OnDebugToolsRefreshed -= RefreshButton;
            }
        }

        /// <summary>
        /// Fills in the id and name from info, picks the item type and thumbnail, then applies the
        /// current unlock state through Toggle, which also writes that state back to player data.
        /// It needs at least two Image and two Text children in the order GetComponentsInChildren
        /// returns them: text 0 holds the id, text 1 the name, and image 1 the thumbnail.
        /// </summary>
        public void InitContentButton(ContentInfoScriptable info, Utils.ItemType itemType) {
            CacheComponents();
            _buttonTexts[0].text = info.ID.ToString();
            _buttonTexts[1].text = SingletonBase<LocalizationManager>.Instance.GetString(info.LocalizationKey);

            Sprite buttonImageSprite = null;
            id = info.ID;

            if(itemType == Utils.ItemType.Car) {
                buttonImageSprite = info.Thumb;
                debugToolsItemType = DebugToolsContentItemType.CAR;
            } else if(itemType == Utils.ItemType.Helmet) {
                buttonImageSprite = info.Thumb;
                debugToolsItemType = DebugToolsContentItemType.HELMET;
            } else if(itemType == Utils.ItemType.Level) {
                buttonImageSprite = info.Thumb;
                debugToolsItemType = DebugToolsContentItemType.LEVEL;
            } else {
                Debug.LogError("ERROR! sprite for given item type not found");
            }

            // Toggle(false) here also calls RemoveContentFromPlayer, which is a no-op for an id
            // that is not in the set.
            if(SingletonBase<GameManager>.Instance.GetUnlockedItems(itemType, info.GameAvailibility).Contains(info.ID)) {
                Toggle(true);
            } else {
                Toggle(false);
                _isToggeled = false;
            }

            _buttonImages[1].sprite = buttonImageSprite;

            // Subscribes on init and unsubscribes when the button is destroyed.
            _subscribedTools = GetComponentInParent<DebugToolsBehaviour>();
            // Removing before adding keeps a single subscription even if this button is
            // initialised more than once.
            _subscribedTools.OnDebugToolsRefreshed -= RefreshButton;
            _subscribedTools.OnDebugToolsRefreshed += RefreshButton;
        }

        /// <summary>
        /// Sets up a mission button: the id goes in text 0 and the localised name in text 1,
        /// prefixed with the localised hardcore word for hardcore versions. The theme matching the
        /// mission's pool type sets the colour and icon.
        /// </summary>
        public void InitContentButton(RuntimeMission mission) {
            CacheComponents();
            id = mission.MissionID;

            debugToolsItemType = DebugToolsContentItemType.MISSION;

            _buttonTexts[0].text = mission.MissionID.ToString();
            if(mission.IsHardCoreVersion) {
                StringBuilder sb = new StringBuilder();
                sb.Append(SingletonBase<LocalizationManager>.Instance.GetString("hardcore"));
                sb.Append(" ");
                sb.Append(SingletonBase<LocalizationManager>.Instance.GetString(mission.MissionName));
                _buttonTexts[1].text = sb.ToString();
            } else {
                _buttonTexts[1].text = SingletonBase<LocalizationManager>.Instance.GetString(mission.MissionName);
            }

            bool found = false;
            Debug.Log("mission themes length: " + missionThemes.Length);
            // Logs every configured theme before matching, for diagnosis only.
            for(int i = 0;i < missionThemes.Length;i++) {
                Debug.Log("theme: " + missionThemes[i].theme.ToString());
            }


            // If several themes share the pool type, the last match wins. With no match the colour
            // and icon stay unchanged and an error is logged below.
            for(int i = 0;i < missionThemes.Length;i++) {
                if(mission.MissionPoolType == missionThemes[i].theme) {
                    QuameLioMissionTheme missionTheme = missionThemes[i];
                    _buttonImages[0].color = missionTheme.activeColor;
                    _buttonImages[1].sprite = missionTheme.icon;
                    found = true;
                }
            }

            if(!found) {
                Debug.LogError("Error! Pool type couldn't be resolved! poold id: " + mission.MissionPoolType.ToString());
            }

            // Completion is checked before toggling, so a completed mission keeps its save.
            IsToggled = SingletonBase<MissionManager>.Instance.IsMissionCompleted(mission.MissionID);

            _subscribedTools = GetComponentInParent<DebugToolsBehaviour>();
            _subscribedTools.OnDebugToolsRefreshed -= RefreshButton;
            _subscribedTools.OnDebugToolsRefreshed += RefreshButton;
        }

        /// <summary>
        /// Theme buttons skip CacheComponents, so they get no toggle listener; a click only applies
        /// the theme and reloads Menu.
        /// </summary>
        public void InitContentButton(string themeName) {
            GetComponentInChildren<Text>().text = themeName;
            GetComponent<Button>().onClick.AddListener(delegate {
                OnThemeButton(themeName);
            });
        }

        public void OnToggleButton() {
            IsToggled = !IsToggled;
        }

        /// <summary>
        /// Registers OnToggleButton on the Button and caches the child Images and Texts. The item
        /// and mission overloads each call it once.
        /// </summary>
        private void CacheComponents() {
            Button buttonComp = GetComponent<Button>();
            buttonComp.onClick.AddListener(delegate { OnToggleButton(); });

            _buttonImages = GetComponentsInChildren<Image>();
            _buttonTexts = GetComponentsInChildren<Text>();
        }

        /// <summary>
        /// Keeps each child Graphic's colour but sets its alpha to 1 when active and 0.4 when not,
        /// then mirrors the state into player data.
        /// </summary>
        private void Toggle(bool active) {
            foreach(Graphic colorComp in GetComponentsInChildren<Graphic>()) {
                colorComp.color = active ? new Color(colorComp.color.r, colorComp.color.g, colorComp.color.b, 1f) : new Color(colorComp.color.r, colorComp.color.g, colorComp.color.b, 0.4f);
            }

            if(active) {
                AddContentItemToPlayer();
            } else {
                RemoveContentItemFromPlayer();
            }
        }

        private void AddContentItemToPlayer() {
            GetComponentInParent<DebugToolsBehaviour>().AddContentToPlayer(debugToolsItemType, id);
        }

        private void RemoveContentItemFromPlayer() {
            GetComponentInParent<DebugToolsBehaviour>().RemoveContentFromPlayer(debugToolsItemType, id);
        }

        /// <summary>
        /// Redraws from current data after a bulk change. Because it goes through Toggle, it also
        /// re-applies the add or remove. For cars, helmets and levels that leaves the sets
        /// unchanged, but for a mission that is not completed it erases that mission's save.
        /// </summary>
        private void RefreshButton() {
            switch(debugToolsItemType) {
                case DebugToolsContentItemType.CAR:
                    Toggle(SingletonBase<PlayerDataManager>.Instance.PlayerData.HasItem(Utils.ItemType.Car, id));
                    break;
                case DebugToolsContentItemType.HELMET:
                    Toggle(SingletonBase<PlayerDataManager>.Instance.PlayerData.HasItem(Utils.ItemType.Helmet, id));
                    break;
                case DebugToolsContentItemType.LEVEL:
                    Toggle(SingletonBase<PlayerDataManager>.Instance.PlayerData.HasItem(Utils.ItemType.Level, id));
                    break;
                case DebugToolsContentItemType.MISSION:
                    Toggle(SingletonBase<MissionManager>.Instance.IsMissionCompleted(id));
                    break;
                // Theme buttons have nothing to redraw.
                case DebugToolsContentItemType.THEME:
                    break;
            }
        }

        /// <summary>
        /// Passes the button's label text to ThemeManager and reloads Menu.
        /// </summary>
        private void OnThemeButton(string theme) {
            SingletonBase<GameManager>.Instance.ThemeManager.SetTheme(theme);
            SceneManager.LoadScene("Menu");
        }
    }
}
