/*
 * Holds one particle effect, keyed by ParticleEffectID, with separate blue and red prefab
 * variants. It does not inherit the item info base, so it carries no rarity, theme or price.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Drive Ahead Assets/Particle Effect Content Info Asset", fileName = "ParticleEffectContentInfo.asset")]
public class ParticleEffectContentInfoScriptable : ScriptableObject
{
    [SerializeField]
    private ParticleEffectID _id;
    public ParticleEffectID ID => this._id;

    [SerializeField]
    private GameObject _bluePrefab;
    public GameObject BluePrefab => this._bluePrefab;

    [SerializeField]
    private GameObject _redPrefab;
    public GameObject RedPrefab => this._redPrefab;
}
