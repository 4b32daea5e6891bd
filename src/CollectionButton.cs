/*
 * Base class for buttons inside a collection slot. The first Refresh wires the sibling
 * SoundButton's click to OnCollectionButtonOnClick, and the default click opens the content info
 * dialog for the parent slot's item.
 */
using UnityEngine;
using UnityEngine.Events;

public class CollectionButton : MonoBehaviour
{
    private bool isInitialized = false;

    public virtual void InitCollectionButton()
    {
        SoundButton button = GetComponent<SoundButton>();
        if (button != null)
        {
            button.onClick.AddListener(new UnityAction(()=>{
                OnCollectionButtonOnClick();
            }));
        }
    }

    public virtual void Refresh()
    {
        // The flag makes sure the listener is added only once; without it, each Refresh would add
        // another listener and one click would open several dialogs.
        if (!isInitialized)
        {
            InitCollectionButton();
            isInitialized = true;
        }
    }

    public virtual void OnCollectionButtonOnClick()
    {
        Debug.Log("collection button on click");

        CollectionSlotController collectionSlot = GetComponentInParent<CollectionSlotController>();

        int id = collectionSlot.id;
        Utils.ItemType type = collectionSlot.itemType;

        ContentInfoScriptable info = ResourceManagerMono.Instance.GetContentInfoForItem(type, id);
        if (info != null)
        {
            GetComponentInParent<InventoryScrollView>().DialogManager.ShowContentItemInfoDialog(info, true);
        }
        else
        {
            Debug.LogError("ERROR! couldn't find info for " + type.ToString() + " with id " + id);
        }
    }
}
