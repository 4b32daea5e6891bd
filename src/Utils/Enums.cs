/*
 * Holds the game's named value sets: modes, menus, popups, rewards, currencies, themes, and level
 * and mission settings. Every enum here is int-backed and numbers its members from 0 in the order
 * written; the one explicit value is CalendarType.Daily, which repeats SuperStar's 0. Appending a
 * member keeps existing numbers, while inserting or reordering one shifts every member after it.
 * Enums with matching member names are still separate types whose numbers differ, so converting
 * between them must go by name, not by cast.
 */
namespace Utils
{
    /// <summary>
    /// FlawlessVictories is 2 here but 15 in EndConditionType; the shared name does not give a
    /// shared number.
    /// </summary>
    public enum AchievementConditionType
    {
        GamesPlayed1PScore,
        GamesPlayed2PScore,
        FlawlessVictories,
        Nemesis,
        MissionsCompleted,
        Mission,
        Free,
        SuperStarMissionsCompleted
    }

    /// <summary>
    /// None is 0, so a default AdRewardType means no reward.
    /// </summary>
    public enum AdRewardType
    {
        None,
        Coins,
        SkipMissionWaitTime,
        SkipMission,
        DoubleMissionRewardCoins,
        UnlockDailyMission,
        Tickets
    }

    public enum AnalyticsItemType
    {
        Reward,
        Purchase
    }

    public enum CalendarType
    {
        SuperStar,
        Event,
        /// <summary>
        /// Daily is an alias equal to SuperStar (0), so Daily == SuperStar is true and a switch
        /// cannot hold separate case labels for both; Event stays 1.
        /// </summary>
        Daily = SuperStar
    }

    /// <summary>
    /// Members begin in lower case and stand as written, so Enum.Parse without ignoreCase needs
    /// "firstTime", not "FirstTime".
    /// </summary>
    public enum CoinRewardType
    {
        firstTime,
        firstTimeAd,
        grind,
        grindAd
    }

    /// <summary>
    /// Debug is 0, so an unset CoinSinkOrSource reads as Debug.
    /// </summary>
    public enum CoinSinkOrSource
    {
        Debug,
        InitialCoins,
        IAP,
        MissionReward,
        AdReward,
        ClassicModeReward,
        KothModeReward,
        FacebookLike,
        DailyReward,
        ReplayWatched,
        PrizeMachineRoll,
        BossRaidReward
    }

    /// <summary>
    /// Shares its name with PlayFab.ClientModels.Currency, so code that imports both namespaces
    /// must qualify which Currency it means.
    /// </summary>
    public enum Currency
    {
        Coins,
        Keys
    }

    /// <summary>
    /// Coins is 0 here as in Currency, but 1 is Bolts rather than Keys, so casting a Currency to
    /// CurrencyType turns Keys into Bolts.
    /// </summary>
    public enum CurrencyType
    {
        Coins,
        Bolts
    }

    public enum DailyMissionTheme
    {
        Default,
        Halloween_2016,
        Winter_2016
    }

    public enum EndConditionType
    {
        AllWinConditions,
        AllLossConditions,
        AllConditions,
        WinRounds,
        LoseRounds,
        WinGames,
        LoseGames,
        CollectItems,
        KothScore,
        KillBoss,
        KillSpecificEnemy,
        SmashHelmets,
        HeadShots,
        WaterKills,
        SawbladeKills,
        FlawlessVictories,
        CompleteMissions,
        LoseItems,
        FootballGoals,
        FootballOpponentGoals
    }

    public enum ErrorSeverity
    {
        Warning,
        Error
    }

    public enum EventCurrencySinkOrSource
    {
        Debug,
        InitialEventCurrency,
        IAP,
        RaidBossHunt,
        RaidBossPlay,
        Ad,
        EventCalendarUnlock,
        InitialCalendarCurrency,
        EventCalendarPlay,
        EventPlay
    }

    /// <summary>
    /// None is 0, so a default ForegroundType shows no foreground value.
    /// </summary>
    public enum ForegroundType
    {
        None,
        Halloween,
        China,
        Snowrain,
        Fog,
        Blizzard,
        Heartrain,
        Heavyrain,
        Turboparticles,
        Underwater,
        Sparkles,
        Robotsmoke,
        Flames,
        Shootingstars,
        PenguinArmy,
        PenguinArmy2,
        BlizzardDark
    }

    /// <summary>
    /// Classic is 0, so an unset GameMode reads as Classic; MatchType instead reserves 0 for NA.
    /// </summary>
    public enum GameMode
    {
        Classic,
        Koth,
        Multiplayer,
        Football,
        RaidBoss,
        EventSoccer,
        LocalMultiplayer
    }

    public enum GameObjectProperties
    {
        Blade,
        Rocket
    }

    public enum GroundType
    {
        Stone,
        Sand,
        Snow
    }

    public enum IAPTabCategory
    {
        SpecialOffer,
        Content,
        Coins,
        HotWheels,
        EventCurrency
    }

    public enum ItemType
    {
        Car,
        Level,
        Helmet
    }

    public enum LevelCameraPosition
    {
        Top,
        Motordrome,
        Fixed
    }

