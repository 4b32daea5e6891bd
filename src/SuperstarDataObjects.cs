/*
 * Builds one day's mission from a seed. GetMissionTypeWithSeed seeds a single System.Random and
 * fills tables of themes: car, helmet and level pools keyed by MissionThemes, plus ten numbered
 * collector layouts. It then builds one SuperstarMissionType for each MissionTypes value and
 * finally draws one type that the date does not disable. Each mission type asks for themes for
 * player one, player two and a common slot through OverrideMissionTheme, which in hard-coded date
 * windows steers those slots toward robot and halloween themes, using a phase counter and flags
 * shared across the calls of one type. Every choice pulls from the same Random in a fixed order,
 * so the same seed and date give the same result, and any added or moved draw shifts every later
 * choice. Initialize must run once before the first seeded call so the headless and collector
 * themes exist.
 */
using System;
using Serializer;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Every table below except dateSpecificDailyMissions and the two Initialize themes is rebuilt on
/// each GetMissionTypeWithSeed call, so results of an earlier call are replaced, not merged.
/// </summary>
public class SuperstarDataObjects {
	/// <summary>
	/// Keys of dailyMissionThemes. LENGTH serves both as the exclusive bound for random theme picks
	/// and as the "no override" value returned by OverrideMissionTheme. InitMissionThemes adds a
	/// theme for every value before LENGTH, so a pick in 0..LENGTH-1 always finds an entry.
	/// </summary>
	public enum MissionThemes
	{
		DAVID,
		GOLIATH,

		LAVA,

		DINOSAUR,

		HORROR,
		BONES,

		CONSTRUCTION,

		POLICE,

		MOTORDROME,
		SHOOTING_ARMY,

		BOATS,

		ALIEN,

		SPACE,

		COWS,
		ALIEN_BOSS,

		KRAMPUS,
		DEVELOPERS,
		HORSES,
		MONSTERS,

		BIKES,
		WINTER,
		ROCKETS,
		MIDDLECLASS,
		BANANAS,
		FAST,
		ROBBERS,
		SHOOTING_LASER,
		SHOOTING_WINTER,

		ROBOTS,

		ROBOT_LEVELS,
		HALLOWEEN,
		HALLOWEEN_LEVELS,

		// == general

		LENGTH
	}

	ArrayList countryHelmets = new ArrayList
	{
		940, 941, 942, 943, 944, 945, 946, 947, 948, 949,
		950, 951, 952, 953, 954, 955, 956, 957, 958, 959,
		960, 961, 962, 963, 964, 965, 966
	};

    /// <summary>
    /// Keyed by Mission.dayOffset; stays null until AddSpecificDailyMission first runs.
    /// </summary>
    public Dictionary<int, Mission> dateSpecificDailyMissions;

    /// <summary>
    /// Recreated on every seeded call and filled by InitMissionThemes; all theme draws read from
    /// it.
    /// </summary>
    public Dictionary<MissionThemes, SuperstarMissionTheme> dailyMissionThemes;
    /// <summary>
    /// LENGTH (7) bounds the random type draw in GetRandomMissionType; InitMissionTypes builds one
    /// entry for each of the seven real values.
    /// </summary>
    public enum MissionTypes {
    	KOTH_DEFAULT,
    	KOTH_KILL_ENEMIES_IN_TIME,
    	KOTH_HEADLESS,
    	KOTH_SURVIVE,
    	CLASSIC_DEFAULT,
    	CLASSIC_FLAWLESS,
    	COLLECT,
    	LENGTH
    };

    /// <summary>
    /// Types the final pick skips; cleared and refilled on each call by InitDisabledMissionTypes.
    /// Disabled types are still built and stored in dailyMissionTypes.
    /// </summary>
    List<MissionTypes> disabledMissionTypes = new List<MissionTypes>();

    public Dictionary<MissionTypes, SuperstarMissionType> dailyMissionTypes;
    /// <summary>
    /// Keys run 0..9 with no gaps, which the collector block relies on when it draws a key with
    /// rnd.Next(0, Count).
    /// </summary>
    private Dictionary<int, SuperstarMissionTheme> collectorThemes;

	/// <summary>
	/// Built once by Initialize, not per seed; used as the common theme of every headless mission.
	/// </summary>
	private SuperstarMissionTheme headlessLevelTheme;
	/// <summary>
	/// Built once by Initialize; always player one's theme in collector missions.
	/// </summary>
	private SuperstarMissionTheme collectorCarTheme;

	public SuperstarDataObjects () {
	}

	/// <summary>
	/// Must run before GetMissionTypeWithSeed: InitMissionTypes places these two themes straight
	/// into the headless and collector missions, so without this call those theme lists would hold
	/// null entries.
	/// </summary>
	public void Initialize () {
		headlessLevelTheme = new SuperstarMissionTheme();
		headlessLevelTheme.name = "headless";
		headlessLevelTheme.carPool = null;
		headlessLevelTheme.helmetPool = null;
		// Level-only theme: car and helmet pools are null, so the headless mission's common slot
		// constrains only the level.
		headlessLevelTheme.levelPool = new ArrayList{
			1, 5, 8, 36, 37, 70, 72, 21
		};

		collectorCarTheme = new SuperstarMissionTheme();
		collectorCarTheme.name = "collectors";
		// Car-only pool; the player-one slot of a collector mission always draws from these cars.
		collectorCarTheme.carPool = new ArrayList{
			2, 12, 57, 61, 68, 74, 78, 99, 105, 110, 91
		};
		collectorCarTheme.helmetPool = null;
		collectorCarTheme.levelPool = null;
	}

	/// <summary>
	/// Creates the dictionary on first use. Dictionary.Add throws ArgumentException if a mission
	/// with the same dayOffset is already stored.
	/// </summary>
	private void AddSpecificDailyMission (Mission m) {
		if (dateSpecificDailyMissions == null) {
			dateSpecificDailyMissions = new Dictionary<int, Mission>();
		}
		dateSpecificDailyMissions.Add(m.dayOffset, m);
	}

	/// <summary>
	/// Returns the default of Mission when no entry has this offset. Requires that
	/// AddSpecificDailyMission has run at least once, since before that the dictionary is null and
	/// TryGetValue throws NullReferenceException.
	/// </summary>
	public Mission GetDateSpecificMission (int offset) {
		Mission ret;
		dateSpecificDailyMissions.TryGetValue(offset, out ret);
		return ret;
	}

