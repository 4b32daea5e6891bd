/*
 * Asset mapping a collection category to an array of page GameObjects, both set in the inspector.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "CollectionCategory.asset", menuName = "Drive Ahead Assets/Collection Category Asset")]
public class CollectionCategoryScriptable : ScriptableObject
{
    [SerializeField] private CollectionCategory _category;
    [SerializeField] private GameObject[] _categoryPages;
    
    public CollectionCategory Category => _category;
    public GameObject[] CategoryPages => _categoryPages;
}
