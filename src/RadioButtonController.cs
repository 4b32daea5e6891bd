/*
 * Keeps a table of radio buttons by ID and applies the toggle rules. SpawnRadioButton creates the
 * table if needed and instantiates each prefab whose theme matches; each new button registers
 * itself through AddRadioButton during setup. ToggleRadioButton flips one button, or in
 * single-selection mode turns the previous button off and the new one on. RemoveButtons destroys
 * every child and empties the table.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;

public class RadioButtonController : MonoBehaviour
{
    [SerializeField] InventoryRadioButton[] _radioButtonPrefabs = null;

    public bool allowMultiSelection = false;
    public int defaultRadioButton = 0;

    Dictionary<int, RadioButton> _radioButtons = null;
    int _toggledRadioButton = 0;

    public void SpawnRadioButton(Utils.LevelTheme theme, InventoryScrollView targetScrollView, int id)
    {
        if (_radioButtons == null)
        {
            _radioButtons = new Dictionary<int, RadioButton>();
        }

        foreach (InventoryRadioButton prefab in _radioButtonPrefabs)
        {
            if (prefab.theme == theme)
            {
                InventoryRadioButton button = Instantiate(prefab, transform);
                button.SetScrollView(targetScrollView);
                button.InitRadioButton(id);
            }
        }
    }

    public void RemoveButtons()
    {
        // Before any spawn the table is null, and there is nothing to remove.
        if (_radioButtons == null)
            return;

        // remove game-object
        foreach (Transform child in transform)
        {
            // Destroy takes effect at the end of the frame, so the children still exist until
            // then.
            Destroy(child.gameObject);
        }

        // wipe dictionary
        _radioButtons.Clear();
    }

    public void ToggleRadioButton(int buttonID)
    {
        if (allowMultiSelection)
        {
            if (_radioButtons.ContainsKey(buttonID))
            {
                _radioButtons[buttonID].IsToggled = !_radioButtons[buttonID].IsToggled;
            }
        }
        else
        {
            // An ID that is not in the table is ignored in both modes.
            if (_radioButtons.ContainsKey(buttonID))
            {

                // The previously toggled id may no longer be registered after RemoveButtons.
                if (_radioButtons.ContainsKey(_toggledRadioButton))
                {
                    _radioButtons[_toggledRadioButton].IsToggled = false;
                }
                _toggledRadioButton = buttonID;
                _radioButtons[_toggledRadioButton].IsToggled = true;
            }
        }
    }

    public void AddRadioButton(RadioButton radioButton)
    {
        // With a duplicate ID, the first button registered stays and the later one is not added.
        if (!_radioButtons.ContainsKey(radioButton.ID))
        {
            _radioButtons.Add(radioButton.ID, radioButton);
        }
    }
}