    public enum LevelMirroringType
    {
        None,
        Rotate,
        Manual
    }

    public enum LevelTheme
    {
        Default,
        Halloween,
        Winter,
        Alien,
        Motordrome,
        Dinosaurs,
        Football,
        Robots,
        China,
        ChinaNight,
        Summer2017,
        HotWheels
    }

    public enum LevelType
    {
        Cave,
        Outside,
        Circuit,
        Tower
    }

    /// <summary>
    /// NA is 0, so a default MatchType carries no match kind, and Classic is 1 rather than 0 as in
    /// GameMode.
    /// </summary>
    public enum MatchType
    {
        NA,
        Classic,
        Koth,
        Wifi,
        CalendarMission,
        CampaignMission,
        RaidBoss
    }

    /// <summary>
    /// Null is 0 and the default; it is a member name, not the null reference, so a Menus variable
    /// is never null.
    /// </summary>
    public enum Menus
    {
        Null,
        Main,
        ModeSelection,
        CarSelection,
        Casino,
        Statistics,
        IAPShop,
        MissionMenu,
        MissionSelection,
        Settings,
        ModeSelection2P,
        SuperstarStadium,
        Calendar,
        Inventory,
        PrizeMachine,
        PlayerLevel,
        RaidBoss,
        EventCalendar
    }

    /// <summary>
    /// None (0) is kept apart from Uncompleted (1), so a default value does not read as an
    /// unfinished mission.
    /// </summary>
    public enum MissionCompletionType
    {
        None,
        Uncompleted,
        Completed
    }

    public enum MissionGeneratorTags
    {
        None,
        CollectorCars,
        CollectorLevels,
        GiantCars,
        GiantLevels,
        BossMinions,
        BossLevels,
        BossCars,
        NormalLevels,
        NormalCars
    }

    public enum MissionTheme
    {
        Default,
        Halloween,
        Winter,
        Alien,
        Motordrome,
        Dinosaurs,
        Football,
        Robots,
        Krampus,
        RobotBoss,
        ChineseNewYear,
        ChineseNewYearGolden,
        ChineseGrandPrix,
        ChineseGrandPrixGolden,
        CalendarDefined,
        CalendarDefinedGolden,
        HotwheelsHalloween,
        Winter2017
    }

    public enum MissionType
    {
        Calendar,
        Campaign,
        Tutorial
    }

    public enum Orientation
    {
        Vertical,
        Horizontal
    }

    /// <summary>
    /// Member names mix upper and lower camel case and stand as written, so any lookup by name must
    /// use the exact casing, such as raidBossWinPopup.
    /// </summary>
    public enum Popups
    {
        Info,
        SaleIap,
        CoinReward,
        NoCoins,
        ZeroWinChance,
        WinPopup,
        NotifyPopup,
        TextWithCoinShowerPopup,
        ImageWithDescriptionPopup,
        ItemUnlockedPopup,
        SkipMissionPopup,
        Iap,
        DailyChallengeReward,
        Gift,
        UpdateAvailable,
        DaSportsCrossPromo,
        RateUs,
        ReplaysNotAvailable,
        UnlockDailyMission,
        ContentItemInfo,
        ContentItemPurchase,
        PrizeMachinePopUp,
        NoBoltsPopup,
        LevelUpPopup,
        LevelUpInfoPopup,
        LevelUpFirstTimeInfoPopup,
        SerpentInfoPopup,
        EventCurrencyIapPopup,
        CoinPackIapPopup,
        QuitGamePopup,
        RaidBossLootChestInfo,
        raidBossEventInfoPopup,
        raidBossTutorialPopup1,
        raidBossTutorialPopup2,
        raidBossHuntOrWait,
        DailyChallengePopup,
        dataRequestPopup,
        dataRequestConfirmationPopup,
        consentPopup,
        driversLisenceAchievedPopup,
        driversLisencePopup,
        DeviceInfoPopup,
        unlockEventMission,
        eventCalendarInfoPopup1,
        eventCalendarInfoPopup2,
        eventCalendarInfoPopup3,
        eventCalendarInfoPopup4,
        eventCalendarInfoPopup5,
        eventCalendarInfoPopup6,
        interstitialPopup,
        giveTicketsPopup,
        raidBossWinPopup,
        IxroMexCrossPromo
    }

    /// <summary>
    /// Keys here is 4 while Currency.Keys is 1, so map rewards to currencies by name, not by
    /// number.
    /// </summary>
    public enum RewardType
    {
        Coins,
        Car,
        Level,
        Helmet,
        Keys,
        BossAchievement,
        CoinsWithAdReward,
        CoinsByRarity
    }

    public enum Scenes
    {
        Main,
        Menu
    }

    public enum SuddenDeathType
    {
        Water,
        Asteroids,
        Spikes,
        StaticWater,
        Volcano,
        Cows,
        Football,
        Mine,
        Tyres,
        RandomItems,
        Penguins,
        Rockets,
        Lanterns,
        BurningTyres
    }

    /// <summary>
    /// None is 0, so an item whose UnlockedBy is left unset reads as None.
    /// </summary>
    public enum UnlockedBy
    {
        None,
        Achievement,
        SlotMachine,
        IAP,
        EventOnly
    }
}
