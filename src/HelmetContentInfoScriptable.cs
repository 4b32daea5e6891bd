/*
 * Extends the generic item info with helmet-only data: a red-side prefab and thumbnail next to the
 * inherited ones, and a list of region restriction entries. All three are serialized and read-only
 * from outside.
 */
using Utils;

using UnityEngine;

public class HelmetContentInfoScriptable : ContentInfoScriptable
{
    // RedPrefab
    [SerializeField]
    protected GameObject _redPrefab;

    public GameObject RedPrefab
    {
        get { return this._redPrefab; }
    }

    // ThumbRed
    [SerializeField]
    protected Sprite _redThumb;

    public Sprite ThumbRed
    {
        get { return this._redThumb; }
    }

    // RegionRestrictions
    [SerializeField]
    protected RestrictedHelmetEntry[] _restrictions;

    public RestrictedHelmetEntry[] RegionRestrictions
    {
        get { return this._restrictions; }
    }
}
