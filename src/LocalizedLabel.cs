/*
 * Fills the sibling Text with a localized string and font, and refreshes it on each language
 * change while the component is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizedLabel : MonoBehaviour
{
    public string localizationKey;
    private LocalizationManager _lman;
    public string[] localizationReplaceStrings;
    public string compositeString;
    private Text _text;
    public bool useAlternativeFont;

    private void Start()
    {
        _lman = LocalizationManager.Instance;
        _text = GetComponent<Text>();
        SetText();
    }

    void OnEnable()
    {
        // OnEnable can run before Start, so SetText may fire while _lman is still null. The null
        // guard in SetText returns early until Start assigns it.
        LocalizationManager.LanguageChanged += SetText;
    }

    void OnDisable()
    {
        LocalizationManager.LanguageChanged -= SetText;
    }

    public void SetKey(string key)
    {
        localizationKey = key;
        // Clears any earlier replace strings so that SetText takes the plain lookup branch.
        localizationReplaceStrings = null;
        SetText();
    }

    public void SetKey(string key, string[] localizationReplaceStrings)
    {
        localizationKey = key;
        this.localizationReplaceStrings = localizationReplaceStrings;
        SetText();
    }

    private void SetText()
    {
        if (_lman == null)
        {
            return;
        }

        if (useAlternativeFont)
        {
            _text.font = _lman.GetAlternativeFont();
        }
        else
        {
            _text.font = _lman.GetCurrentFontFamily();
        }

        // A non-empty compositeString takes priority: both keys are looked up and joined with one
        // space, and any replace strings are ignored.
        if (!string.IsNullOrEmpty(compositeString))
        {
            var key = _lman.GetString(localizationKey);
            var composite = _lman.GetString(compositeString);
            _text.text = key + " " + composite;
        }
        else if (localizationReplaceStrings != null && localizationReplaceStrings.Length > 0)
        {
            _text.text = _lman.GetFormattedString(localizationKey, localizationReplaceStrings);
        }
        else
        {
            _text.text = _lman.GetString(localizationKey);
        }
    }
}
