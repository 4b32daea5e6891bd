/*
 * Builds the game's static catalog: car and level components loaded from prefabs in the Resources
 * folders, a fixed helmet table, unlock conditions for cars, helmets and levels, and templates for
 * daily challenges. LoadCarData and LoadLevelData must run before Cars, Levels or ShootingCarIds
 * hold anything, because all three start empty or null. Lookups such as GetHelmet and
 * GetAchievementConditionForItem scan their arrays in order and return the first match or null.
 * Unlock descriptions and challenge parameters are lambdas, so localized text, player statistics
 * and scaled requirements are read each time one is invoked rather than when the table is built.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class StaticDataObjects
{
    /// <summary>
    /// Filled only by LoadCarData and null before it runs. The order is whatever Resources.LoadAll
    /// returns, so the index is not the car id; callers must search by id.
    /// </summary>
    public static CarBehavior[] Cars;                         //Object array for cars
    /// <summary>
    /// Filled only by LoadLevelData and null before it runs. As with Cars, the order comes from
    /// Resources.LoadAll and is not the same as the level id.
    /// </summary>
    public static Arena[] Levels;                             //Object array for levels

    /// <summary>
    /// Loads every GameObject under a Resources folder named "Cars" and stores its CarBehavior
    /// component in Cars. It also adds the id of each car that has a TurretBehaviour on itself or a
    /// child to ShootingCarIds. Calling it again builds a new Cars array. The static set is never
    /// cleared, but a HashSet ignores ids that are already in it.
    /// </summary>
    public static void LoadCarData()
    {
        // When this is 0 there is no cap: the array is sized to the number of prefabs and every
        // prefab is stored. When it is positive, the array has that many slots and only cars whose
        // id is no greater than the cap are stored.
        int maxAmountToRead = 0;


        // Loads all prefabs under the "Cars" Resources folder. The loop stores them in the order
        // this call returns them.
        GameObject[] tmp_cars = Resources.LoadAll<GameObject>("Cars");

        int carCount = tmp_cars.Length;
        // With the cap at 0 the ternary picks carCount. For example, 40 prefabs give 40 slots, and
        // the loop fills all of them.
        Cars = new CarBehavior[maxAmountToRead > 0 ? maxAmountToRead : carCount];

        // Write cursor into Cars. It moves only when a car is stored, so stored cars sit together
        // from index 0 with no gaps.
        int i_car = 0;
        foreach (GameObject car in tmp_cars)
        {
            // The component is read here so the cap check and the turret check can both use its
            // id.
            CarBehavior behavior = car.GetComponent<CarBehavior>();
            // The || short-circuits. When there is no cap the id is never read, and every prefab
            // is stored.
            if (maxAmountToRead <= 0 || behavior.id <= maxAmountToRead)
            {
                // Stores the component and moves the cursor past it.
                Cars[i_car++] = car.GetComponent<CarBehavior>();
            }
            // GetComponentInChildren looks at the prefab root and its descendants. This check runs
            // whether or not the cap let the car into Cars.
            if (car.GetComponentInChildren<TurretBehaviour>() != null)
            {
                ShootingCarIds.Add(behavior.id);
            }
        }
    }

    /// <summary>
    /// Does for levels what LoadCarData does for cars. It loads every GameObject under the "Levels"
    /// Resources folder and stores its Arena component in Levels. It records no extra set.
    /// </summary>
    public static void LoadLevelData()
    {
        // 0 means no cap. A positive value limits the array size and keeps only arenas whose id is
        // no greater than the cap.
        int maxAmountToRead = 0;

        GameObject[] tmp_lvl = Resources.LoadAll<GameObject>("Levels");

        int levelCount = tmp_lvl.Length;
        // With the cap at 0 the array gets one slot per loaded prefab.
        Levels = new Arena[maxAmountToRead > 0 ? maxAmountToRead : levelCount];


        // Moves only on a store, so stored arenas are packed from index 0.
        int i_lvl = 0;
        foreach (GameObject lvl in tmp_lvl)
        {
            Arena behavior = lvl.GetComponent<Arena>();
            // With no cap the short-circuit skips the id test, so every level prefab is stored.
            if (maxAmountToRead <= 0 || behavior.id <= maxAmountToRead)
            {
                Levels[i_lvl++] = lvl.GetComponent<Arena>();
            }
        }
    }

    /// <summary>
    /// Despite its name, this returns the translated text, not the key. It asks ResourceManagerMono
    /// for the content info of the given item type and id, then passes that info's LocalizationKey
    /// to LocalizationManager.GetString. If no info is returned as null, reading LocalizationKey
    /// throws a NullReferenceException.
    /// </summary>
    public static string GetLocalizationKeyForItem(Utils.ItemType type, int id)
    {
        ContentInfoScriptable info = ResourceManagerMono.Instance.GetContentInfoForItem(type, id);
        return LocalizationManager.Instance.GetString(info.LocalizationKey);
    }

    /// <summary>
    /// One helmet entry in the static Helmets table. The id is the key that GetHelmet matches and
    /// that Helmet-type achievement conditions refer to. The name is the string given in the table.
    /// </summary>
    public class Helmet
    {
        public int id;
        public string name;
        private int price;
        /// <summary>
        /// Says how the helmet is obtained. The constructors without an unlockedBy parameter set it
        /// to SlotMachine.
        /// </summary>
        public Utils.UnlockedBy unlockedBy;
        public Rarity rarity;
        /// <summary>
        /// The constructors that take no theme set it to LevelTheme.Default, except the
        /// unlockedBy-and-rarity overload.
        /// </summary>
        public Utils.LevelTheme theme;

        /// <summary>
        /// Copies id, name, unlockedBy, theme and rarity into the fields. Table entries that give
        /// an explicit unlock source, such as the Achievement and None helmets, use this overload.
        /// </summary>
        public Helmet(int id, string name, int price, Utils.UnlockedBy unlockedBy, Utils.LevelTheme theme, Rarity rarity)
        {
            this.id = id;
            this.name = name;
            this.unlockedBy = unlockedBy;
            this.theme = theme;
            this.rarity = rarity;
        }

        /// <summary>
        /// Overload for a slot-machine helmet with a theme: it sets unlockedBy to SlotMachine and
        /// copies the other values. Most of the early table entries use it.
        /// </summary>
        public Helmet(int id, string name, int price, Utils.LevelTheme theme, Rarity rarity)
        {
            this.id = id;
            this.name = name;
            this.unlockedBy = Utils.UnlockedBy.SlotMachine;
            this.theme = theme;
            this.rarity = rarity;
        }

        /// <summary>
        /// Overload with an unlock source but no theme. The theme field is left at its language
        /// default, the enum's zero value. The final "golden" entry in the table, unlocked by IAP,
        /// uses this overload.
        /// </summary>
        public Helmet(int id, string name, int price, Utils.UnlockedBy unlockedBy, Rarity rarity)
        {
            this.id = id;
            this.name = name;
            this.unlockedBy = unlockedBy;

            this.rarity = rarity;
        }

        /// <summary>
        /// Shortest overload: the helmet is unlocked by SlotMachine and has the Default theme.
        /// </summary>
        public Helmet(int id, string name, int price, Rarity rarity)
        {
            this.id = id;
            this.name = name;
            this.unlockedBy = Utils.UnlockedBy.SlotMachine;
            this.theme = Utils.LevelTheme.Default;
            this.rarity = rarity;
        }
    }

    /// <summary>
    /// Scans Helmets in order and returns the first entry whose id matches, or null. Every id in
    /// the table is unique, so the first match is the only one. Ids jump from 163 to 939, so
    /// GetHelmet(164) returns null, and GetHelmet(999) reaches "golden" only after scanning the
    /// whole table.
    /// </summary>
    public static Helmet GetHelmet(int id)
    {
        // A linear scan is used because array position does not follow the id once past 163.
        // Helmets[id - 1] would be wrong for the higher ids.
        foreach (Helmet h in Helmets)
        {
            if (h.id == id)
            {
                return h;
            }
        }
        // Null tells the caller that no helmet has this id, so callers must check for it.
        return null;
    }

    /// <summary>
    /// Walks achievementConditions in array order and returns the first entry whose item type and
    /// item id both match, or null if the item has no condition. Both fields must match because the
    /// same number is used by different item types; for example, 55 is both a car and a level.
    /// </summary>
    public static AchievementCondition GetAchievementConditionForItem(Utils.ItemType type, int id)
    {
        for (int i = 0; i < achievementConditions.Length; i++)
        {
            // Matching on the id alone would return the Car 55 condition when asking about Level
            // 55.
            if (achievementConditions[i].itemTypeToBeUnlocked == type &&
                achievementConditions[i].itemToBeUnlockedID == id)
            {
                return achievementConditions[i];
            }
        }

        // Null means the item has no achievement-based unlock condition in this table.
        return null;
    }

    /// <summary>
    /// Ids of cars whose prefab has a TurretBehaviour. It is empty until LoadCarData runs and only
    /// ever grows.
    /// </summary>
    public static HashSet<int> ShootingCarIds = new HashSet<int>();

    /// <summary>
    /// The fixed helmet catalog, built when the class is first used. Ids run 1 to 163, then 939 to
    /// 966, 971 to 984, and 999, so lookups must go through GetHelmet. Every helmet marked
    /// UnlockedBy.Achievement has a Helmet entry in achievementConditions with the same id. Some
    /// conditions also name helmets with other unlock sources.
    /// </summary>
    public static Helmet[] Helmets = new Helmet[]
    {
        new Helmet(1, "biker", 0, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(2, "animal_skull", 0, Utils.LevelTheme.Halloween, Rarity.Common),
        new Helmet(3, "astronaut", 0, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(4, "angel", 0, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(5, "chieftain", 0, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(6, "clown", 0, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(7, "devil", 0, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(8, "dog", 0, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(9, "eye", 0, Utils.LevelTheme.Halloween, Rarity.Common),
        new Helmet(10, "soldier", 0, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(11, "space_soldier", 0, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(12, "horse", 0, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(13, "knight", 0, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(14, "kunin", 0, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(15, "mohawk", 0, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(16, "panda", 0, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(17, "pilot", 0, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(18, "jack_o_lantern", 0, Utils.LevelTheme.Halloween, Rarity.Common),
        new Helmet(19, "robot", 0, Utils.LevelTheme.Alien, Rarity.Common),
        new Helmet(20, "centurion", 0, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(21, "samurai", 0, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(22, "skeleton", 0, Utils.LevelTheme.Halloween, Rarity.Common),
        new Helmet(23, "snowman", 0, Utils.LevelTheme.Winter, Rarity.Common),
        new Helmet(24, "sombrero", 0, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(25, "unicorn", 0, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(26, "viking", 0, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(27, "diver", 0, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(28, "pelican", 0, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(29, "pirate", 0, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(30, "plague_doctor", 0, Utils.LevelTheme.Halloween, Rarity.Common),
        new Helmet(31, "toucan", 0, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(32, "troll_face", 0, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(33, "archer", 0, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(34, "cowboy", 0, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(35, "dragon", 0, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(36, "mummy", 0, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(37, "pharaoh", 0, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(38, "princess", 0, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(39, "alien", 0, Utils.LevelTheme.Alien, Rarity.Common),
        new Helmet(40, "tin_foil_hat_man", 0, Utils.LevelTheme.Alien, Rarity.Common),
        new Helmet(41, "grey", 0, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(42, "space_captain", 0, Utils.LevelTheme.Alien, Rarity.Common),
        new Helmet(43, "space_monster", 0, Utils.LevelTheme.Alien, Rarity.Common),
        new Helmet(44, "green", 0, Utils.LevelTheme.Alien, Rarity.Common),
        new Helmet(45, "hockey_mask", 0, Utils.LevelTheme.Motordrome, Rarity.Common),
        new Helmet(46, "muzzle", 0, Utils.LevelTheme.Motordrome, Rarity.Common),
        new Helmet(47, "Rocker", 0, Utils.LevelTheme.Motordrome, Rarity.Common),
        new Helmet(48, "Spiky", 0, Utils.LevelTheme.Motordrome, Rarity.Common),
        new Helmet(49, "vampire", 0, Utils.LevelTheme.Halloween, Rarity.Common),
        new Helmet(50, "werewolf", 0, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(51, "frankenstein", 0, Utils.LevelTheme.Halloween, Rarity.Common),
        new Helmet(52, "skeleton_knight", 0, Utils.UnlockedBy.Achievement, Utils.LevelTheme.Halloween, Rarity.Achievement),
        new Helmet(53, "zombie", 0, Utils.LevelTheme.Halloween, Rarity.Common),
        new Helmet(54, "ghost", 0, Utils.LevelTheme.Halloween, Rarity.Common),
        new Helmet(55, "witch", 0, Utils.LevelTheme.Halloween, Rarity.Common),
        new Helmet(56, "police", 0, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(57, "sharkhelmet", 0, Utils.LevelTheme.Motordrome, Rarity.Common),
        new Helmet(58, "inuit", 0, Utils.LevelTheme.Winter, Rarity.Common),
        new Helmet(59, "ice_cube", 0, Utils.LevelTheme.Winter, Rarity.Common),
        new Helmet(60, "gift", 0, Utils.LevelTheme.Winter, Rarity.Common),
        new Helmet(61, "penguin", 0, Utils.LevelTheme.Winter, Rarity.Common),
        new Helmet(62, "polar_bear", 0, Utils.LevelTheme.Winter, Rarity.Common),
        new Helmet(63, "yeti", 0, Utils.UnlockedBy.Achievement, Utils.LevelTheme.Winter, Rarity.Achievement),
        new Helmet(64, "miner", 0, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(65, "fur_cap", 0, Utils.LevelTheme.Winter, Rarity.Common),
        new Helmet(66, "snowboarder", 0, Utils.LevelTheme.Winter, Rarity.Common),
        new Helmet(67, "krampus", 0, Utils.LevelTheme.Winter, Rarity.Common),
        new Helmet(68, "santa", 0, Utils.LevelTheme.Winter, Rarity.Common),
        new Helmet(69, "elf", 0, Utils.LevelTheme.Winter, Rarity.Common),
        new Helmet(70, "reindeer", 0, Utils.LevelTheme.Winter, Rarity.Common),
        new Helmet(71, "hoodie", 0, Utils.LevelTheme.Motordrome, Rarity.Common),
        new Helmet(72, "plumber", 0, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(73, "pompadour", 0, Utils.LevelTheme.Motordrome, Rarity.Common),
        new Helmet(74, "reggae", 0, Utils.LevelTheme.Motordrome, Rarity.Common),
        new Helmet(75, "shiba_inu", 0, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(76, "chicken", 0, Utils.UnlockedBy.SlotMachine, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(77, "gentleman", 0, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(78, "leprechaun", 0, Utils.UnlockedBy.Achievement, Utils.LevelTheme.Motordrome, Rarity.Achievement),
        new Helmet(79, "eagle", 0, Utils.LevelTheme.Motordrome, Rarity.Common),
        new Helmet(80, "fireman", 0, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(81, "mushroom", 0, Utils.UnlockedBy.None, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(82, "archeologist", 0, Utils.LevelTheme.Dinosaurs, Rarity.Common),
        new Helmet(83, "dinosaur", 0, Utils.LevelTheme.Dinosaurs, Rarity.Common),
        new Helmet(84, "pterodactyl", 0, Utils.LevelTheme.Dinosaurs, Rarity.Common),
        new Helmet(85, "sabre_tooth", 0, Utils.LevelTheme.Dinosaurs, Rarity.Common),
        new Helmet(86, "tiki_mask", 0, Utils.LevelTheme.Dinosaurs, Rarity.Common),
        new Helmet(87, "caveman", 0, Utils.LevelTheme.Dinosaurs, Rarity.Common),
        new Helmet(88, "monkey", 0, Utils.UnlockedBy.Achievement, Utils.LevelTheme.Dinosaurs, Rarity.Achievement),
        new Helmet(89, "black_knight", 0, Utils.UnlockedBy.Achievement, Utils.LevelTheme.Halloween, Rarity.Achievement),
        new Helmet(90, "egg_shell", 0, Utils.LevelTheme.Dinosaurs, Rarity.Common),
        new Helmet(91, "happy_face", 0, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(92, "pineapple", 0, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(93, "mouse", 0, Utils.UnlockedBy.SlotMachine, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(94, "soccer_ball", 0, Utils.UnlockedBy.SlotMachine, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(95, "headguard", 0, Utils.UnlockedBy.SlotMachine, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(96, "referee", 0, Utils.UnlockedBy.SlotMachine, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(97, "soccer_fan", 0, Utils.UnlockedBy.SlotMachine, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(98, "soda_hat", 0, Utils.UnlockedBy.SlotMachine, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(99, "trophy", 0, Utils.UnlockedBy.SlotMachine, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(100, "cat", 0, Utils.UnlockedBy.SlotMachine, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(101, "annihilator", 0, Utils.UnlockedBy.SlotMachine, Utils.LevelTheme.Robots, Rarity.Common),
        new Helmet(102, "cyborg", 0, Utils.UnlockedBy.SlotMachine, Utils.LevelTheme.Robots, Rarity.Common),
        new Helmet(103, "mecha", 0, Utils.UnlockedBy.SlotMachine, Utils.LevelTheme.Robots, Rarity.Common),
        new Helmet(104, "doombot", 0, Utils.UnlockedBy.SlotMachine, Utils.LevelTheme.Robots, Rarity.Common),
        new Helmet(105, "cyborg_ninja", 0, Utils.UnlockedBy.SlotMachine, Utils.LevelTheme.Robots, Rarity.Common),
        new Helmet(106, "night_vision", 0, Utils.UnlockedBy.SlotMachine, Utils.LevelTheme.Robots, Rarity.Common),
        new Helmet(107, "brain_in_a_jar", 0, Utils.UnlockedBy.SlotMachine, Utils.LevelTheme.Robots, Rarity.Common),
        new Helmet(108, "bit_kid", 0, Utils.UnlockedBy.SlotMachine, Utils.LevelTheme.Robots, Rarity.Common),
        new Helmet(109, "steampunk", 0, Utils.UnlockedBy.SlotMachine, Utils.LevelTheme.Robots, Rarity.Common),
        new Helmet(110, "buddy", 0, Utils.UnlockedBy.SlotMachine, Utils.LevelTheme.Robots, Rarity.Common),
        new Helmet(111, "anime", 0, Utils.UnlockedBy.SlotMachine, Utils.LevelTheme.Robots, Rarity.Common),
        new Helmet(112, "lightbulb", 0, Utils.UnlockedBy.SlotMachine, Utils.LevelTheme.Robots, Rarity.Common),
        new Helmet(113, "android", 0, Utils.UnlockedBy.SlotMachine, Utils.LevelTheme.Robots, Rarity.Common),
        new Helmet(114, "dome", 0, Utils.UnlockedBy.SlotMachine, Utils.LevelTheme.Robots, Rarity.Common),
        new Helmet(115, "combat_visor", 0, Utils.UnlockedBy.SlotMachine, Utils.LevelTheme.Robots, Rarity.Common),
        new Helmet(116, "snowbuddy", 0, Utils.UnlockedBy.SlotMachine, Utils.LevelTheme.Winter, Rarity.Common),
        new Helmet(117, "frost", 0, Utils.UnlockedBy.SlotMachine, Utils.LevelTheme.Winter, Rarity.Common),
        new Helmet(118, "robo_elf", 0, Utils.UnlockedBy.SlotMachine, Utils.LevelTheme.Winter, Rarity.Common),
        new Helmet(119, "robo_santa", 0, Utils.UnlockedBy.SlotMachine, Utils.LevelTheme.Winter, Rarity.Common),
        new Helmet(120, "burning_skull", 0, Utils.UnlockedBy.Achievement, Utils.LevelTheme.Motordrome, Rarity.Achievement),
        new Helmet(121, "bunny", 0, Utils.UnlockedBy.SlotMachine, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(122, "dodo", 0, Utils.UnlockedBy.SlotMachine, Utils.LevelTheme.Dinosaurs, Rarity.Common),
        new Helmet(123, "chinese_dragon", 0, Utils.UnlockedBy.SlotMachine, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(124, "conical_hat", 0, Utils.UnlockedBy.SlotMachine, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(125, "emperor", 0, Utils.UnlockedBy.SlotMachine, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(126, "monkey_king", 0, Utils.UnlockedBy.SlotMachine, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(127, "old_master", 0, Utils.UnlockedBy.SlotMachine, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(128, "braid_hat", 0, Utils.UnlockedBy.SlotMachine, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(129, "rooster", 0, Utils.UnlockedBy.SlotMachine, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(130, "executioner", 0, Utils.UnlockedBy.None, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(131, "goblin", 0, Utils.UnlockedBy.None, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(132, "hero", 0, Utils.UnlockedBy.None, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(133, "jester", 0, Utils.UnlockedBy.None, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(134, "monarch", 0, Utils.UnlockedBy.None, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(135, "prince", 0, Utils.UnlockedBy.None, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(136, "wizard", 0, Utils.UnlockedBy.None, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(137, "spinner", 0, Utils.UnlockedBy.Achievement, Utils.LevelTheme.Halloween, Rarity.Achievement),
        new Helmet(138, "beekeeper", 0, Utils.UnlockedBy.SlotMachine, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(139, "festive_lights", 0, Utils.UnlockedBy.Achievement, Utils.LevelTheme.Winter, Rarity.Achievement),
        new Helmet(140, "glitch", 0, Utils.UnlockedBy.Achievement, Utils.LevelTheme.Robots, Rarity.Achievement),
        new Helmet(141, "alien_overlord", 0, Utils.UnlockedBy.Achievement, Utils.LevelTheme.Alien, Rarity.Achievement),
        new Helmet(142, "cap", 0, Utils.UnlockedBy.SlotMachine, Utils.LevelTheme.Summer2017, Rarity.Common),
        new Helmet(143, "fisher", 0, Utils.UnlockedBy.SlotMachine, Utils.LevelTheme.Summer2017, Rarity.Common),
        new Helmet(144, "frog", 0, Utils.UnlockedBy.SlotMachine, Utils.LevelTheme.Summer2017, Rarity.Common),
        new Helmet(145, "ice_cream", 0, Utils.UnlockedBy.SlotMachine, Utils.LevelTheme.Summer2017, Rarity.Common),
        new Helmet(146, "motocross", 0, Utils.UnlockedBy.SlotMachine, Utils.LevelTheme.Summer2017, Rarity.Common),
        new Helmet(147, "sailor", 0, Utils.UnlockedBy.SlotMachine, Utils.LevelTheme.Summer2017, Rarity.Common),
        new Helmet(148, "sea_captain", 0, Utils.UnlockedBy.SlotMachine, Utils.LevelTheme.Summer2017, Rarity.Common),
        new Helmet(149, "straw_hat", 0, Utils.UnlockedBy.SlotMachine, Utils.LevelTheme.Summer2017, Rarity.Common),
        new Helmet(150, "seagull", 0, Utils.UnlockedBy.SlotMachine, Utils.LevelTheme.Summer2017, Rarity.Common),
        new Helmet(151, "engine_driver", 0, Utils.UnlockedBy.SlotMachine, Utils.LevelTheme.Summer2017, Rarity.Common),
        new Helmet(152, "crab", 0, Utils.UnlockedBy.Achievement, Utils.LevelTheme.Summer2017, Rarity.Achievement),
        new Helmet(153, "superstar", 0, Utils.UnlockedBy.Achievement, Utils.LevelTheme.Default, Rarity.Achievement),
        new Helmet(154, "sun", 0, Utils.UnlockedBy.Achievement, Utils.LevelTheme.Summer2017, Rarity.Achievement),
        new Helmet(155, "army_penguin", 0, Utils.UnlockedBy.SlotMachine, Utils.LevelTheme.Winter, Rarity.Common),
        new Helmet(156, "chilly", 0, Utils.UnlockedBy.SlotMachine, Utils.LevelTheme.Winter, Rarity.Common),
        new Helmet(157, "emperor_penguin", 0, Utils.UnlockedBy.SlotMachine, Utils.LevelTheme.Winter, Rarity.Common),
        new Helmet(158, "penguin_cap", 0, Utils.UnlockedBy.SlotMachine, Utils.LevelTheme.Winter, Rarity.Common),
        new Helmet(159, "robopenguin", 0, Utils.UnlockedBy.SlotMachine, Utils.LevelTheme.Winter, Rarity.Common),
        new Helmet(160, "snow", 0, Utils.UnlockedBy.SlotMachine, Utils.LevelTheme.Winter, Rarity.Common),
        new Helmet(161, "snowman_disguise", 0, Utils.UnlockedBy.SlotMachine, Utils.LevelTheme.Winter, Rarity.Common),
        new Helmet(162, "snowowl", 0, Utils.UnlockedBy.SlotMachine, Utils.LevelTheme.Winter, Rarity.Common),
        new Helmet(163, "wintergear", 0, Utils.UnlockedBy.SlotMachine, Utils.LevelTheme.Winter, Rarity.Common),
        new Helmet(939, "god_mode", 0, Utils.UnlockedBy.None, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(940, "country1", 0, Utils.UnlockedBy.None, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(941, "country2", 0, Utils.UnlockedBy.None, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(942, "country3", 0, Utils.UnlockedBy.None, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(943, "country4", 0, Utils.UnlockedBy.None, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(944, "country5", 0, Utils.UnlockedBy.None, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(945, "country6", 0, Utils.UnlockedBy.None, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(946, "country7", 0, Utils.UnlockedBy.None, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(947, "country8", 0, Utils.UnlockedBy.None, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(948, "country9", 0, Utils.UnlockedBy.None, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(949, "country10", 0, Utils.UnlockedBy.None, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(950, "country11", 0, Utils.UnlockedBy.None, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(951, "country12", 0, Utils.UnlockedBy.None, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(952, "country13", 0, Utils.UnlockedBy.None, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(953, "country14", 0, Utils.UnlockedBy.None, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(954, "country15", 0, Utils.UnlockedBy.None, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(955, "country16", 0, Utils.UnlockedBy.None, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(956, "country17", 0, Utils.UnlockedBy.None, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(957, "country18", 0, Utils.UnlockedBy.None, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(958, "country19", 0, Utils.UnlockedBy.None, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(959, "country20", 0, Utils.UnlockedBy.None, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(960, "country21", 0, Utils.UnlockedBy.None, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(961, "country22", 0, Utils.UnlockedBy.None, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(962, "country23", 0, Utils.UnlockedBy.None, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(963, "country24", 0, Utils.UnlockedBy.None, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(964, "country25", 0, Utils.UnlockedBy.None, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(965, "country26", 0, Utils.UnlockedBy.None, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(966, "country27", 0, Utils.UnlockedBy.None, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(971, "staff_01", 0, Utils.UnlockedBy.None, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(972, "staff_02", 0, Utils.UnlockedBy.None, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(973, "staff_03", 0, Utils.UnlockedBy.None, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(974, "staff_04", 0, Utils.UnlockedBy.None, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(975, "staff_05", 0, Utils.UnlockedBy.None, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(976, "staff_06", 0, Utils.UnlockedBy.None, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(977, "staff_07", 0, Utils.UnlockedBy.None, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(978, "staff_08", 0, Utils.UnlockedBy.None, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(979, "staff_09", 0, Utils.UnlockedBy.None, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(980, "staff_10", 0, Utils.UnlockedBy.None, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(981, "staff_11", 0, Utils.UnlockedBy.None, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(982, "staff_12", 0, Utils.UnlockedBy.None, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(983, "staff_13", 0, Utils.UnlockedBy.None, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(984, "staff_14", 0, Utils.UnlockedBy.None, Utils.LevelTheme.Default, Rarity.Common),


        new Helmet(999, "golden", 0, Utils.UnlockedBy.IAP, Rarity.Common)
    };

    /// <summary>
    /// Unlock rules for cars, helmets and levels. Each entry gives the item type and id being
    /// unlocked, the kind of condition, a mission id for Mission conditions and 0 for the others, a
    /// target value, and a lambda that builds the description. The lambdas run on demand, so the
    /// text uses the current language and current player statistics. GetAchievementConditionForItem
    /// returns the first entry that matches.
    /// </summary>
    public static AchievementCondition[] achievementConditions = new AchievementCondition[]
    {
        new AchievementCondition(Utils.ItemType.Car, 55, Utils.AchievementConditionType.MissionsCompleted, 0, 50, () =>
        {
            // Counts down the missions still needed, from a target of 50 that matches this entry's
            // valueToAchieve. For example, 38 completed gives 50 - 38 = 12, and the description
            // shows "12".
            int value = 50 - PlayerDataManager.Instance.PlayerData.statistics.MissionCompleted;
            // Past the target the difference turns negative. For example, 57 completed gives -7,
            // which is raised to 0 so the text never shows a negative count.
            if (value < 0)
            {
                value = 0;
            }
            // The remaining count fills the placeholder of the "shredder_description" format
            // string.
            return LocalizationManager.Instance.GetFormattedString("shredder_description", value.ToString());
        }),
        new AchievementCondition(Utils.ItemType.Car, 56, Utils.AchievementConditionType.GamesPlayed1PScore, 0, 100, () =>
        {
            // Remaining count out of 100, read from the GamesWon1PScore statistic even though the
            // condition type is GamesPlayed1PScore. The names are used as they stand.
            int value = 100 - PlayerDataManager.Instance.PlayerData.statistics.GamesWon1PScore;
            // Clamped at 0 in the same way, so once the player passes 100 the text shows 0.
            if (value < 0)
            {
                value = 0;
            }
            return LocalizationManager.Instance.GetFormattedString("monstercannon_description", value.ToString());
        }),
        new AchievementCondition(Utils.ItemType.Car, 61, Utils.AchievementConditionType.FlawlessVictories, 0, 30, () =>
        {
            // Remaining flawless victories out of 30. For example, 12 achieved gives 18.
            int value = 30 - PlayerDataManager.Instance.PlayerData.statistics.FlawlessVictories;
            if (value < 0)
            {
                // Clamped at 0 once 30 or more have been reached.
                value = 0;
            }
            return LocalizationManager.Instance.GetFormattedString("spacebike_description", value.ToString());
        }),
        new AchievementCondition(Utils.ItemType.Car, 62, Utils.AchievementConditionType.Mission, 17, 1, () =>
        {
            // Mission-type descriptions read no statistics. They put the localized mission name
            // into the "complete_x_mission" format string. The mission id is stored separately in
            // itemIDForCondition, here 17, and the target value is 1.
            return LocalizationManager.Instance.GetFormattedString("complete_x_mission", LocalizationManager.Instance.GetString("alien_overlord"));
        }),
        new AchievementCondition(Utils.ItemType.Car, 68, Utils.AchievementConditionType.Mission, 25, 1, () =>
        {
            // Same pattern as above: a single completion of mission 25, with the localized mission
            // name filling the placeholder.
            return LocalizationManager.Instance.GetFormattedString("complete_x_mission", LocalizationManager.Instance.GetString("compensator_mission"));
        }),
        new AchievementCondition(Utils.ItemType.Car, 85, Utils.AchievementConditionType.Mission, 113, 1, () =>
        {
            return LocalizationManager.Instance.GetFormattedString("complete_x_mission", LocalizationManager.Instance.GetString("christmas_day_8"));
        }),
        new AchievementCondition(Utils.ItemType.Car, 88, Utils.AchievementConditionType.Mission, 124, 1, () =>
        {
            return LocalizationManager.Instance.GetFormattedString("complete_x_mission", LocalizationManager.Instance.GetString("christmas_day_24"));
        }),
        new AchievementCondition(Utils.ItemType.Car, 97, Utils.AchievementConditionType.Mission, 511, 1, () =>
        {
            // Cars 97 and 101 both depend on mission 511 and produce the same description. They
            // differ only in the car they unlock.
            return LocalizationManager.Instance.GetFormattedString("complete_x_mission", LocalizationManager.Instance.GetString("cutting_edge"));
        }),
        new AchievementCondition(Utils.ItemType.Car, 101, Utils.AchievementConditionType.Mission, 511, 1, () =>
        {
            return LocalizationManager.Instance.GetFormattedString("complete_x_mission", LocalizationManager.Instance.GetString("cutting_edge"));
        }),
        new AchievementCondition(Utils.ItemType.Car, 109, Utils.AchievementConditionType.Mission, 613, 1, () =>
        {
            // Cars 109 and 115 share mission 613 and mission name. Only the format key differs:
            // this one uses "complete_x_mission" and car 115 uses "complete_hardcore_mission_x".
            return LocalizationManager.Instance.GetFormattedString("complete_x_mission", LocalizationManager.Instance.GetString("the_last_dinosaurs"));
        }),
        new AchievementCondition(Utils.ItemType.Car, 115, Utils.AchievementConditionType.Mission, 613, 1, () =>
        {
            // Same mission id and name as car 109 but a different format key. Which of the two
            // cars a player gets is decided outside this table.
            return LocalizationManager.Instance.GetFormattedString("complete_hardcore_mission_x", LocalizationManager.Instance.GetString("the_last_dinosaurs"));
        }),
        new AchievementCondition(Utils.ItemType.Car, 170, Utils.AchievementConditionType.Mission, 822, 1, () =>
        {
            return LocalizationManager.Instance.GetFormattedString("complete_x_mission", LocalizationManager.Instance.GetString("turbo_turtles"));
        }),
        new AchievementCondition(Utils.ItemType.Car, 186, Utils.AchievementConditionType.Free, 0, 1, () =>
        {
            // A Free-type condition whose text still names a mission. The description is not
            // checked against the condition type.
            return LocalizationManager.Instance.GetFormattedString("complete_x_mission", LocalizationManager.Instance.GetString("dog_sled_race"));
        }),
        new AchievementCondition(Utils.ItemType.Car, 172, Utils.AchievementConditionType.SuperStarMissionsCompleted, 0, 100, () =>
        {
            // Remaining superstar missions out of 100, using the same subtract-then-clamp pattern.
            // For example, 64 completed shows 36.
            int value = 100 - PlayerDataManager.Instance.PlayerData.statistics.superstarMissionCompleted;
            if (value < 0)
            {
                // Clamped at 0 once the count reaches or passes 100.
                value = 0;
            }
            return LocalizationManager.Instance.GetFormattedString("unlock_by_completing_x_superstar_missions", value.ToString());
        }),
        new AchievementCondition(Utils.ItemType.Car, 204, Utils.AchievementConditionType.Free, 0, 1, () =>
        {
            // Plain GetString with no formatting, because the event-only text has no placeholder.
            // Cars 204, 207 and 199 share this text.
            return LocalizationManager.Instance.GetString("only_available_from_events");
        }),
        new AchievementCondition(Utils.ItemType.Car, 207, Utils.AchievementConditionType.Free, 0, 1, () =>
        {
            return LocalizationManager.Instance.GetString("only_available_from_events");
        }),
        new AchievementCondition(Utils.ItemType.Car, 199, Utils.AchievementConditionType.Free, 0, 1, () =>
        {
            return LocalizationManager.Instance.GetString("only_available_from_events");
        }),
        new AchievementCondition(Utils.ItemType.Car, 213, Utils.AchievementConditionType.Free, 0, 1, () =>
        {
            return LocalizationManager.Instance.GetFormattedString("complete_x_mission", LocalizationManager.Instance.GetString("soccer_dreams"));
        }),

        new AchievementCondition(Utils.ItemType.Car, 118, Utils.AchievementConditionType.Free, 0, 1, () =>
        {
            // Free-type car condition that describes a mission by name through the shared
            // "complete_x_mission" format.
            return LocalizationManager.Instance.GetFormattedString("complete_x_mission", LocalizationManager.Instance.GetString("supersonic_trophy_hunt"));
        }),

        new AchievementCondition(Utils.ItemType.Helmet, 52, Utils.AchievementConditionType.Mission, 26, 1, () =>
        {
            // First of the Helmet-type conditions. It reuses the "turbo_turtles" name also used
            // for car 170, but with mission id 26 rather than 822.
            return LocalizationManager.Instance.GetFormattedString("complete_x_mission", LocalizationManager.Instance.GetString("turbo_turtles"));
        }),
        new AchievementCondition(Utils.ItemType.Helmet, 63, Utils.AchievementConditionType.Mission, 106, 1, () =>
        {
            return LocalizationManager.Instance.GetFormattedString("complete_x_mission", LocalizationManager.Instance.GetString("christmas_day_7"));
        }),
        new AchievementCondition(Utils.ItemType.Helmet, 78, Utils.AchievementConditionType.Free, 0, 0, () =>
        {
            // The only entry whose valueToAchieve is 0. Its text comes straight from its own
            // description key with no arguments.
            return LocalizationManager.Instance.GetString("leprechaun_description");
        }),
        new AchievementCondition(Utils.ItemType.Helmet, 88, Utils.AchievementConditionType.Mission, 603, 1, () =>
        {
            return LocalizationManager.Instance.GetFormattedString("complete_x_mission", LocalizationManager.Instance.GetString("banana_mania"));
        }),
        new AchievementCondition(Utils.ItemType.Helmet, 89, Utils.AchievementConditionType.Mission, 405, 1, () =>
        {
            return LocalizationManager.Instance.GetFormattedString("complete_x_mission", LocalizationManager.Instance.GetString("headless_horseman"));
        }),
        new AchievementCondition(Utils.ItemType.Helmet, 120, Utils.AchievementConditionType.Mission, 25, 1, () =>
        {
            // Helmet 120 uses mission 25, the same as car 68, but with the
            // "complete_hardcore_mission_x" format instead of "complete_x_mission".
            return LocalizationManager.Instance.GetFormattedString("complete_hardcore_mission_x", LocalizationManager.Instance.GetString("compensator_mission"));
        }),
        new AchievementCondition(Utils.ItemType.Helmet, 137, Utils.AchievementConditionType.Mission, 407, 1, () =>
        {
            // Helmet 137 appears twice in this table with identical values. Lookups return
            // whichever comes first in the array.
            return LocalizationManager.Instance.GetFormattedString("complete_hardcore_mission_x", LocalizationManager.Instance.GetString("defeat_the_pumpkin_boss"));
        }),
        new AchievementCondition(Utils.ItemType.Helmet, 139, Utils.AchievementConditionType.Mission, 128, 1, () =>
        {
            // Hardcore-format description for helmet 139, tied to mission 128.
            return LocalizationManager.Instance.GetFormattedString("complete_hardcore_mission_x", LocalizationManager.Instance.GetString("holiday_of_the_titans"));
        }),
        new AchievementCondition(Utils.ItemType.Helmet, 137, Utils.AchievementConditionType.Mission, 407, 1, () =>
        {
            return LocalizationManager.Instance.GetFormattedString("complete_hardcore_mission_x", LocalizationManager.Instance.GetString("defeat_the_pumpkin_boss"));
        }),
        new AchievementCondition(Utils.ItemType.Helmet, 140, Utils.AchievementConditionType.Mission, 729, 1, () =>
        {
            return LocalizationManager.Instance.GetFormattedString("complete_hardcore_mission_x", LocalizationManager.Instance.GetString("master_computer"));
        }),
        new AchievementCondition(Utils.ItemType.Helmet, 141, Utils.AchievementConditionType.Mission, 17, 1, () =>
        {
            // Helmet 141 shares mission 17 with car 62. The car uses the plain format and the
            // helmet uses the hardcore format.
            return LocalizationManager.Instance.GetFormattedString("complete_hardcore_mission_x", LocalizationManager.Instance.GetString("alien_overlord"));
        }),
        new AchievementCondition(Utils.ItemType.Helmet, 152, Utils.AchievementConditionType.Mission, 821, 1, () =>
        {
            // Helmets 152 and 154 both name "king_of_crab_island". The mission ids differ, and so
            // do the plain and hardcore formats.
            return LocalizationManager.Instance.GetFormattedString("complete_x_mission", LocalizationManager.Instance.GetString("king_of_crab_island"));
        }),
        new AchievementCondition(Utils.ItemType.Helmet, 154, Utils.AchievementConditionType.Mission, 10821, 1, () =>
        {
            return LocalizationManager.Instance.GetFormattedString("complete_hardcore_mission_x", LocalizationManager.Instance.GetString("king_of_crab_island"));
        }),
        new AchievementCondition(Utils.ItemType.Helmet, 158, Utils.AchievementConditionType.Free, 0, 1, () =>
        {
            // Free-type helmet condition. Helmet 158 is marked SlotMachine in the Helmets table,
            // so a condition here does not imply UnlockedBy.Achievement.
            return LocalizationManager.Instance.GetFormattedString("complete_x_mission", LocalizationManager.Instance.GetString("undercover_penguin"));
        }),
        new AchievementCondition(Utils.ItemType.Helmet, 164, Utils.AchievementConditionType.Free, 0, 1, () =>
        {
            // A Helmet condition for id 164, which GetHelmet does not find in the Helmets table.
            // It uses the event-only text.
            return LocalizationManager.Instance.GetString("only_available_from_events");
        }),
        new AchievementCondition(Utils.ItemType.Helmet, 948, Utils.AchievementConditionType.Free, 0, 1, () =>
        {
            // Helmets 948, 958 and 953 all produce this same description. Each has its own entry
            // because lookups match on the id.
            return LocalizationManager.Instance.GetFormattedString("complete_x_mission", LocalizationManager.Instance.GetString("meteor_soccer"));
        }),
        new AchievementCondition(Utils.ItemType.Helmet, 958, Utils.AchievementConditionType.Free, 0, 1, () =>
        {
            return LocalizationManager.Instance.GetFormattedString("complete_x_mission", LocalizationManager.Instance.GetString("meteor_soccer"));
        }),
        new AchievementCondition(Utils.ItemType.Helmet, 953, Utils.AchievementConditionType.Free, 0, 1, () =>
        {
            return LocalizationManager.Instance.GetFormattedString("complete_x_mission", LocalizationManager.Instance.GetString("meteor_soccer"));
        }),
        new AchievementCondition(Utils.ItemType.Helmet, 153, Utils.AchievementConditionType.SuperStarMissionsCompleted, 0, 25, () =>
        {
            // Remaining superstar missions out of 25. For example, 10 completed shows 15, and 30
            // completed would give -5, clamped to 0.
            int value = 25 - PlayerDataManager.Instance.PlayerData.statistics.superstarMissionCompleted;
            if (value < 0)
            {
                value = 0;
            }
            return LocalizationManager.Instance.GetFormattedString("unlock_by_completing_x_superstar_missions", value.ToString());
        }),
        new AchievementCondition(Utils.ItemType.Level, 55, Utils.AchievementConditionType.Mission, 27, 1, () =>
        {
            // Level-type conditions begin here. They unlock arenas through a single mission
            // completion, using the same text pattern as cars and helmets.
            return LocalizationManager.Instance.GetFormattedString("complete_x_mission", LocalizationManager.Instance.GetString("horror_show"));
        }),
        new AchievementCondition(Utils.ItemType.Level, 65, Utils.AchievementConditionType.Mission, 120, 1, () =>
        {
            return LocalizationManager.Instance.GetFormattedString("complete_x_mission", LocalizationManager.Instance.GetString("christmas_day_20"));
        }),
        new AchievementCondition(Utils.ItemType.Level, 108, Utils.AchievementConditionType.Mission, 407, 1, () =>
        {
            // Level 108 depends on mission 407, the same mission used by helmet 137, but with the
            // plain format.
            return LocalizationManager.Instance.GetFormattedString("complete_x_mission", LocalizationManager.Instance.GetString("defeat_the_pumpkin_boss"));
        }),
        new AchievementCondition(Utils.ItemType.Level, 158, Utils.AchievementConditionType.Free, 0, 1, () =>
        {
            // A Free-type level condition that names a mission in its text. This is the last
            // entry, so it is checked last by the lookup.
            return LocalizationManager.Instance.GetFormattedString("complete_x_mission", LocalizationManager.Instance.GetString("sonic_speed"));
        })
    };

    /// <summary>
    /// Serializable, so Unity can store its public fields in serialized data. It holds an item
    /// type, an id and an already-resolved description string.
    /// </summary>
    [System.Serializable]
    public struct AchievementItem
    {
        /// <summary>
        /// Copies the three values directly. A struct constructor must assign every field before it
        /// returns.
        /// </summary>
        public AchievementItem(Utils.ItemType type, int id, string description)
        {
            this.type = type;
            this.id = id;
            this.description = description;
        }

        public Utils.ItemType type;
        public int id;
        public string description;
    }

    /// <summary>
    /// One unlock rule. It names the item to unlock by type and id, says what must be achieved, and
    /// holds a delegate that builds the player-facing description when invoked.
    /// </summary>
    public class AchievementCondition
    {
        public Utils.ItemType itemTypeToBeUnlocked;
        public int itemToBeUnlockedID;
        public Utils.AchievementConditionType achievementConditionType;
        /// <summary>
        /// The mission id for Mission conditions. Every non-Mission entry in the table sets this to
        /// 0.
        /// </summary>
        public int itemIDForCondition;
        /// <summary>
        /// The target count. For counting conditions it matches the constant in the description
        /// lambda (50, 100, 30 or 25). It is 1 for missions and most Free entries, and 0 for helmet
        /// 78.
        /// </summary>
        public int valueToAchieve;
        /// <summary>
        /// Stored as a delegate rather than a string, so the text is built on each call and follows
        /// language changes and the latest statistics.
        /// </summary>
        public GetLocalizedDescriptionDelegate GetLocalizedDescription;
        public AchievementCondition(Utils.ItemType itemTypeToBeUnlocked, int itemIDToBeUnlocked, Utils.AchievementConditionType achievementConditionType, int itemIDForCondition, int valueToAchieve, GetLocalizedDescriptionDelegate getLocalizedDescription)
        {
            this.itemTypeToBeUnlocked = itemTypeToBeUnlocked;
            this.itemToBeUnlockedID = itemIDToBeUnlocked;
            this.achievementConditionType = achievementConditionType;
            this.itemIDForCondition = itemIDForCondition;
            this.valueToAchieve = valueToAchieve;
            this.GetLocalizedDescription = getLocalizedDescription;
        }
    }

    /// <summary>
    /// Takes no arguments and returns the finished description string. Any state it needs is
    /// captured by the lambda or read from singletons.
    /// </summary>
    public delegate string GetLocalizedDescriptionDelegate();
    
    /// <summary>
    /// Daily challenge templates. Each template is built by ChallengeWithAction from a setup
    /// lambda. The setup assigns a fixed descriptionKey, sometimes completedChallengesRequired, and
    /// an instantiationAction. When the action runs, it scales the requirement from
    /// GameManager.ChallengeTypeCompletionCount for that key, fills in the description arguments,
    /// end conditions and a coin reward that grows with the requirement.
    /// </summary>
    public static Serializer.DailyChallenge[] DailyChallenges = new Serializer.DailyChallenge[]
    {
        Serializer.DailyChallenge.ChallengeWithAction(
            (Serializer.DailyChallenge dailyChallenge) =>
            {
                // The key identifies the challenge type. The instantiation action reads it back
                // through c.descriptionKey to count past completions, so it must be set on the
                // instance the action receives.
                dailyChallenge.descriptionKey = "win_x_matches_in_classic";
                dailyChallenge.instantiationAction = (Serializer.DailyChallenge c) =>
                {
                    // Number of times this challenge type has been completed. It drives the
                    // difficulty ramp below.
                    int completionCount = GameManager.Instance.ChallengeTypeCompletionCount(c.descriptionKey);
                    // Starts at 2 and rises by one per completion, capped at 6. A count of 0 gives
                    // 2 wins and 100 + 40 = 140 coins; a count of 4 or more gives 6 wins and 220
                    // coins.
                    int amount = Mathf.Min(2 + completionCount, 6);
                    // Set only here and in the helmet-crash template. The other templates leave
                    // allowMission unset.
                    c.allowMission = true;
                    c.requirement = amount;
                    // Fills the single placeholder in the description key with the required count.
                    c.descriptionReplaceStrings = new string[] { amount.ToString() };
                    // One condition with the flag true, requiring the same number of wins as the
                    // requirement. Only the in-a-row template adds a second, false-flagged
                    // condition.
                    c.endConditions = new Serializer.Mission.EndCondition[]
                    {
                        new Serializer.Mission.EndCondition(true, Serializer.Mission.EndConditionType.WinGames, amount)
                    };
                    // Coins are 100 + 20 per required win, ranging from 140 to 220 across the
                    // ramp.
                    c.rewards = new Serializer.Mission.Reward[]
                    {
                        new Serializer.Mission.Reward(Serializer.Mission.RewardType.Coins, 100 + amount * 20)
                    };
                };
            }
        ),
        Serializer.DailyChallenge.ChallengeWithAction(
            (Serializer.DailyChallenge dailyChallenge) =>
            {
                dailyChallenge.descriptionKey = "get_score_x_in_koth";
                dailyChallenge.instantiationAction = (Serializer.DailyChallenge c) =>
                {
                    int completionCount = GameManager.Instance.ChallengeTypeCompletionCount(c.descriptionKey);
                    // The cap of 30 is reached when the completion count is 28. Until then each
                    // completion raises the score target by one. For example, a count of 3 gives 5
                    // points and 100 + 100 = 200 coins.
                    int amount = Mathf.Min(2 + completionCount, 30);
                    c.requirement = amount;
                    c.descriptionReplaceStrings = new string[] { amount.ToString() };
                    // Uses the KothScore end condition with the scaled amount, unlike the
                    // win-count templates.
                    c.endConditions = new Serializer.Mission.EndCondition[]
                    {
                        new Serializer.Mission.EndCondition(true, Serializer.Mission.EndConditionType.KothScore, amount)
                    };
                    c.rewards = new Serializer.Mission.Reward[]
                    {
                        new Serializer.Mission.Reward(Serializer.Mission.RewardType.Coins, 100 + amount * 20)
                    };
                };
            }
        ),
        Serializer.DailyChallenge.ChallengeWithAction(
            (Serializer.DailyChallenge dailyChallenge) =>
            {
                dailyChallenge.descriptionKey = "crash_x_helmets";
                dailyChallenge.instantiationAction = (Serializer.DailyChallenge c) =>
                {
                    int completionCount = GameManager.Instance.ChallengeTypeCompletionCount(c.descriptionKey);
                    // Starts at 10 helmets and adds 5 per completion, capped at 50 from a count of
                    // 8. For example, a count of 2 gives 20 helmets.
                    int amount = Mathf.Min(10 + completionCount * 5, 50);
                    c.allowMission = true;
                    c.requirement = amount;
                    c.descriptionReplaceStrings = new string[] { amount.ToString() };
                    c.endConditions = new Serializer.Mission.EndCondition[]
                    {
                        new Serializer.Mission.EndCondition(true, Serializer.Mission.EndConditionType.SmashHelmets, amount)
                    };
                    // A lower base and rate than the win templates: 50 + 10 per helmet, from 150
                    // coins at 10 helmets to 550 at 50.
                    c.rewards = new Serializer.Mission.Reward[]
                    {
                        new Serializer.Mission.Reward(Serializer.Mission.RewardType.Coins, 50 + amount * 10)
                    };
                };
            }
        ),
        Serializer.DailyChallenge.ChallengeWithAction(
            (Serializer.DailyChallenge dailyChallenge) =>
            {
                dailyChallenge.descriptionKey = "win_x_games_in_classic_with_y";
                // This threshold is set to 2 here, to 8 in later templates, and not at all in the
                // first three. The value is stored on the template for code elsewhere to check.
                dailyChallenge.completedChallengesRequired = 2;
                dailyChallenge.instantiationAction = (Serializer.DailyChallenge c) =>
                {
                    int completionCount = GameManager.Instance.ChallengeTypeCompletionCount(c.descriptionKey);
                    // Same ramp as the classic-wins template: 2 wins, plus one per completion,
                    // capped at 6.
                    int amount = Mathf.Min(2 + completionCount, 6);
                    Serializer.PlayerDataObject playerData = PlayerDataManager.Instance.PlayerData;
                    // Picks a random car the player owns. The integer Random.Range excludes its
                    // upper bound, so the index is always from 0 to Count - 1. With no open cars,
                    // Range(0, 0) returns 0 and indexing the empty array throws.
                    int ID = playerData.openCarIds.ToArray()[UnityEngine.Random.Range(0, playerData.openCarIds.Count)];
                    c.requiredP1CarID = ID;
                    // The car's localization key is turned into display text for the second
                    // placeholder, after the amount.
                    string localizationKey = GameManager.Instance.GetCar(ID).localizationKey;
                    c.requirement = amount;
                    // Two placeholders: the required wins, then the translated car name.
                    c.descriptionReplaceStrings = new string[] { amount.ToString(), LocalizationManager.Instance.GetString(localizationKey) };
                    c.endConditions = new Serializer.Mission.EndCondition[]
                    {
                        new Serializer.Mission.EndCondition(true, Serializer.Mission.EndConditionType.WinGames, amount)
                    };
                    // 150 + 20 per win, because a required car adds to the difficulty. This gives
                    // 190 to 270 coins.
                    c.rewards = new Serializer.Mission.Reward[]
                    {
                        new Serializer.Mission.Reward(Serializer.Mission.RewardType.Coins, 150 + amount * 20)
                    };
                };
            }
        ),
        Serializer.DailyChallenge.ChallengeWithAction(
            (Serializer.DailyChallenge dailyChallenge) =>
            {
                dailyChallenge.descriptionKey = "win_x_games_in_classic_in_y";
                dailyChallenge.completedChallengesRequired = 2;
                dailyChallenge.instantiationAction = (Serializer.DailyChallenge c) =>
                {
                    int completionCount = GameManager.Instance.ChallengeTypeCompletionCount(c.descriptionKey);
                    int amount = Mathf.Min(2 + completionCount, 6);
                    Serializer.PlayerDataObject playerData = PlayerDataManager.Instance.PlayerData;
                    // Picks a random arena the player has unlocked, in the same way as the car
                    // pick. An empty openLevelIds makes the indexing throw.
                    int ID = playerData.openLevelIds.ToArray()[UnityEngine.Random.Range(0, playerData.openLevelIds.Count)];
                    c.requiredArenaID = ID;
                    // The level's NameKey is localized for the second placeholder.
                    string localizationKey = GameManager.Instance.GetLevel(ID).NameKey;
                    c.requirement = amount;
                    c.descriptionReplaceStrings = new string[] { amount.ToString(), LocalizationManager.Instance.GetString(localizationKey) };
                    c.endConditions = new Serializer.Mission.EndCondition[]
                    {
                        new Serializer.Mission.EndCondition(true, Serializer.Mission.EndConditionType.WinGames, amount)
                    };
                    c.rewards = new Serializer.Mission.Reward[]
                    {
                        new Serializer.Mission.Reward(Serializer.Mission.RewardType.Coins, 150 + amount * 20)
                    };
                };
            }
        ),
        Serializer.DailyChallenge.ChallengeWithAction(
            (Serializer.DailyChallenge dailyChallenge) =>
            {
                // Must be set before the next two lines, because the replace string is built from
                // this value, giving "8". The instantiation action later replaces
                // descriptionReplaceStrings with the scaled amount.
                dailyChallenge.completedChallengesRequired = 8;
                dailyChallenge.descriptionKey = "shoot_x_headshots_with_any_shooting_vehicle";
                dailyChallenge.descriptionReplaceStrings = new string[] { dailyChallenge.completedChallengesRequired.ToString() };
                // Marks this template as needing a shooting vehicle. LoadCarData collects the ids
                // of shooting cars in ShootingCarIds.
                dailyChallenge.shootingCarRequired = true;

                dailyChallenge.instantiationAction = (Serializer.DailyChallenge c) =>
                {
                    int completionCount = GameManager.Instance.ChallengeTypeCompletionCount(c.descriptionKey);
                    // 3 headshots plus 3 per completion, capped at 15 from a count of 4. For
                    // example, a count of 1 gives 6 headshots and 220 coins.
                    int amount = Mathf.Min(3 + completionCount * 3, 15);
                    c.requirement = amount;
                    c.descriptionReplaceStrings = new string[] { amount.ToString() };
                    c.endConditions = new Serializer.Mission.EndCondition[]
                    {
                        new Serializer.Mission.EndCondition(true, Serializer.Mission.EndConditionType.HeadShots, amount)
                    };
                    c.rewards = new Serializer.Mission.Reward[]
                    {
                        new Serializer.Mission.Reward(Serializer.Mission.RewardType.Coins, 100 + amount * 20)
                    };
                };
            }
        ),
        Serializer.DailyChallenge.ChallengeWithAction(
            (Serializer.DailyChallenge dailyChallenge) =>
            {
                dailyChallenge.descriptionKey = "push_x_enemies_to_water";
                dailyChallenge.completedChallengesRequired = 8;
                dailyChallenge.instantiationAction = (Serializer.DailyChallenge c) =>
                {
                    int completionCount = GameManager.Instance.ChallengeTypeCompletionCount(c.descriptionKey);
                    // 5 plus 5 per completion, capped at 25 from a count of 4. Rewards run from
                    // 200 to 600 coins.
                    int amount = Mathf.Min(5 + completionCount * 5, 25);
                    c.requirement = amount;
                    c.descriptionReplaceStrings = new string[] { amount.ToString() };
                    c.endConditions = new Serializer.Mission.EndCondition[]
                    {
                        new Serializer.Mission.EndCondition(true, Serializer.Mission.EndConditionType.WaterKills, amount)
                    };
                    c.rewards = new Serializer.Mission.Reward[]
                    {
                        new Serializer.Mission.Reward(Serializer.Mission.RewardType.Coins, 100 + amount * 20)
                    };
                };
            }
        ),
        Serializer.DailyChallenge.ChallengeWithAction(
            (Serializer.DailyChallenge dailyChallenge) =>
            {
                dailyChallenge.descriptionKey = "win_x_matches_flawless";
                dailyChallenge.completedChallengesRequired = 8;
                dailyChallenge.instantiationAction = (Serializer.DailyChallenge c) =>
                {
                    int completionCount = GameManager.Instance.ChallengeTypeCompletionCount(c.descriptionKey);
                    // 2 plus one per completion, capped at 5. The higher rate of 300 + 50 each
                    // pays 400 coins at 2 and 550 at 5.
                    int amount = Mathf.Min(2 + completionCount, 5);
                    c.requirement = amount;
                    c.descriptionReplaceStrings = new string[] { amount.ToString() };
                    c.endConditions = new Serializer.Mission.EndCondition[]
                    {
                        new Serializer.Mission.EndCondition(true, Serializer.Mission.EndConditionType.FlawlessVictories, amount)
                    };
                    c.rewards = new Serializer.Mission.Reward[]
                    {
                        new Serializer.Mission.Reward(Serializer.Mission.RewardType.Coins, 300 + amount * 50)
                    };
                };
            }
        ),
        Serializer.DailyChallenge.ChallengeWithAction(
            (Serializer.DailyChallenge dailyChallenge) =>
            {
                dailyChallenge.descriptionKey = "win_x_matches_in_a_row";
                dailyChallenge.completedChallengesRequired = 8;
                dailyChallenge.instantiationAction = (Serializer.DailyChallenge c) =>
                {
                    int completionCount = GameManager.Instance.ChallengeTypeCompletionCount(c.descriptionKey);
                    // Same ramp as the flawless template, 2 up to 5 wins.
                    int amount = Mathf.Min(2 + completionCount, 5);
                    c.requirement = amount;
                    c.descriptionReplaceStrings = new string[] { amount.ToString() };
                    // The false-flagged LoseGames condition with a value of 1 goes with the wins
                    // condition. It is the only template with two end conditions.
                    c.endConditions = new Serializer.Mission.EndCondition[]
                    {
                        new Serializer.Mission.EndCondition(true, Serializer.Mission.EndConditionType.WinGames, amount),
                        new Serializer.Mission.EndCondition(false, Serializer.Mission.EndConditionType.LoseGames, 1),
                    };
                    c.rewards = new Serializer.Mission.Reward[]
                    {
                        new Serializer.Mission.Reward(Serializer.Mission.RewardType.Coins, 150 + amount * 20)
                    };
                };
            }
        )
        ,
        Serializer.DailyChallenge.ChallengeWithAction(
            (Serializer.DailyChallenge dailyChallenge) =>
            {
                dailyChallenge.descriptionKey = "get_score_x_with_y";
                dailyChallenge.completedChallengesRequired = 8;
                dailyChallenge.instantiationAction = (Serializer.DailyChallenge c) =>
                {
                    int completionCount = GameManager.Instance.ChallengeTypeCompletionCount(c.descriptionKey);
                    // 5 plus 3 per completion, capped at 25. A count of 6 gives 23, and a count of
                    // 7 would give 26, which is capped to 25.
                    int amount = Mathf.Min(5 + completionCount * 3, 25);
                    Serializer.PlayerDataObject playerData = PlayerDataManager.Instance.PlayerData;
                    int ID = playerData.openCarIds.ToArray()[UnityEngine.Random.Range(0, playerData.openCarIds.Count)];
                    c.requiredP1CarID = ID;
                    string localizationKey = GameManager.Instance.GetCar(ID).localizationKey;
                    c.requirement = amount;
                    c.descriptionReplaceStrings = new string[] { amount.ToString(), LocalizationManager.Instance.GetString(localizationKey) };
                    c.endConditions = new Serializer.Mission.EndCondition[]
                    {
                        new Serializer.Mission.EndCondition(true, Serializer.Mission.EndConditionType.KothScore, amount)
                    };
                    // 200 + 30 per point, from 350 coins at 5 points to 950 at the cap.
                    c.rewards = new Serializer.Mission.Reward[]
                    {
                        new Serializer.Mission.Reward(Serializer.Mission.RewardType.Coins, 200 + amount * 30)
                    };
                };
            }
        ),
        Serializer.DailyChallenge.ChallengeWithAction(
            (Serializer.DailyChallenge dailyChallenge) =>
            {
                dailyChallenge.descriptionKey = "get_score_x_in_y";
                dailyChallenge.completedChallengesRequired = 8;
                dailyChallenge.instantiationAction = (Serializer.DailyChallenge c) =>
                {
                    int completionCount = GameManager.Instance.ChallengeTypeCompletionCount(c.descriptionKey);
                    int amount = Mathf.Min(5 + completionCount * 3, 25);
                    Serializer.PlayerDataObject playerData = PlayerDataManager.Instance.PlayerData;
                    // Counts failed draws so the search for a KotH arena stops after 100 tries.
                    int arenaChecksAllowed = 0;
                    bool suitableArenaFound = false;
                    int ID = 0;
                    // Draws random unlocked arenas until one has AllowedInKoth set. After 100
                    // failed draws the loop ends and keeps the last arena drawn, even if that
                    // arena is not allowed in KotH.
                    do
                    {
                        ID = playerData.openLevelIds.ToArray()[UnityEngine.Random.Range(0, playerData.openLevelIds.Count)];
                        // Each check calls GetLevel again for the drawn id. The break leaves the
                        // loop as soon as a suitable arena is found.
                        if (GameManager.Instance.GetLevel(ID).AllowedInKoth)
                        {
                            suitableArenaFound = true;
                            break;
                        }
                        arenaChecksAllowed++;
                    } while (!suitableArenaFound && arenaChecksAllowed < 100);
                    // The arena from the loop becomes the required arena and also supplies the
                    // name shown in the description.
                    c.requiredArenaID = ID;
                    string localizationKey = GameManager.Instance.GetLevel(ID).NameKey;
                    c.requirement = amount;
                    c.descriptionReplaceStrings = new string[] { amount.ToString(), LocalizationManager.Instance.GetString(localizationKey) };
                    c.endConditions = new Serializer.Mission.EndCondition[]
                    {
                        new Serializer.Mission.EndCondition(true, Serializer.Mission.EndConditionType.KothScore, amount)
                    };
                    c.rewards = new Serializer.Mission.Reward[]
                    {
                        new Serializer.Mission.Reward(Serializer.Mission.RewardType.Coins, 150 + amount * 20)
                    };
                };
            }
        ),
        Serializer.DailyChallenge.ChallengeWithAction(
            (Serializer.DailyChallenge dailyChallenge) =>
            {
                dailyChallenge.descriptionKey = "win_x_matches_flawless_with_y";
                dailyChallenge.completedChallengesRequired = 8;
                dailyChallenge.instantiationAction = (Serializer.DailyChallenge c) =>
                {
                    int completionCount = GameManager.Instance.ChallengeTypeCompletionCount(c.descriptionKey);
                    // Combines the flawless ramp (2 up to 5) with a random owned car. It pays the
                    // highest reward: 400 + 50 per win, 500 to 650 coins.
                    int amount = Mathf.Min(2 + completionCount, 5);
                    Serializer.PlayerDataObject playerData = PlayerDataManager.Instance.PlayerData;
                    // Same random pick of an owned car as the other car-bound templates, and it
                    // throws in the same way when no cars are open.
                    int ID = playerData.openCarIds.ToArray()[UnityEngine.Random.Range(0, playerData.openCarIds.Count)];
                    c.requiredP1CarID = ID;
                    string localizationKey = GameManager.Instance.GetCar(ID).localizationKey;
                    c.requirement = amount;
                    c.descriptionReplaceStrings = new string[] { amount.ToString(), LocalizationManager.Instance.GetString(localizationKey) };
                    c.endConditions = new Serializer.Mission.EndCondition[]
                    {
                        new Serializer.Mission.EndCondition(true, Serializer.Mission.EndConditionType.FlawlessVictories, amount)
                    };
                    c.rewards = new Serializer.Mission.Reward[]
                    {
                        new Serializer.Mission.Reward(Serializer.Mission.RewardType.Coins, 400 + amount * 50)
                    };
                };
            }
        )
    };
}
