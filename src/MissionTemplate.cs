/*
 * Holds one mission's authored configuration as a Unity asset: its identity and calendar date,
 * level and camera setup, car and helmet pools for both players, win and end rules, collectables,
 * enemy spawning, sudden death, rewards and misc options. Nearly every value is exposed through a
 * read-only property that returns the serialized field directly, so array properties hand out the
 * asset's own arrays and any element change a caller makes alters the template itself. Only
 * MissionName and ForegroundId have setters, and MissionTemplateConverter uses ForegroundId to
 * fill the foreground enum from the foreGround string. getOffset and getId compute values from
 * day, month and year and also write them back into the dayOffset and id fields.
 */
using UnityEngine;
using System;
using Serializer;

/// <summary>
/// The attribute adds a "MissionTemplate" entry to the editor's asset creation menu, so each
/// mission is created and edited as its own asset.
/// </summary>
[CreateAssetMenu(fileName = "MissionTemplate", menuName = "MissionTemplate")]
public class MissionTemplate : ScriptableObject {
    //mission info
    [SerializeField]
    [Header("Mission Info")]
    private int id;

    /// <summary>
    /// Two identifiers are kept side by side: id above, which getId overwrites for superstar
    /// missions, and this _missionID, which nothing in this class ever changes.
    /// </summary>
    [SerializeField]
    private int _missionID;

    /// <summary>
    /// Switches getId from returning the stored id to deriving it from the mission's date offset.
    /// </summary>
    [SerializeField]
    private bool isSuperstarMission;

    /// <summary>
    /// A flag only; nothing in this class links it to the hardcoreVersion reference further down.
    /// </summary>
    [SerializeField]
    private bool isHardCoreVersion;

    [SerializeField]
    private bool _isGeneratedMission;

    /// <summary>
    /// getDate combines day, month and year into a DateTime, so all three must form a valid
    /// calendar date. The DateTime constructor throws ArgumentOutOfRangeException otherwise, for
    /// example when they are left at 0.
    /// </summary>
    [SerializeField]
    private int day;

    [SerializeField]
    private int month;

    [SerializeField]
    private int year;

    [SerializeField]
    private MissionPoolType missionPoolType;

    [SerializeField]
    private Utils.GameMode gameMode;

    [SerializeField]
    private string missionName;

    [SerializeField]
    private string missionDescrption;

    /// <summary>
    /// Returned as-is through MissionDescriptionReplaceStrings; this class does no substitution
    /// into missionDescrption itself.
    /// </summary>
    [SerializeField]
    private string[] missionDescriptionReplaceStrings;

    [SerializeField]
    private string helpText;

    [SerializeField]
    private Rarity rarity = Rarity.Common;

    [SerializeField]
    private bool epicBorder;

    [SerializeField]
    private Utils.MissionTheme missionTheme;

    /// <summary>
    /// Points to another MissionTemplate asset and may be left unassigned, so readers of
    /// HardcoreVersion should expect null.
    /// </summary>
    [SerializeField]
    private MissionTemplate hardcoreVersion;

    [SerializeField]
    [Header("Level settings")]
    private LevelID[] levelPool;

    [SerializeField]
    private bool upsideDownCamera;

    /// <summary>
    /// Paired with waterType below, though the class stores both independently and applies no rule
    /// between them; callers decide whether waterType counts when this flag is false.
    /// </summary>
    [SerializeField]
    private bool useCustomWaterType;

    [SerializeField]
    private SuddenDeathWater.WaterType waterType;

    /// <summary>
    /// Free-form foreground key. MissionTemplateConverter.AssignArenaForegrounIDs maps it to
    /// _foregroundId by exact, case-sensitive match, and any unrecognised value, including an empty
    /// or null one, becomes ArenaForeGroundID.None.
    /// </summary>
    [SerializeField]
    private string foreGround;

