using UnityEngine;

/// <summary>
/// Represents a button that initiates a transition to a new menu screen
/// </summary>
public class MenuButton : MonoBehaviour
{
    public bool isBackButton;
    public Utils.Menus targetMenu;

    // The menu screen this button belongs to
    protected IMenuScreen parentScreen;

    // Use this for initialization
    void Start()
    {
        // Resolved once in Start; Transition throws if no parent screen was found.
        parentScreen = GetComponentInParent<IMenuScreen>();
        if (parentScreen == null)
        {
            Debug.LogError("IMenuScreen was not found. One of the MenuButton parents needs to have an IMenuScreen component");
        }
    }

    /// <summary>
    /// Transitions to the next screen using the parent
    /// </summary>
    public virtual void Transition()
    {
        // Back buttons ignore targetMenu and call the screen's own back handling, which on the
        // main menu is the quit prompt.
        if (isBackButton)
        {
            parentScreen.TransitionToPreviousScreen();
        }
        else
        {
            parentScreen.TransitionToNextScreen(targetMenu);
        }
    }
}
