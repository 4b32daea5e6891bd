/*
 * Numeric identifiers for arena foreground effect layers such as weather and particles; None is 0,
 * and the other values run consecutively from 1 to 16.
 */
using UnityEngine;

public enum ArenaForeGroundID
{
    None = 0,
    Blizzard = 1,
    China = 2,
    FireSparkles = 3,
    Flames = 4,
    Fog = 5,
    Halloween = 6,
    HeartRain = 7,
    HeavyRain = 8,
    OilSmoke = 9,
    ShootingStars = 10,
    SnowRain = 11,
    TurboParticles = 12,
    Underwater = 13,
    PenguinArmy = 14,
    PenguinArmy2 = 15,
    BlizzardDark = 16,
}
