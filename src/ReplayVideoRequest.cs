/*
 * Builds the query string for a replay-video listing from public fields. QueryString joins, in
 * order, FilterString, a limit, RangeString, an offset and SortString with '&', dropping any part
 * that yields nothing. FilterString wraps its metadata conditions in filter={...}, and SortString
 * yields field:asc or field:desc. RequestWithAction creates a request with the field defaults and
 * lets a callback set fields before any string is built.
 */
using UnityEngine;
using System;
using System.Text;



public class ReplayVideoRequest
{
   public enum SortElement
	{
		None,
		CreatedAt,
		Views,
		Likes,
		Custom,
		KothScore,
		GameTime,
		KillStreak,
		MassKill,
		HeadShots
	}

   public enum RangeElement
   {
		None,
		Day,
		Week
   }

   public enum MissionCompletionType
   {
		Any,
		False,
		True
   }

   public enum SpecialContentType
   {
	  None,
	  Normal,
	  BestReplays,
	  DeveloperWeekly,
	  Other
   }

   public enum SinceDateType
   {
	  None,
	  Day,
	  Week,
	  Month,
	  Custom
   }

   
	/// <summary>
	/// A negative missionId turns off the mission condition, and the missionCompletion condition
	/// with it.
	/// </summary>
	public int missionId = -1;
	public string missionLocalizationKey = string.Empty;

	/// <summary>
	/// The default sort is creation time descending, because sortAscending defaults to false.
	/// </summary>
	public SortElement sortElement = SortElement.CreatedAt;
	public RangeElement rangeElement;
	public MissionCompletionType missionCompletion;
	/// <summary>
	/// Normal is the default, so a contentType condition is emitted unless this is set to None.
	/// </summary>
	public SpecialContentType specialContentType = SpecialContentType.Normal;

	public string customSortElement;
	public DateTime customSinceDate;
	public SinceDateType sinceDateType;

	public bool sortAscending;
	/// <summary>
	/// limit is always emitted; offset is emitted only when it is above 0.
	/// </summary>
	public int limit = 10;
	public int offset;
	/// <summary>
	/// Raw text appended as-is inside the filter braces, after a comma when earlier conditions
	/// exist.
	/// </summary>
	public string filters;
	
   
	public string SortString()
	{
		if (sortElement == SortElement.None)
		{
			return null;
		}
		var str = new StringBuilder();

		switch (sortElement)
		{
			case SortElement.CreatedAt:
				str.Append("created_at");
				break;
			case SortElement.Views:
				str.Append("views");
				break;
			case SortElement.Likes:
				str.Append("likes_count");
				break;
			case SortElement.KothScore:
				str.Append("metadata.intKothScore");
				break;
			case SortElement.GameTime:
				str.Append("metadata.intGameTime");
				break;
			case SortElement.KillStreak:
				str.Append("metadata.killStreak");
				break;
			case SortElement.MassKill:
				str.Append("metadata.massKill");
				break;
			case SortElement.HeadShots:
				str.Append("metadata.headShots");
				break;
			// None returns early, so only Custom reaches this branch; with customSortElement null
			// the result is just ":asc" or ":desc".
			default:
				if (customSortElement != null)
				{
					str.Append(customSortElement);
				}
				break;
		}

		str.Append(":");
		if (sortAscending)
		{
			str.Append("asc");
		}
		else
		{
			str.Append("desc");
		}

		return str.ToString();
	}

	public string RangeString()
	{
		if (rangeElement == RangeElement.Day)
		{
			return "range=day";
		}
		if (rangeElement == RangeElement.Week)
		{
			return "range=week";
		}
		return null;
	}

	   public static ReplayVideoRequest RequestWithAction(Action<ReplayVideoRequest> action)
	   {
		  var request = new ReplayVideoRequest();
		  action(request);
		  return request;
	   }

