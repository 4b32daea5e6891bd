/*
 * Serializable read-only pair of a region and a sprite, set in the Inspector and matched against
 * the player's region by RegionImage.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public struct RegionalSprite
{
    [SerializeField]
    private CountryCodes _region;

    [SerializeField]
    private Sprite _sprite;

    public CountryCodes Region
    {
        get
        {
            return _region;
        }
    }

    public Sprite Sprite
    {
        get
        {
            return _sprite;
        }
    }
}
