using UnityEngine;
using UnityEngine.UI;

public class CollectionSlotContentController : MonoBehaviour
{
    public Image thumb;

    public void Refresh()
    {
        CollectionSlotController collectionSlot = GetComponentInParent<CollectionSlotController>();
        ContentInfoScriptable info = ResourceManagerMono.Instance.GetContentInfoForItem(collectionSlot.itemType, collectionSlot.id);

        // Owned items show at full colour, unowned ones darkened to 20% brightness with full
        // alpha. With no info, the colour stays as it was.
        if (info == null) return;
        if (PlayerDataManager.Instance.PlayerHasContentItem(info.ItemType, info.ID))
        {
            thumb.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
        }
        else
        {
            thumb.color = new Color(0.2f, 0.2f, 0.2f, 1.0f);
        }
    }
}
