/*
 * Menu screen contract covering visibility, navigation between menus, and enter or exit
 * notifications.
 */
using UnityEngine;

public interface IMenuScreen
{
    void Show();
    void Hide();
    void TransitionToNextScreen(Utils.Menus toMenu);
    void TransitionToPreviousScreen();
    void WillEnterMenu();
    void DidEnterMenu();
    void DidExitMenu();
}