    /// <summary>
    /// Derived from foreGround rather than set by hand. It stays out of date after foreGround
    /// changes until AssignArenaForegrounIDs runs again.
    /// </summary>
    [SerializeField]
    private ArenaForeGroundID _foregroundId;

    [SerializeField]
    private bool headLightsOn;

    /// <summary>
    /// The Range attribute only bounds the inspector slider to -150..0, so a value written to the
    /// field any other way is not clamped. The default of -150 sits at the lower end of that range.
    /// </summary>
    [Range(-150f, 0f)]
    [SerializeField]
    private float gravity = -150;

    /// <summary>
    /// Same pattern as useCustomWaterType: the override flag and snowFall are stored separately,
    /// and likewise useCustomLevelTheme with customLevelTheme.
    /// </summary>
    [SerializeField]
    private bool overrideSnowFall;

    [SerializeField]
    private bool snowFall;

    [SerializeField]
    private bool useCustomLevelTheme;

    [SerializeField]
    private Utils.LevelTheme customLevelTheme;

    //car settings

    [SerializeField]
    [Header("Car settings")]
    private CarID[] carPoolP1;

    [SerializeField]
    private CarID[] carPoolP2;

    [SerializeField]
    private bool useInvisibleCarForP1;

    [SerializeField]
    private bool useInvisibleCarForP2;

    [SerializeField]
    private bool useMultipleCarsSelectedByPlayer;

    //helmet settings

    [SerializeField]
    [Header("helmet settings")]
    private HelmetID[] helmetPoolP1;

    [SerializeField]
    private HelmetID[] helmetPoolP2;

    [SerializeField]
    private bool useInvisibleHelmetForP1;

    [SerializeField]
    private bool useInvisibleHelmetForP2;

    [SerializeField]
    private bool useImmuneHelmetP1;

    [SerializeField]
    private bool useImmuneHelmetP2;

    //round settings
    [SerializeField]
    [Header("round settings")]
    private bool p1HitEndsGame = true;

    [SerializeField]
    private bool p2HitEndsGame = true;

    [SerializeField]
    private bool winByTime = false;

    [SerializeField]
    private bool showTimer = true;

    /// <summary>
    /// Player numbers here and in playerToWinByEvent are plain ints, and nothing in this class
    /// range-checks them.
    /// </summary>
    [SerializeField]
    private int playerToWinByTime = 2;

    [SerializeField]
    private float winTime;

    [SerializeField]
    private bool winByCollectingItems = false;

    [SerializeField]
    private int itemsToCollect;

    [SerializeField]
    private bool winByEvent = false;

    [SerializeField]
    private int eventFlags = 1;

    [SerializeField]
    private int playerToWinByEvent = 1;

    /// <summary>
    /// Defaults to -1. The class never interprets it, so whatever a negative value means is decided
    /// by the code reading ScoreToEndGame.
    /// </summary>
    [SerializeField]
    private int scoreToEndGame = -1;

    [SerializeField]
    private int specificCarToKill;

    [SerializeField]
    private int specificHelmetToKill;

    [SerializeField]
    private bool completeMissionOnPlayerDead;


    /// <summary>
    /// Holds direct object references. MissionTemplateConverter can reduce them to their names and
    /// later load and instantiate layouts by name from Resources.
    /// </summary>
    [SerializeField]
    [Header("Collectable settings")]
    private GameObject[] collectableLayouts;

    [SerializeField]
    private GameObject collectableObject;

    [SerializeField]
    private bool collectablesSpawnInOrder;

    //custom spawn settings
    [SerializeField]
    [Header("Custom ItemSpwaner")]
    private GameObject customItemSpawnerLayout;

    //spawn settings
    [SerializeField]
    [Header("Spawning settings")]
    private int spawnEnemies;

    [SerializeField]
    private float spawnInterval;

    [SerializeField]
    private bool useCustomSpawnInterval;

    [SerializeField]
    private float customSpawnInterval;

    [SerializeField]
    private bool useAlternativeCarPool;

    [SerializeField]
    private CarID[] alternativeCarPoolP2;

