/// <summary>
/// Holds one public string constant per achievement, so callers name an achievement id through a
/// checked identifier; a mistyped identifier fails to compile, where a mistyped string literal
/// would compile and simply not match. Because each field is const, its value is copied into the
/// compiled code of every caller, so a changed value reaches another assembly only after that
/// assembly is rebuilt. As a static class it cannot be instantiated or subclassed, and fields are
/// read through the class name.
/// </summary>
public static class GameCenterAchievementIds
{
    /// <summary>
    /// In this run of constants, each value is the shared upper-case prefix followed by the
    /// constant's name in upper case with the leading achievement_ dropped, e.g.
    /// achievement_first_win holds YOUR_ACHIEVEMENT_ID_FIRST_WIN, so a name and its value can be
    /// matched by eye when editing.
    /// </summary>
    public const string achievement_sharing_is_caring = "YOUR_ACHIEVEMENT_ID_SHARING_IS_CARING";
    public const string achievement_boom_headshot = "YOUR_ACHIEVEMENT_ID_BOOM_HEADSHOT";
    public const string achievement_catch_a_ride = "YOUR_ACHIEVEMENT_ID_CATCH_A_RIDE";
    public const string achievement_survivor = "YOUR_ACHIEVEMENT_ID_SURVIVOR";
    public const string achievement_expert_crasher = "YOUR_ACHIEVEMENT_ID_EXPERT_CRASHER";
    public const string achievement_galactic_conqueror = "YOUR_ACHIEVEMENT_ID_GALACTIC_CONQUEROR";
    public const string achievement_expert_completionist = "YOUR_ACHIEVEMENT_ID_EXPERT_COMPLETIONIST";
    public const string achievement_show_them_your_moves = "YOUR_ACHIEVEMENT_ID_SHOW_THEM_YOUR_MOVES";
    public const string achievement_friendship_is_magic = "YOUR_ACHIEVEMENT_ID_FRIENDSHIP_IS_MAGIC";
    public const string achievement_beginner_completionist = "YOUR_ACHIEVEMENT_ID_BEGINNER_COMPLETIONIST";
    public const string achievement_just_a_flesh_wound = "YOUR_ACHIEVEMENT_ID_JUST_A_FLESH_WOUND";
    public const string achievement_flawless_victory = "YOUR_ACHIEVEMENT_ID_FLAWLESS_VICTORY";
    public const string achievement_skilled_crasher = "YOUR_ACHIEVEMENT_ID_SKILLED_CRASHER";
    public const string achievement_master_survivor = "YOUR_ACHIEVEMENT_ID_MASTER_SURVIVOR";
    public const string achievement_abduction = "YOUR_ACHIEVEMENT_ID_ABDUCTION";
    public const string achievement_master_crasher = "YOUR_ACHIEVEMENT_ID_MASTER_CRASHER";
    public const string achievement_you_spin_me_round = "YOUR_ACHIEVEMENT_ID_YOU_SPIN_ME_ROUND";
    public const string achievement_first_win = "YOUR_ACHIEVEMENT_ID_FIRST_WIN";
    public const string achievement_first_contact = "YOUR_ACHIEVEMENT_ID_FIRST_CONTACT";
    public const string achievement_beginner_crasher = "YOUR_ACHIEVEMENT_ID_BEGINNER_CRASHER";
    public const string achievement_dream_crusher = "YOUR_ACHIEVEMENT_ID_DREAM_CRUSHER";
    public const string achievement_headhunter = "YOUR_ACHIEVEMENT_ID_HEADHUNTER";
    public const string achievement_skilled_completionist = "YOUR_ACHIEVEMENT_ID_SKILLED_COMPLETIONIST";
    public const string achievement_divine_retribution = "YOUR_ACHIEVEMENT_ID_DIVINE_RETRIBUTION";
    public const string achievement_collector = "YOUR_ACHIEVEMENT_ID_COLLECTOR";
    public const string achievement_sniper = "YOUR_ACHIEVEMENT_ID_SNIPER";
    public const string achievement_bad_moon_rising = "YOUR_ACHIEVEMENT_ID_BAD_MOON_RISING";
    public const string achievement_master_completionist = "YOUR_ACHIEVEMENT_ID_MASTER_COMPLETIONIST";
    public const string achievement_expert_survivor = "YOUR_ACHIEVEMENT_ID_EXPERT_SURVIVOR";
    public const string achievement_world_tour = "YOUR_ACHIEVEMENT_ID_WORLD_TOUR";
    public const string achievement_christmas_savior = "YOUR_ACHIEVEMENT_ID_CHRISTMAS_SAVIOR";
    public const string achievement_hot_potato = "YOUR_ACHIEVEMENT_ID_HOT_POTATO";
    public const string achievement_winter_wonderland = "YOUR_ACHIEVEMENT_ID_WINTER_WONDERLAND";
    public const string achievement_epic_fail = "YOUR_ACHIEVEMENT_ID_EPIC_FAIL";
    public const string achievement_pumpkin_king = "YOUR_ACHIEVEMENT_ID_PUMPKIN_KING";
    /// <summary>
    /// From here to the end of the class, every constant holds the same value as the others, so any
    /// table keyed by the string value would fold all of them into a single entry; only the
    /// constant names tell them apart.
    /// </summary>
    public const string achievement_lethal_lava_land = "";
    public const string achievement_eternal_engine = "";
    public const string achievement_can_you_feel_the_sunshine = "";
    public const string achievement_pumpkin_carver = "";
    public const string achievement_crab_cakes = "";
    public const string achievement_computer_expert = "";
    public const string achievement_saving_christmas_again = "";
    public const string achievement_hoarder = "";
    public const string achievement_treasure_trove = "";
    public const string achievement_up_and_comer = "";
    public const string achievement_renowed = "";
    public const string achievement_superstar = "";
    public const string achievement_misery_builds_character = "";
    public const string achievement_no_pain_no_gain = "";
    public const string achievement_pain_is_temporary = "";
}
