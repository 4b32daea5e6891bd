/*
 * Numeric identifiers for arena hazard and sign elements, with None as 0.
 */
using UnityEngine;

public enum ArenaElementID
{
    None = 0,
    LeftSpikeWall = 1,
    RightSpikeWall = 2,
    SkullSign = 3,
}
