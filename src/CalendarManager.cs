/*
 * Builds per-day and per-month mission data for one calendar type from a set of MissionLayout
 * assets, then answers lookups by date or by YearMonth. Initialize fills four dictionaries once,
 * keeping only layouts for the current or previous month, or all of them on debug builds, and each
 * month getter and the date lookup call it lazily first. Date lookups fall back to a generated
 * daily mission when no layout mission exists for that date, or when the stored mission's
 * restrictions include the player's region. Month lookups return 0 or null for months that were
 * not loaded.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CalendarManager
{
    /// <summary>
    /// Keyed by the calendar date built from a layout's year, month and slot index. It is filled in
    /// Initialize and handed out directly by GetCalendarDictionary.
    /// </summary>
    private Dictionary<DateTime, RuntimeMission> _superStarMissionsByDate;
    private bool _initialized = false;
    /// <summary>
    /// The three month-keyed dictionaries depend on YearMonth's value equality and hash, so a
    /// freshly built key finds an entry that was added under a different instance.
    /// </summary>
    private Dictionary<YearMonth, int> _chestInMonth;
    private Dictionary<YearMonth, int[]> _chestUnlockAmounts;
    private Dictionary<YearMonth, RuntimeMission[]> _chestMissions;
	private MissionLayout[] _layouts;
	private Utils.CalendarType _type;

    public CalendarManager(Utils.CalendarType type = Utils.CalendarType.SuperStar)
    {
        _superStarMissionsByDate = new Dictionary<DateTime, RuntimeMission>();
		// The layout set is chosen once here: SuperStar uses CalendarLayout, and every other type
		// uses EventCalendarLayout.
		_layouts = (type == Utils.CalendarType.SuperStar) ? ResourceManagerMono.Instance.CalendarLayout : ResourceManagerMono.Instance.EventCalendarLayout;

		_type = type;
    }

	public Utils.CalendarType type
	{
		get { return _type; }
	}

    public void Initialize()
    {
        // Stops a rebuild, which would otherwise send every loaded layout into the duplicate-key
        // branches.
        if(_initialized) return;

		// Load stuff.
		_chestInMonth = new Dictionary<YearMonth, int> ();
		_chestUnlockAmounts = new Dictionary<YearMonth, int[]>();
		_chestMissions = new Dictionary<YearMonth, RuntimeMission[]>();
		for (int i = 0; i < _layouts.Length; i++) {
			DateTime now = GameManager.Instance.today;
			DateTime lastMonth = GameManager.Instance.today.AddMonths(-1);
			// Example: if today is in March 2024, layouts for 2024/3 and 2024/2 are loaded. In
			// January, AddMonths(-1) gives December of the previous year, which is why the year is
			// compared as well as the month.
			if(
			    (_layouts[i].Year == now.Year && _layouts[i].Month == now.Month) ||
			    (_layouts[i].Year == lastMonth.Year && _layouts[i].Month == lastMonth.Month) ||
				 Debug.isDebugBuild
            ) { // Only load the layout for the current or previous month.
                Debug.Log("Loading layout for current or previous month: " + _layouts[i].Month + "." + _layouts[i].Year + " (Everything is loaded on debug builds. Is this Debug build? - " + Debug.isDebugBuild.ToString());
				//********** init chestInMonth

				YearMonth key1 = new YearMonth (_layouts [i].Year, _layouts [i].Month);

				if (!_chestInMonth.ContainsKey (key1))
				{
					// The chest count is the length of the unlock-amount array, so count and
					// amounts stay in step for each month. When two layouts share a month, only
					// the first one's data is kept.
					_chestInMonth.Add (key1, _layouts [i].UnlockAmountForChests.Length);
				}
				else
				{
					Debug.LogError("chest in month already contains entry for: " + key1.ToString());
				}
				
				YearMonth key2 = new YearMonth (_layouts [i].Year, _layouts [i].Month);
				if (!_chestUnlockAmounts.ContainsKey (key2))
				{
					_chestUnlockAmounts.Add (key2, _layouts [i].UnlockAmountForChests);
				}
				else
				{
					Debug.LogError("chest unlock amounts already contains key for: " + key2.ToString());
				}
				
				// The array is sized to the template array so that index k matches each template's
				// position. A null template leaves a null slot instead of shifting later missions
				// forward.
				RuntimeMission[] chestMissions = new RuntimeMission[ _layouts[i].ChestMissions.Length];
				int k = 0;
				
				foreach (MissionTemplate m in _layouts[i].ChestMissions)
				{
					if(m != null)
					{
						RuntimeMission runtimeMission = new RuntimeMission(m);
						chestMissions[k] = runtimeMission;
					}
					
					k++;
				}

				YearMonth key3 = new YearMonth (_layouts [i].Year, _layouts [i].Month);
				if (!_chestMissions.ContainsKey (key3))
				{
					_chestMissions.Add (key3, chestMissions);
				}
				else
				{
					Debug.LogError("chest mission already contains entry for key: " + key3.ToString());
				}
								
				// Array index j maps to day j+1, so index 0 is the 1st of the month. An array
				// longer than the month's day count makes the DateTime constructor throw.
				MissionTemplate[] missions = _layouts[i].Missions;
				for(int j=0;j<missions.Length;j++)
				{
					MissionTemplate template = missions[j];
					// date = the date in the file
				    DateTime date = new DateTime(_layouts[i].Year, _layouts[i].Month, j+1);
					// A null slot leaves that day with no layout mission, so lookups for that date
					// fall through to a generated mission.
					if(template == null) continue;
					
					RuntimeMission runtimeMission = new RuntimeMission(template);
				    runtimeMission.Date = date;
					// hack.  Making it a superstar mission causes it to use the date as the mission ID.  
					// I don't feel like crafting a patch for that right now.
					runtimeMission.SetToSuperStar(SingletonBase<MissionManager>.Instance.GetMissionIDFromDate(date, _type));
					// rather than do next Monday, etc...  we're going to make the actual date the "Missions Generated Date" key
					if(!_superStarMissionsByDate.ContainsKey(date))
					{
						_superStarMissionsByDate.Add(date, runtimeMission);
					}
					else{
						Debug.LogError("superstar mission by date already contains key for: " + date.ToString());
					}
				}
			}
			else
			{
				Debug.Log("This is the layout for " + _layouts[i].Year + "/" + _layouts[i].Month + ". Ignoring.");
			}
		}
       
        Debug.Log("CalendarManager is initialized");
       _initialized = true;
    }

    public RuntimeMission GetCalendarMissionByDate(DateTime date)
    {
        if(!_initialized)
        {
            Initialize();
        }
        // No layout mission exists for this date, so a daily mission is generated using the offset
        // MissionManager gives for the date. It is marked as generated and given the date-based
        // ID.
        if(!_superStarMissionsByDate.ContainsKey(date))
        {
            int i = MissionManager.Instance.MissionOffsetForDate(date);
            RuntimeMission mission = MissionManager.Instance.MissionGenerator.GetDaily(date, i);
            mission.IsGeneratedMission = true;
            // set to superstar mission bypasses elite.
            mission.SetToSuperStar(SingletonBase<MissionManager>.Instance.GetMissionIDFromDate(date, _type));
            return mission;
        }
        RuntimeMission csMission = _superStarMissionsByDate[date];
        // If any restriction equals the player's region, the same generated mission as in the
        // missing-date path is returned. The stored mission itself is left unchanged.
        if (csMission.Restrictions!=null && csMission.Restrictions.Length>0) {
            for (int i=0;i<csMission.Restrictions.Length;i++) {
                if (csMission.Restrictions[i]==GameManager.Instance.PlayerRegion) {              
                    Debug.Log("this mission is restricted in current region. Provide a random mission instead");
					// random adaptive mission instead.
					int j = MissionManager.Instance.MissionOffsetForDate(date);
					RuntimeMission mission = MissionManager.Instance.MissionGenerator.GetDaily(date, j);
					mission.IsGeneratedMission = true;
					// set to superstar mission bypasses elite.
					mission.SetToSuperStar(SingletonBase<MissionManager>.Instance.GetMissionIDFromDate(date, _type));
					return mission;
                }
            }
        }

        // Reset on every call because the same stored instance is returned each time.
        csMission.IsGeneratedMission = false;

        return csMission; 
    }

    public Dictionary<DateTime, RuntimeMission> GetCalendarDictionary() {
        // Returns the live dictionary, so changes a caller makes affect later lookups.
        return _superStarMissionsByDate;
    }

    public int GetChestAmountInMonth(YearMonth month)
    {
        if(!_initialized)
        {
            Initialize();
        }
        
        Debug.Log("Looking for: " + month.year +"." + month.month );

        // Months outside the loaded window report 0 chests.
        if (_chestInMonth.ContainsKey(month))
        {
            return _chestInMonth[month];
        }

        return 0;
    }  

    public int[] GetUnlockAmountsForChests(YearMonth month)
    {
        if(!_initialized)
        {
            Initialize();
        }
        
        if (_chestUnlockAmounts.ContainsKey(month))
        {
            return _chestUnlockAmounts[month];
        }

        // Returns null, not an empty array, for months that were not loaded.
        return null;
    }

    public RuntimeMission[] GetChestMissions(YearMonth month)
    {
        if(!_initialized)
        {
            Initialize();
        }
        
		if (_chestMissions.ContainsKey (month)) {
			return _chestMissions [month];
		}

		return null;
	}
}