    [SerializeField]
    private bool summonP2CarsAndHelmetsInOrder;
    /// <summary>
    /// Serialized only; nothing in this class advances it or checks it against the length of
    /// carPoolP2 or alternativeCarPoolP2.
    /// </summary>
    [SerializeField]
    private int p2PoolIndex;

    [SerializeField]
    [Header("sudden death settings")]
    private bool suddenDeathEnabled;

    [SerializeField]
    private bool overrideSuddenDeathTime;

    [SerializeField]
    private bool suddenDeathRetracks;

    [SerializeField]
    private float suddenDeathTime;

    /// <summary>
    /// Text keys such as "water" or "mine".
    /// MissionTemplateConverter.convertSuddenDeathStringsToEnums maps this form to
    /// Utils.SuddenDeathType values like those in suddenDeathEnums, but the two arrays are stored
    /// independently here.
    /// </summary>
    [SerializeField]
    private string[] suddenDeathTypeStrings;

    [SerializeField]
    private Utils.SuddenDeathType[] suddenDeathEnums;

    [SerializeField]
    private bool suddenDeathResets;

    [SerializeField]
    private float suddenDeathResetTime = 6;

    [SerializeField]
    private bool fastRetractEnabled;

    [SerializeField]
    //end conditions settings
    [Header("End conditions")]
    private EndCondition[] endConditions;

    //rewards
    [SerializeField]
    private Reward[] rewards;

    [SerializeField]
    private bool resetOnFail;

    [SerializeField]
    [Header("Misc")]
    [Tooltip("General variable to be used to change scripted behaviour of bosses in alternative boss missions")]
    private int missionVersion;

    [SerializeField]
    private bool anchorCameraToRotatingLevel;

    [SerializeField]
    private string musicFile;

    [SerializeField]
    private CountryCodes[] _restrictions;

    /// <summary>
    /// Holds the result of the last getOffset call; until that runs, DayOffset returns whatever
    /// value was serialized.
    /// </summary>
    [SerializeField]
    private int dayOffset;

    /// <summary>
    /// Returned by Date exactly as stored. getDate neither reads nor writes it, so Date and
    /// getDate() can differ.
    /// </summary>
    [SerializeField]
    private DateTime date;

    [SerializeField]
    private bool _allowsHighscore;

    /// <summary>
    /// Returns the stored id without recomputing it, so for a superstar mission it only reflects
    /// the current date offset after getId has run.
    /// </summary>
    public int Id {
        get {
            return id;
        }
    }

    public int MissionID {
        get {
            return _missionID;
        }
    }

    public bool IsSuperstarMission {
        get {
            return isSuperstarMission;
        }
    }

    public bool IsHardCoreVersion {
        get {
            return isHardCoreVersion;
        }
    }

    public bool IsGeneratedMission {
        get {
            return _isGeneratedMission;
        }
    }

    public int Day {
        get {
            return day;
        }
    }

    public int Month {
        get {
            return month;
        }
    }

    public int Year {
        get {
            return year;
        }
    }

    public MissionPoolType MissionPoolType {
        get {
            return missionPoolType;
        }
    }

    public Utils.GameMode GameMode {
        get {
            return gameMode;
        }
    }

    /// <summary>
    /// One of the two writable properties; assigning it replaces the name on this template
    /// instance.
    /// </summary>
    public string MissionName {
        get {
            return missionName;
        }
        set {
            missionName = value;
        }
    }

    public string MissionDescrption {
        get {
            return missionDescrption;
        }
    }

    public string[] MissionDescriptionReplaceStrings {
        get {
            return missionDescriptionReplaceStrings;
        }
    }

    public string HelpText {
        get {
            return helpText;
        }
    }

    public Rarity Rarity {
        get {
            return rarity;
        }
    }

    public bool EpicBorder {
        get {
            return epicBorder;
        }
    }

    public Utils.MissionTheme MissionTheme {
        get {
            return missionTheme;
        }
    }

