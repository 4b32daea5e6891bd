using System;
using System.Globalization;

/// <summary>
/// Date comparisons for the calendars, and conversions of country codes and rarities.
/// </summary>
public static class HelperMethods
{
	/// <summary>
	/// True when date falls on a day before now's day; the time of day is ignored.
	/// </summary>
	public static bool IsInThePast(DateTime now, DateTime date)
	{
		return date.Date < now.Date;
	}

	/// <summary>
	/// True when date falls on the same day as now.
	/// </summary>
	public static bool IsNow(DateTime now, DateTime date)
	{
		return date.Date == now.Date;
	}

	/// <summary>
	/// True when date falls on a day after now's day.
	/// </summary>
	public static bool IsInTheFuture(DateTime now, DateTime date)
	{
		return date.Date > now.Date;
	}

	/// <summary>
	/// Whole days from now's day to date's day: tomorrow is 1, a past day is negative.
	/// </summary>
	public static int DaysInTheFuture(DateTime now, DateTime date)
	{
		return (date.Date - now.Date).Days;
	}

	/// <summary>
	/// Calendar months from date to now, by month only: from 31 January to 1 March is 2. A date in
	/// an earlier month gives a positive number.
	/// </summary>
	public static int GetTimeDifferenceInMonths(DateTime now, DateTime date)
	{
		return (now.Year - date.Year) * 12 + now.Month - date.Month;
	}

	/// <summary>
	/// ISO 8601 week number (weeks start on Monday; week 1 holds the year's first Thursday).
	/// </summary>
	public static int GetIso8601WeekOfYear(DateTime date)
	{
		Calendar calendar = CultureInfo.InvariantCulture.Calendar;
		// Monday to Wednesday share their ISO week with the Thursday after them, and that
		// Thursday's week number is the same under the first-four-day rule.
		DayOfWeek day = calendar.GetDayOfWeek(date);
		if (day >= DayOfWeek.Monday && day <= DayOfWeek.Wednesday)
		{
			date = date.AddDays(3);
		}
		return calendar.GetWeekOfYear(date, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);
	}

	public static DayOfWeek GetDayOfWeek(DateTime date)
	{
		return date.DayOfWeek;
	}

	/// <summary>
	/// The CountryCodes member named by a two-letter code, in any letter case; None for an empty,
	/// null or unlisted code.
	/// </summary>
	public static CountryCodes StringToCountryCode(string code)
	{
		if (string.IsNullOrEmpty(code))
		{
			return CountryCodes.None;
		}
		foreach (CountryCodes countryCode in Enum.GetValues(typeof(CountryCodes)))
		{
			if (string.Equals(countryCode.ToString(), code, StringComparison.OrdinalIgnoreCase))
			{
				return countryCode;
			}
		}
		return CountryCodes.None;
	}

	/// <summary>
	/// The localized rarity label, as shown on the prize machine's prize popup.
	/// </summary>
	public static string RarityToString(Rarity rarity)
	{
		return GetRarityString(rarity);
	}

	/// <summary>
	/// The localized rarity label, with the keys the item dialogs use: IAP items read "premium",
	/// Boss items share the achievement label, and any other rarity reads as common.
	/// </summary>
	public static string GetRarityString(Rarity rarity)
	{
		string key;
		switch (rarity)
		{
			case Rarity.Rare:
				key = "rare_rarity";
				break;
			case Rarity.Legendary:
				key = "legendary_rarity";
				break;
			case Rarity.IAP:
				key = "premium_rarity";
				break;
			case Rarity.Achievement:
			case Rarity.Boss:
				key = "achievement_rarity";
				break;
			default:
				key = "common_rarity";
				break;
		}
		return SingletonBase<LocalizationManager>.Instance.GetString(key);
	}
}
