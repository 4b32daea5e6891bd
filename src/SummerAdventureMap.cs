/*
 * Sets this object's Image sprite from the week number of the server or device date. Monday to
 * Wednesday are counted under the previous week's number. Weeks 30 to 35 pick six arena maps in
 * order, and any other week shows the robot map. For example, a Tuesday in week 31 counts as week
 * 30 and shows the classic map.
 */
using UnityEngine;
using System;

public class SummerAdventureMap : MonoBehaviour {

	public Sprite classicArenaMap;
	public Sprite dinoArenaMap;
	public Sprite alienArenaMap;
	public Sprite halloweenArenaMap;
	public Sprite winterArenaMap;
    public Sprite motordromeArenaMap;
    public Sprite robotArenaMap;
    void Start () {

		UnityEngine.UI.Image image = GetComponent<UnityEngine.UI.Image> ();

		DateTime todaysDate = GameManager.Instance.GetServerOrDeviceTime ();

		int week = HelperMethods.GetIso8601WeekOfYear (todaysDate);

		DayOfWeek dayOfWeek = HelperMethods.GetDayOfWeek (todaysDate);

		if (dayOfWeek == DayOfWeek.Monday || dayOfWeek == DayOfWeek.Tuesday || dayOfWeek == DayOfWeek.Wednesday)
		{
			week--;
		}

		if (week == 30) {
			image.sprite = classicArenaMap;
        }else if(week == 31){
			image.sprite = dinoArenaMap;
		} else if (week == 32) {
			image.sprite = alienArenaMap;
		} else if (week == 33) {
			image.sprite = halloweenArenaMap;
        } else if (week == 34) {
            image.sprite = winterArenaMap;
        }else if(week == 35){
			image.sprite = motordromeArenaMap;
		}else {
			image.sprite = robotArenaMap;
        } 

	}
}
