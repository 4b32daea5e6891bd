/*
 * Adds arena-specific data to ContentInfoScriptable: whether the arena is allowed in Koth, plus
 * lists of game mode and region restrictions read through properties.
 */
using UnityEngine;

public class ArenaContentInfoScriptable : ContentInfoScriptable
{
    #region Variables
	[SerializeField] protected bool _allowedInKoth;
    [SerializeField] protected Utils.GameMode[] _gameModeRestrictions;
    [SerializeField] protected RestrictedArenaEntry[] _regionRestrictions;
    /// <summary>
    /// Has no SerializeField, so Unity does not save it with the asset; only this class or a
    /// subclass can assign it.
    /// </summary>
    protected GameObject _mirroredPrefab;

    #endregion

    #region Properties
    public bool AllowedInKoth
    {
        get { return _allowedInKoth; }
        private set { _allowedInKoth = value; }
    }

    public Utils.GameMode[] GameModeRestrictions => _gameModeRestrictions;

    public RestrictedArenaEntry[] RegionRestrictions => _regionRestrictions;
    
    public GameObject MirroredPrefab => _mirroredPrefab;
    #endregion
}
