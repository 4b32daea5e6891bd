/*
 * Collection button for achievement items. On each Refresh it looks up the parent slot's content
 * info and either makes the item clickable with its info icon shown, or marks it as coming soon
 * when the current theme excludes it. The icon and text objects come from the inspector or, if
 * unset, are found lazily under the child named Content.
 */
using UnityEngine;
using UnityEngine.UI;

public class CollectionAchievementButton : CollectionButton
{
    [SerializeField]
    GameObject infoIcon;
    [SerializeField]
    GameObject infoText;

    public GameObject InfoIcon
    {
        get {
            // Falls back to the first Image found on Content or its children and caches it;
            // Content must exist and hold an Image.
            if (infoIcon == null)
            {
                GameObject content = transform.Find("Content").gameObject;
                infoIcon = content.gameObject.GetComponentInChildren<Image>().gameObject;
            }
            return infoIcon;
        }
    }

    public GameObject InfoText
    {
        get {
            if (infoText == null)
            {
                GameObject content = transform.Find("Content").gameObject;
                Text tempText = content.gameObject.GetComponentInChildren<Text>();
                // Unlike InfoIcon, a missing Text returns null instead of throwing. Nothing is
                // cached in that case, so the search repeats on the next access.
                if (tempText == null)
                {
                    return null;
                }
                infoText = tempText.gameObject;
            }
            return infoText;
        }
    }

    public override void Refresh()
    {
        base.Refresh();
        CollectionSlotController collectionSlot = GetComponentInParent<CollectionSlotController>();
        ContentInfoScriptable info = ResourceManagerMono.Instance.GetContentInfoForItem(collectionSlot.itemType, collectionSlot.id);

        if (info != null)
        {
            // Items outside the current theme are shown as coming soon with the button's click
            // handling turned off. The other branch re-enables it once the theme allows the item.
            if (!info.IsAllowedInCurrentThemeTemplate())
            {
                Debug.Log("This item is limited to theme: " + info.exclusiveToThemeTemplate);
                SoundButton button = GetComponent<SoundButton>();

                button.enabled = false;
                InfoIcon.SetActive(false);

                InfoText.SetActive(true);
                InfoText.GetComponent<Text>().text = LocalizationManager.Instance.GetString("coming_soon");
            }
            else
            {
                // InfoText can be null here, so it is checked before use.
                if (InfoText != null)
                {
                    InfoText.SetActive(false);
                }
                GetComponent<SoundButton>().enabled = true;
                InfoIcon.SetActive(true);
            }

        }
        else
        {
            Debug.LogError("ERROR! Info is null");
        }
    }
}