	/// <summary>
	/// Replaced on each GetMissionTypeWithSeed call. Every Init and Get helper below reads it, so
	/// none of them may run before it is set.
	/// </summary>
	public System.Random rnd;
	public SuperstarMissionType GetMissionTypeWithSeed (int seedNumber, DateTime date) {
		// Seeding here makes the whole draw sequence reproducible: two calls with the same seed
		// and date run the same sequence of Next calls and build the same missions.
		rnd = new System.Random(seedNumber);

		// Fresh dictionaries are needed on every call because the Init methods use Add, which
		// would throw on keys left over from a previous call.
		dailyMissionThemes = new Dictionary<MissionThemes, SuperstarMissionTheme>();
		collectorThemes = new Dictionary<int, SuperstarMissionTheme>();
		dailyMissionTypes = new Dictionary<MissionTypes, SuperstarMissionType>();
		
		// Themes must exist before InitMissionTypes draws from them. The disabled list is computed
		// afterwards, so it filters only the final pick and does not change the themes each type
		// received.
		InitMissionThemes();
		InitMissionTypes(date);
		InitDisabledMissionTypes(date);
		return GetRandomMissionType();
	}

	/// <summary>
	/// Draws a type index in 0..6 and repeats while it is disabled. When two of the seven types are
	/// disabled, each draw succeeds with chance 5/7.
	/// </summary>
	private SuperstarMissionType GetRandomMissionType () {
		int enumLength = (int)MissionTypes.LENGTH;
		SuperstarMissionType ret;
		MissionTypes rndID;
		int failSafe = 0;
		while (true) {
			failSafe++;
			int val = rnd.Next(0, enumLength);
			rndID = (MissionTypes)val;
			// failSafe caps the loop: once more than 1000 draws have been made, the last drawn
			// type is accepted even if it is disabled.
			if (!disabledMissionTypes.Contains(rndID) || failSafe > 1000) {
				break;
			}
		}
		// InitMissionTypes adds all seven types, so every drawn value has an entry here.
		dailyMissionTypes.TryGetValue(rndID, out ret);
		return ret;
	}

