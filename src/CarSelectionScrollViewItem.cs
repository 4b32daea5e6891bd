/*
 * Shows one selectable item in a car-selection scroll list. CreateScrollViewItem sizes and tints
 * the image and sets either the label or the info button. When it is given several sprites, it
 * also starts a frame loop that Update then steps through. The info button opens either a purchase
 * popup for the helmet with id 999 or an achievement description popup through the parent
 * MenuHandler, and OnClick passes objectId to CarSelector.
 */
using UnityEngine;
using UnityEngine.UI;

public class CarSelectionScrollViewItem : ScrollViewItem
{
    protected CarScrollView scroll;
    public GameObject nameObj;
    public GameObject infobuttonObj;
    public GameObject imageObj;
    public GameObject questionMark;
    public GameObject trophyImage;
    public GameObject trophyLabel;
    public int objectId;
    public bool isLocked;
    [HideInInspector]
    public string name;
    [HideInInspector]
    public Sprite[] sprites;

    private Image _image;
    /// <summary>
    /// Seconds of real time that each rotating frame stays on screen.
    /// </summary>
    private float _rotateInterval = 0.5f;
    private bool rotate;
    private float _timer;
    private int _frame;
    private MenuHandler _menuHandlerScript;
    private Sprite[] rotatingSprites;

    void Update()
    {
        if (rotate)
        {
            // Dividing by timeScale turns scaled deltaTime back into real elapsed time, so the
            // frame loop keeps its pace in slow motion; at timeScale 0.5 a delta of 0.008 adds
            // 0.016.
            _timer += Time.deltaTime / Time.timeScale;

            if (_timer >= _rotateInterval)
            {
                _timer = 0;
                // _frame starts at 0 while CreateScrollViewItem already shows sprite[0], so the
                // first frame stays up for two intervals before sprite[1] appears. The rect is
                // resized on every step because frames may differ in size.
                _image.rectTransform.sizeDelta = new Vector2(rotatingSprites[_frame].rect.width, rotatingSprites[_frame].rect.height);
                _image.sprite = rotatingSprites[_frame];
                _frame++;
                if (_frame >= rotatingSprites.Length)
                {
                    _frame = 0;
                }
            }
        }
    }

    /// <summary>
    /// Stores the owning CarScrollView in the protected scroll field.
    /// </summary>
    public void setScrollParent(CarScrollView scroll)
    {
        this.scroll = scroll;
    }

    /// <summary>
    /// Must run before Update can animate, since it assigns _image and rotatingSprites. The sprite
    /// array needs at least one element: sprite[0] sets the initial size and picture, and any
    /// further elements turn on the frame loop.
    /// </summary>
    public virtual void CreateScrollViewItem(string name, Sprite[] sprite, bool hasButton, bool hasQuestionMark, bool locked, Utils.ItemType itemType, bool isBlue)
    {
        isLocked = locked;
        if (sprite == null)
        {
            Debug.LogError("No sprite for: "+name);
        }
        _image = imageObj.GetComponent<Image>();
        _image.rectTransform.sizeDelta = new Vector2(sprite[0].rect.width, sprite[0].rect.height);

        // Negating the x scale mirrors non-blue helmets horizontally while keeping their y scale.
        if (itemType == Utils.ItemType.Helmet && !isBlue)
        {
            _image.rectTransform.localScale = new Vector2(-_image.rectTransform.localScale.x, _image.rectTransform.localScale.y);
        }

        if (locked)
        {
            // A black tint leaves only the silhouette of a locked item visible.
            _image.color = Color.black;
        }

        // Without an info button the label stays visible and shows the localized "locked" text
        // instead of the name for locked items.
        if (!hasButton)
        {
            infobuttonObj.SetActive(false);
            if (locked)
            {
                nameObj.GetComponent<Text>().text = SingletonBase<LocalizationManager>.Instance.GetString("locked");
            }
            else
            {
                nameObj.GetComponent<Text>().text = name;
            }
        }
        else
        {
            // With an info button the name is stored but hidden, and tapping the button opens the
            // popup; objectId is read when the button is clicked, so its value at that time is
            // used.
            nameObj.GetComponent<Text>().text = name;
            nameObj.SetActive(false);
            infobuttonObj.GetComponent<Button>().onClick.AddListener(delegate { ShowAchievementItemPopup(name, itemType, objectId, sprite[0]);});
        }

        questionMark.SetActive(false);
        SetImageContent(sprite[0]);
        if (sprite.Length > 1)
        {
            rotatingSprites = sprite;
            rotate = true;
        }
    }

