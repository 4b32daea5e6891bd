/*
 * Card variant that adds a description and two alternative texts, each looked up through
 * LocalizationManager, plus a picture setter sized from a button rect. Each setter does nothing
 * when its Text isn't assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class IAPCardComplex : IAPCard {

    public Text Description;
    public Text AlternativeText1;
    public Text AlternativeText2;
    
    public IAPCardComplex()
    {   
    }
    
    /// <summary>
    /// Sets the Description txt of the card, also reformats the words
    /// </summary>
    public void SetDescription(string description, string[] replacements)
    {
        if (Description != null)
        {
            // With replacements, the key is formatted with them; otherwise it is a plain key
            // lookup.
            if (replacements != null)
            {
                Description.text = LocalizationManager.Instance.GetFormattedString(description, replacements);
            }
            else
            {
                Description.text = LocalizationManager.Instance.GetString(description);
            }
        }
    }

    /// <summary>
    /// The argument is a localization key, not display text.
    /// </summary>
    public void SetAlternativeText1(string alternativeText1)
    {
        if (AlternativeText1 != null)
        {
            AlternativeText1.text = LocalizationManager.Instance.GetString(alternativeText1);
        }
    }

    public void SetAlternativeText2(string alternativeText2)
    {
        if (AlternativeText2 != null)
        {
            AlternativeText2.text = LocalizationManager.Instance.GetString(alternativeText2);
        }
    }
    /// <summary>
    /// Modified version of the pic-setter, needed due to new panel frame content
    /// </summary>
    public void SetPicture(RectTransform buttonRect, Sprite picture)
    {
        if (image == null)
        {
            return;
        }
        image.sprite = picture;

        // Unlike the base overload, this one never uses the sprite's own pixel size.
        RectTransform imageRect = image.GetComponent<RectTransform>();

        imageRect.sizeDelta = new Vector2(buttonRect.rect.width, buttonRect.rect.height);
        imageRect.localScale = new Vector2(1.0f, 1.0f);
        imageRect.sizeDelta = new Vector2(1.0f, 1.0f);
    }
}
