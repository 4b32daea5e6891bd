/*
 * Buy button of a collection slot that shows the item's bolt price. Each Refresh picks one of
 * three looks: default when the player can afford the item, grayed when they cannot, and disabled
 * with a coming-soon label when the current theme excludes the item. Clicking opens the slot's
 * info dialog and advances the tutorial during its CraftVehicle step.
 */
using UnityEngine;
using UnityEngine.UI;

public class CollectionBuyButton : CollectionButton
{

    [Header("Default Button Graphics")]
    public Sprite defaultButtonGraphic;
    public SpriteState defaultButtonStateGraphics;
    
    [Header("Grayed Button Graphics")]
    public Sprite grayedButtonGraphic;
    public SpriteState grayedButtonStateGraphics;

    [SerializeField]
    private Sprite disabledButtonGraphic;
    [SerializeField]
    private SpriteState disabledButtonStateGraphics;

    private GameObject boltIcon;

    [Header("Unavailable Button")]
    private string textLocalizationKey = "coming_soon";

    public GameObject BoltIcon
    {
        get {
            // Lazily takes the first Image on Content or its children and caches it. The price
            // label is found separately, through GetComponentInChildren on the button itself.
            if (boltIcon == null)
            {
                GameObject content = transform.Find("Content").gameObject;
                boltIcon = content.gameObject.GetComponentInChildren<Image>().gameObject;
            }
            return boltIcon;
        }
    }

    public override void InitCollectionButton()
    {
        base.InitCollectionButton();
        Debug.Log(gameObject.name + " initialized");
    }

    public override void Refresh()
    {
        base.Refresh();
        CollectionSlotController collectionSlot = GetComponentInParent<CollectionSlotController>();
        ContentInfoScriptable info = ResourceManagerMono.Instance.GetContentInfoForItem(collectionSlot.itemType, collectionSlot.id);

        if (info != null)  {

            if (info.IsAllowedInCurrentThemeTemplate())
            {

                // The price depends on rarity and theme. The same value decides affordability
                // below, so the label and the graphic always agree.
                int price = RewardValues.GetRarityBoltPrice(info.Rarity, info.Theme);
                GetComponentInChildren<Text>().text = price.ToString();
                BoltIcon.SetActive(true);
                GetComponent<SoundButton>().enabled = true;
                
                // An unaffordable item keeps the button clickable; only the graphic turns gray, so
                // the info dialog still opens.
                if (PlayerDataManager.Instance.PlayerHasEnoughBolts(price))
                {
                    GetComponent<Image>().sprite = defaultButtonGraphic;
                    GetComponent<SoundButton>().spriteState = defaultButtonStateGraphics;
                }
                else
                {
                    GetComponent<Image>().sprite = grayedButtonGraphic;
                    GetComponent<SoundButton>().spriteState = grayedButtonStateGraphics;
                }
            }
            else
            {
                Debug.Log("This item is limited to theme: " + info.exclusiveToThemeTemplate);
                GetComponent<Image>().sprite = disabledButtonGraphic;
                SoundButton button = GetComponent<SoundButton>();
                button.spriteState = disabledButtonStateGraphics;
                // Disabling the SoundButton component stops clicks. Refresh sets it back to
                // enabled once the theme allows the item.
                button.enabled = false;

                GetComponentInChildren<Text>().text = LocalizationManager.Instance.GetString(textLocalizationKey);
                BoltIcon.SetActive(false);

            }
        }
        else
        {
            Debug.LogError("ERROR! Info is null");
        }
    }

    public override void OnCollectionButtonOnClick()
    {
        // Overrides the base click. It reads ContentInfo from the slot instead of looking the item
        // up by type and id, and it logs nothing when the info is missing.
        GetComponentInParent<InventoryScrollView>().DialogManager.ShowContentItemInfoDialog(GetComponentInParent<CollectionSlotController>().ContentInfo, true);

        // The tutorial advances only when its current step is CraftVehicle; any other step is left
        // as it is.
        if (TutorialSteps.CurrentStep is CraftVehicle)
        {
            TutorialSteps.CurrentStep.NextPhase();
        }
    }

}
