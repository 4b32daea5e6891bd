using UnityEngine;
using System;

public enum Rarity
{
    None         = 0,
    Common       = 1,
    Rare         = 2,
    Legendary    = 3,
    Achievement  = 4,
    IAP          = 5,
    Boss         = 6,
    Tournament   = 7,
}

/// <summary>
/// Names match Rarity but values do not. Legendary and Achievement are both 4, and IAP and Boss are
/// both 0, so ToString cannot tell them apart.
/// </summary>
public enum RarityExperience
{
    None        = 0,
    Common      = 2,
    Rare        = 3,
    Legendary   = 4,
    Achievement = 4,
    IAP         = 0,   // this is for shop IAP items that have no rarity originally. Formerly used in ExperienceManager.cs
    Boss        = 0    // this is for boss items that drop from boss battles.
}


[Serializable]
public struct RarityFrameEntry
{
    public Rarity  rarity;
    public Sprite  rarityFrame;
}
