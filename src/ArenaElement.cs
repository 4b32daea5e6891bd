/*
 * At startup, optionally replaces this element with another prefab when the resource manager marks
 * its identifier as restricted.
 */
using UnityEngine;

public class ArenaElement : MonoBehaviour {
    [SerializeField]
    private ArenaElementID _arenaElementID;
    public ArenaElementID ArenaElementID { get { return _arenaElementID; } }

    [SerializeField]
    private bool _checkRestrictionsAtStartUp;

    private void Start() {
        if (_checkRestrictionsAtStartUp && SingletonBase<ResourceManagerMono>.Instance.IsRestrictedArenaElement(ArenaElementID)) {
            ArenaElementInfo info = SingletonBase<ResourceManagerMono>.Instance.GetArenaElementInfo(ArenaElementID);
            if (info != null) {
                Instantiate(info.Prefab, transform.position, Quaternion.identity, transform.parent);
            }

            // The object is destroyed even when no info is found, which leaves no replacement.
            Destroy(gameObject);
        }
    }
}
