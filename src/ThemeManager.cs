/*
 * Loads the game's UI theme, a DAThemeTemplate asset found by name under Resources/ThemeTemplates,
 * and hands out its calendar and prize machine sprites. The constructor first loads a theme from
 * the saved name, the default template's asset name or "default_theme". Then SetInitialTheme picks
 * a name and assigns it to GameTheme. The GameTheme setter writes the name to the player data,
 * reloads the theme and saves the game only when the saved name is null or differs. Theme holds an
 * instantiated copy of the loaded asset.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class ThemeManager
{
    IEnumerator _gameThemePollRoutine;
    /// <summary>
    /// Starts non-empty, so the getter falls back to the saved name only after the field has been
    /// set to an empty string.
    /// </summary>
    string _gameTheme = "default_theme";
    DAThemeTemplate _theme;
    public bool HasTheme = false;
    public DAThemeTemplate Theme
    {
        get
        {
            return _theme;
        }
        // Only SetTheme assigns this, and only with a loaded template, so HasTheme turns true once
        // a template has been loaded.
        private set
        {
            Debug.Log("theme: " + value.name + " set");
            HasTheme = true;

            _theme = value;
        }
    }


    public string GameTheme
    {
        get
        {
            if(_gameTheme.Length <= 0)
            {
                _gameTheme = PlayerDataManager.Instance.PlayerData.gameTheme;
            }
            return _gameTheme;
        }
        // Setting the value that is already saved updates only the field; no reload or save
        // happens.
        set
        {
            _gameTheme = value;
            if (PlayerDataManager.Instance.PlayerData.gameTheme != null)
            {
                if (!PlayerDataManager.Instance.PlayerData.gameTheme.Equals(value)) // if Saved theme is different from a new theme then save
                {
                    _gameTheme = value;
                    PlayerDataManager.Instance.PlayerData.gameTheme = value;
                    SetTheme(value);
                    PlayerDataManager.Instance.SaveGame();
                    Debug.Log("saved new theme");
                    
                }
            }
            else // Game theme has not been set 
            {
                // A null saved name counts as different, so the first theme choice is always
                // loaded and saved.
                _gameTheme = value;
                PlayerDataManager.Instance.PlayerData.gameTheme = value;
                SetTheme(value);
                PlayerDataManager.Instance.SaveGame();
                Debug.Log("saved new theme");
            }
        }
    }

   
    /// <summary>
    /// HasTheme is set true on every branch, even when SetTheme finds no template. The load here
    /// uses defaultTheme.name, while SetInitialTheme uses its themeName; with no saved theme, the
    /// GameTheme setter then loads and saves by themeName.
    /// </summary>
    public ThemeManager(DAThemeTemplate defaultTheme)
    {
        if (!string.IsNullOrEmpty(PlayerDataManager.Instance.PlayerData.gameTheme))
        {
            HasTheme = true;
            SetTheme(PlayerDataManager.Instance.PlayerData.gameTheme);
        }
        else if (defaultTheme != null)
        {
            SetTheme(defaultTheme.name);
            HasTheme = true;
        }
        else
        {
            SetTheme("default_theme");
            HasTheme = true;
        }
       
        SetInitialTheme(defaultTheme);
    }

    public void SetInitialTheme(DAThemeTemplate defaultTheme)
    {
        string theme;
        if (PlayerDataManager.Instance.PlayerData.gameTheme != null)
        {
            theme = PlayerDataManager.Instance.PlayerData.gameTheme;
        }
        else
        {
            theme = string.Empty;
        }

        // A saved theme is kept; otherwise defaultTheme's themeName is used when it is set.
        if (string.IsNullOrEmpty(theme)  &&  defaultTheme != null)
        {
            theme = defaultTheme.themeName;
        }
        else if(!string.IsNullOrEmpty(theme))
        {
            // Re-reads the same non-empty saved name, so the setter below sees no change and
            // neither reloads nor saves.
            theme = PlayerDataManager.Instance.PlayerData.gameTheme;
        }else
        {
            // Reached only when there is no saved theme and no default template.
            theme = "default_theme";
        }
        GameTheme = theme;
    }

    public void SetTheme(string themeName)
    {
        Debug.Log("Setting theme: " + themeName);
        // themeName must match an asset path under a Resources/ThemeTemplates folder.
        DAThemeTemplate newTheme = Resources.Load("ThemeTemplates/" + themeName) as DAThemeTemplate;
        if (newTheme != null)
        {
            // Instantiate makes a clone, so Theme is a copy rather than the loaded asset itself.
            this.Theme = MonoBehaviour.Instantiate(newTheme) as DAThemeTemplate;
        }
        else
        {
            // A missing template only logs; the previous Theme and HasTheme stay as they were.
            Debug.LogError("ERROR! Theme template with a name " + themeName + " was not found");
        }
    }

    /// <summary>
    /// Returns sprite that currently used by UI element from current theme
    /// </summary>
    public Sprite GetThemedSprite(CalendarUIElementID elementID)
    {
        // Returns null with an error both when no template has been loaded and when elementID has
        // no case below.
        if (_theme == null)
        {
            Debug.LogError("Theme layout not set");
            return null;
        }

        switch (elementID)
        {
            case CalendarUIElementID.Background:
                return _theme.calendarBackground;
            case CalendarUIElementID.CloseButtonUp:
                return _theme.calendarCloseButtonUp;
            case CalendarUIElementID.CloseButtonDown:
                return _theme.calendarCloseButtonDown;
            case CalendarUIElementID.TitleHeadline:
                return _theme.calendarTitleBackground;
            case CalendarUIElementID.CalendarSlotEmpty:
                return _theme.calendarEmptySlot;
            case CalendarUIElementID.CalendarDefaultSlotUp:
                return _theme.calendarMissionSlotUp;
            case CalendarUIElementID.CalendarDefaultSlotDown:
                return _theme.calendarMissionSlotDown;
            case CalendarUIElementID.CalendarDefaultSlotIcon:
                return _theme.calendarMissionSlotIcon;
            case CalendarUIElementID.CalendarMissionCard:
                return _theme.calendarMissionCard;
            case CalendarUIElementID.CalendarGoldenMissionCard:
                return _theme.calendarGoldenMissionCard;
            case CalendarUIElementID.NewMissionBubble:
                return _theme.newMissionBubble;
            case CalendarUIElementID.CalendarMainButtonDown:
                return _theme.calendarMainButtonDown;
            case CalendarUIElementID.CalendarMainButtonUp:
                return _theme.calendarMainButtonUp;
            case CalendarUIElementID.NewMissionDecoration:
                return _theme.newMissionDecoration;
            case CalendarUIElementID.PrizeMachineBody:
                return _theme.prizeMachineBody;
            case CalendarUIElementID.PrizeMachineSlot:
                return _theme.prizeMachineSlot;
            case CalendarUIElementID.PrizeMachineBackPiece:
                return _theme.prizeMachineBackPiece;
            case CalendarUIElementID.PrizeMachinePopUpTitle:
                return _theme.prizeMachinePopUpTitle;
            case CalendarUIElementID.CommonCarBox:
                return _theme.CommonCarBox;
            case CalendarUIElementID.CommonHelmetBox:
                return _theme.CommonHelmetBox;
            case CalendarUIElementID.CommonLevelBox:
                return _theme.CommonLevelBox;
            case CalendarUIElementID.RareCarBox:
                return _theme.RareCarBox;
            case CalendarUIElementID.RareHelmetBox:
                return _theme.RareHelmetBox;
            case CalendarUIElementID.RareLevelBox:
                return _theme.RareLevelBox;
            case CalendarUIElementID.LegendaryCarBox:
                return _theme.LegendaryCarBox;
            case CalendarUIElementID.LegandaryHelmetBox:
                return _theme.LegandaryHelmetBox;
            case CalendarUIElementID.LegandaryLevelBox:
                return _theme.LegandaryLevelBox;
            case CalendarUIElementID.PrizeMachineThemeInfo:
                return _theme.prizeMachineThemeInfo;
            case CalendarUIElementID.EventBackground:
                return _theme.eventCalendarBackground;
            case CalendarUIElementID.EventCloseButtonUp:
                return _theme.eventCalendarCloseButtonUp;
            case CalendarUIElementID.EventCloseButtonDown:
                return _theme.eventCalendarCloseButtonDown;
            case CalendarUIElementID.EventTitleHeadline:
                return _theme.eventCalendarTitleBackground;
            case CalendarUIElementID.EventCalendarSlotEmpty:
                return _theme.eventCalendarEmptySlot;
            case CalendarUIElementID.EventCalendarDefaultSlotUp:
                return _theme.eventCalendarMissionSlotUp;
            case CalendarUIElementID.EventCalendarDefaultSlotDown:
                return _theme.eventCalendarMissionSlotDown;
            case CalendarUIElementID.EventCalendarDefaultSlotIcon:
                return _theme.eventCalendarMissionSlotIcon;
            case CalendarUIElementID.EventCalendarMissionCard:
                return _theme.eventCalendarMissionCard;
            case CalendarUIElementID.EventCalendarGoldenMissionCard:
                return _theme.eventCalendarGoldenMissionCard;
        }
        Debug.LogError("ERROR! No sprite set for ui element " + elementID);
        return null;
    }

    public void PollTheme()
    {
    }

    public void StopPollingTheme()
    {
    }

}
