/*
 * Numeric identifiers for props that can be placed in an arena, including pickables, obstacles,
 * boosters and platforms. Every value is given explicitly, so the declaration order does not set
 * any number, and the values are not listed in numeric order.
 */
using UnityEngine;

public enum ArenaPropID
{
    //related to maps
    None                    = -1,
    /// <summary>
    /// Random is 0 and None is -1, so None sits outside the 0 to 38 range used by every other
    /// member.
    /// </summary>
    Random                  = 0,
	cheese_pickable         = 10,
    cone                    = 11,
    cow_pickable            = 12,
    crab                    = 13,
    dino_bone               = 14,
    dino_skull              = 15,
    egg_pickable            = 16,
    firework_cannon         = 17,
    flag_pickable           = 18,
	time_flag_pickable      = 19,
    /// <summary>
    /// The values 1 to 9 are spread through the list, ending with chalice_pickable; together with
    /// 10 to 38 above, each value from 0 to 38 is used exactly once.
    /// </summary>
    beach_ball              = 1,
    floating_naval_mine     = 20,
    lemonade_pickable       = 21,
    big_loose_tyre          = 22,
    colapsed_loose_tyre     = 23,
    small_loose_tyre        = 24,
    mine                    = 25,
    naval_mine              = 26,
    penguin                 = 27,
    present_pickable        = 28,
    cow                     = 29,
    push_beam_platform      = 2,
    ramp                    = 30,
    rocket_ramp             = 31,
    large_snow_ball         = 32,
    small_snow_ball         = 33,
    steel_barrel            = 34,
    trophy_pickable         = 35,
    tyre_pile               = 36,
    large_wooden_box        = 37,
    small_wooden_box        = 38,
    pull_beam_platform      = 3,
    bolt_pickable           = 4, 
    booster_field           = 5,
    left_booster            = 6,
    right_booster           = 7,
    two_sided_booster       = 8,
    chalice_pickable        = 9,
}