    public MissionTemplate HardcoreVersion {
        get {
            return hardcoreVersion;
        }
    }

    public LevelID[] LevelPool {
        get {
            return levelPool;
        }
    }

    public bool UpsideDownCamera {
        get {
            return upsideDownCamera;
        }
    }

    public bool UseCustomWaterType {
        get {
            return useCustomWaterType;
        }
    }

    public SuddenDeathWater.WaterType WaterType {
        get {
            return waterType;
        }
    }

    public string ForeGround {
        get {
            return foreGround;
        }
    }

    /// <summary>
    /// Written by MissionTemplateConverter.AssignArenaForegrounIDs after it maps foreGround.
    /// </summary>
    public ArenaForeGroundID ForegroundId {
        get {
            return _foregroundId;
        }
        set {
            _foregroundId = value;
        }
    }

    public bool HeadLightsOn {
        get {
            return headLightsOn;
        }
    }

    public float Gravity {
        get {
            return gravity;
        }
    }

    public bool OverrideSnowFall {
        get {
            return overrideSnowFall;
        }
    }

    public bool SnowFall {
        get {
            return snowFall;
        }
    }

    public bool UseCustomLevelTheme {
        get {
            return useCustomLevelTheme;
        }
    }

    public Utils.LevelTheme CustomLevelTheme {
        get {
            return customLevelTheme;
        }
    }

    public CarID[] CarPoolP1 {
        get {
            return carPoolP1;
        }
    }

    public CarID[] CarPoolP2 {
        get {
            return carPoolP2;
        }
    }

    public bool UseInvisibleCarForP1 {
        get {
            return useInvisibleCarForP1;
        }
    }

    public bool UseInvisibleCarForP2 {
        get {
            return useInvisibleCarForP2;
        }
    }

    public bool UseMultipleCarsSelectedByPlayer {
        get {
            return useMultipleCarsSelectedByPlayer;
        }
    }

    public HelmetID[] HelmetPoolP1 {
        get {
            return helmetPoolP1;
        }
    }

    public HelmetID[] HelmetPoolP2 {
        get {
            return helmetPoolP2;
        }
    }

    public bool UseInvisibleHelmetForP1 {
        get {
            return useInvisibleHelmetForP1;
        }
    }

    public bool UseInvisibleHelmetForP2 {
        get {
            return useInvisibleHelmetForP2;
        }
    }

    public bool UseImmuneHelmetP1 {
        get {
            return useImmuneHelmetP1;
        }
    }

    public bool UseImmuneHelmetP2 {
        get {
            return useImmuneHelmetP2;
        }
    }

    public bool P1HitEndsGame {
        get {
            return p1HitEndsGame;
        }
    }

    public bool P2HitEndsGame {
        get {
            return p2HitEndsGame;
        }
    }

    public bool WinByTime {
        get {
            return winByTime;
        }
    }

    public bool ShowTimer {
        get {
            return showTimer;
        }
    }

    public int PlayerToWinByTime {
        get {
            return playerToWinByTime;
        }
    }

    public float WinTime {
        get {
            return winTime;
        }
    }

    public bool WinByCollectingItems {
        get {
            return winByCollectingItems;
        }
    }

    public int ItemsToCollect {
        get {
            return itemsToCollect;
        }
    }

    public bool WinByEvent {
        get {
            return winByEvent;
        }
    }

    public int EventFlags {
        get {
            return eventFlags;
        }
    }

    public int PlayerToWinByEvent {
        get {
            return playerToWinByEvent;
        }
    }

    public int ScoreToEndGame {
        get {
            return scoreToEndGame;
        }
    }

    public int SpecificCarToKill {
        get {
            return specificCarToKill;
        }
    }

    public int SpecificHelmetToKill {
        get {
            return specificHelmetToKill;
        }
    }

    public bool CompleteMissionOnPlayerDead {
        get {
            return completeMissionOnPlayerDead;
        }
    }

