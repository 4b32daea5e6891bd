/*
 * Asset that pairs an ammo ID with a blue and a red prefab, all set in the inspector and exposed
 * read-only.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "AmmoContentInfo.asset", menuName = "Drive Ahead Assets/Ammo Content Info Asset")]
public class AmmoContentInfoScriptable : ScriptableObject
{
    [SerializeField] private AmmoID _id;
    [SerializeField] private GameObject _bluePrefab;
    [SerializeField] private GameObject _redPrefab;

    public AmmoID ID => _id;
    public GameObject BluePrefab => _bluePrefab;
    public GameObject RedPrefab => _redPrefab;
}
