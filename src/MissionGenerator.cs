/*
 * Builds a daily RuntimeMission deterministically from a seed. GetDaily seeds one shared
 * System.Random, rolls rarity, picks a weighted MissionType and hands the mission to a
 * type-specific generator. Each generator draws its car, helmet and level data from the
 * region-filtered list that Initialize builds. Every draw goes through getRandomMissionDataObject,
 * which counts its calls so that an active TimedTheme can force the first, second or third draw to
 * a themed pool. Initialize must run before GetDaily, and the order of every rnd call matters:
 * adding, removing or reordering a draw changes the mission an existing seed produces.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

[CreateAssetMenu(fileName = "theme", menuName = "Mission Generator", order = 99)]
public class MissionGenerator : ScriptableObject
{

    /// <summary>
    /// Recreated from the seed on each GetDaily call and shared by all private generators, so none
    /// of them may be called before GetDaily has set it.
    /// </summary>
    private System.Random rnd;
    public MissionType[] missionTypes;
    public TimedTheme[] timedThemes;

    /// <summary>
    /// Percent threshold for the flawless classic variant. The roll is 0 to 99 and is compared with
    /// "&gt;", so a value of 25 lets rolls 0 to 25 (26 of 100) pass.
    /// </summary>
    public int FlawlessChange = 25;
    /// <summary>
    /// Percent chance of a dark mission. Rolls 0 to 99 below this value turn headlights on, so 10
    /// gives 10 of 100.
    /// </summary>
    public int DarknessChange = 10;


    //We load the datafiles from resources in Initialize()
    List<RandomMissionData> _missionDataObjects = new List<RandomMissionData>();


    /// <summary>
    /// Rebuilds the candidate list from scratch, so calling it again replaces the earlier contents
    /// rather than appending to them.
    /// </summary>
    public void Initialize()
    {
        // Every RandomMissionData asset under this Resources folder becomes a candidate unless the
        // player's region excludes it.
        RandomMissionData[] temp = Resources.LoadAll<RandomMissionData>("Random Generator/Custom Themes");
        _missionDataObjects = new List<RandomMissionData>();
        foreach (RandomMissionData a in temp)
        {
            bool restricted = false;
            // A null Restrictions array means the asset is allowed everywhere.
            if (a.Restrictions != null)
            {
                foreach (CountryCodes b in a.Restrictions)
                {
                    // One matching region code is enough to exclude the asset; further matches
                    // only log again.
                    if (b == GameManager.Instance.PlayerRegion)
                    {
                        Debug.Log(a.name + " is restricted in " + GameManager.Instance.PlayerRegion);
                        restricted = true;
                    }
                }
            }
            if (!restricted)
            {
                _missionDataObjects.Add(a);
            }
        }

        Debug.Log("MissionGenerator initilized");
    }

    /// <summary>
    /// Per-call theme state, reset at the start of GetDaily and read by getRandomMissionDataObject.
    /// The "At" values are 1-based draw indices, and -1 means no forced draw.
    /// </summary>
    bool _hasPrimaryTheme;
    bool _hasSecondaryTheme;
    int _usePrimaryThemeAt = -1;
    int _useSecondaryThemeAt = -1;

    /// <summary>
    /// Counts getRandomMissionDataObject calls within the current GetDaily run. The theme slots are
    /// compared against this count.
    /// </summary>
    int _timesRandomizerIsUsed;

    Serializer.MissionPoolType _primaryTheme;
    Serializer.MissionPoolType _secondaryTheme;
    bool _forcedPool;

    //The main function of the generator. Returns a new randomized mission
    public RuntimeMission GetDaily(System.DateTime currentDate, int seed = -1)
    {
        // A seed of -1 is the "not given" default, so no mission is generated for it.
        if (seed == -1)
        {
            Debug.LogError("No date given for daily mission generator!");
            return null;
        }

        //Initialize all the random functions
        rnd = new System.Random(seed);
        // Resetting the counter here keeps the theme slots aligned with the draws of this mission,
        // not with draws left over from an earlier call.
        _timesRandomizerIsUsed = 0;
        //First check if we have a season or event theme that needs to be forced
        _hasPrimaryTheme = false;
        _hasSecondaryTheme = false;
        _usePrimaryThemeAt = -1;
        _useSecondaryThemeAt = -1;

        // A theme is active only strictly between its start and end dates, so a mission on the
        // start or end date itself gets no theme. When several themes match, the last one wins for
        // the primary. A secondary set by an earlier match stays set even if a later match has
        // none.
        foreach (TimedTheme currentTimedTheme in timedThemes)
        {
            if (currentDate > currentTimedTheme.getStartDate() && currentDate < currentTimedTheme.getEndDate())
            {

                _hasPrimaryTheme = true;
                _primaryTheme = currentTimedTheme.primaryTheme;
                if (currentTimedTheme.hasSecondaryTheme)
                {
                    _hasSecondaryTheme = true;
                    _secondaryTheme = currentTimedTheme.secondaryTheme;

                }
            }
        }


        //We will generate this mission:
        RuntimeMission generatedMission = new RuntimeMission();
        generatedMission.MissionID = MissionManager.Instance.GetMissionIDFromDate(currentDate, Utils.CalendarType.SuperStar);
        generatedMission.DayOffset = seed;//Setting it specifically here on purpose! trust me on this.
        generatedMission.IsGeneratedMission = true;
        generatedMission.Date = currentDate;
        // First draw from the seeded generator. Rolls 0 to 84 (85%) give Common and 85 to 99 (15%)
        // give Rare, so this method never produces Legendary.
        int hundo = rnd.Next(0, 100);
        if (hundo < 85)
        {
            generatedMission.Rarity = Rarity.Common;
            generatedMission.MissionTheme = Utils.MissionTheme.CalendarDefined;
        }
        else
        {
            generatedMission.Rarity = Rarity.Rare;
            generatedMission.MissionTheme = Utils.MissionTheme.CalendarDefinedGolden;
        }
        generatedMission.Rewards = new Reward[] { new Reward() };
        generatedMission.Rewards[0].type = Utils.RewardType.CoinsByRarity;

        // Placeholders. Every generator below overwrites the name, and each one except a plain
        // classic win replaces the description.
        generatedMission.MissionName = "daily_challenge";
        generatedMission.MissionDescrption = "win_a_match";


        //Determine the mission type
        MissionType _selectedMissionType = randomMissionType(generatedMission);

        if (_hasPrimaryTheme)
        {
            // Next(1, 4) yields 1, 2 or 3, which picks which of the first three data draws the
            // primary theme is forced onto.
            _usePrimaryThemeAt = rnd.Next(1, 4);
            if (_hasSecondaryTheme)
            {
                _useSecondaryThemeAt = _usePrimaryThemeAt;
                // Rerolls until the secondary slot differs from the primary. For example, with
                // primary 2 the secondary ends up as 1 or 3, so the two themes never force the
                // same draw.
                while (_useSecondaryThemeAt == _usePrimaryThemeAt)
                {
                    _useSecondaryThemeAt = rnd.Next(1, 4);
                }
            }
        }
        

        //Based on the mission generate pools of cars, helmets and levels and do other settings.
        switch (_selectedMissionType.name)
        {
            case MissionTypeEnums.CLASSIC_DEFAULT:
                generatedMission = generateClassicMission(generatedMission);
                break;
            case MissionTypeEnums.KOTH_DEFAULT:
                generatedMission = generateKothMission(generatedMission, _selectedMissionType);
                break;
            case MissionTypeEnums.KOTH_KILL_ENEMIES_IN_TIME:
                generatedMission = generateKothMission(generatedMission, _selectedMissionType);
                break;
            case MissionTypeEnums.KOTH_SURVIVE:
                generatedMission = generateKothMission(generatedMission, _selectedMissionType);
                break;
            case MissionTypeEnums.COLLECT:
                generatedMission = generateCollectorMission(generatedMission);
                break;
            case MissionTypeEnums.MINIBOSS:
                generatedMission = generateMinibossMission(generatedMission);
                break;
            // Any type without its own case, such as KOTH_HEADLESS, is generated as a classic
            // mission.
            default:
                generatedMission = generateClassicMission(generatedMission);
                break;
        }


        // Rolled after the generator has finished, so the number of rnd calls a generator makes
        // decides which value this roll uses.
        if (_selectedMissionType.darknessAllowed)
        {
            int darkChance = rnd.Next(0, 100);
            if (darkChance < DarknessChange)
            {
                generatedMission.HeadLightsOn = true;
            }
        }



        return generatedMission;
    }


    public enum MissionTypeEnums
    {
        KOTH_DEFAULT,
        KOTH_KILL_ENEMIES_IN_TIME,
        KOTH_HEADLESS,
        KOTH_SURVIVE,
        CLASSIC_DEFAULT,
        COLLECT,
        MINIBOSS,
    }

    /// <summary>
    /// Serialized per-type settings. randomMissionType reads the weight matching the mission's
    /// rarity, and GetDaily reads darknessAllowed to decide whether the headlight roll happens.
    /// </summary>
    [System.Serializable]
    public class MissionType
    {
        public MissionTypeEnums name;

        public int weightCommon = 10;
        public int weightRare = 10;
        public int weightLegendary = 10;

        public bool darknessAllowed = true;
    }

    /// <summary>
    /// A date window that forces one or two mission pool themes onto the generated data draws while
    /// GetDaily's date falls inside it.
    /// </summary>
    [System.Serializable]
    public class TimedTheme
    {
        public Serializer.MissionPoolType primaryTheme;

        public bool hasSecondaryTheme;
        public Serializer.MissionPoolType secondaryTheme;

        /// <summary>
        /// Both dates default to 2000-01-01. Because GetDaily compares strictly, an entry left at
        /// these defaults never becomes active.
        /// </summary>
        public int startYear = 2000;
        public int startMonth = 01;
        public int startDay = 01;

        public int endYear = 2000;
        public int endMonth = 01;
        public int endDay = 01;

        /// <summary>
        /// The DateTime constructor throws ArgumentOutOfRangeException for an impossible day or
        /// month, so fields such as day 31 in month 2 fail here.
        /// </summary>
        public System.DateTime getStartDate()
        {
            return new System.DateTime(startYear, startMonth, startDay);
        }

        public System.DateTime getEndDate()
        {
            return new System.DateTime(endYear, endMonth, endDay);
        }

    }

    /// <param name="m">The mission itself</param>
    /// <returns>The same mission, filled in as a classic mission</returns>
    private RuntimeMission generateClassicMission(RuntimeMission m)
    {

        //Game mode
        m.GameMode = Utils.GameMode.Classic;

        //Hero 1
        //Get Random object with desired tags
        RandomMissionData cd1 = getRandomMissionDataObject(false, Utils.MissionGeneratorTags.NormalCars);
        //Get Random object with the same tags as cd1
        RandomMissionData cd2 = getRandomMissionDataObject(false, Utils.MissionGeneratorTags.NormalCars);


        //Feed everything into the mission that will get played
        LocalizationManager lm = LocalizationManager.Instance;
        // The name is built from the two drawn pools, and the flawless branch below wraps this
        // text again.
        m.MissionName = lm.GetFormattedString("a_vs_b", cd1.poolname, cd2.poolname);

        //levels
        RandomMissionData lvl;
        if (cd1.hasTag(Utils.MissionGeneratorTags.GiantCars) || cd2.hasTag(Utils.MissionGeneratorTags.GiantCars))//Always use giant levels if one of the cars is giant
        {
            //Get a random level object with giant levels
            lvl = getRandomMissionDataObject(true, Utils.MissionGeneratorTags.GiantLevels);
        }
        else
        {
            //Get a random level object with normal levels
            lvl = getRandomMissionDataObject(true, Utils.MissionGeneratorTags.NormalLevels);
        }

        // Helmet pools are assigned only when the data has helmets. Otherwise the mission keeps
        // whatever HelmetPoolP1/P2 it already had.
        m.CarPoolP1 = cd1.intCarpool();
        if (cd1.helmetpool.Count > 0) { m.HelmetPoolP1 = cd1.intHelmetpool(); }

        m.CarPoolP2 = cd2.intCarpool();
        if (cd2.helmetpool.Count > 0) { m.HelmetPoolP2 = cd2.intHelmetpool(); }

        m.LevelPool = lvl.intLevelpool();



        // A positive diff means player 2's pool is harder than player 1's. For example,
        // difficulties 1 and 4 give diff 3.
        int diff = (cd2.carDifficulty - cd1.carDifficulty);
        // The flawless variant needs both a roll of FlawlessChange or below and a diff of 2 or
        // less. With cd1 at 3, cd2 at 4 and a roll of 10, diff is 1, so the mission becomes
        // "win_without_dying".
        if (rnd.Next(0, 100) > FlawlessChange || diff > 2)
        {

            //Ending Conditions
            m.EndConditions = new EndCondition[] {
                new EndCondition(true, Utils.EndConditionType.WinGames, 1)
            };
            m.MissionDescrption = "win_a_match";

        }
        else
        {

            //Ending Conditions
            m.EndConditions = new EndCondition[] {
                new EndCondition(true, Utils.EndConditionType.WinGames, 1),
                new EndCondition(false, Utils.EndConditionType.LoseRounds, 1)
            };

            m.MissionDescrption = "win_without_dying";
            // The flawless rule is carried by the second end condition, which is false for
            // LoseRounds 1, so losing a single round fails the mission.
            m.MissionName = lm.GetFormattedString("flawless", m.MissionName);
        }

        return m;
    }


    /// <param name="m">The mission itself</param>
    /// <param name="type">The selected mission type</param>
    /// <returns>The same mission, filled in as a KOTH mission</returns>
    private RuntimeMission generateKothMission(RuntimeMission m, MissionType type)
    {

        //Game mode
        m.GameMode = Utils.GameMode.Koth;

        //Hero 1
        //Get Random object with desired tags
        RandomMissionData cd1 = getRandomMissionDataObject(false, Utils.MissionGeneratorTags.NormalCars);
        //Get Random object with the same tags as cd1
        RandomMissionData cd2 = getRandomMissionDataObject(false, Utils.MissionGeneratorTags.NormalCars);


        //Feed everything into the mission that will get played
        LocalizationManager lm = LocalizationManager.Instance;
        // Cars and levels are drawn in the same order as in the classic generator, so the theme
        // slots 1 to 3 hit cd1, cd2 and the level in both modes.
        m.MissionName = lm.GetFormattedString("a_vs_b", cd1.poolname, cd2.poolname);
        

        //levels
        RandomMissionData lvl;
        if (cd1.hasTag(Utils.MissionGeneratorTags.GiantCars) || cd2.hasTag(Utils.MissionGeneratorTags.GiantCars))//Always use giant levels if one of the cars is giant
        {
            //Get a random level object with giant levels
            lvl = getRandomMissionDataObject(true, Utils.MissionGeneratorTags.GiantLevels);
        }
        else
        {
            //Get a random level object with normal levels
            lvl = getRandomMissionDataObject(true, Utils.MissionGeneratorTags.NormalLevels);
        }

        m.CarPoolP1 = cd1.intCarpool();
        if (cd1.helmetpool.Count > 0) { m.HelmetPoolP1 = cd1.intHelmetpool(); }

        m.CarPoolP2 = cd2.intCarpool();
        if (cd2.helmetpool.Count > 0) { m.HelmetPoolP2 = cd2.intHelmetpool(); }

        m.LevelPool = lvl.intLevelpool();



        //Koth mode variables.


        int koths = 3;
        // These defaults survive when diff is below -4, because no branch below matches then.
        int ssdtime = 20;

        // Upper bounds of Next are exclusive, so the brackets give: 5 or more gives 2 kills and 15
        // s; 3 to 4 gives 3 and 15 s; 1 to 2 gives 3 to 4 and 20 s; -1 to 0 gives 3 to 5 and 25 s;
        // -3 to -2 gives 4 to 6 and 30 s; -4 gives 5 to 8 and 30 s.
        int diff = (cd2.carDifficulty - cd1.carDifficulty);

        // Only some branches draw from rnd, so the bracket chosen changes which random values
        // every later roll receives.
        if (diff >= 5)
        {

            koths = 2;
            ssdtime = 15;
        }
        else if (diff >= 3)
        {

            koths = rnd.Next(3, 4);
            ssdtime = 15;
        }
        else if (diff >= 1)
        {

            koths = rnd.Next(3, 5);
            ssdtime = 20;
        }
        else if (diff >= -1)
        {

            koths = rnd.Next(3, 6);
            ssdtime = 25;
        }
        else if (diff >= -3)
        {

            koths = rnd.Next(4, 7);
            ssdtime = 30;
        }
        else if (diff >= -4)
        {

            koths = rnd.Next(5, 9);
            ssdtime = 30;
        }

        // When player 2's pool has difficulty 6, the kill target is capped at 3 regardless of the
        // bracket.
        if (cd2.carDifficulty == 6)
        {
            if (koths > 3)
            {
                koths = 3;
            }
        }
        // Adds either 0 or 5 seconds. For example, diff 0 gives 25 s plus the bonus, so 25 or 30.
        ssdtime += rnd.Next(0, 2) * 5;




        switch (type.name)
        {
            case MissionTypeEnums.KOTH_DEFAULT:
                m.SuddenDeathEnabled = true;
                m.SuddenDeathRetracks = true;
                m.SuddenDeathResets = true;
                m.SuddenDeathResetTime = 6;

                m.FastRetractEnabled = true;

                m.SpawnEnemies = -1;
                m.ScoreToEndGame = koths;
                // The spawn interval grows with the opponent's difficulty. Difficulty 3 gives an
                // interval of 5.
                m.SpawnInterval = (2 + cd2.carDifficulty);

                m.MissionDescrption = "kill_x_enemies";
                // The kill count fills the placeholder of the localized "kill_x_enemies" text, and
                // the KothScore end condition below uses the same value.
                m.MissionDescriptionReplaceStrings = new string[] { koths.ToString() };

                //Ending Conditions
                m.EndConditions = new EndCondition[] {
                    new EndCondition(true, Utils.EndConditionType.KothScore, koths)
                };
                break;

            case MissionTypeEnums.KOTH_KILL_ENEMIES_IN_TIME:

                // The time limit scales with the kill target. For example, 4 kills give 4 * 5 + 10
                // = 30 seconds.
                int time = koths * 5 + 10;
                m.P2HitEndsGame = false;

                m.SuddenDeathEnabled = true;
                m.SuddenDeathRetracks = true;

                m.SpawnEnemies = -1;
                m.SpawnInterval = 5;
                m.ScoreToEndGame = koths;


                m.SuddenDeathResets = true;
                m.SuddenDeathResetTime = 6;

                m.FastRetractEnabled = true;

                m.WinByTime = true;
                // Here the time-based win goes to player 2, the reverse of KOTH_SURVIVE. The
                // player must reach the KothScore before WinTime runs out.
                m.PlayerToWinByTime = 2;
                m.WinTime = time;

                m.MissionDescrption = "kill_x_in_y_seconds";
                // The two replace strings are ordered to match the x and y placeholders of
                // "kill_x_in_y_seconds".
                m.MissionDescriptionReplaceStrings = new string[] { koths.ToString(), time.ToString() };

                //Ending Conditions
                m.EndConditions = new EndCondition[] {
                    new EndCondition(true, Utils.EndConditionType.KothScore, koths)
                };
                break;
            case MissionTypeEnums.KOTH_SURVIVE:

                m.SuddenDeathEnabled = true;

                // Roughly half of survive missions set the sudden death time to 0 through the
                // override flag.
                if (rnd.Next(0, 100) < 50)
                {
                    m.OverrideSuddenDeathTime = true;
                    m.SuddenDeathTime = 0;
                }

                m.SuddenDeathResets = true;
                m.SuddenDeathResetTime = 6;

                m.FastRetractEnabled = true;

                m.WinByTime = true;
                // Player 1 wins by lasting ssdtime seconds, and the WinRounds 1 end condition
                // records that win.
                m.PlayerToWinByTime = 1;
                m.WinTime = ssdtime;

                m.SpawnEnemies = -1;
                m.SpawnInterval = cd2.carDifficulty + 2;

                m.MissionDescrption = "survive";
                m.MissionDescriptionReplaceStrings = new string[] { ssdtime.ToString() };

                //Ending Conditions
                m.EndConditions = new EndCondition[] {
                    new EndCondition(true, Utils.EndConditionType.WinRounds, 1)
                };
                break;
            case MissionTypeEnums.KOTH_HEADLESS:
                break;

        }





        return m;
    }



    /// <param name="m">The mission itself</param>
    /// <returns>The same mission, filled in as a collector mission</returns>
    private RuntimeMission generateCollectorMission(RuntimeMission m)
    {

        //Game mode
        m.GameMode = Utils.GameMode.Koth;


        //Hero 1
        //Get Random object with desired tags
        RandomMissionData cd1 = getRandomMissionDataObject(false, Utils.MissionGeneratorTags.CollectorCars);

        //Villain
        RandomMissionData cd2 = getRandomMissionDataObject(false, Utils.MissionGeneratorTags.NormalCars, Utils.MissionGeneratorTags.GiantCars, -1, 4);


        //levels
        RandomMissionData lvl = getRandomMissionDataObject(true, Utils.MissionGeneratorTags.CollectorLevels);

        //Feed everything into the mission that will get played

        m.CarPoolP1 = cd1.intCarpool();
        if (cd1.helmetpool.Count > 0) { m.HelmetPoolP1 = cd1.intHelmetpool(); }

        m.CarPoolP2 = cd2.intCarpool();
        if (cd2.helmetpool.Count > 0) { m.HelmetPoolP2 = cd2.intHelmetpool(); }

        m.LevelPool = lvl.intLevelpool();

        // Picks one layout name from the level data. That name is used both for the mission and to
        // load the prefab below.
        int layoutOption = rnd.Next(0, lvl.collectableLayouts.Length);
        string layoutToSpawn = lvl.collectableLayouts[layoutOption];

        m.CollectableLayouts = new string[] { layoutToSpawn };
        m.CollectablesSpawnInOrder = true;
        // Spawn-in-order stays true unless the per-layout flag array lines up with the layout
        // array and the chosen layout's flag is false.
        if (lvl.collectablesSpawnInOrder != null)
        {
            if (lvl.collectableLayouts != null)
            {
                if (lvl.collectablesSpawnInOrder.Length == lvl.collectableLayouts.Length)
                {
                    if (!lvl.collectablesSpawnInOrder[layoutOption])
                    {
                        m.CollectablesSpawnInOrder = false;
                    }
                }
            }
        }


        // Every direct child of the layout prefab counts as one collectable, so a prefab with 5
        // children asks for 5 items.
        GameObject collectablePrefab = (GameObject)Resources.Load("SceneObjects/ObjectLayouts/" + layoutToSpawn);
        int collectableCount = collectablePrefab.transform.childCount;

        m.SuddenDeathEnabled = true;
        m.SuddenDeathRetracks = true;

        m.SuddenDeathResets = true;
        m.SuddenDeathResetTime = 6;

        m.FastRetractEnabled = true;

        m.SpawnEnemies = -1;
        m.SpawnInterval = 8;

        // This later assignment is the value the mission keeps for SuddenDeathEnabled.
        m.SuddenDeathEnabled = false;

        m.SpawnEnemies = -1;
        m.SpawnInterval = 8;

        m.WinByCollectingItems = true;
        m.ItemsToCollect = collectableCount;
        m.CollectableObject = "PresentPickUp";

        //Ending Conditions
        m.EndConditions = new EndCondition[] {
                new EndCondition(true, Utils.EndConditionType.CollectItems, collectableCount),
            };

        //Feed everything into the mission that will get played
        LocalizationManager lm = LocalizationManager.Instance;
        // The title uses the localized name of the first level in the drawn level pool, followed
        // by the "collector" string.
        string levelName = lm.GetString(GameManager.Instance.GetLevel((int)lvl.levelpool[0]).NameKey);
        m.MissionName = levelName + ' ' + lm.GetString("collector");

        m.MissionDescrption = "collect_x_gifts";
        m.MissionDescriptionReplaceStrings = new string[] { collectableCount.ToString() };

        return m;
    }


    /// <param name="m">The mission itself</param>
    /// <returns>The same mission, filled in as a miniboss mission</returns>
    private RuntimeMission generateMinibossMission(RuntimeMission m)
    {

        //Game mode
        m.GameMode = Utils.GameMode.Koth;

        //First, get a list of all the slot machine helmets

        List<HelmetContentInfoScriptable> slotMachineHelmets = new List<HelmetContentInfoScriptable>(ResourceManagerMono.Instance.GetHelmetContentInfos(new Utils.UnlockedBy[] { Utils.UnlockedBy.SlotMachine }));
        // The boss helmet is drawn uniformly from all helmets unlocked by the slot machine.
        int bossHelmetIndex = rnd.Next(0, slotMachineHelmets.Count);
        int bossHelmetID = slotMachineHelmets[bossHelmetIndex].ID;

        int enemyHelmetID = bossHelmetID;
        // Redraws until the enemy helmet differs from the boss helmet. This requires at least two
        // distinct helmet IDs in the list, or the loop keeps redrawing.
        while (enemyHelmetID == bossHelmetID)
        {
            enemyHelmetID = slotMachineHelmets[rnd.Next(0, slotMachineHelmets.Count)].ID;
        }


        //Hero
        RandomMissionData cd1 = getRandomMissionDataObject(false, Utils.MissionGeneratorTags.NormalCars, Utils.MissionGeneratorTags.None, 2); ;

        //Boss car
        RandomMissionData bigCarHelper = getRandomMissionDataObject(false, Utils.MissionGeneratorTags.NormalCars, Utils.MissionGeneratorTags.None, 5);


        //Enemy car
        RandomMissionData smallCarHelper = getRandomMissionDataObject(false, Utils.MissionGeneratorTags.NormalCars, Utils.MissionGeneratorTags.None, -1, 4);
        
        //levels
        RandomMissionData lvl;
        // Without a giant car, any data object with levels is allowed, because no tag is required.
        if (cd1.hasTag(Utils.MissionGeneratorTags.GiantCars) || bigCarHelper.hasTag(Utils.MissionGeneratorTags.GiantCars))//Always use giant levels if one of the cars is giant
        {
            //Get a random level object with giant levels
            lvl = getRandomMissionDataObject(true, Utils.MissionGeneratorTags.GiantLevels);
        }
        else
        {
            //Get any random level object
            lvl = getRandomMissionDataObject(true);
        }

        //Feed everything into the mission that will get played

        m.CarPoolP1 = cd1.intCarpool();
        m.LevelPool = lvl.intLevelpool();

        CarID[] smallcarPool = smallCarHelper.intCarpool();
        CarID[] bigcarPool = bigCarHelper.intCarpool();

        // One car is picked from each pool, so every small enemy uses the same car.
        CarID SC = smallcarPool[rnd.Next(0, smallcarPool.Length)];
        CarID BC = bigcarPool[rnd.Next(0, bigcarPool.Length)];

        // Draws 3 or 4 small enemies. For 3, both arrays get 4 slots, filled as small, small,
        // small, boss.
        int loops = rnd.Next(3, 5);
        m.CarPoolP2 = new CarID[loops + 1];
        m.HelmetPoolP2 = new HelmetID[loops + 1];

        for (int i = 0; i < loops; i++)
        {
            m.CarPoolP2[i] = SC;
            m.HelmetPoolP2[i] = (HelmetID)enemyHelmetID;
        }

        // The boss always fills the last slot. Together with ordered summoning, this makes it the
        // final opponent.
        m.CarPoolP2[m.CarPoolP2.Length - 1] = BC;
        m.HelmetPoolP2[m.HelmetPoolP2.Length - 1] = (HelmetID)bossHelmetID;

        m.SummonP2CarsAndHelmetsInOrder = true;

        m.SuddenDeathEnabled = true;
        m.SuddenDeathRetracks = true;

        m.SuddenDeathResets = true;
        m.SuddenDeathResetTime = 6;

        m.FastRetractEnabled = true;

        m.SpawnInterval = 6;
        // The spawn count equals the queue length, so exactly the small enemies plus the boss
        // appear.
        m.SpawnEnemies = m.CarPoolP2.Length;

        // Pairs with the KillSpecificEnemy condition below, which is met by killing the boss
        // helmet once.
        m.SpecificHelmetToKill = bossHelmetID;


        //Ending Conditions
        m.EndConditions = new EndCondition[] {
                new EndCondition(true, Utils.EndConditionType.KillSpecificEnemy, 1),
            };

        //Feed everything into the mission that will get played
        LocalizationManager lm = LocalizationManager.Instance;
        // The mission is titled with the boss helmet's localized name.
        string helmetName = lm.GetString(ResourceManagerMono.Instance.GetHelmetContentInfo(bossHelmetID).NameKey);
        m.MissionName = helmetName;

        m.MissionDescrption = "defeat_the_enemy_leader!";


        return m;
    }

    /// <summary>
    /// The main function for this script, tries to reduce the amount of times you have to write loops to find a matching mission
    /// </summary>
    /// <param name="mustHaveLevels">Determines if the levelpool or the carpool must not be empty.</param>
    /// <param name="mustHaveTag">Must contain tag</param>
    /// <param name="mustNotHaveTag">Must not contain tag</param>
    private RandomMissionData getRandomMissionDataObject(bool mustHaveLevels, Utils.MissionGeneratorTags mustHaveTag = Utils.MissionGeneratorTags.None, Utils.MissionGeneratorTags mustNotHaveTag = Utils.MissionGeneratorTags.None, int minimumDifficulty = -1, int maximumDifficulty = -1)
    {
        // Counted once per call, not per retry, so draw number 1 is the first call in the current
        // GetDaily. With no theme, the "At" values stay -1 and never match a count of 1 or more.
        _timesRandomizerIsUsed++;
       List<RandomMissionData> secondaryCandidates = new List<RandomMissionData>();
       bool _ignoreForcedPool = false;

        // The first pass applies all filters including themes. If nothing passes, the pass repeats
        // with themes ignored. The other filters are never relaxed, so at least one loaded object
        // must pass them or the loop keeps running.
        while (secondaryCandidates.Count == 0)
        {
            foreach (RandomMissionData currentCandidate in _missionDataObjects)
            {

                //Determine flags for this candidate if they are possible

                bool canBeChosen = true;

                //Flags start here

                //Check if this candidate has the required pool. If not skip it
                if (mustHaveLevels)
                {
                    // mustHaveLevels chooses which pool must be non-empty: levels for level draws,
                    // cars for car draws.
                    if (currentCandidate.levelpool.Count == 0)
                    {
                        canBeChosen = false;
                    }
                }
                else
                {
                    if (currentCandidate.carpool.Count == 0)
                    {
                        canBeChosen = false;
                    }
                }

                if (mustHaveTag != Utils.MissionGeneratorTags.None)
                {
                    if (!currentCandidate.hasTag(mustHaveTag))
                    {
                        canBeChosen = false;
                    }
                }

                if (mustHaveTag != Utils.MissionGeneratorTags.None)
                {
                    if (currentCandidate.hasTag(mustNotHaveTag))
                    {
                        canBeChosen = false;
                    }
                }


                // Both difficulty bounds are exclusive. A minimum of 2 rejects difficulty 2, and a
                // maximum of 4 rejects difficulty 4. -1 disables a bound.
                if (minimumDifficulty != -1)
                {
                    if (currentCandidate.carDifficulty <= minimumDifficulty)
                    {
                        canBeChosen = false;
                    }
                }
                if (maximumDifficulty != -1)
                {
                    if (currentCandidate.carDifficulty >= maximumDifficulty)
                    {
                        canBeChosen = false;
                    }
                }

                if (!_ignoreForcedPool)
                {
                    // The primary theme applies only to the draw whose number equals the chosen
                    // slot. For example, slot 3 in a classic mission forces the level object to
                    // the primary theme.
                    if (_usePrimaryThemeAt == _timesRandomizerIsUsed)
                    {
                        if (currentCandidate.theme != _primaryTheme)
                        {
                            canBeChosen = false;
                        }
                    }

                    if (_hasSecondaryTheme)
                    {
                        if (_useSecondaryThemeAt == _timesRandomizerIsUsed)
                        {
                            if (currentCandidate.theme != _secondaryTheme)
                            {
                                canBeChosen = false;
                            }
                        }
                    }

                }
                //Flags well... end here
                //If it passed all the flags check, then go add it
                if (canBeChosen)
                {
                    secondaryCandidates.Add(currentCandidate);
                }
            }

            //Check for overforced themes
            if (secondaryCandidates.Count == 0)
            {
                // Dropping the theme filter lets a themed draw fall back to any unthemed match
                // instead of returning nothing.
                _ignoreForcedPool = true;
            }
        }



        //Get a random object from our new secondarycandidates list
        return secondaryCandidates[rnd.Next(0, secondaryCandidates.Count)];
    }



    //Determine what type of mission you should generate
    private MissionType randomMissionType(RuntimeMission m)
    {

        // The first pass totals the weights for the mission's rarity. For Common weights 10, 30
        // and 0, the total is 40, so the roll is 0 to 39.
        int totalWeight = 0;

        foreach (MissionType target in missionTypes)
        {
            if (m.Rarity == Rarity.Common)
            {
                totalWeight += target.weightCommon;
            }
            if (m.Rarity == Rarity.Rare)
            {
                totalWeight += target.weightRare;
            }
            if (m.Rarity == Rarity.Legendary)
            {
                totalWeight += target.weightLegendary;
            }
        }

        // If every weight is 0, Next(0, 0) returns 0 and no running total exceeds it, so the
        // fallback at the end is returned.
        int randomPick = rnd.Next(0, totalWeight);


        totalWeight = 0;
        // The second pass walks the running total and returns the first type whose cumulative
        // weight exceeds the roll (0 to total - 1), so a type weighted 0 is never picked.
        foreach (MissionType target in missionTypes)
        {
            if (m.Rarity == Rarity.Common)
            {
                totalWeight += target.weightCommon;
            }
            if (m.Rarity == Rarity.Rare)
            {
                totalWeight += target.weightRare;
            }
            if (m.Rarity == Rarity.Legendary)
            {
                totalWeight += target.weightLegendary;
            }

            // Tracing the example above with a roll of 25: the running total 10 fails, and 40
            // succeeds, so the second type is returned.
            if (totalWeight > randomPick)
            {
                return target;
            }

        }

        //Return a fallback missiontype in case something went horribly wrong
        return missionTypes[4];
    }













}
