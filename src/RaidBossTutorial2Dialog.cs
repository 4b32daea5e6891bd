/*
 * Fills the raid boss reward popup from the current RaidBossInfo each time it is enabled. For the
 * car and helmet loot it shows the thumbnail, localized name, rarity and a legendary shine. A slot
 * whose loot id is 0 or less is hidden. The description is formatted with the number of stages to
 * defeat.
 */
using UnityEngine;
using UnityEngine.UI;

public class RaidBossTutorial2Dialog : Popup
{
    [SerializeField]
    private Text _descriptionText;

    [SerializeField]
    private GameObject carSlot;

    [SerializeField]
    private GameObject helmetSlot;

    [SerializeField]
    private Image _carImage;

    [SerializeField]
    private Text _carText;

    [SerializeField]
    private Text _carRarity;

    [SerializeField]
    private Image _carShine;
    
    [SerializeField]
    private Image _helmetImage;

    [SerializeField]
    private Text _helmetText;

    [SerializeField]
    private Text _helmetRarity;

    [SerializeField]
    private Image _helmetShine;

    [SerializeField]
    private Sprite LegendaryShineSprite;

    protected override void OnEnable()
    {
        base.OnEnable();

        RaidBossInfo info = SingletonBase<PlayerDataManager>.Instance.RaidBossInfo;

        if (info.LootCar > 0) {
            CarContentInfoScriptable carContent = SingletonBase<ResourceManagerMono>.Instance.GetCarContentInfo(info.LootCar);
            _carImage.sprite = carContent.Thumb;
            // Only the car image is resized, to 1.5 times its sprite's bounds size. The helmet
            // image keeps its layout size.
            _carImage.GetComponent<RectTransform>().sizeDelta =  carContent.Thumb.bounds.size * 1.5f;

            _carText.text = SingletonBase<LocalizationManager>.Instance.GetString(carContent.NameKey);
            _carRarity.text = HelperMethods.GetRarityString(carContent.Rarity);
            // Only legendary loot swaps the shine sprite. Other rarities keep the sprite already
            // on the image.
            if (carContent.Rarity == Rarity.Legendary)
            {
                _carShine.sprite = LegendaryShineSprite;
            }
        } else {
            carSlot.SetActive(false);
        }

        if (info.LootHelmet > 0) {
            HelmetContentInfoScriptable helmetContent = SingletonBase<ResourceManagerMono>.Instance.GetHelmetContentInfo(info.LootHelmet);

            _helmetImage.sprite = helmetContent.Thumb;
            _helmetText.text = SingletonBase<LocalizationManager>.Instance.GetString(helmetContent.NameKey);
            _helmetRarity.text = HelperMethods.GetRarityString(helmetContent.Rarity);
            if (helmetContent.Rarity == Rarity.Legendary)
            {
                _helmetShine.sprite = LegendaryShineSprite;
            }
        } else {
            helmetSlot.SetActive (false);
        }

        _descriptionText.text = SingletonBase<LocalizationManager>.Instance.GetFormattedString("defeat_x_to_win", new string[] { info.StageCount.ToString() });
    }
}
