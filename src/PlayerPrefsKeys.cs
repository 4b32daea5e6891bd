using UnityEngine;

// Class for storing key names for a persistent data storage PlayerPrefs
// Example how to get:
// PlayerPrefs.GetInt(PlayerPrefsKeys.SESSION_LENGTH, 0);
// Example how to set:
// PlayerPrefs.SetInt(PlayerPrefsKeys.SESSION_LENGTH, seconds);
// Example how to check if contains:
// PlayerPrefs.HasKey(PlayerPrefsKeys.SESSION_LENGTH);
// Example how to delete:
// PlayerPrefs.DeleteKey(PlayerPrefsKeys.SESSION_LENGTH);
// Example how to remove all:
// PlayerPrefs.DeleteAll();

public static class PlayerPrefsKeys
{
	/// <summary>
	/// PlayerPrefs finds each value by its exact key string. Changing a string leaves data saved
	/// under the old key unread on existing installs.
	/// </summary>
	public const string EVERYPLAY_ENABLED = "EveryplayEnabled";
	public const string MUSIC_ENABLED = "MusicEnabled";
	public const string SOUND_FX_ENABLED = "SoundFXEnabled";
	public const string RANDOM_OBJECTS_ENABLED = "RandomObjectsEnabled";
	public const string LOG_IN_ENABLED = "LogInEnabled";
	public const string SESSION_LENGTH = "SessionLength";
	public const string NORRONOR_USERID = "DriveAheadNorronorUserID";
}
