using System;
using UnityEngine;

/// <summary>
/// GDPR state, kept in PlayerPrefs. EU players are asked their age in the drivers licence popup;
/// those 16 or older then get the consent popup. Data may be collected from players outside the
/// EU, and from EU players who are 16 or older and gave consent, unless erasure of their data was
/// requested.
/// </summary>
public static class DataCollectionSettings
{
	private const string ConsentKey = "gdprConsentGiven";
	private const string User16OrOlderKey = "gdprUser16OrOlder";
	private const string DataRemovalRequestedKey = "gdprDataRemovalRequested";
	/// <summary>
	/// Written by SplashScreen from the geolocation lookup.
	/// </summary>
	private const string CountryCodeKey = "countryCode";

	/// <summary>
	/// EU member states (ISO 3166 codes, the United Kingdom included as it was when GDPR began).
	/// </summary>
	private static readonly string[] EUCountryCodes =
	{
		"AT", "BE", "BG", "HR", "CY", "CZ", "DK", "EE", "FI", "FR", "DE", "GR", "HU", "IE",
		"IT", "LV", "LT", "LU", "MT", "NL", "PL", "PT", "RO", "SK", "SI", "ES", "SE", "GB"
	};

	public static bool IsAllowedToCollectData
	{
		get
		{
			if (IsDataRemovalRequested)
			{
				return false;
			}
			if (!IsUserEUCitizen())
			{
				return true;
			}
			return IsUser16OrOlder == true && IsConsentGivenForDataCollection;
		}
	}

	/// <summary>
	/// The answer of the consent popup; false until the player consents.
	/// </summary>
	public static bool IsConsentGivenForDataCollection
	{
		get { return PlayerPrefs.GetInt(ConsentKey, 0) == 1; }
		set { PlayerPrefs.SetInt(ConsentKey, value ? 1 : 0); }
	}

	/// <summary>
	/// Null until the player has answered the age question.
	/// </summary>
	public static bool? IsUser16OrOlder
	{
		get
		{
			if (!PlayerPrefs.HasKey(User16OrOlderKey))
			{
				return null;
			}
			return PlayerPrefs.GetInt(User16OrOlderKey) == 1;
		}
		set
		{
			if (value.HasValue)
			{
				PlayerPrefs.SetInt(User16OrOlderKey, value.Value ? 1 : 0);
			}
			else
			{
				PlayerPrefs.DeleteKey(User16OrOlderKey);
			}
		}
	}

	/// <summary>
	/// True once the player has asked for their data to be erased.
	/// </summary>
	public static bool IsDataRemovalRequested
	{
		get { return PlayerPrefs.GetInt(DataRemovalRequestedKey, 0) == 1; }
		set { PlayerPrefs.SetInt(DataRemovalRequestedKey, value ? 1 : 0); }
	}

	/// <summary>
	/// True when the geolocated country is an EU member; false while the country is unknown.
	/// </summary>
	public static bool IsUserEUCitizen()
	{
		string code = PlayerPrefs.GetString(CountryCodeKey, string.Empty);
		return Array.IndexOf(EUCountryCodes, code.ToUpperInvariant()) >= 0;
	}
}