    /// <summary>
    /// Looks up the parent MenuHandler on first use and caches it. A helmet with id 999 gets a
    /// purchase popup priced from the store, whose confirm button starts the purchase. Every other
    /// item gets a description popup built from its achievement condition, with an empty
    /// description if there is none.
    /// </summary>
    private void ShowAchievementItemPopup(string title, Utils.ItemType type, int id, Sprite sprite)
    {
        if (_menuHandlerScript == null)
        {
            _menuHandlerScript = GetComponentInParent<MenuHandler>();
        }

        if (type == Utils.ItemType.Helmet && id == 999) //golden helmet
        {
            Popup popup = _menuHandlerScript.GetPopup(Utils.Popups.Iap);

            Popup.BtnDelegate cnb = delegate
            {
                popup.Hide();
            };
            Popup.BtnDelegate cnc = delegate
            {
                SingletonBase<GameManager>.Instance.IAPManager.BuyItem(DriveAheadStoreAssets.GOLDEN_HELMET.ItemId);
            };
            Vector2 imageSize = new Vector2(4, 4);

            string price = DriveAheadStoreAssets.GetMarketPriceAndCurrencyForItem("sku_golden_helmet");

            popup.Init(SingletonBase<LocalizationManager>.Instance.GetString(title), SingletonBase<LocalizationManager>.Instance.GetString("golden_helmet_description"), price, "", "", sprite, imageSize, cnb, cnc, -1);
            _menuHandlerScript.ShowPopup(popup);
        }
        else
        {
            Popup popup = _menuHandlerScript.GetPopup(Utils.Popups.ImageWithDescriptionPopup);

            Popup.BtnDelegate cnd = delegate
            {
                popup.Hide();
            };

            StaticDataObjects.AchievementCondition achievementCondition = StaticDataObjects.GetAchievementConditionForItem(type, objectId);
            string description = (achievementCondition == null) ? string.Empty : achievementCondition.GetLocalizedDescription();
            // Line breaks in the condition text are flattened to spaces for the popup's single
            // description field.
            description = description.Replace("\n", " ");
        
            // Popup image scale is 1.5 by default, 1 for levels and 4 for helmets.
            Vector2 imageSize = new Vector2(1.5f, 1.5f);
            if (type == Utils.ItemType.Level)
            {
                imageSize = Vector2.one;    
            }
            else if (type == Utils.ItemType.Helmet)
            {
                imageSize = new Vector2(4, 4);
            }

            popup.Init(SingletonBase<LocalizationManager>.Instance.GetString(title), description, "", "", "", sprite, imageSize, cnd);
            _menuHandlerScript.ShowPopup(popup);
        }
    }


    /// <summary>
    /// Resizes the image to the sprite's pixel size. When a LayoutElement is present, its preferred
    /// size is set to match so a layout group reserves the same space.
    /// </summary>
    private void SetImageContent(Sprite sprite)
    {
        _image.rectTransform.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
        _image.sprite = sprite;

        LayoutElement element = GetComponent<LayoutElement>();
        if (element != null)
        {
            element.preferredWidth = sprite.rect.width;
            element.preferredHeight = sprite.rect.height;
        }
    }

    /// <summary>
    /// Selecting the item makes its objectId the chosen car in CarSelector.
    /// </summary>
    public virtual void OnClick()
    {
        CarSelector.Instance.SetCar(objectId);
    }
}
