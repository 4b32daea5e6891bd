/*
 * Sets this object's Text from the week number of the server or device date, with Monday to
 * Wednesday counted under the previous week's number. Weeks 30 to 35 become the localized "week"
 * string, a number from 1 to 6 and a theme name, so week 33 reads as week 4 with the halloween
 * string. Any other week shows the summer_adventure string.
 */
using UnityEngine;
using System;

public class SummerAdventureText : MonoBehaviour {

	void Start () {
		UnityEngine.UI.Text text = GetComponent<UnityEngine.UI.Text> ();

		LocalizationManager loc = LocalizationManager.Instance;

		DateTime todaysDate = GameManager.Instance.GetServerOrDeviceTime ();

        int week = HelperMethods.GetIso8601WeekOfYear (todaysDate);

        DayOfWeek dayOfWeek = HelperMethods.GetDayOfWeek(todaysDate);

		if (dayOfWeek == DayOfWeek.Monday || dayOfWeek == DayOfWeek.Tuesday || dayOfWeek == DayOfWeek.Wednesday)
		{
			week--;
		}

        if (week == 30){
			text.text = loc.GetString ("week") + " 1: " + loc.GetString ("the_originals");
		} else if (week == 31) {
			text.text = loc.GetString ("week") + " 2: " + loc.GetString ("dinosaurs");
		} else if (week == 32) {
			text.text = loc.GetString ("week") + " 3: " + loc.GetString ("aliens");
		} else if (week == 33) {
			text.text = loc.GetString ("week") + " 4: " + loc.GetString ("halloween");
        }else if(week == 34){
			text.text = loc.GetString ("week") + " 5: " + loc.GetString ("winter");
		}else if(week == 35){
			text.text = loc.GetString ("week") + " 6: " + loc.GetString ("motordrome");
		}else {
			text.text = loc.GetString ("summer_adventure");
        }


	}
}