	/// <summary>
	/// Fills collectorThemes with ten single-level layouts and dailyMissionThemes with one theme
	/// per MissionThemes value. Pools are ArrayLists of boxed int ids. GetRandomThemeForPlayer
	/// rejects a theme whose car and helmet pools are both null. Themes that do not set carSize
	/// keep SuperstarMissionTheme's default, and the size ladders in InitMissionTypes then pick the
	/// matching branch or their final else.
	/// </summary>
	private void InitMissionThemes () {
		SuperstarMissionTheme tmpTheme;

		tmpTheme = new SuperstarMissionTheme();
		tmpTheme.name = "collector";
		tmpTheme.carPool = null;
		tmpTheme.helmetPool = null;
		tmpTheme.levelPool = new ArrayList{
			4
		};
		// collectableLayout and maxAmountOfCollectables are copied into the collector mission,
		// where the count becomes itemsToCollect.
		tmpTheme.collectableLayout = "SpawnersLevel4-1";
		tmpTheme.maxAmountOfCollectables = 10;
		// Keys must stay 0..n-1 in order; a gap would let the collector draw miss and leave its
		// theme null.
		collectorThemes.Add(0, tmpTheme);

		tmpTheme = new SuperstarMissionTheme();
		tmpTheme.name = "collector";
		tmpTheme.carPool = null;
		tmpTheme.helmetPool = null;
		tmpTheme.levelPool = new ArrayList{
			11
		};
		tmpTheme.collectableLayout = "SpawnersLevel11-1";
		tmpTheme.maxAmountOfCollectables = 9;
		collectorThemes.Add(1, tmpTheme);

		tmpTheme = new SuperstarMissionTheme();
		tmpTheme.name = "collector";
		tmpTheme.carPool = null;
		tmpTheme.helmetPool = null;
		tmpTheme.levelPool = new ArrayList{
			38
		};
		tmpTheme.collectableLayout = "SpawnersLevel38-1";
		tmpTheme.maxAmountOfCollectables = 4;
		collectorThemes.Add(2, tmpTheme);

		tmpTheme = new SuperstarMissionTheme();
		tmpTheme.name = "collector";
		tmpTheme.carPool = null;
		tmpTheme.helmetPool = null;
		tmpTheme.levelPool = new ArrayList{
			39
		};
		tmpTheme.collectableLayout = "SpawnersLevel39-1";
		tmpTheme.maxAmountOfCollectables = 5;
		collectorThemes.Add(3, tmpTheme);

		tmpTheme = new SuperstarMissionTheme();
		tmpTheme.name = "collector";
		tmpTheme.carPool = null;
		tmpTheme.helmetPool = null;
		tmpTheme.levelPool = new ArrayList{
			61
		};
		tmpTheme.collectableLayout = "SpawnersLevel61-1";
		tmpTheme.maxAmountOfCollectables = 4;
		collectorThemes.Add(4, tmpTheme);

		tmpTheme = new SuperstarMissionTheme();
		tmpTheme.name = "collector";
		tmpTheme.carPool = null;
		tmpTheme.helmetPool = null;
		tmpTheme.levelPool = new ArrayList{
			64
		};
		tmpTheme.collectableLayout = "SpawnersLevel64-1";
		tmpTheme.maxAmountOfCollectables = 4;
		collectorThemes.Add(5, tmpTheme);

		tmpTheme = new SuperstarMissionTheme();
		tmpTheme.name = "collector";
		tmpTheme.carPool = null;
		tmpTheme.helmetPool = null;
		tmpTheme.levelPool = new ArrayList{
			66
		};
		tmpTheme.collectableLayout = "SpawnersLevel66-1";
		tmpTheme.maxAmountOfCollectables = 4;
		collectorThemes.Add(6, tmpTheme);

		tmpTheme = new SuperstarMissionTheme();
		tmpTheme.name = "collector";
		tmpTheme.carPool = null;
		tmpTheme.helmetPool = null;
		tmpTheme.levelPool = new ArrayList{
			68
		};
		tmpTheme.collectableLayout = "SpawnersLevel68-1";
		tmpTheme.maxAmountOfCollectables = 10;
		collectorThemes.Add(7, tmpTheme);

		tmpTheme = new SuperstarMissionTheme();
		tmpTheme.name = "collector";
		tmpTheme.carPool = null;
		tmpTheme.helmetPool = null;
		tmpTheme.levelPool = new ArrayList{
			77
		};
		tmpTheme.collectableLayout = "SpawnersLevel77-1";
		tmpTheme.maxAmountOfCollectables = 8;
		collectorThemes.Add(8, tmpTheme);

		tmpTheme = new SuperstarMissionTheme();
		tmpTheme.name = "collector";
		tmpTheme.carPool = null;
		tmpTheme.helmetPool = null;
		tmpTheme.levelPool = new ArrayList{
			81
		};
		tmpTheme.collectableLayout = "SpawnersLevel81-1";
		tmpTheme.maxAmountOfCollectables = 12;
		collectorThemes.Add(9, tmpTheme);

		tmpTheme = new SuperstarMissionTheme();
		tmpTheme.name = "david";
		tmpTheme.carPool = new ArrayList{
			31, 5, 48, 83
		};
		tmpTheme.helmetPool = null;
		tmpTheme.levelPool = null;
		tmpTheme.carSize = SuperstarMissionTheme.CarSize.TINY;
		dailyMissionThemes.Add(MissionThemes.DAVID, tmpTheme);

		tmpTheme = new SuperstarMissionTheme();
		tmpTheme.name = "goliath";
		tmpTheme.carPool = new ArrayList{
			1, 100, 29, 99, 109, 103, 77, 56
			};
		tmpTheme.helmetPool = null;
		tmpTheme.levelPool = null;
		tmpTheme.carSize = SuperstarMissionTheme.CarSize.HUGE;
		dailyMissionThemes.Add(MissionThemes.GOLIATH, tmpTheme);

		tmpTheme = new SuperstarMissionTheme();
		tmpTheme.name = "lava";
		// Level-only theme: both pools are null, so GetRandomThemeForPlayer rerolls it, but
		// GetRandomCommonTheme can return it.
		tmpTheme.carPool = null;
		tmpTheme.helmetPool = null;
		tmpTheme.levelPool = new ArrayList{
			77, 78, 79, 80, 81, 82, 84, 85
		};
		dailyMissionThemes.Add(MissionThemes.LAVA, tmpTheme);

		tmpTheme = new SuperstarMissionTheme();
		tmpTheme.name = "dinosaurs";
		tmpTheme.carPool = new ArrayList{
			105, 106, 107, 108, 109, 110, 113, 115
		};
		tmpTheme.helmetPool = new ArrayList{
			83, 84, 85, 87, 86, 35
		};
		tmpTheme.levelPool = null;
		tmpTheme.carSize = SuperstarMissionTheme.CarSize.BIG;
		dailyMissionThemes.Add(MissionThemes.DINOSAUR, tmpTheme);

		tmpTheme = new SuperstarMissionTheme();
		tmpTheme.name = "horror";
		tmpTheme.carPool = new ArrayList{
			72, 73, 74, 75, 77
		};
		tmpTheme.helmetPool = new ArrayList{
			49, 53, 50, 51, 54, 55, 36, 30
		};
		tmpTheme.levelPool = new ArrayList{
			44, 55, 57, 58, 54, 56
		};
		tmpTheme.carSize = SuperstarMissionTheme.CarSize.BIG;
		dailyMissionThemes.Add(MissionThemes.HORROR, tmpTheme);

		tmpTheme = new SuperstarMissionTheme();
		tmpTheme.name = "bones";
		tmpTheme.carPool = new ArrayList{
			76, 111
		};
		tmpTheme.helmetPool = new ArrayList{
			22, 2
		};
		tmpTheme.levelPool = new ArrayList{
			44, 55, 57, 58, 54, 56
		};
		tmpTheme.carSize = SuperstarMissionTheme.CarSize.HUGE;
		dailyMissionThemes.Add(MissionThemes.BONES, tmpTheme);

		tmpTheme = new SuperstarMissionTheme();
		tmpTheme.name = "construction";
		tmpTheme.carPool = new ArrayList{
			7, 15, 17, 18, 20, 26, 29, 30, 35, 46
		};
		tmpTheme.helmetPool = new ArrayList{
			64
		};
		tmpTheme.levelPool = null;
		tmpTheme.carSize = SuperstarMissionTheme.CarSize.BIG;
		dailyMissionThemes.Add(MissionThemes.CONSTRUCTION, tmpTheme);

		tmpTheme = new SuperstarMissionTheme();
		tmpTheme.name = "police";
		tmpTheme.carPool = new ArrayList{
			43, 40
		};
		tmpTheme.helmetPool = new ArrayList{
			1, 56
		};
		tmpTheme.levelPool = null;
		tmpTheme.carSize = SuperstarMissionTheme.CarSize.NORMAL;
		dailyMissionThemes.Add(MissionThemes.POLICE, tmpTheme);

		tmpTheme = new SuperstarMissionTheme();
		tmpTheme.name = "motordrome";
		tmpTheme.carPool = null;
		tmpTheme.helmetPool = null;
		tmpTheme.levelPool = new ArrayList{
			51, 52, 53, 59, 60, 69, 70, 71, 72, 73, 74, 75
		};
		dailyMissionThemes.Add(MissionThemes.MOTORDROME, tmpTheme);

		tmpTheme = new SuperstarMissionTheme();
		// The name "army" is compared as a string in the headless block, so renaming this theme
		// changes which draws that block rejects.
		tmpTheme.name = "army";
		tmpTheme.carPool = new ArrayList{
			53, 54, 4, 56, 57, 58
		};
		tmpTheme.helmetPool = new ArrayList{
			10, 11
		};
		tmpTheme.levelPool = null;
		tmpTheme.carSize = SuperstarMissionTheme.CarSize.BIG;
		dailyMissionThemes.Add(MissionThemes.SHOOTING_ARMY, tmpTheme);

		tmpTheme = new SuperstarMissionTheme();
		// "boats" is rejected by name for the headless player-two slot.
		tmpTheme.name = "boats";
		tmpTheme.carPool = new ArrayList{
			23, 58, 79, 96
		};
		tmpTheme.helmetPool = null;
		tmpTheme.levelPool = null;
		tmpTheme.carSize = SuperstarMissionTheme.CarSize.NORMAL;
		dailyMissionThemes.Add(MissionThemes.BOATS, tmpTheme);

		tmpTheme = new SuperstarMissionTheme();
		tmpTheme.name = "aliens";
		tmpTheme.carPool = new ArrayList{
			51, 62, 65, 67
		};
		tmpTheme.helmetPool = new ArrayList{
			39, 41, 42, 44, 43
		};
		tmpTheme.levelPool = new ArrayList{
			24, 36, 37, 38, 39, 40, 41, 45, 48, 61, 50, 43
		};
		tmpTheme.carSize = SuperstarMissionTheme.CarSize.NORMAL;
		dailyMissionThemes.Add(MissionThemes.ALIEN, tmpTheme);

		tmpTheme = new SuperstarMissionTheme();
		tmpTheme.name = "spaceships";
		tmpTheme.carPool = new ArrayList{
			50, 63, 61, 64, 66
		};
		tmpTheme.helmetPool = new ArrayList{
			11, 3
		};
		tmpTheme.levelPool = new ArrayList{
			24, 36, 37, 38, 39, 40, 41, 45, 48, 61, 50, 43
		};
		tmpTheme.carSize = SuperstarMissionTheme.CarSize.NORMAL;
		dailyMissionThemes.Add(MissionThemes.SPACE, tmpTheme);

		tmpTheme = new SuperstarMissionTheme();
		tmpTheme.name = "cows";
		tmpTheme.carPool = new ArrayList{
			49, 52
		};
		tmpTheme.helmetPool = null;
		tmpTheme.levelPool = new ArrayList{
			41
		};
		tmpTheme.carSize = SuperstarMissionTheme.CarSize.NORMAL;
		dailyMissionThemes.Add(MissionThemes.COWS, tmpTheme);

		tmpTheme = new SuperstarMissionTheme();
		tmpTheme.name = "alien_overlord";
		tmpTheme.carPool = null;
		tmpTheme.helmetPool = null;
		tmpTheme.levelPool = new ArrayList{
			47
		};
		tmpTheme.carSize = SuperstarMissionTheme.CarSize.NORMAL;
		dailyMissionThemes.Add(MissionThemes.ALIEN_BOSS, tmpTheme);

		tmpTheme = new SuperstarMissionTheme();
		// The name "krampus" is checked by the headless and collector blocks, which reroll any
		// player slot that lands on it, keeping this GIANT theme out of those slots.
		tmpTheme.name = "krampus";
		tmpTheme.epic = true;
		// epic and forcedLevelPool are set here and on the two level themes below; nothing in this
		// class reads them.
		tmpTheme.forcedLevelPool = true;
		tmpTheme.carPool = new ArrayList{
			87
		};
		tmpTheme.helmetPool = new ArrayList{
			67, 
		};
		tmpTheme.levelPool = new ArrayList{
			1, 2, 5, 7, 8, 9, 10, 12, 21, 24, 26, 31, 33, 32, 36, 37, 38, 39, 41, 45, 54, 56, 58, 61, 62, 63,
			64, 65, 66, 67, 69, 70, 72, 71, 76, 77, 79, 82, 84
		};
		tmpTheme.carSize = SuperstarMissionTheme.CarSize.GIANT;
		dailyMissionThemes.Add(MissionThemes.KRAMPUS, tmpTheme);

		tmpTheme = new SuperstarMissionTheme();
		tmpTheme.name = "developers";
		tmpTheme.carPool = null;
		tmpTheme.helmetPool = new ArrayList{
			972, 977, 978, 971, 976, 975, 973, 974, 981, 980, 979
		};
		tmpTheme.levelPool = null;
		dailyMissionThemes.Add(MissionThemes.DEVELOPERS, tmpTheme);

		tmpTheme = new SuperstarMissionTheme();
		tmpTheme.name = "horses";
		tmpTheme.carPool = new ArrayList{
			44, 45
		};
		tmpTheme.helmetPool = new ArrayList{
			12, 25
		};
		tmpTheme.levelPool = null;
		tmpTheme.carSize = SuperstarMissionTheme.CarSize.BIG;
		dailyMissionThemes.Add(MissionThemes.HORSES, tmpTheme);

		tmpTheme = new SuperstarMissionTheme();
		tmpTheme.name = "monsters";
		tmpTheme.carPool = new ArrayList{
			1, 100, 99, 56
		};
		tmpTheme.helmetPool = null;
		tmpTheme.levelPool = null;
		tmpTheme.carSize = SuperstarMissionTheme.CarSize.HUGE;
		dailyMissionThemes.Add(MissionThemes.MONSTERS, tmpTheme);

		tmpTheme = new SuperstarMissionTheme();
		tmpTheme.name = "bikes";
		tmpTheme.carPool = new ArrayList{
			31, 40, 36, 57, 61, 97, 86
		};
		tmpTheme.helmetPool = null;
		tmpTheme.levelPool = null;
		tmpTheme.carSize = SuperstarMissionTheme.CarSize.SMALL;
		dailyMissionThemes.Add(MissionThemes.BIKES, tmpTheme);

		tmpTheme = new SuperstarMissionTheme();
		tmpTheme.name = "winter";
		tmpTheme.carPool = new ArrayList{
			81, 82, 83, 84, 85, 86, 88, 89, 41
		};
		tmpTheme.helmetPool = new ArrayList{
			68, 69, 70, 58, 59, 60, 61, 62, 63, 65, 66, 23
		};
		tmpTheme.levelPool = new ArrayList{
			61, 62, 63, 64, 65, 66, 67, 68
		};
		tmpTheme.carSize = SuperstarMissionTheme.CarSize.NORMAL;
		dailyMissionThemes.Add(MissionThemes.WINTER, tmpTheme);

		tmpTheme = new SuperstarMissionTheme();
		tmpTheme.name = "rockets";
		tmpTheme.carPool = new ArrayList{
			91, 90
		};
		tmpTheme.helmetPool = null;
		tmpTheme.levelPool = null;
		tmpTheme.carSize = SuperstarMissionTheme.CarSize.SMALL;
		dailyMissionThemes.Add(MissionThemes.ROCKETS, tmpTheme);

		tmpTheme = new SuperstarMissionTheme();
		tmpTheme.name = "compact_cars";
		tmpTheme.carPool = new ArrayList{
			9, 11, 14, 15, 16, 21, 24, 28, 27, 30, 33, 38, 39
		};
		tmpTheme.helmetPool = null;
		tmpTheme.levelPool = null;
		tmpTheme.carSize = SuperstarMissionTheme.CarSize.NORMAL;
		dailyMissionThemes.Add(MissionThemes.MIDDLECLASS, tmpTheme);

		tmpTheme = new SuperstarMissionTheme();
		tmpTheme.name = "bananas";
		tmpTheme.carPool = new ArrayList{
			13, 25
		};
		tmpTheme.helmetPool = new ArrayList{
			88
		};
		tmpTheme.levelPool = null;
		tmpTheme.carSize = SuperstarMissionTheme.CarSize.SMALL;
		dailyMissionThemes.Add(MissionThemes.BANANAS, tmpTheme);

		tmpTheme = new SuperstarMissionTheme();
		tmpTheme.name = "fast_cars";
		tmpTheme.carPool = new ArrayList{
			2, 12, 19, 78, 80
		};
		tmpTheme.helmetPool = null;
		tmpTheme.levelPool = null;
		tmpTheme.carSize = SuperstarMissionTheme.CarSize.BIG;
		dailyMissionThemes.Add(MissionThemes.FAST, tmpTheme);

		tmpTheme = new SuperstarMissionTheme();
		tmpTheme.name = "robbers";
		tmpTheme.carPool = new ArrayList{
			18, 20, 26, 30, 31, 36, 35
		};
		tmpTheme.helmetPool = new ArrayList{
			45, 47, 48, 46
		};
		tmpTheme.levelPool = null;
		tmpTheme.carSize = SuperstarMissionTheme.CarSize.BIG;
		dailyMissionThemes.Add(MissionThemes.ROBBERS, tmpTheme);

		tmpTheme = new SuperstarMissionTheme();
		tmpTheme.name = "laser_shooters";
		tmpTheme.carPool = new ArrayList{
			62, 65
		};
		tmpTheme.helmetPool = null;
		tmpTheme.levelPool = null;
		tmpTheme.carSize = SuperstarMissionTheme.CarSize.SMALL;
		dailyMissionThemes.Add(MissionThemes.SHOOTING_LASER, tmpTheme);

		tmpTheme = new SuperstarMissionTheme();
		tmpTheme.name = "snowball_fight";
		tmpTheme.carPool = new ArrayList{
			86, 85
		};
		tmpTheme.helmetPool = null;
		tmpTheme.levelPool = null;
		tmpTheme.carSize = SuperstarMissionTheme.CarSize.NORMAL;
		dailyMissionThemes.Add(MissionThemes.SHOOTING_WINTER, tmpTheme);

		tmpTheme = new SuperstarMissionTheme();
		tmpTheme.name = "robots";
		tmpTheme.carPool = new ArrayList{
			116, 125, 117, 130, 127, 126, 124, 129, 128, 131, 132, 133
		};
		tmpTheme.helmetPool = null;
		tmpTheme.levelPool = null;
		tmpTheme.carSize = SuperstarMissionTheme.CarSize.NORMAL;
		dailyMissionThemes.Add(MissionThemes.ROBOTS, tmpTheme);

		// Level-only theme that OverrideMissionTheme also hands out directly, and that path skips
		// the both-pools-null check in GetRandomThemeForPlayer.
		tmpTheme = new SuperstarMissionTheme();
		tmpTheme.name = "robots";
		tmpTheme.carPool = null;
		tmpTheme.helmetPool = null;
		tmpTheme.levelPool = new ArrayList{
			97,
			98,
			99,
			104,
			105,
			100,
			101,
			103
		};
		tmpTheme.carSize = SuperstarMissionTheme.CarSize.NORMAL;
		tmpTheme.forcedLevelPool = true;
		dailyMissionThemes.Add(MissionThemes.ROBOT_LEVELS, tmpTheme);


		tmpTheme = new SuperstarMissionTheme();
		tmpTheme.name = "monsters";
		tmpTheme.carPool = new ArrayList{
			72, 73, 74, 75, 76, 77
		};
		tmpTheme.helmetPool = null;
		tmpTheme.levelPool = null;
		tmpTheme.carSize = SuperstarMissionTheme.CarSize.NORMAL;
		dailyMissionThemes.Add(MissionThemes.HALLOWEEN, tmpTheme);

		// Level counterpart of HALLOWEEN, returned by OverrideMissionTheme for a common slot when
		// the halloween cars were not forced.
		tmpTheme = new SuperstarMissionTheme();
		tmpTheme.name = "monsters";
		tmpTheme.carPool = null;
		tmpTheme.helmetPool = null;
		tmpTheme.levelPool = new ArrayList{
			54, 55, 56, 57, 58
		};
		tmpTheme.carSize = SuperstarMissionTheme.CarSize.NORMAL;
		tmpTheme.forcedLevelPool = true;
		dailyMissionThemes.Add(MissionThemes.HALLOWEEN_LEVELS, tmpTheme);



	}

