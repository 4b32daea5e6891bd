/*
 * Extends ContentInfoScriptable with a red prefab, a red thumbnail and a region restriction list.
 */
using UnityEngine;

public class CarContentInfoScriptable : ContentInfoScriptable
{
    #region Variables
    [SerializeField] protected GameObject _redPrefab;
    [SerializeField] protected RestrictedCarEntry[] _restrictions;
    [SerializeField] protected Sprite _redThumb;
    #endregion

    #region Properties
    public GameObject RedPrefab => _redPrefab;
    public RestrictedCarEntry[] RegionRestrictions => _restrictions;
    public Sprite ThumbRed => _redThumb;
    
    /// <summary>
    /// Not stored in the asset: each read asks the PlayerDataManager singleton whether the player
    /// has this ID.
    /// </summary>
    public bool IsOwned => SingletonBase<PlayerDataManager>.Instance.PlayerHasCar(ID);
    #endregion
}