    public GameObject[] CollectableLayouts {
        get {
            return collectableLayouts;
        }
    }

    public GameObject CollectableObject {
        get {
            return collectableObject;
        }
    }

    public bool CollectablesSpawnInOrder {
        get {
            return collectablesSpawnInOrder;
        }
    }

    public GameObject CustomItemSpawnerLayout {
        get {
            return customItemSpawnerLayout;
        }
    }

    public int SpawnEnemies {
        get {
            return spawnEnemies;
        }
    }

    public float SpawnInterval {
        get {
            return spawnInterval;
        }
    }

    public bool UseCustomSpawnInterval {
        get {
            return useCustomSpawnInterval;
        }
    }

    public float CustomSpawnInterval {
        get {
            return customSpawnInterval;
        }
    }

    public bool UseAlternativeCarPool {
        get {
            return useAlternativeCarPool;
        }
    }

    public CarID[] AlternativeCarPoolP2 {
        get {
            return alternativeCarPoolP2;
        }
    }

    public bool SummonP2CarsAndHelmetsInOrder {
        get {
            return summonP2CarsAndHelmetsInOrder;
        }
    }

    public int P2PoolIndex {
        get {
            return p2PoolIndex;
        }
    }

    public bool SuddenDeathEnabled {
        get {
            return suddenDeathEnabled;
        }
    }

    public bool OverrideSuddenDeathTime {
        get {
            return overrideSuddenDeathTime;
        }
    }

    public bool SuddenDeathRetracks {
        get {
            return suddenDeathRetracks;
        }
    }

    public float SuddenDeathTime {
        get {
            return suddenDeathTime;
        }
    }
    public string[] SuddenDeathTypeStrings {
        get {
            return suddenDeathTypeStrings;
        }
    }

    public Utils.SuddenDeathType[] SuddenDeathEnums {
        get {
            return suddenDeathEnums;
        }
    }

    public bool SuddenDeathResets {
        get {
            return suddenDeathResets;
        }
    }

    public float SuddenDeathResetTime {
        get {
            return suddenDeathResetTime;
        }
    }

    public bool FastRetractEnabled {
        get {
            return fastRetractEnabled;
        }
    }

    public EndCondition[] EndConditions {
        get {
            return endConditions;
        }
    }

    public Reward[] Rewards {
        get {
            return rewards;
        }
    }

    public bool ResetOnFail {
        get {
            return resetOnFail;
        }
    }

    public int MissionVersion {
        get {
            return missionVersion;
        }
    }

    public bool AnchorCameraToRotatingLevel {
        get {
            return anchorCameraToRotatingLevel;
        }
    }

    public string MusicFile {
        get {
            return musicFile;
        }
    }

    public CountryCodes[] Restrictions {
        get {
            return _restrictions;
        }
    }

    public int DayOffset {
        get {
            return dayOffset;
        }
    }

    public DateTime Date {
        get {
            return date;
        }
    }

    public bool AllowsHighscore {
        get {
            return _allowsHighscore;
        }
    }

    /// <summary>
    /// Builds the date through getDate, asks MissionManager.Instance for that date's offset, caches
    /// the result in dayOffset and returns it. This needs MissionManager.Instance to exist and the
    /// date fields to be valid. Every call queries again rather than reusing the cached value.
    /// </summary>
    public int getOffset() {
        dayOffset = MissionManager.Instance.MissionOffsetForDate(getDate());
        return dayOffset;
    }

    public DateTime getDate() {
        return new DateTime(year, month, day);
    }

    /// <summary>
    /// For superstar missions, every call recomputes the id as 20100 plus the current date offset
    /// and writes it into id, so Id matches afterwards; an offset of 7, for example, gives 20107.
    /// Other missions return the stored id unchanged and never call getOffset, so they depend on
    /// neither MissionManager nor a valid date.
    /// </summary>
    public int getId() {
        if (IsSuperstarMission) {
            id = 20100 + getOffset();
            return id;
        }
        return id;
    }
}
