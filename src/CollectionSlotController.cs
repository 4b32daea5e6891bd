/*
 * One collection entry, identified by itemType and id. On Start and on each Refresh, it either
 * replaces itself with an empty slot when the item is restricted, or refreshes its thumbnail and
 * then its button controller.
 */
using UnityEngine;

public class CollectionSlotController : MonoBehaviour
{
    public int id;
    public Utils.ItemType itemType;
    public int BoltPrice {
        get {
            // Reads ContentInfo twice, so each access repeats the lookup by type.
            return RewardValues.GetRarityBoltPrice(ContentInfo.Rarity, ContentInfo.Theme);
        }
    }

    public ContentInfoScriptable ContentInfo {
        get {
            switch(itemType)
            {
                case Utils.ItemType.Car:
                    return ResourceManagerMono.Instance.GetCarContentInfo(id);
                case Utils.ItemType.Helmet:
                    return ResourceManagerMono.Instance.GetHelmetContentInfo(id);
                case Utils.ItemType.Level:
                    return ResourceManagerMono.Instance.GetArenaContentInfo(id);
                default:
                    return null;
            }
        }
    }

    private bool _childrenActive = false;

    private void Start()
    {
        Refresh();
    }

    public void Refresh()
    {
        Debug.Log("Refresh " + gameObject.name);

        bool itemRestricted = ResourceManagerMono.Instance.IsRestrictedItem(itemType, id);
        if (itemRestricted)
        {
            // The empty slot is created before Destroy, which takes effect at the end of the
            // frame, so the page keeps the same number of slots.
            GetComponentInParent<CollectionPageController>().CreateEmptySlot();
            Destroy(gameObject);
        }
        else
        {
            // Both controllers must exist under the slot, or these calls throw.
            GetComponentInChildren<CollectionSlotContentController>().Refresh();
            GetComponentInChildren<CollectionSlotButtonController>().Refresh();
        }
    }

    public void ChangeActiveStatusOfChildrenTo(bool activeStatus)
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(activeStatus);
        }
        _childrenActive = activeStatus;
    }
}
