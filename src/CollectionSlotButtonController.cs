/*
 * Chooses which of a slot's two buttons is visible: the name button when the player owns the
 * slot's item, and the action button otherwise. It then refreshes every CollectionButton below it
 * so their labels and states match.
 */
using UnityEngine;

public class CollectionSlotButtonController : MonoBehaviour
{
    public GameObject nameButton;
    public GameObject actionButton;

    public virtual void Refresh()
    {
        CollectionSlotController collectionSlot = GetComponentInParent<CollectionSlotController>();
        ContentInfoScriptable info = ResourceManagerMono.Instance.GetContentInfoForItem(collectionSlot.itemType, collectionSlot.id);

        if (info != null)
        {
            if (PlayerDataManager.Instance.PlayerHasContentItem(info.ItemType, info.ID))
            {
                nameButton.SetActive(true);
                actionButton.SetActive(false);
            }
            else
            {
                nameButton.SetActive(false);
                actionButton.SetActive(true);
            }
        }

        // This runs even when info is null, so the buttons refresh but keep their previous
        // visibility.
        CollectionButton[] buttons = GetComponentsInChildren<CollectionButton>();
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].Refresh();
        }
    }
}
