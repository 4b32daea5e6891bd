/*
 * Purchase card view whose setters write text in the current localization font, set a picture and
 * toggle a coin icon; each setter returns early when its target isn't assigned. Awake hides the
 * strikethrough. SetSpecialCoinAmount shows a second amount and sizes the strikethrough to the
 * width of textWithCoinIcon's current text. For the bar to match, it should follow SetCoinAmount
 * with withCoin true.
 */
using UnityEngine;
using UnityEngine.UI;

public class IAPCard : MonoBehaviour {

	public Text textWithCoinIcon;
	public Text textWithoutCoinIcon;
	public Button buyButton;
    public Text buttonText;
	public Image image;
    public GameObject coinImage;
    public Text specialCoinAmount;
    public Image strikeTrought;

	public IAPCard()
	{

	}
    //strikethrought is initially deactivated, can be activated w/ SetSpecialCoinAmount
    private void Awake ()
    {
        if (strikeTrought != null) {
            strikeTrought.gameObject.SetActive(false);
        }
    }

    public void SetCoinAmount(string amount, bool withCoin)
	{
		// Returns only when neither text is assigned; otherwise withCoin chooses which one
		// receives the amount.
		if (textWithCoinIcon == null && textWithoutCoinIcon == null)
		{
			return;
		}

		if (withCoin)
		{
			textWithCoinIcon.text = amount;
			textWithCoinIcon.font = LocalizationManager.Instance.GetCurrentFontFamily();
		}
		else
		{
			textWithoutCoinIcon.text = amount;
			textWithoutCoinIcon.font = LocalizationManager.Instance.GetCurrentFontFamily();
		}
	}

	public Button GetButton()
	{
		return buyButton.GetComponent<Button>();
	}

	public void SetButtonText(string text)
	{
		if (buttonText == null)
		{
			return;
		}

		buttonText.text = text;
		buttonText.font = LocalizationManager.Instance.GetCurrentFontFamily();
	}

	public void SetPicture(Sprite picture, Vector3 scale)
	{
		if (image == null)
		{
			return;
		}

		image.sprite = picture;

		// Sizes the rect to the sprite's pixel rect so the picture shows at native size before
		// scale is applied.
		image.GetComponent<RectTransform> ().sizeDelta = new Vector2 (picture.rect.width, picture.rect.height);

		image.GetComponent<RectTransform>().localScale = scale;
	}

    public void ToggleCoinImage(bool show)
    {
        if (coinImage == null)
        {
            return;
        }

        // SetActive is only called when the visible state actually differs from the request.
        if (show && !coinImage.activeInHierarchy)
        {
            coinImage.SetActive(true);
        }
        else if (!show && coinImage.activeInHierarchy)
        {
            coinImage.SetActive(false);
        }
    }

    public void SetSpecialCoinAmount (int amount)
    {
        if (specialCoinAmount == null)
        {
            return;
        }

        specialCoinAmount.text = amount.ToString();
        specialCoinAmount.font = LocalizationManager.Instance.GetCurrentFontFamily();

        // The width of the specialCoinAmount text is dependent on the width of the textWithCoinIcon - idea is to make the strikeTrought match the width of the textWithCoinIcon
        Font font = textWithCoinIcon.font;
        // The glyphs must be in the font texture before GetCharacterInfo can report their metrics.
        font.RequestCharactersInTexture(textWithCoinIcon.text, font.fontSize, FontStyle.Normal);
        CharacterInfo characterInfo = new CharacterInfo();
        int characterWidth = 0;
        foreach (char character in textWithCoinIcon.text)
        {
            font.GetCharacterInfo(character, out characterInfo, font.fontSize);
            // advance is the horizontal step per glyph at font.fontSize, so the sum is the text's
            // width.
            characterWidth += characterInfo.advance;
        }

        RectTransform rt = strikeTrought.GetComponent<RectTransform>();
        // Example: three glyphs of advance 10 give 30, so the bar becomes 38 wide with its height
        // unchanged.
        rt.sizeDelta = new Vector2(characterWidth + 8, rt.sizeDelta.y);
        strikeTrought.gameObject.SetActive(true);
    }
}