	   public string FilterString()
	   {
		  var filterStr = new StringBuilder();
		  var useComma = false;
		  if (missionId >= 0)
		  {
			 filterStr.Append("\"metadata.missionId\":\"");
			 filterStr.Append(missionId);
			 filterStr.Append("\"");
			 if (missionCompletion != MissionCompletionType.Any)
			 {
				filterStr.Append(",\"metadata.missionCompleted\":\"");
				// The enum name is lower-cased, so False becomes "false" and True becomes "true".
				filterStr.Append(missionCompletion.ToString().ToLower());
				filterStr.Append("\"");
			 }

			 useComma = true;
		  }
			
		  if (specialContentType != SpecialContentType.None)
		  {
			 filterStr.Append(useComma ? "," : string.Empty);
			 filterStr.Append("\"metadata.contentType\":");
			 if (specialContentType == SpecialContentType.Normal)
			 {
				filterStr.Append("\"normal\"");
			 }
			 else if(specialContentType == SpecialContentType.DeveloperWeekly)
			 {
				filterStr.Append("\"developerWeekly\"");
			 }
			 else if(specialContentType == SpecialContentType.BestReplays)
			 {
				filterStr.Append("\"bestReplays\"");
			 }
			 else
			 {
				filterStr.Append("\"other\"");
			 }

			 useComma = true;
		  }
		  if (sinceDateType != SinceDateType.None)
		  {
			 filterStr.Append(useComma ? "," : string.Empty);
			 // Uses the date part of the server-or-device time when the time manager is available,
			 // and the local date otherwise.
			 var currDate = SingletonBase<GameManager>.Instance.TimeManagerAvailable() ? SingletonBase<GameManager>.Instance.GetServerOrDeviceTime().Date : DateTime.Today;
			 var sinceDate = DateTime.MinValue;
			 if (sinceDateType == SinceDateType.Day)
			 {
				sinceDate = currDate.AddDays(-1);
			 }
			 else if (sinceDateType == SinceDateType.Week)
			 {
				sinceDate = currDate.AddDays(-7);
			 }
			 else if (sinceDateType == SinceDateType.Month)
			 {
				// Month means 30 days back, not a calendar month.
				sinceDate = currDate.AddDays(-30);
			 }
			 else
			 {
				// Custom uses customSinceDate; only its year, month and day reach the string.
				sinceDate = customSinceDate;
			 }
			 filterStr.Append("\"created_at\":{\"gt\":\"");
			 // The parts are written without zero padding, so month 3 and day 5 become -3-5 rather
			 // than -03-05, and the time is always midnight with a Z suffix.
			 filterStr.Append(sinceDate.Year);
			 filterStr.Append("-");
			 filterStr.Append(sinceDate.Month);
			 filterStr.Append("-");
			 filterStr.Append(sinceDate.Day);
			 filterStr.Append("T00:00:00.000Z\"}");

			 useComma = true;
		  }
		  if(filters != null)
		  {
			filterStr.Append(useComma ? "," : string.Empty);
			filterStr.Append(filters);
			useComma = true;
		  }


		  // With no conditions the whole filter parameter is dropped instead of sending filter={}.
		  if (filterStr.Length == 0)
		  {
			 return null;
		  }
		  var str = new StringBuilder();
		  str.Append("filter={");
		  str.Append(filterStr.ToString());
		  str.Append("}");

		  return str.ToString();
	   }

	   /// <summary>
	   /// Example: missionId 4, completion True and defaults elsewhere give
	   /// filter={"metadata.missionId":"4","metadata.missionCompleted":"true","metadata.contentType":"normal"}&amp;limit=10&amp;sort=created_at:desc.
	   /// </summary>
	   public string QueryString()
	   {
		  var finalString = new StringBuilder();

		  bool firstArgument = true;

		  var filterStr = FilterString();

		  if (filterStr != null)
		  {
			 finalString.Append(filterStr);
			 firstArgument = false;

		  }

		  finalString.Append(firstArgument ? string.Empty : "&");
		  finalString.Append("limit=");
		  finalString.Append(limit);

		  // limit is always present, so every later part gets a leading '&'.
		  firstArgument = false;
		  var rangeStr = RangeString();
		  if (rangeStr != null)
		  {
			  finalString.Append(firstArgument ? string.Empty : "&");
			  finalString.Append(rangeStr);

		  }
		  if (offset > 0)
		  {
			 finalString.Append(firstArgument ? string.Empty : "&");
			 finalString.Append("offset=");
			 finalString.Append(offset);
		  }

		  var sortStr = SortString();
		  if (sortStr != null)
		  {
			  finalString.Append(firstArgument ? string.Empty : "&");
			  finalString.Append("sort=");
			  finalString.Append(sortStr);
		  }
	   
		  return finalString.ToString();
	   }
}
