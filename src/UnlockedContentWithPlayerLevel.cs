using UnityEngine;

public enum UnlockedContentWithPlayerLevel
{
    ClassisGameMode         = 0,
    /// <summary>
    /// MissionGameMode and RaidBossGameMode are both 2, so they compare equal and ToString cannot
    /// tell them apart.
    /// </summary>
    MissionGameMode         = 2,
    SuperStarStadiumGameMode = 4, // ITS like king of the hill, but without the hill. Players with higher mph score higher
    KingOfTheHillGameMode   = 3,
    RaidBossGameMode        = 2
}