	/// <summary>
	/// Within the hard-coded window, headless and collector missions are excluded from the final
	/// pick. The bounds are midnight values compared with the full DateTime, so a time later on the
	/// last day falls outside.
	/// </summary>
	private void InitDisabledMissionTypes (DateTime date) {
		disabledMissionTypes.Clear();

		DateTime headlessFrom = new DateTime(2016, 9, 8);
		DateTime headlessTo = new DateTime(2016, 11, 30);

		if (date>=headlessFrom && date <= headlessTo)
		{
			disabledMissionTypes.Add(MissionTypes.KOTH_HEADLESS);
			disabledMissionTypes.Add(MissionTypes.COLLECT);
		}
	}

	/// <summary>
	/// Ignores date and always returns Winter.
	/// </summary>
	public static Utils.MissionTheme GetMissionTheme (DateTime date) {
		return Utils.MissionTheme.Winter;
	}

	/// <summary>
	/// Override state shared by successive OverrideMissionTheme calls within one mission type.
	/// themePhase counts those calls, and the flags record which forced theme a slot already
	/// received. ResetMissionOverrideState clears all four after each type.
	/// </summary>
	private bool themeForced = false;
	private bool roboForced = false;
	private bool halloweenForced = false;
	private int themePhase = 0;
	/// <summary>
	/// Returns a theme to force for the next slot, or LENGTH to let the caller draw at random. The
	/// phase logic assumes calls come in the order player one, player two, common, matching
	/// themePhase 1, 2 and 3.
	/// </summary>
	private MissionThemes OverrideMissionTheme (DateTime date, bool commonTheme = false) {
		bool failRnd = false;

		DateTime firstAvailableDate = new DateTime(2016, 9, 8);

		DateTime roboLevelsFrom = firstAvailableDate;
		DateTime roboLevelsTo = new DateTime(2016, 12, 30);

		DateTime forcedRoboFrom = new DateTime(2016, 9, 8);
		DateTime forcedRoboTo = new DateTime(2016, 11, 30);

		// Forced window. Phase 1 returns ROBOTS, HALLOWEEN or the random signal, each with chance
		// 1/3, and sets the flag of whatever it forces.
		if (date >= forcedRoboFrom && date <= forcedRoboTo)
		{
			themePhase++;

			if (themePhase == 1)
			{
				int rndForced = rnd.Next(0, 3);
				if (rndForced == 0) {
					roboForced = true;
					return MissionThemes.ROBOTS;
				} else if (rndForced == 1) {
					halloweenForced = true;
					return MissionThemes.HALLOWEEN;
				} else {
					return MissionThemes.LENGTH;
				}
			}

			else if (themePhase == 2)
			{
				// Phase 2: if phase 1 forced nothing, one of the two themes is forced now with
				// even odds, so after phase 2 at least one flag is set. If one was already forced,
				// the other is forced with chance 1/2, otherwise the slot is random.
				if (!roboForced && !halloweenForced)
				{
					int rndForced = rnd.Next(0, 2);

					if (rndForced == 0) {
						roboForced = true;
						return MissionThemes.ROBOTS;
					} else if (rndForced == 1) {
						halloweenForced = true;
						return MissionThemes.HALLOWEEN;
					} else {
						return MissionThemes.LENGTH;
					}
				}
				else if (!halloweenForced)
				{
					int rndForced = rnd.Next(0, 2);
					if (rndForced == 0) {
						halloweenForced = true;
						return MissionThemes.HALLOWEEN;
					} else if (rndForced == 1) {
						return MissionThemes.LENGTH;
					} else {
						return MissionThemes.LENGTH;
					}
				}
				else if (!roboForced)
				{
					int rndForced = rnd.Next(0, 2);
					if (rndForced == 0) {
						roboForced = true;
						return MissionThemes.ROBOTS;
					} else if (rndForced == 1) {
						return MissionThemes.LENGTH;
					} else {
						return MissionThemes.LENGTH;
					}
				}
			}
			else if (themePhase == 3)
			{
				// Phase 3, the common slot, gets the level theme of whichever car theme was not
				// forced. For example, ROBOTS at phase 1 and random at phase 2 gives
				// HALLOWEEN_LEVELS; if both were forced, the slot is random.
				if (!roboForced)
				{
					return MissionThemes.ROBOT_LEVELS;
				} else if (!halloweenForced) {
					return MissionThemes.HALLOWEEN_LEVELS;
				} else {
					return MissionThemes.LENGTH;
				}
			}
		}

		// Reached for any date in the wider robot window outside the forced one, and for phases
		// above 3 inside it when reroll loops keep calling. The first forcing within a type has
		// chance 1/3 and later ones 1/6. Because && short-circuits, only the branch whose flag
		// test passes consumes a draw.
		if (date>=roboLevelsFrom && date < roboLevelsTo) {
			if (!themeForced && rnd.Next(0, 3) == 0)
			{
				themeForced = true;
				failRnd = true;
			}
			else if (themeForced && rnd.Next(0, 6) == 0)
			{
				themeForced = true;
				failRnd = true;
			}

			// A common slot is always forced when no earlier slot of this type was, even if its
			// own draw failed.
			if (commonTheme && !themeForced)
			{
				failRnd = true;

				themeForced = true;
			}

			if (!failRnd)
			{
				return MissionThemes.LENGTH;
			}

			// Common slots get the level variant and player slots the robot cars. Example: p1
			// draws 0 from Next(0,3) and gets ROBOTS. p2 draws 2 from Next(0,6) and goes random.
			// The common slot draws 4, is not forced because themeForced is already true, and goes
			// random too.
			if (commonTheme)
			{

				return MissionThemes.ROBOT_LEVELS;
			}

			return MissionThemes.ROBOTS;
		}

		// Outside both windows no number is drawn here, so which window the date falls in changes
		// every later draw for the same seed.
		return MissionThemes.LENGTH;
	}

