/*
 * Calendar menu screen that adds nothing beyond the base menu behaviour.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Utils;

public class CalendarMenu : MenuScreenBase {

	public override void WillEnterMenu()
	{
	}

	public override void Show()
	{
		base.Show();
	}
}
