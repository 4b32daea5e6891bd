using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fills parallel rarity and percentage label arrays from matching input arrays.
/// </summary>
public class InfoProbabilitiesDialog : DADialog
{
    public Text DescriptionText;
    public Text[] RaritiesTexts;
    public Text[] ProbabilitiesTexts;


    /// <summary>
    /// Sets all information needed for the probabilities dialog
    /// </summary>
    /// <param name="rarities">Array of rarity names</param>
    /// <param name="Probabilities">Probabilities of each rarity</param>
    /// <param name="description">Description text at the bottom</param>
    public void SetUp (string[] rarities, int[] Probabilities, string description)
    {
        if (DescriptionText != null)
        {
            DescriptionText.text = LocalizationManager.Instance.GetString(description);
        }
        if (RaritiesTexts != null && rarities != null)
        {
            // Only the shorter of the two arrays is filled, so extra labels keep their prefab text
            // and extra rarities are ignored.
            for (int i = 0; i < Mathf.Min(RaritiesTexts.Length, rarities.Length); i++)
            {
                RaritiesTexts[i].text = LocalizationManager.Instance.GetString(rarities[i]);
            }
        }
        if (ProbabilitiesTexts != null && Probabilities != null)
        {
            for (int i = 0; i < Mathf.Min(ProbabilitiesTexts.Length, Probabilities.Length); i++)
            {
                // Values are shown as whole percents, e.g. 25 becomes "25%"; no check is made that
                // they add up to 100.
                ProbabilitiesTexts[i].text = Probabilities[i] + "%";
            }
        }
    }
}
