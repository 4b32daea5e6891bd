/*
 * Numeric identifiers for arena background themes, numbered consecutively from 0 to 10.
 */
using UnityEngine;

public enum ArenaBackgroundID
{
    Default = 0,
    China = 1,
    ChinaNight = 2,
    Dinosaur = 3,
    Football = 4,
    Halloween = 5,
    HotWheels = 6,
    Motordrome = 7,
    Robots = 8,
    Summer_2017 = 9,
    Winter = 10,
}
