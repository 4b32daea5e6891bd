using UnityEngine;

/// <summary>
/// Class for creating a Scriptable Object for Arenas Props.
/// </summary>
public class ArenaPropInfoScriptable : ScriptableObject
{
    #region Variables
    /// <summary>
    /// Prop id that identifies this entry.
    /// </summary>
    [SerializeField] private ArenaPropID _id;
    [SerializeField] private GameObject _prefab;
    /// <summary>
    /// Restriction entries limiting where the prop may appear.
    /// </summary>
    [SerializeField] private RestrictedArenaPropEntry[] _restrictions;
    #endregion

    #region Properties
    public ArenaPropID ID => _id;
    public GameObject Prefab => _prefab;
    public RestrictedArenaPropEntry[] Restrictions => _restrictions;

    #endregion
}
