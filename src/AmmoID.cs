/*
 * Numeric identifiers for each kind of ammunition, with fixed explicit values.
 */
using UnityEngine;

public enum AmmoID
{
    Bullet = 0,
    Laser = 1,
    SoccerBall = 2,
    SnowBall = 3,
    DoomsdayMissile = 4,
    Firework = 5,
    SwatBullet = 6,
    TanknatorMissile = 7,
	KrampusMissile = 8,
    DragonTankFirework = 9,
}
