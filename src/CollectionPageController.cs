/*
 * Holds a page of collection slots. RefreshPage refreshes each child slot, and CreateEmptySlot
 * adds an empty-slot prefab as a child; a slot calls it when it removes itself.
 */
using UnityEngine;

public class CollectionPageController : MonoBehaviour
{

    public void RefreshPage()
    {
        CollectionSlotController[] slots = GetComponentsInChildren<CollectionSlotController>();
        for (int i = 0; i < slots.Length; i++)
        {
            slots[i].Refresh();
        }
    }

    public void CreateEmptySlot()
    {
        GameObject emptyCollectionSlotPrefab = ResourceManagerMono.Instance.EmptyCollectionSlotPrefab();

        GameObject obj = (GameObject)Instantiate(emptyCollectionSlotPrefab, transform);
    }

}
