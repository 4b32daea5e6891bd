using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// General popup: a title, a description, up to three extra texts, an image and two buttons. Each
/// popup prefab assigns only the objects its layout has. Init fills them before the popup is shown;
/// an empty string leaves the prefab's own text in place.
/// </summary>
public class Popup : PopupBase
{
    public delegate void BtnDelegate();

    public GameObject titleObj;
    public GameObject descriptionObj;
    public GameObject extraText1;
    public GameObject extraText2;
    public GameObject extraText3;
    public GameObject imageObj;
    public GameObject button1Obj;
    public GameObject button2Obj;

    /// <summary>
    /// Seconds the popup stays up once shown before it hides itself; zero or less keeps it until a
    /// button hides it.
    /// </summary>
    private float _showDuration = -1f;

    /// <summary>
    /// The auto-hide timer starts when the popup is shown, so a queued popup gets its full time.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();
        if (_showDuration > 0f)
        {
            Invoke("Hide", _showDuration);
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        CancelInvoke("Hide");
    }

    /// <summary>
    /// title and description1 go to the title and description, text3 to text5 to the three extra
    /// texts (a price, button labels or an item name, depending on the layout). The delegates run
    /// when button 1 or 2 is clicked; they hide the popup themselves when they should.
    /// </summary>
    public void Init(string title, string description1, string text3, string text4, string text5, Sprite image = null, Vector2 _btn1OffsetMax = default(Vector2), BtnDelegate _btn1Delegate = null, BtnDelegate _btn2Delegate = null, float showDuration = -1f)
    {
        SetText(titleObj, title);
        SetText(descriptionObj, description1);
        SetText(extraText1, text3);
        SetText(extraText2, text4);
        SetText(extraText3, text5);

        if (image != null && imageObj != null)
        {
            imageObj.GetComponent<Image>().sprite = image;
        }
        // Callers pass the image scale here (2 for cars and arenas, 4 to 6 for helmets); zero keeps
        // the prefab's scale.
        if (_btn1OffsetMax != Vector2.zero && imageObj != null)
        {
            imageObj.transform.localScale = new Vector3(_btn1OffsetMax.x, _btn1OffsetMax.y, 1f);
        }

        SetButtonDelegate(button1Obj, _btn1Delegate);
        SetButtonDelegate(button2Obj, _btn2Delegate);
        _showDuration = showDuration;
    }

    /// <summary>
    /// For layouts whose texts are in the prefab: only button 1's action and, when given, the
    /// description are set.
    /// </summary>
    public void Init(BtnDelegate btn1Action = null, string description1 = null)
    {
        SetText(descriptionObj, description1);
        SetButtonDelegate(button1Obj, btn1Action);
    }

    /// <summary>
    /// Shows up on the button's image and down while it is pressed.
    /// </summary>
    public void SetButtonImage(GameObject button, Sprite up, Sprite down)
    {
        button.GetComponent<Image>().sprite = up;
        Button btn = button.GetComponent<Button>();
        SpriteState spriteState = btn.spriteState;
        spriteState.pressedSprite = down;
        btn.spriteState = spriteState;
    }

    private static void SetText(GameObject textObj, string text)
    {
        if (textObj != null && !string.IsNullOrEmpty(text))
        {
            textObj.GetComponent<Text>().text = text;
        }
    }

    private static void SetButtonDelegate(GameObject buttonObj, BtnDelegate btnDelegate)
    {
        if (buttonObj != null && btnDelegate != null)
        {
            buttonObj.GetComponent<Button>().onClick.AddListener(
                delegate {
                    btnDelegate();
                }
            );
        }
    }
}
