/*
 * Asset holding a public, editable array of collection page order entries.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Collection Page Order ", menuName = "Collection Page/Collection Page Order Asset")]
public class CollectionPageOrder : ScriptableObject
{
    public CollectionPageOrderEntry[] entries;
}
