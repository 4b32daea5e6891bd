/*
 * Slot button controller with a third, not-available button. Owned items show the name button.
 * Unowned items show the action button while IsHotwheelsEventActive returns true, and the
 * not-available button otherwise. Every child CollectionButton is refreshed afterwards.
 */
using UnityEngine;
using System;

public class CollectionHWSlotButtonController : CollectionSlotButtonController
{
    public GameObject _notAvailableButton;

    public override void Refresh()
    {

        // base.Refresh is not called, so this method alone sets the visibility of all three
        // buttons.
        CollectionSlotController collectionSlot = GetComponentInParent<CollectionSlotController>();
        ContentInfoScriptable info = ResourceManagerMono.Instance.GetContentInfoForItem(collectionSlot.itemType, collectionSlot.id);
        
        if (info != null)  {
            if (PlayerDataManager.Instance.PlayerHasContentItem(info.ItemType, info.ID))
            {
                nameButton.SetActive(true);
                actionButton.SetActive(false);
                _notAvailableButton.SetActive(false);
            }
            else
            {
                nameButton.SetActive(false);
                
                if (DriveAheadStoreAssets.IsHotwheelsEventActive(default(DateTime)))
                {
                    actionButton.SetActive(true);
                    _notAvailableButton.SetActive(false);
                }
                else
                {
                    actionButton.SetActive(false);
                    _notAvailableButton.SetActive(true);
                }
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
