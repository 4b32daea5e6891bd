/*
 * Reward popup. SetUp fills the title, item name and optional win-condition text, then picks a
 * rarity label, glow and frame by content.Rarity. It scales the image by item type and hooks Close
 * to the first child Button. Open plays the "appear" animation and a sound. Close either runs the
 * base animated close or advances the dialog queue and destroys this object, depending on the flag
 * stored by SetUp.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemRewardDialog : DADialog
{
    public Text Title;
    public Text ItemName;
    public Text WinCondition;
    public Text ItemRarity;

    public Image DialogImage;
    public Image glow;
    public Image infoPanelFrame;

    public Color legendaryColor;
    public Sprite glowCommon;
    public Sprite glowRare;
    public Sprite glowLegendary;

    public Sprite frameCommon;
    public Sprite frameRare;
    public Sprite frameLegendary;

    [SerializeField] private GameObject blackAreaBehindWinCondition;

    private Button _button;

    private bool _UseCloseAnim;

    public void Awake ()
    {
    }

    public void SetUp (string title, ContentInfoScriptable content, Sprite dialogSprite, string localizedDescription = "", bool useCloseAnimation = false)
    {
        if (Title != null)
        {
            Title.text = LocalizationManager.Instance.GetString(title);
            // The title takes legendaryColor whatever the item's rarity.
            Title.color = legendaryColor;
        }

        if (ItemName != null)
        {
            ItemName.text = LocalizationManager.Instance.GetString(content.LocalizationKey);
        }

        if (WinCondition != null)
        {
            // With no description, both the text and its black backing are hidden.
            if (string.IsNullOrEmpty(localizedDescription))
            {
                WinCondition.gameObject.SetActive(false);
                blackAreaBehindWinCondition.SetActive(false);
            }
            else
            {
                WinCondition.text = localizedDescription;
            }
        }

        // IAP and Achievement reuse the legendary sprites, only Legendary tints the rarity text,
        // and any other rarity falls back to common.
        switch (content.Rarity)
        {
            case Rarity.Common:
                ItemRarity.text = LocalizationManager.Instance.GetString("common_rarity");
                glow.sprite = glowCommon;
                infoPanelFrame.sprite = frameCommon;
                break;
            case Rarity.Rare:
                ItemRarity.text = LocalizationManager.Instance.GetString("rare_rarity");
                glow.sprite = glowRare;
                infoPanelFrame.sprite = frameRare;
                break;
            case Rarity.Legendary:
                ItemRarity.text = LocalizationManager.Instance.GetString("legendary_rarity");
                ItemRarity.color = legendaryColor;
                glow.sprite = glowLegendary;
                infoPanelFrame.sprite = frameLegendary;
                break;
            case Rarity.IAP:
                ItemRarity.text = LocalizationManager.Instance.GetString("premium_rarity");
                glow.sprite = glowLegendary;
                infoPanelFrame.sprite = frameLegendary;
                break;
            case Rarity.Achievement:
                ItemRarity.text = LocalizationManager.Instance.GetString("achievement_rarity");
                glow.sprite = glowLegendary;
                infoPanelFrame.sprite = frameLegendary;
                break;
            default:
                ItemRarity.text = LocalizationManager.Instance.GetString("common_rarity");
                glow.sprite = glowCommon;
                infoPanelFrame.sprite = frameCommon;
                break;
        }

        if (DialogImage != null)
        {
            DialogImage.sprite = dialogSprite;

            // Types not listed keep their current scale.
            switch (content.ItemType)
            {
                case Utils.ItemType.Car:
                    DialogImage.transform.localScale = new Vector3 (1.4f, 1.4f, 1);
                    break;
                case Utils.ItemType.Helmet:
                    DialogImage.transform.localScale = new Vector3 (2f, 2f, 1);
                    break;
                case Utils.ItemType.Level:
                    DialogImage.transform.localScale = new Vector3 (1.7f, 1.7f, 1);
                    break;
                default:
                    break;
            }
        }

        this._UseCloseAnim = useCloseAnimation;

        // AddListener appends, so each SetUp call on the same dialog registers one more Close.
        _button = gameObject.GetComponentInChildren<Button>();
        _button.onClick.AddListener(delegate { Close(); });
    }

    public override void Open()
    {
        base.Open();
        GetComponent<CoroutineController>().RunAnimations("appear", false, false);
        
        AudioManager.Instance.FXPlayOneShot("New Item",true);
    }

    public override void Close()
    {
        if (_UseCloseAnim)
        {
            base.Close();
        }
        else
        {
            // Moves the queue to the next dialog first; Unity then destroys this object at the end
            // of the frame.
            DADialogManager.Instance.NextDialog();
            Destroy(transform.gameObject);
        }
    }

    void cos()
    {
        Close();
    }
}
