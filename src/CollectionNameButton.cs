/*
 * On each Refresh, labels the button with the parent slot's item name, localized through the
 * item's LocalizationKey.
 */
using UnityEngine;
using UnityEngine.UI;

public class CollectionNameButton : CollectionButton
{

    public override void Refresh()
    {
        base.Refresh();

        CollectionSlotController collectionSlot = GetComponentInParent<CollectionSlotController>();
        ContentInfoScriptable info = ResourceManagerMono.Instance.GetContentInfoForItem(collectionSlot.itemType, collectionSlot.id);

        GetComponentInChildren<Text>().text = LocalizationManager.Instance.GetString(info.LocalizationKey);
    }
}
