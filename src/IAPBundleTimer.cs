/*
 * Shows a localized "offer ends in" message on the attached Text, once at start. It takes the
 * current time from GameManager and picks the first end date in setTimeTemplate that is still in
 * the future. It then writes the remaining time in its largest non-zero unit (days, else hours,
 * else minutes), using the singular key when the count is one.
 */
using System;
using UnityEngine;
using IapControllers;
using UnityEngine.UI;

public class IAPBundleTimer : MonoBehaviour
{
    public IAPSetTimeTemplate setTimeTemplate;
    
    private Text text;

    private DateTime now;
    private DateTime offerEndTime;
    private TimeSpan difference;
    
    private void Start()
    {
	    text = GetComponent<Text>();

	    now = GameManager.Instance.GetServerOrDeviceTime();

	    // Each EndDates entry is read as year, month and day. If none lies ahead, the loop leaves
	    // the last entry in place, so no branch below sets the text.
	    for(int i = 0; i < setTimeTemplate.EndDates.Length; i++)
	    {
	        offerEndTime = new DateTime((int)setTimeTemplate.EndDates[i].x, (int)setTimeTemplate.EndDates[i].y, (int)setTimeTemplate.EndDates[i].z);
	        if(offerEndTime > now)
	            break;
	    }

	    // Days, Hours and Minutes are components, not totals: 1 day 5 hours gives Days 1, so the
	    // hours never show. Under a minute left leaves the text unchanged.
	    difference = offerEndTime.Subtract(now);

	    //days
	    if(difference.Days > 0)
	    {
		    string key = "offer_ends_in_x_days";
		    if(difference.Days == 1)
		    {
			    key = "offer_ends_in_one_day";
			    text.text = LocalizationManager.Instance.GetString(key);
		    }
		    else
		    {
			    string replacement = string.Empty + difference.Days;
			    text.text = LocalizationManager.Instance.GetFormattedString(key, new string[]{replacement});
		    }
	    }
	    else if(difference.Hours > 0)
	    {
			string key = "offer_ends_in_x_hours";
			if(difference.Hours == 1)
			{
				key = "offer_ends_in_one_hour";
				text.text = LocalizationManager.Instance.GetString(key);
			}
			else
			{
				string replacement = string.Empty + difference.Hours;
				text.text = LocalizationManager.Instance.GetFormattedString(key, new string[]{replacement});
			}
	    }
	    else if(difference.Minutes > 0)
	    {
			string key = "offer_ends_in_x_minutes";
			if(difference.Minutes == 1)
			{
				key = "offer_ends_in_one_minute";
				text.text = LocalizationManager.Instance.GetString(key);
			}
			else
			{
				string replacement = string.Empty + difference.Minutes;
				text.text = LocalizationManager.Instance.GetFormattedString(key, new string[]{replacement});
			}
	    }
    }
}
