/// <summary>
/// String constants, one per achievement, named achievement_ followed by the achievement's name in
/// lowercase words. For the first thirty-five constants, the value is that same name in uppercase
/// with the ACHIEVEMENT_ID_ prefix, so achievement_first_win holds ACHIEVEMENT_ID_FIRST_WIN. Since
/// they are const, the values are compiled into every place that uses them.
/// </summary>
public static class GPGSIds
{
    public const string achievement_sharing_is_caring = "ACHIEVEMENT_ID_SHARING_IS_CARING";
    public const string achievement_boom_headshot = "ACHIEVEMENT_ID_BOOM_HEADSHOT";
    public const string achievement_catch_a_ride = "ACHIEVEMENT_ID_CATCH_A_RIDE";
    public const string achievement_survivor = "ACHIEVEMENT_ID_SURVIVOR";
    public const string achievement_expert_crasher = "ACHIEVEMENT_ID_EXPERT_CRASHER";
    public const string achievement_galactic_conqueror = "ACHIEVEMENT_ID_GALACTIC_CONQUEROR";
    public const string achievement_expert_completionist = "ACHIEVEMENT_ID_EXPERT_COMPLETIONIST";
    public const string achievement_show_them_your_moves = "ACHIEVEMENT_ID_SHOW_THEM_YOUR_MOVES";
    public const string achievement_friendship_is_magic = "ACHIEVEMENT_ID_FRIENDSHIP_IS_MAGIC";
    public const string achievement_beginner_completionist = "ACHIEVEMENT_ID_BEGINNER_COMPLETIONIST";
    public const string achievement_just_a_flesh_wound = "ACHIEVEMENT_ID_JUST_A_FLESH_WOUND";
    public const string achievement_flawless_victory = "ACHIEVEMENT_ID_FLAWLESS_VICTORY";
    public const string achievement_skilled_crasher = "ACHIEVEMENT_ID_SKILLED_CRASHER";
    public const string achievement_master_survivor = "ACHIEVEMENT_ID_MASTER_SURVIVOR";
    public const string achievement_abduction = "ACHIEVEMENT_ID_ABDUCTION";
    public const string achievement_master_crasher = "ACHIEVEMENT_ID_MASTER_CRASHER";
    public const string achievement_you_spin_me_round = "ACHIEVEMENT_ID_YOU_SPIN_ME_ROUND";
    public const string achievement_first_win = "ACHIEVEMENT_ID_FIRST_WIN";
    public const string achievement_first_contact = "ACHIEVEMENT_ID_FIRST_CONTACT";
    public const string achievement_beginner_crasher = "ACHIEVEMENT_ID_BEGINNER_CRASHER";
    public const string achievement_dream_crusher = "ACHIEVEMENT_ID_DREAM_CRUSHER";
    public const string achievement_headhunter = "ACHIEVEMENT_ID_HEADHUNTER";
    public const string achievement_skilled_completionist = "ACHIEVEMENT_ID_SKILLED_COMPLETIONIST";
    public const string achievement_divine_retribution = "ACHIEVEMENT_ID_DIVINE_RETRIBUTION";
    public const string achievement_collector = "ACHIEVEMENT_ID_COLLECTOR";
    public const string achievement_sniper = "ACHIEVEMENT_ID_SNIPER";
    public const string achievement_bad_moon_rising = "ACHIEVEMENT_ID_BAD_MOON_RISING";
    public const string achievement_master_completionist = "ACHIEVEMENT_ID_MASTER_COMPLETIONIST";
    public const string achievement_expert_survivor = "ACHIEVEMENT_ID_EXPERT_SURVIVOR";
    public const string achievement_world_tour = "ACHIEVEMENT_ID_WORLD_TOUR";
    public const string achievement_christmas_savior = "ACHIEVEMENT_ID_CHRISTMAS_SAVIOR";
    public const string achievement_hot_potato = "ACHIEVEMENT_ID_HOT_POTATO";
    public const string achievement_winter_wonderland = "ACHIEVEMENT_ID_WINTER_WONDERLAND";
    public const string achievement_epic_fail = "ACHIEVEMENT_ID_EPIC_FAIL";
    public const string achievement_pumpkin_king = "ACHIEVEMENT_ID_PUMPKIN_KING";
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
