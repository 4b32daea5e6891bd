/*
 * Back buttons clear the current mission pool and return; other buttons advance to targetMenu.
 */
using UnityEngine;

public class MissionMenuButton : MenuButton
{
	public override void Transition()
	{
		if (isBackButton)
		{
			SingletonBase<GameManager>.Instance.CurrentMissionPool = null;
			parentScreen.TransitionToPreviousScreen();
		}
		else
		{
			parentScreen.TransitionToNextScreen(targetMenu);
		}
	}
}
