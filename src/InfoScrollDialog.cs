/*
 * Fills a scrolling dialog with one element per sprite, each built from the single- or double-row
 * prefab with an image, shadow and localized label. contentNames, replacementStrings and
 * pictureScales (when given) are indexed in step with contentSprites. After the loop it hides the
 * info button if asked, sizes the content holder, turns off horizontal scrolling for short lists,
 * scrolls to the left and sets the description.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class InfoScrollDialog : DADialog
{

	public GameObject ContentHolder;
    public GameObject ContentHolderDoubleRow;
    public GameObject ScrollElementPrefab;
    public GameObject ScrollElementPrefabDoubleRow;

    public GameObject InfoButton;
    public Text Description;
    public float ElementWidth = 100f;

    /// <summary>
    /// Just Opens the dialog, no animation
    /// </summary>
    public override void Open()
    {
        base.Open();
    }

    /// <summary>
    /// Call this to fill the Dialog with all the neccessary elements to the given parameters. 
    /// </summary>
    /// <param name="contentSprites"> Array con sprites that need to be displayed </param>
    /// <param name="contentNames"> Array with names or descriptions to the given sprites </param>
    /// <param name="useInfoSymbol"></param>
    public void SetUp(Sprite[] contentSprites, string[] contentNames, Vector2[] pictureScales, string[] replacementStrings, string description, bool useInfoSymbol = true, bool useDoubleRows = false, string[] descriptionReplacements = null) 
    {
        // replacementStrings must be non-null and at least as long as contentSprites.
        for (int i = 0; i < contentSprites.Length; i++)
        {
            GameObject scrollElement = null;

            if(useDoubleRows)
            {
                scrollElement = ScrollElementPrefabDoubleRow;
            }
            else
            {
                scrollElement = ScrollElementPrefab;
            }
            GameObject instantiatedElement = GameObject.Instantiate(scrollElement);
            // Takes the first Image on the element or its children; the named "Image" child below
            // gets the scale and shadow.
            instantiatedElement.GetComponentInChildren<Image>().sprite = contentSprites[i];

            Transform imageTransform = null;
            if(useDoubleRows)
            {
                // The double-row prefab nests its image under ImageParent; the single-row prefab
                // holds it directly.
                imageTransform = instantiatedElement.gameObject.transform.Find("ImageParent").Find("Image");
            }
            else
            {
                imageTransform = instantiatedElement.gameObject.transform.Find("Image");
            }

            if(pictureScales != null)
            {
                imageTransform.localScale = pictureScales[i];
            }

            // Adds a translucent black shadow offset one unit left and down.
            imageTransform.gameObject.AddComponent <Shadow>();
            Shadow image_shadow = imageTransform.gameObject.GetComponent <Shadow>();
            image_shadow.effectColor = new Color32(0, 0, 0, 100);
            image_shadow.effectDistance = new Vector2(-1, -1);

            // A null or empty replacement uses a plain lookup; otherwise the key is formatted with
            // that single string.
            if(String.IsNullOrEmpty(replacementStrings[i]))
            {
                instantiatedElement.GetComponentInChildren<Text>().text = LocalizationManager.Instance.GetString(contentNames[i]);
            }
            else
            {
                instantiatedElement.GetComponentInChildren<Text>().text = LocalizationManager.Instance.GetFormattedString(contentNames[i], new string[]{replacementStrings[i]});
            }

            if(useDoubleRows)
            {
                // Passing false keeps the prefab's local layout values instead of preserving its
                // world position.
                instantiatedElement.transform.SetParent(ContentHolderDoubleRow.transform, false);
            }    
            else
            {
                instantiatedElement.transform.SetParent(ContentHolder.transform, false);
                // In single-row mode the double-row holder is hidden, once per element.
                ContentHolderDoubleRow.SetActive(false);
            }
        }

        if(!useInfoSymbol)
        {
            InfoButton.SetActive(false);
        }

        //In the single row the width of the slide generated, regardless if the user has an prev unlocked vehicle, then use default width to scroll
        HorizontalLayoutGroup layoutgroup = ContentHolder.GetComponent<HorizontalLayoutGroup>();
        // Example: padding 10 and 10, spacing 5 and three elements at ElementWidth 100 give 20 +
        // 10 = 30 padding and a width of 330.
        float paddingWidth = layoutgroup.padding.left + layoutgroup.padding.right + layoutgroup.spacing * (contentSprites.Length - 1);
        float width = ElementWidth * contentSprites.Length + paddingWidth; 

        if(useDoubleRows)
        {
            // Double rows hold half the elements per row. Example: preferred width 200 and six
            // elements give 600 + 800 = 1400.
            width = ScrollElementPrefabDoubleRow.GetComponent<LayoutElement>().preferredWidth * contentSprites.Length / 2f + 800f;
        }

        // With four or fewer elements the list fits, so it gets a left inset and horizontal
        // scrolling is disabled.
        if(contentSprites.Length <= 4)
        {
            ContentHolder.GetComponent<HorizontalLayoutGroup>().padding.left = 40;
            GetComponentInChildren<ScrollRect>().horizontal = false;
        }

        RectTransform contentHolderrect = ContentHolder.GetComponent<RectTransform>();
        // Both modes subtract twice the double-row preferred width; the height is fixed at 195.
        contentHolderrect.sizeDelta = new Vector2 (width - 2 * ScrollElementPrefabDoubleRow.GetComponent<LayoutElement>().preferredWidth, 195);
        contentHolderrect.localScale = new Vector3 (1.0f ,1.0f ,1.0f);

        // Starts the list scrolled fully to the left.
        ContentHolder.transform.parent.GetComponent<ScrollRect>().horizontalNormalizedPosition = 0;

        // An empty description leaves the existing text as it is.
        if(!String.IsNullOrEmpty(description))
        {
            if(descriptionReplacements != null)
            {
                Description.text = LocalizationManager.Instance.GetFormattedString(description, descriptionReplacements);    
            }
            else
            {
                Description.text = LocalizationManager.Instance.GetString(description);
            }
        }
    }
}
