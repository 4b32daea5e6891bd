/*
 * Menu screen whose handler switches to the player level screen.
 */
using UnityEngine;

public class PlayerLevelMenu : MenuScreenBase
{
    public void OpenPlayerLevelMenu()
    {
        TransitionToNextScreen(Utils.Menus.PlayerLevel);
    }
}
