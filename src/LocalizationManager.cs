/*
 * Loads one language's text from a Resources text file into a key-to-string dictionary and serves
 * lookups, formatted strings, countdown text and font choices from it. OnAwake creates the
 * dictionary and the fonts, then loads the device's system language; until then GetString returns
 * the key itself. LoadLanguage parses lines of the form key = value, maps unknown names to English
 * and raises the static LanguageChanged event for listeners. The loaded language decides which of
 * the two fonts to use and whether text reads right to left. Two private helpers write the loaded
 * strings back out to files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

public class LocalizationManager : SingletonBase<LocalizationManager>
{
    [SerializeField]
    private Dictionary<string, string> _strings;
    private Font _driveAheadFont;
    private Font _fallbackFont;

    /// <summary>
    /// When set, OnAwake loads every language once in debug builds and afterwards restores the
    /// language field.
    /// </summary>
    public bool testAllLanguagesAtLoad;

    public enum Languages
    {
        None = 0,
        Arabic = 1,
        ChineseSimplified = 2,
        ChineseTraditional = 3,
        Danish = 4,
        English = 5,
        Finnish = 6,
        French = 7,
        German = 8,
        Italian = 9,
        Japanese = 10,
        Korean = 11,
        Norwegian = 12,
        Portuguese = 13,
        Russian = 14,
        Spanish = 15,
        Swedish = 16,
        Turkish = 17,
    }

    /// <summary>
    /// Public copy of the loaded language that the font and reading-order checks read; LoadLanguage
    /// compares new requests against _currentLanguage instead.
    /// </summary>
    public Languages language;
    private Languages _currentLanguage;

    public delegate void LanguageChangedEventHandler();
    public static event LanguageChangedEventHandler LanguageChanged;

	protected override void OnAwake ()
	{
		base.OnAwake();

		this._strings = new Dictionary<string, string>();
        this._driveAheadFont = Resources.Load<Font>("Fonts/UpheavalTT-reg");
        // Unity's built-in Arial is the fallback font, used for the languages that
        // AlternativeFontUsed lists.
        this._fallbackFont = Resources.GetBuiltinResource<Font>("Arial.ttf");

        if (testAllLanguagesAtLoad)
        {
            Languages temp = this.language;
            this.TestAllLanguages();
            this.language = temp;
        }

        // The device language is passed by its SystemLanguage name, and LoadLanguage falls back to
        // English for names not in Languages.
        this.LoadLanguage(Application.systemLanguage.ToString());
	}
	
	private void Start ()
	{
	}

    public void LoadLanguage(string newLanguageStr)
    {
        Debug.Log("Loading language: " + newLanguageStr);

        Languages newLanguage = Languages.None;

        // A plain "Chinese" system language is treated as Simplified Chinese.
        if (newLanguageStr.Equals("Chinese"))
        {
            newLanguageStr = Languages.ChineseSimplified.ToString();
        }

        // Example: "Dutch" is not a member, so the error is logged and English is loaded instead.
        if (!Enum.IsDefined(typeof(Languages), newLanguageStr))
        {
            Debug.LogError(newLanguageStr + " is not a supported language");
            newLanguage = Languages.English;
        }
        else
        {
            newLanguage = (Languages)Enum.Parse(typeof(Languages), newLanguageStr);
        }

        // Asking for the current language or for None returns before anything is cleared, so the
        // loaded strings stay as they are.
        if (newLanguage == _currentLanguage || newLanguage == Languages.None)
        {
            Debug.LogError("Loading same or null language. curr: " + _currentLanguage + " new: " + newLanguageStr);
            return;
        }

        Debug.Log("Changing language to " + newLanguage.ToString());

        // Cleared before the file is looked up, so a missing file leaves an empty table and every
        // lookup returns its key.
        _strings.Clear();

        TextAsset languageFile = Resources.Load<TextAsset>("Localization/" + newLanguage.ToString());

        if (languageFile == null)
        {
            Debug.LogError("Localization file not found in 'Resources/Localization/" + newLanguageStr);
            return;
        }

        string[] lines = languageFile.text.Split('\n');

        for (int i = 0; i < lines.Length; i++)
        {
            string[] commentSplit = lines[i].Split("//"[0]);
            string val = commentSplit[0].Trim();

            if (val.Equals(string.Empty))
            {
                continue;
            }

            string[] a = val.Split('=');

            // Each line must hold exactly one '='; a value containing another '=' splits into
            // three parts and the line is skipped.
            if (a.Length != 2)
            {
                Debug.LogError("Invalid line in langauge file: " + newLanguage.ToString());
                Debug.LogError(lines[i]);
                continue;
            }

            // Example: the line "play" = "Play now"; gives the key play and the value Play now,
            // after surrounding spaces, quotes and the trailing semicolon are trimmed.
            string key = a[0].Trim();
            key = key.Trim(' ', '"');
            string value = a[1].Trim();
            value = value.Trim(' ', '"', ';');

            // Turns the two-character escapes \n and \" from the file into a real newline and a
            // real quote.
            value = value.Replace("\\n", "\n");
            value = value.Replace("\\\"", "\"");

            AddStringForCurrentLanguage(key, value);

            _currentLanguage = newLanguage;
            this.language = newLanguage;

            if (LanguageChanged != null)
                LanguageChanged();
        }
    }

    public void AddStringForCurrentLanguage(string key, string value)
    {
        try
        {
            // Dictionary.Add throws on a duplicate key; catching it keeps the first value and logs
            // the repeat.
            _strings.Add(key, value);
        }
        catch (ArgumentException)
        {
            Debug.LogError("An element with Key: " + key + " already exists.");
        }
    }

    public string GetString(string key)
    {
        // A null key is looked up as the empty string, so ContainsKey never receives null.
        if (key == null)
        {
            Debug.LogWarning("string key is null");
            key = string.Empty;
        }

        if (_strings != null && _strings.ContainsKey(key))
        {
            return _strings[key];
        }
        else
        {
            Debug.LogWarning("localization string not found for key " + key);
            // Missing keys are returned unchanged, so untranslated text shows its key rather than
            // nothing.
            return key;
        }
    }

    public string GetFormattedString(string key, params string[] replaceStrings) // Combine with variable amount of strings
    {
        string tmpStr = GetString(key);

        List<string> replaceStringList = new List<string>();

        for (int i = 0; i < replaceStrings.Length; i++)
        {
            // Each argument is itself looked up as a key, and arguments with no entry, such as
            // numbers, pass through unchanged. Example: key x holding "{0} left" with the argument
            // "3" gives "3 left".
            replaceStringList.Add(GetString(replaceStrings[i]));
        }

        // A placeholder index beyond the number of arguments makes string.Format throw a
        // FormatException.
        tmpStr = string.Format(tmpStr, replaceStringList.ToArray());

        return tmpStr;
    }

    public string GetStringAndReplaceOccurences(string key, string toBeReplaced, string toReplaceWith)
    {
        string str = GetString(key);
        str = str.Replace(toBeReplaced, toReplaceWith);
        return str;
    }

    public Font GetCurrentFontFamily()
    {
        if (this.AlternativeFontUsed())
            return this._fallbackFont;

        return this._driveAheadFont;
    }

    public Font GetAlternativeFont() // to be used for certain languages
    {
        return _fallbackFont;
    }

    /// <summary>
    /// Reads the public language field; these languages get the fallback font from
    /// GetCurrentFontFamily.
    /// </summary>
    public bool AlternativeFontUsed()
    {
        if (language == Languages.Russian   ||
            language == Languages.Japanese  ||
            language == Languages.Korean    ||
            language == Languages.Arabic    ||
            language == Languages.Turkish   ||
            language == Languages.ChineseSimplified ||
            language == Languages.ChineseTraditional)
        {
            return true;
        }
        return false;
    }

    public bool RightToLeftReadingOrder()
    {
        if (language == Languages.Arabic)
        {
            return true;
        }
        return false;
    }

    public Languages GetCurrentLanguage()
    {
        return _currentLanguage;
    }

    public TimeSpan GetUtcOffset()
    {
        // Uses the device's local time zone at the current moment, so the offset includes daylight
        // saving when it is in effect.
        TimeSpan utcOffset = TimeZone.CurrentTimeZone.GetUtcOffset(System.DateTime.Now);
        Debug.Log("utcOffset " + utcOffset);
        return utcOffset;
    }

    public string GetFullLocalizedTimer(DateTime timeNow, DateTime targetTime)
    {
        // Lists every nonzero unit down to minutes, each followed by a space, and drops seconds.
        // Example: 1 day, 0 hours and 5 minutes gives "1 days 5 minutes " with localized unit
        // words; a past target or one less than a minute away gives an empty string.
        System.TimeSpan timer = (targetTime - timeNow);
        string returnTimerStr = string.Empty;

        if (timer.Days > 0)
        {
            returnTimerStr += timer.Days + " " + SingletonBase<LocalizationManager>.Instance.GetString("days") + " ";
        }
        if (timer.Hours > 0)
        {
            returnTimerStr += timer.Hours + " " + SingletonBase<LocalizationManager>.Instance.GetString("hours") + " ";
        }
        if (timer.Minutes > 0)
        {
            returnTimerStr += timer.Minutes + " " + SingletonBase<LocalizationManager>.Instance.GetString("minutes") + " ";
        }

        return returnTimerStr;
    }

    public string GetLocalizedTimer(DateTime timeNow, DateTime targetTime)
    {
        // Returns only the largest nonzero unit, so 2 days and 3 hours gives "2 days"; an empty
        // string comes back under one minute or for a past target.
        TimeSpan timer = (targetTime - timeNow);
        
        if (timer.Days > 0)
        {
            return timer.Days + " " + SingletonBase<LocalizationManager>.Instance.GetString("days");
        }
        if (timer.Hours > 0)
        {
            return timer.Hours + " " + SingletonBase<LocalizationManager>.Instance.GetString("hours");
        }
        if (timer.Minutes > 0)
        {
            return timer.Minutes  + " " + SingletonBase<LocalizationManager>.Instance.GetString("minutes");
        }

        return string.Empty;
    }

    public string GetLocalizedTimerShort(DateTime timeNow, DateTime targetTime)
    {
        // Uses no space between number and unit and uses the short unit keys. Under one minute, or
        // for a past target, it still shows 1 minute; for example, 45 seconds left gives "1" plus
        // minute_short.
        TimeSpan timer = (targetTime - timeNow);

        if (timer.Days > 0)
        {
            return timer.Days + string.Empty + SingletonBase<LocalizationManager>.Instance.GetString("day_short");
        }
        if (timer.Hours > 0)
        {
            return timer.Hours + string.Empty + SingletonBase<LocalizationManager>.Instance.GetString("hour_short");
        }
        if (timer.Minutes > 0)
        {
            return timer.Minutes + string.Empty + SingletonBase<LocalizationManager>.Instance.GetString("minute_short");
        }

        return "1" + SingletonBase<LocalizationManager>.Instance.GetString("minute_short");
    }

    private void TestAllLanguages()
    {
        // Runs only in debug builds. Each load replaces the previous one, and the system-language
        // load in OnAwake then replaces the last of them.
        if (!Debug.isDebugBuild)
            return;

        foreach (Languages item in Enum.GetValues(typeof(Languages)))
        {
            this.LoadLanguage(item.ToString());
        }
    }

    public float TestPerformance()
    {
        // Returns the real time in milliseconds for one load of Finnish. If Finnish is already
        // current, LoadLanguage returns early and the time covers only that check.
        float startTime = Time.realtimeSinceStartup;
        LoadLanguage("Finnish");
        float endTime = Time.realtimeSinceStartup;
        return (endTime - startTime) * 1000;
    }

    private void PrintTranslationsToFile(Languages language, string filename)
    {
        LoadLanguage(language.ToString());
        Debug.Log("Printing " + language.ToString() + " translations to a text file @ " + filename);
        StreamWriter writer = File.CreateText(filename);
        writer.WriteLine("DriveAhead translations for " + language.ToString() + "\n");
        // Writes only the values, one per line after a header line, with newlines flattened to
        // spaces; keys are not written.
        Dictionary<string, string>.KeyCollection keysCollection = this._strings.Keys;

        foreach (string key in keysCollection)
        {
            string str = GetStringAndReplaceOccurences(key, "\n", " ");
            writer.WriteLine(str);
        }
        writer.Close();
    }

    public Languages GetNextLanguage()
    {
        bool nextFound = false;

        // Walks the enum in declaration order and returns the member after the current one; for
        // example, English gives Finnish. After Turkish, the last member, the loop ends and Arabic
        // is returned.
        foreach (Languages item in Enum.GetValues(typeof(Languages)))
        {
            if (nextFound)
                return item;

            if (item == _currentLanguage)
                nextFound = true;
        }
        // we got here with no result, just return the first one available
        return Languages.Arabic;
    }


    private void CreateLanguageFileUTF8(Languages language, string filename)
    {
        LoadLanguage(language.ToString());
        Dictionary<string, string>.KeyCollection keysCollection = this._strings.Keys;

        // UTF8Encoding(false) writes no byte order mark. Each line takes the "key" = "value"; form
        // that LoadLanguage reads, with newlines in values turned into spaces.
        UTF8Encoding encoding = new UTF8Encoding(false);

        using (Stream file = File.OpenWrite(filename))
        using (StreamWriter writer = new StreamWriter(file, encoding))
        {
            foreach (string key in keysCollection)
            {
                string str = GetStringAndReplaceOccurences(key, "\n", " ");

                writer.WriteLine("\"" + key + "\" = \"" + str + "\";");
            }
        }
    }
}