	/// <summary>
	/// Must be called after the last theme draw of each mission type. Without it themePhase keeps
	/// climbing past 3, and later types never go through the phase 1 to 3 logic.
	/// </summary>
	private void ResetMissionOverrideState () {
		themeForced = false;
		roboForced = false;
		halloweenForced = false;
		themePhase = 0;
	}

    /// <summary>
    /// Uses the override when there is one. Otherwise it draws from all themes and rerolls while
    /// both car and helmet pools are null. Every call advances themePhase, including calls made by
    /// callers' reroll loops.
    /// </summary>
    private SuperstarMissionTheme GetRandomThemeForPlayer (DateTime date) {
        SuperstarMissionTheme m;
        MissionThemes overrideTheme = OverrideMissionTheme(date);

        if (overrideTheme == MissionThemes.LENGTH)
    	{
	        int enumLength = (int)MissionThemes.LENGTH;

	        MissionThemes rndID = (MissionThemes)rnd.Next(0, enumLength);

	        dailyMissionThemes.TryGetValue(rndID, out m);
	        // Only level-only themes loop here; the many themes with a pool end it, and m is never
	        // null because every key in range exists.
	        while (m.carPool == null && m.helmetPool == null) {
	            rndID = (MissionThemes)rnd.Next(0, enumLength);
	            dailyMissionThemes.TryGetValue(rndID, out m);
	        }
    	}
    	else
    	{
    		dailyMissionThemes.TryGetValue(overrideTheme, out m);
    	}

        return m;
    }

