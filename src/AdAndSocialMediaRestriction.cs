/*
 * Holds one region and three feature flags (ads plus two social-media features), set in the
 * Inspector and exposed through read-only getters.
 */
using UnityEngine;

[System.Serializable]
public class AdAndSocialMediaRestriction
{
	[SerializeField] private CountryCodes _region;
	
	[SerializeField] private bool _adsEnabled;
	[SerializeField] private bool _everyplayEnabled;
	[SerializeField] private bool _facebookEnabled;
	
	public CountryCodes Region
	{
		get { return _region; }
	}
	
	public bool AdsEnabled
	{
		get { return _adsEnabled; }
	}
	public bool EveryplayEnabled
	{
		get { return _everyplayEnabled; }
	}
	public bool FaceBookEnabled
	{
		get { return _facebookEnabled; }
	}
}
