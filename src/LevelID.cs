// WARNING FOR MISSIONS:
//		If you remove a level that has been used by missions, you must update the mission data too to make
//		sure it removes the level from those missions -OR- deletes the whole mission. Otherwise the userdata
//		will become used and there needs to be fallback code written which you can see mission/item ownership
//		serialization code.
//
//		You need to update versions of course too in that case so that the values are updated.
//		
// WARNING FOR SHOP ITEM IDS:
//		If you change these names (not just adding new ones) then you must update the shopitem list obviously.
public enum LevelID
{
	// Adding a None level to act as an unset value.
	None = -1,
	
	// These are in the Theme picker somehow; can't just remove these (or have to deal with userdata)
	// and have to figure out the UI stuff since these weren't were not used since early beta
	desert = 1,
	/// <summary>
	/// Lines are not in numeric order, but every value is explicit, so moving a line changes
	/// nothing. Enum.GetValues returns members sorted by unsigned value, which puts None (-1) after
	/// 181.
	/// </summary>
	slope_circuit = 10,
	mouse = 11,
	mexican_standoff = 12,
	tight_circuit = 13,
	swim_time = 14,
	windmill	= 15,
	sausage = 16,
	double_girder = 17,
	triple_girder = 18,
	girder_circuit = 19,
	circuit	= 2,
	tower_fall	= 20,
	double_towers = 21,
	platforms = 22,
	bone = 23,
	hill_climb	= 24,
	pyramid	= 25,
	ameba	= 26,
	/// <summary>
	/// Names and values differ, for example level30 is 28 and level34 is 31. Stored data and
	/// lookups go by the number.
	/// </summary>
	level27	= 27,
	level30	= 28,
	level32	= 29,
	saw = 3,
	level33	= 30,
	level34	= 31,
	hourglass	= 32,
	worm	= 33,
	scales = 34,
	hearts = 35,
	mustache	= 36,
	islands	= 37,
	black_hole	= 38,
	crater = 39,   // this is in the theme picker still, but becase a new map. was added with the same name, they both
                 // have to stay in. data and VALUE-WISE. SO DON'T REMOVE ONE AND BREAK THE OTHER.
	desert_circuit = 4,
	vortex	= 40,
	pasture	= 41,
	bunker	= 42,
	saucer	= 43,
	skull	= 44,
	battlefield	= 45,
	pendulum	= 46,
    ufo_boss = 47,
    excavation = 48,
	rotor = 49,
	triple_hill = 5,
	splitter = 50,
	lungs	= 51,
	sawmill = 52,
	clover = 53,
    bone_bridges = 54,
    bonedome = 55,
    graveyard = 56,
    horns = 57,
    rorschach = 58,
    rift	= 59,
	happy_face = 6,
    storeys = 60,
    winter1 = 61,
    winter2	= 62,
    winter3	= 63,
    winter4	= 64,
    winter5	= 65,
    winter6	= 66,
    winter7 = 67,
    winter8 = 68,
    acidic_halfpipe = 69,
    saw_2 = 7,
    perimeter = 70,
    shaky_shelter = 71,
    teetering_towers = 72,
    knot = 73,
    trap_doors = 74,
    shank = 75,
    triple_towers = 76,
    twin_bridge_cavern = 77,
    jungle = 78,
    jurassic_football = 79,
    sand_planet = 8,
    palm_mound = 80,
    thicket = 81,
    triple_island = 82,
    /// <summary>
    /// No member has 83. Giving it to a new level is only harmless if no saved data or mission
    /// still holds 83.
    /// </summary>
    volcano = 84,
    tropical_tunnel = 85,
    football1	= 86,
    football2	= 87,
    football3	= 88,
    football4	= 89,
    hole = 9,
    football5	= 90,
    football_moustache = 91,
    football_saucer	= 92,
    football_downhill	= 93,
    football_bull_glacier	= 94,
    football_triple_island	= 95,
    football_palm_mound	= 96,

    // Festival levels
    middle_lift = 97, // Created for car festival
    twin_lifts = 98,
    pump = 99,
    shifter = 100,
    pressure_chamber = 101,
    cutting_machine = 102,
    engine = 103,
    tumbler = 104,
    waves = 105,
    halloween_boss_2016 = 106,
	/// <summary>
	/// 166 sits among the 100s by topic, not by number.
	/// </summary>
	raid_boss_stararena = 166,
    half_pipe = 168,

    // New robots + vehicle eqip festival levels
    robot_boss = 107,
    spider_lair = 108,
    dynamo = 109,
    engine_robothc = 110,
    twin_lifts_robothc = 111,
    cold_cogs = 112,
    circuit_tutorial = 169,

	// Pumpkin decorattions festival stuff
	spheres_with_pumpkin = 113,		// Expert boss
	winter7_with_robotboss = 114,	// Festival boss
	winter7_krampus_boss_arena = 115,	// Krampus boss
	
	// Present festival
	party_plaza = 116,
	festival	= 117,
	festival_overlord = 118,
	festival_night	= 119,
	wall = 120,
	carnival_cavity	= 121,
	firework_hill = 122,
	winter1_overlord = 123,
	fast_sawmill = 124,
	pasture_ufoLift = 125,
	crater_ufoLift	= 126,
	ufo_boss_hc = 127,
	/// <summary>
	/// No member uses 128–130, and numbering resumes at 131.
	/// </summary>
	festival_computer = 131,
	

	// Soccer festival levels
	football2noball	= 170,
	football3noball	= 171,
	football4noball	= 172,
	football5noball	= 173,
	football1noball	= 174,


	// Summer festival levels
	triple_dunes = 132,
	beach = 133,
	summer_saucer = 134,
	crab_island = 135,
	lift_circuit = 136,
	pool_party = 137,
	lift_islands = 138,
	sea_cucumber = 139,
	shifting_sands = 140,
	hotwheels_versus = 141,
	criss_cross_crash = 142,
	daredevil_jump = 143,
	volcano_blast = 144,
	sharkport_showdown = 145,
    sharkport_arena = 149,
    sharkport_arena2 = 150,
    sandcastle = 146,
    palmtreetops = 147,
    hotwheels_versus_bg_scene = 148,
    
    // Winter festival levels
    metalstorm = 151,
    abyss = 152,
    mass_extraction = 153,
    antlers = 154,
    cold_hills = 155,
    ice_swimming = 156,
    shifting_icebergs = 157,
    /// <summary>
    /// icy_tides is 160 and is declared before 158 and 159. Only the value matters.
    /// </summary>
    icy_tides = 160,
    slippery_slope = 158,
    iceberg = 159,
	cold_hills_arena = 161,
	penguin_boss_arena = 162,
	/// <summary>
	/// 163, 164 and 167 belong to no member. Every other value is distinct, and a duplicate would
	/// make two names compare equal.
	/// </summary>
	raid_boss_1               =  165,
	/// <summary>
	/// Names ContentManager lists among the levels it swaps out; no content uses these ids yet.
	/// They start above the highest level id, 174.
	/// </summary>
	dungeon = 175,
	TrainingGroundGhostTrain = 176,
	TrainingGroundRainbows = 177,
	TrainingGroundNight = 178,
	TrainingGroundMirror = 179,
	TrainingGroundJungle = 180,
	mysteryplace = 181,
	
}
