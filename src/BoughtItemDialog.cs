/*
 * Shows a reward dialog for a newly received item. One of two SetUp overloads fills the texts,
 * image and rarity styling and records whether a bolt reward and a close animation apply. Open
 * then plays the appear animation and sounds, and clicking the button found under the dialog runs
 * Close. The content overload derives rarity text, glow and frame from the item's rarity, while
 * the text overload takes ready-made strings and always uses legendary styling. Open reads the
 * bolt flag that SetUp sets, so SetUp has to come first for the duplicate animation to play.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoughtItemDialog : DADialog
{
    public Text Title;
    public Text ItemName;
    public Text ItemRarity;
    public Text BoltText;
    public Image DialogImage;
    public GameObject ImagePanel;
    public GameObject InfoPanel;
    public GameObject TitlePanel;
    public GameObject BoltPanel;
    public GameObject BoltParticles;
    /// <summary>
    /// Hidden in Awake and by the content SetUp. Only the text SetUp with UseCoinParticles turns it
    /// on.
    /// </summary>
    public GameObject CoinParticles;
    /// <summary>
    /// When assigned, Open plays it together with an extra blast sound.
    /// </summary>
    public ParticleSystem CraftFinishExplosion;

    public Image glow;
    public Image infoPanelFrame;

    public Color legendaryColor;
    public Sprite glowCommon;
    public Sprite glowRare;
    public Sprite glowLegendary;
    public Sprite frameCommon;
    public Sprite frameRare;
    public Sprite frameLegendary;

    private Button _button;
    /// <summary>
    /// Set by either SetUp when the bolt reward is above zero. Open then picks the duplicate appear
    /// animation and the bolt particles.
    /// </summary>
    private bool _boltRewardActive = false;
    /// <summary>
    /// Chooses in Close between the base scale-out close and an immediate destroy.
    /// </summary>
    private bool _UseCloseAnim;

    public void Awake()
    {
        CoinParticles.SetActive( false );
    }

    /// <summary>
    /// The title and the item's localization key are looked up through LocalizationManager. A
    /// boltReward of zero or less leaves BoltText untouched and the bolt flag unset.
    /// </summary>
    public void SetUp( string title, ContentInfoScriptable content, Sprite dialogSprite, int boltReward = 0, bool useCloseAnimation = false )
    {
        if ( Title != null )
        {
            Title.text = LocalizationManager.Instance.GetString( title );
            Title.color = legendaryColor;
        }

        if ( ItemName != null )
        {
            ItemName.text = LocalizationManager.Instance.GetString( content.LocalizationKey );
        }

        // Premium, achievement and boss items share the legendary glow and frame. Only true
        // Legendary also tints the rarity text, and Boss reuses the achievement label. Any other
        // rarity falls back to common styling.
        switch ( content.Rarity )
        {
            case Rarity.Common:
                ItemRarity.text = LocalizationManager.Instance.GetString( "common_rarity" );
                glow.sprite = glowCommon;
                infoPanelFrame.sprite = frameCommon;
                break;
            case Rarity.Rare:
                ItemRarity.text = LocalizationManager.Instance.GetString( "rare_rarity" );
                glow.sprite = glowRare;
                infoPanelFrame.sprite = frameRare;
                break;
            case Rarity.Legendary:
                ItemRarity.text = LocalizationManager.Instance.GetString( "legendary_rarity" );
                ItemRarity.color = legendaryColor;
                glow.sprite = glowLegendary;
                infoPanelFrame.sprite = frameLegendary;
                break;
            case Rarity.IAP:
                ItemRarity.text = LocalizationManager.Instance.GetString( "premium_rarity" );
                glow.sprite = glowLegendary;
                infoPanelFrame.sprite = frameLegendary;
                break;
            case Rarity.Achievement:
                ItemRarity.text = LocalizationManager.Instance.GetString( "achievement_rarity" );
                glow.sprite = glowLegendary;
                infoPanelFrame.sprite = frameLegendary;
                break;
            case Rarity.Boss:
                ItemRarity.text = LocalizationManager.Instance.GetString( "achievement_rarity" );
                glow.sprite = glowLegendary;
                infoPanelFrame.sprite = frameLegendary;
                break;
            default:
                ItemRarity.text = LocalizationManager.Instance.GetString( "common_rarity" );
                glow.sprite = glowCommon;
                infoPanelFrame.sprite = frameCommon;
                break;
        }

        if ( DialogImage != null )
        {
            DialogImage.sprite = dialogSprite;
            // Enlarges the image per item type; for example, helmets are drawn at twice their
            // size. Other types keep whatever scale the transform already has.
            switch ( content.ItemType )
            {
                case Utils.ItemType.Car:
                    DialogImage.transform.localScale = new Vector3( 1.4f, 1.4f, 1f );
                    break;
                case Utils.ItemType.Helmet:
                    DialogImage.transform.localScale = new Vector3( 2f, 2f, 1f );
                    break;
                case Utils.ItemType.Level:
                    DialogImage.transform.localScale = new Vector3( 1.7f, 1.7f, 1f );
                    break;
                default:
                    break;
            }
        }

        if ( BoltText != null && boltReward > 0 )
        {
            BoltText.text = boltReward.ToString();
        }

        _UseCloseAnim = useCloseAnimation;
        if ( boltReward > 0 )
        {
            _boltRewardActive = true;
        }

        if ( CoinParticles != null )
        {
            CoinParticles.SetActive( false );
        }

        // Takes the first Button on this object or its children, and clicking it runs this
        // dialog's Close.
        _button = gameObject.GetComponentInChildren<Button>();
        _button.onClick.AddListener( () => { Close(); } );
    }

    /// <summary>
    /// For rewards that are not content items. itemName is shown as given, itemDescription is
    /// localized into the rarity line, and the image is always scaled to 1.6.
    /// </summary>
    public void SetUp( string title, string itemName, string itemDescription, Sprite itemSprite,
                        bool useCloseAnimation = false, bool UseCoinParticles = false, int boltreward = 0 )
    {
        if ( Title != null )
        {
            Title.text = LocalizationManager.Instance.GetString( title );
            Title.color = legendaryColor;
        }

        if ( ItemName != null )
        {
            ItemName.text = itemName;
        }

        if ( ItemRarity != null )
        {
            ItemRarity.text = LocalizationManager.Instance.GetString( itemDescription );
        }

        if ( DialogImage != null )
        {
            DialogImage.sprite = itemSprite;
            DialogImage.transform.localScale = new Vector3( 1.6f, 1.6f, 1f );
        }

        if ( CoinParticles != null && UseCoinParticles )
        {
            CoinParticles.SetActive( true );
        }

        if ( boltreward > 0 )
        {
            if(BoltText != null)
            {
                BoltText.text = boltreward.ToString();
            }
            _boltRewardActive = true;
        }

        // This overload styles the dialog as legendary whatever the reward is.
        ItemRarity.color = legendaryColor;
        glow.sprite = glowLegendary;
        infoPanelFrame.sprite = frameLegendary;

        _UseCloseAnim = useCloseAnimation;
        _button = gameObject.GetComponentInChildren<Button>();
        _button.onClick.AddListener( () => { Close(); } );
    }


    public override void Open()
    {
        base.Open();

        // A bolt reward switches to the duplicate appear animation and starts the bolt particles.
        // Otherwise the plain appear animation runs. Either one runs on top of the scale-in
        // started by base.Open.
        if ( BoltPanel != null && _boltRewardActive )
        {
            GetComponent<CoroutineController>().RunAnimations( "appear_duplicate", false, false );
            BoltParticles.SetActive( true );
            BoltParticles.GetComponent<CoroutineAnimation>().RunAnimation( false );
        } else
        {
            GetComponent<CoroutineController>().RunAnimations( "appear", false, false );
        }

        if ( CraftFinishExplosion != null )
        {
            CraftFinishExplosion.Play();
            AudioManager.Instance.FXPlayOneShot( "Legendary loot blast v1", 2f, 1f, 0f, true );
        }
        
        AudioManager.Instance.FXPlayOneShot( "New Item", true );
    }

    public override void Close ()
    {
        // With the close animation, the base class scales out and destroys afterwards. Without it,
        // the next queued dialog is requested and this object is destroyed at once.
        if ( _UseCloseAnim ) 
        { 
            base.Close();
        } else
        {
            if ( DADialogManager.Instance != null )
            {
                DADialogManager.Instance.NextDialog();
            }
            Destroy( transform.gameObject );
        }
    }
}
