/*
 * Asks the Android PackageManager, through Unity's JNI bridge, whether a package has a launch
 * intent. A null intent or a Java exception counts as not installed, so an installed package
 * without a launcher activity also reports false.
 */
using UnityEngine;

namespace Utils
{
	public class AndroidSpecific
	{
		public static bool IsAndroidPackageInstalled(string packageName)
		{
			AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject currentActivity = up.GetStatic<AndroidJavaObject>("currentActivity");
			AndroidJavaObject pm = currentActivity.Call<AndroidJavaObject>("getPackageManager");
			AndroidJavaObject launchIntent = null;
			try
			{
			    launchIntent = pm.Call<AndroidJavaObject>("getLaunchIntentForPackage",packageName);
			}
			catch (System.Exception e)
			{
			    // The exception is logged and swallowed, leaving launchIntent null, so the method
			    // returns false.
			    Debug.Log("getLaunchIntentForPackage Exception: " + e.Message);
			}
			
			if (launchIntent == null)
				return false;
			
			return true;
		}
	}
}
