using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Confirmation popup shown before a purchase; keeps the SKU so Buy can forward it to the IAP
/// manager.
/// </summary>
public class InfoBeforeBuyingDialog : DADialog
{
    public Text DescriptionText;
    public Text ButtonText;

    public GameObject ImagePrefab;

    private string _sku;

    /// <summary>
    /// Used to pass all parameters needed for the dialog
    /// </summary>
    /// <param name="description">description text of the dialog</param>
    /// <param name="buttonText">Text of the button</param>
    /// <param name="imagePrefab">Image of the prefab</param>
    public void SetUp(string description, string buttonText, GameObject imagePrefab, string item)
    {
        if (DescriptionText != null)
        {
            DescriptionText.text = LocalizationManager.Instance.GetString(description);
        }
        if (ButtonText != null)
        {
            ButtonText.text = buttonText;
        }
        // The prefab is only instantiated when both the argument and the holder exist; each call
        // adds another child, so calling SetUp twice shows two images.
        if (imagePrefab != null && ImagePrefab != null)
        {
            GameObject tempObject = Instantiate (imagePrefab);
            tempObject.transform.SetParent (ImagePrefab.transform);
            tempObject.transform.localPosition = Vector3.zero;
        }
        _sku = item;
    }

    /// <summary>
    /// Buy the selected item
    /// </summary>
    public void Buy ()
    {
        // The purchase is started before the dialog closes, and the SKU is whatever the last SetUp
        // stored, null if SetUp was never called.
        GameManager.Instance.IAPManager.BuyItem (_sku);
        base.Close ();
    }

    /// <summary>
    /// Close the dialog
    /// </summary>
    public void Close ()
    {
        base.Close ();
    }
}
