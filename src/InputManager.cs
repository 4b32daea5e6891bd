/*
 * Turns Escape key presses, which Unity also reports for the Android back button, into the static
 * KeyDown event with Keys.AndroidBackButton. Update checks for them every frame, and
 * EnableAndroidBackButton(false) silences them until they are enabled again.
 */
using UnityEngine;

public class InputManager : SingletonBase<InputManager>
{
    public delegate void KeyDownEventHandler(Keys key);

    public enum Keys
    {
        AndroidBackButton = 0x0
    }

    private bool _androidBackButtonEnabled = true;

    public static event KeyDownEventHandler KeyDown;
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (!this._androidBackButtonEnabled)
            {
                return;
            }
            this.OnKeyDown(Keys.AndroidBackButton);
        }
    }
    public void EnableAndroidBackButton(bool enabled)
    {
        this._androidBackButtonEnabled = enabled;
    }
    private void OnKeyDown(Keys key)
    {
        if (KeyDown != null)
        {
            KeyDown(key);
        }
    }
}
