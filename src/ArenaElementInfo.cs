/*
 * Asset tying an arena element ID to its prefab and a list of restriction entries. All three are
 * set in the inspector and exposed read-only through properties.
 */
using UnityEngine;

/// <summary>
/// Class for creating a Scriptable Object for Arenas Elements.
/// </summary>
[CreateAssetMenu(fileName = "ContentInfo.asset", menuName = "Drive Ahead Assets/Data/Arena Element Info")]
public class ArenaElementInfo : ScriptableObject
{
    #region Variables
    [SerializeField] private ArenaElementID _id;
    [SerializeField] private GameObject _prefab;
    [SerializeField] private RestrictedArenaElementEntry[] _restrictions;
    #endregion

    #region Properties
    public ArenaElementID ID => _id;
    public GameObject Prefab => _prefab;
    public RestrictedArenaElementEntry[] Restrictions => _restrictions;

    #endregion
}