    /// <summary>
    /// Same as the player draw but passes commonTheme and has no reroll, so level-only themes are
    /// allowed in the common slot.
    /// </summary>
    private SuperstarMissionTheme GetRandomCommonTheme (DateTime date) {
        SuperstarMissionTheme m;
        MissionThemes overriddenTheme = OverrideMissionTheme(date, true);
        if (overriddenTheme == MissionThemes.LENGTH)
    	{
	        int enumLength = (int)MissionThemes.LENGTH;

	        MissionThemes rndID = (MissionThemes)rnd.Next(0, enumLength);

	        dailyMissionThemes.TryGetValue(rndID, out m);
    	}
    	else
    	{
    		dailyMissionThemes.TryGetValue(overriddenTheme, out m);
    	}

        return m;
    }

    /// <summary>
    /// Builds all seven mission types in a fixed order, each from two player themes and a common
    /// theme, and resets override state after each type's draws. The order of rnd calls here fixes
    /// which numbers each type receives for a given seed.
    /// </summary>
    private void InitMissionTypes (DateTime date) {
		//KOTH Default
        SuperstarMissionType missionType = new SuperstarMissionType();
        missionType.gameMode = Utils.GameMode.Koth;
        missionType.missionType = MissionTypes.KOTH_DEFAULT;
        missionType.missionDescription = "kill_x_enemies";

        SuperstarMissionTheme c1 = GetRandomThemeForPlayer(date);
        SuperstarMissionTheme c2 = GetRandomThemeForPlayer(date);
        SuperstarMissionTheme c3 = GetRandomCommonTheme(date);

        // Reset right after the three draws so the next type starts again at phase 1.
        ResetMissionOverrideState();

        missionType.p1Themes = new ArrayList {
            c1
        };

        missionType.p2Themes = new ArrayList {
            c2
        };

        missionType.commonThemes = new ArrayList {
            c3,
        };
        // Enemy count follows player two's car size. Random.Next excludes its upper bound, so HUGE
        // gives 3, BIG 3 or 4, NORMAL 3 to 5, SMALL 4 to 6 and TINY 5 to 8. If player two's size
        // is none of the six, a GIANT common theme gives 2 and anything else gives 3.
        if (c2.carSize == SuperstarMissionTheme.CarSize.GIANT) {
            missionType.enemies = 2;
        } else if (c2.carSize == SuperstarMissionTheme.CarSize.HUGE) {
            missionType.enemies = rnd.Next(3, 4);
        } else if (c2.carSize == SuperstarMissionTheme.CarSize.BIG) {
            missionType.enemies = rnd.Next(3, 5);
        } else if (c2.carSize == SuperstarMissionTheme.CarSize.NORMAL) {
            missionType.enemies = rnd.Next(3, 6);
        } else if (c2.carSize == SuperstarMissionTheme.CarSize.SMALL) {
            missionType.enemies = rnd.Next(4, 7);
        } else if (c2.carSize == SuperstarMissionTheme.CarSize.TINY) {
            missionType.enemies = rnd.Next(5, 9);
        } else if (c3.carSize == SuperstarMissionTheme.CarSize.GIANT) {
            missionType.enemies = 2;
        } else {
            missionType.enemies = 3;
        }

        dailyMissionTypes.Add(missionType.missionType, missionType);

		//KOTH Kill x enemies in y seconds
        SuperstarMissionType timedType = new SuperstarMissionType();
        timedType.gameMode = Utils.GameMode.Koth;
        timedType.missionType = MissionTypes.KOTH_KILL_ENEMIES_IN_TIME;
        timedType.missionDescription = "kill_x_in_y_seconds";

        SuperstarMissionTheme c4 = GetRandomThemeForPlayer(date);
        SuperstarMissionTheme c5 = GetRandomThemeForPlayer(date);
        SuperstarMissionTheme c6 = GetRandomCommonTheme(date);

// The timed type repeats the default type's draw order and size ladder, with its own themes.
ResetMissionOverrideState();

        timedType.p1Themes = new ArrayList {
            c4
        };

        timedType.p2Themes = new ArrayList {
            c5
        };

        timedType.commonThemes = new ArrayList {
            c6,
        };

        if (c5.carSize == SuperstarMissionTheme.CarSize.GIANT) {
            timedType.enemies = 2;
        } else if (c5.carSize == SuperstarMissionTheme.CarSize.HUGE) {
            timedType.enemies = rnd.Next(3, 4);
        } else if (c5.carSize == SuperstarMissionTheme.CarSize.BIG) {
            timedType.enemies = rnd.Next(3, 5);
        } else if (c5.carSize == SuperstarMissionTheme.CarSize.NORMAL) {
            timedType.enemies = rnd.Next(3, 6);
        } else if (c5.carSize == SuperstarMissionTheme.CarSize.SMALL) {
            timedType.enemies = rnd.Next(4, 7);
        } else if (c5.carSize == SuperstarMissionTheme.CarSize.TINY) {
            timedType.enemies = rnd.Next(5, 9);
        } else if (c6.carSize == SuperstarMissionTheme.CarSize.GIANT) {
            timedType.enemies = 2;
        } else {
            timedType.enemies = 3;
        }
        // Time allowed grows with the count: 4 enemies give 4*5+10 = 30 seconds.
        timedType.seconds = timedType.enemies * 5 + 10;
        dailyMissionTypes.Add(timedType.missionType, timedType);

		//KOTH Headless
        SuperstarMissionType headlessType = new SuperstarMissionType();
        headlessType.gameMode = Utils.GameMode.Koth;
        headlessType.missionType = MissionTypes.KOTH_HEADLESS;
        headlessType.missionDescription = "kill_x_enemies";
        headlessType.useInvisibleHelmetForP2 = true;
        headlessType.epic = true;

        SuperstarMissionTheme c7 = GetRandomThemeForPlayer(date);
        // Rerolls by name. Each reroll calls OverrideMissionTheme again, so in the forced window
        // it moves the phase counter on and changes which call sees phase 3.
        while (c7.name.Equals("no_gravity") || c7.name.Equals("krampus")) {
            c7 = GetRandomThemeForPlayer(date);
        }
        SuperstarMissionTheme c8 = GetRandomThemeForPlayer(date);
        // Player two also excludes boats and army.
        while (c8.name.Equals("no_gravity") || c8.name.Equals("krampus") || c8.name.Equals("boats") || c8.name.Equals("army")) {
            c8 = GetRandomThemeForPlayer(date);
        }

ResetMissionOverrideState();

        headlessType.p1Themes = new ArrayList {
            c7
        };
        headlessType.p2Themes = new ArrayList {
            c8
        };
        // No common draw: the fixed headlessLevelTheme is used, so only the player draws and their
        // rerolls consume override phases.
        headlessType.commonThemes = new ArrayList {
            headlessLevelTheme,
        };
        // GIANT gives 1 enemy, TINY 3 or 4, and every other size exactly 2, because Next(2, 3) can
        // only return 2.
        if (c8.carSize == SuperstarMissionTheme.CarSize.GIANT) {
            headlessType.enemies = 1;
        } else if (c8.carSize == SuperstarMissionTheme.CarSize.TINY) {
            headlessType.enemies = rnd.Next(3, 5);
        } else {
            headlessType.enemies = rnd.Next(2, 3);
        }
        dailyMissionTypes.Add(headlessType.missionType, headlessType);

		//KOTH Survive
        SuperstarMissionType surviveType = new SuperstarMissionType();
        surviveType.gameMode = Utils.GameMode.Koth;
        surviveType.missionType = MissionTypes.KOTH_SURVIVE;
        surviveType.missionDescription = "survive";

        SuperstarMissionTheme c9 = GetRandomThemeForPlayer(date);
        SuperstarMissionTheme c10 = GetRandomThemeForPlayer(date);
        SuperstarMissionTheme c11 = GetRandomCommonTheme(date);

ResetMissionOverrideState();

        surviveType.p1Themes = new ArrayList {
            c9
        };
        surviveType.p2Themes = new ArrayList {
            c10
        };
        surviveType.commonThemes = new ArrayList {
            c11,
        };
        // Survival time shrinks as player two's cars grow. When the size matches none of the six,
        // timeToSurvive stays unset and enemies is set to 20 instead.
        if (c10.carSize == SuperstarMissionTheme.CarSize.GIANT) {
            surviveType.timeToSurvive = 15;
        } else if (c10.carSize == SuperstarMissionTheme.CarSize.HUGE) {
            surviveType.timeToSurvive = 15;
        } else if (c10.carSize == SuperstarMissionTheme.CarSize.BIG) {
            surviveType.timeToSurvive = 20;
        } else if (c10.carSize == SuperstarMissionTheme.CarSize.NORMAL) {
            surviveType.timeToSurvive = 25;
        } else if (c10.carSize == SuperstarMissionTheme.CarSize.SMALL) {
            surviveType.timeToSurvive = 30;
        } else if (c10.carSize == SuperstarMissionTheme.CarSize.TINY) {
            surviveType.timeToSurvive = 30;
        } else {
            surviveType.enemies = 20;
        }
        dailyMissionTypes.Add(surviveType.missionType, surviveType);

		//Classic Default
        SuperstarMissionType classicDefaultType = new SuperstarMissionType();
        // Classic types set no enemy count or time; the two differ only in description and in the
        // themes they draw.
        classicDefaultType.gameMode = Utils.GameMode.Classic;
        classicDefaultType.missionType = MissionTypes.CLASSIC_DEFAULT;
        classicDefaultType.missionDescription = "win_a_match";

        SuperstarMissionTheme c12 = GetRandomThemeForPlayer(date);
        SuperstarMissionTheme c13 = GetRandomThemeForPlayer(date);
        SuperstarMissionTheme c14 = GetRandomCommonTheme(date);

ResetMissionOverrideState();

        classicDefaultType.p1Themes = new ArrayList {
            c12
        };
        classicDefaultType.p2Themes = new ArrayList {
            c13
        };
        classicDefaultType.commonThemes = new ArrayList {
            c14,
        };
        dailyMissionTypes.Add(classicDefaultType.missionType, classicDefaultType);

		//Classic Flawless
        SuperstarMissionType classicFlawlessType = new SuperstarMissionType();
        classicFlawlessType.gameMode = Utils.GameMode.Classic;
        classicFlawlessType.missionType = MissionTypes.CLASSIC_FLAWLESS;
        classicFlawlessType.missionDescription = "win_without_dying";

        SuperstarMissionTheme c15 = GetRandomThemeForPlayer(date);
        SuperstarMissionTheme c16 = GetRandomThemeForPlayer(date);
        SuperstarMissionTheme c17 = GetRandomCommonTheme(date);

ResetMissionOverrideState();

        classicFlawlessType.p1Themes = new ArrayList {
            c15
        };
        classicFlawlessType.p2Themes = new ArrayList {
            c16
        };
        classicFlawlessType.commonThemes = new ArrayList {
            c17,
        };
        dailyMissionTypes.Add(classicFlawlessType.missionType, classicFlawlessType);

		//Collector
        SuperstarMissionType collectType = new SuperstarMissionType();
        collectType.gameMode = Utils.GameMode.Koth;
        collectType.missionType = MissionTypes.COLLECT;
        collectType.missionDescription = "collect_x_gifts";

        SuperstarMissionTheme tmpCollectorTheme;
        // Keys run 0..9, so Next(0, 10) always finds a layout. This draw comes before player two's
        // theme draw and does not touch the phase counter.
        int rndCollector = rnd.Next(0, collectorThemes.Count);

        collectorThemes.TryGetValue(rndCollector, out tmpCollectorTheme);

        // Player one always gets the fixed car-only theme and the common slot is the collector
        // layout, so only player two goes through OverrideMissionTheme.
        SuperstarMissionTheme c18 = collectorCarTheme;
        SuperstarMissionTheme c19 = GetRandomThemeForPlayer(date);
        while (c19.name.Equals("no_gravity") || c19.name.Equals("krampus")) {
            c19 = GetRandomThemeForPlayer(date);
        }
        SuperstarMissionTheme c20 = tmpCollectorTheme;

ResetMissionOverrideState();

        // Example: key 2 picks level 38's layout, so the mission asks for 4 items.
        collectType.itemsToCollect = c20.maxAmountOfCollectables;
        collectType.collectableLayout = c20.collectableLayout;
        collectType.collectableObject = "PresentPickUp";

        collectType.p1Themes = new ArrayList {
            c18
        };
        collectType.p2Themes = new ArrayList {
            c19
        };
        collectType.commonThemes = new ArrayList {
            c20,
        };
        // Collector enemy counts use their own ladder: GIANT 2, HUGE 3, BIG 8, NORMAL, SMALL and
        // TINY 15, and any other size 8.
        if (c19.carSize == SuperstarMissionTheme.CarSize.GIANT) {
            collectType.enemies = 2;
        } else if (c19.carSize == SuperstarMissionTheme.CarSize.HUGE) {
            collectType.enemies = rnd.Next(3, 4);
        } else if (c19.carSize == SuperstarMissionTheme.CarSize.BIG) {
            collectType.enemies = 8;
        } else if (c19.carSize == SuperstarMissionTheme.CarSize.NORMAL) {
            collectType.enemies = 15;
        } else if (c19.carSize == SuperstarMissionTheme.CarSize.SMALL) {
            collectType.enemies = 15;
        } else if (c19.carSize == SuperstarMissionTheme.CarSize.TINY) {
            collectType.enemies = 15;
        } else {
            collectType.enemies = 8;
        }
        // Last type built; after this the seeded call filters by date and draws the day's type.
        dailyMissionTypes.Add(collectType.missionType, collectType);
    }
}
