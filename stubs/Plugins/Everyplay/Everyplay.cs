// Stand-in for Everyplay (gameplay recording): recording is unsupported here, so nothing records and no event is raised.
using System;
using System.Collections.Generic;

/// <summary>
/// Every method is empty or returns false, even IsSingleCoreDevice, whereas the real Everyplay
/// plugin answers from the device and records where supported.
/// </summary>
public static class Everyplay
{
#pragma warning disable CS0067 // never raised: recording is unsupported
	public static event Action<bool> ReadyForRecording;
	public static event Action RecordingStarted;
	public static event Action RecordingStopped;
	public static event Action<int> UploadDidComplete;
#pragma warning restore CS0067

	public static void SetLowMemoryDevice(bool state) { }
	public static void SetTargetFPS(int fps) { }
	public static void SetMaxRecordingMinutesLength(int minutes) { }
	public static void SetDisableSingleCoreDevices(bool state) { }

	public static bool IsSingleCoreDevice() { return false; }
	public static bool IsRecordingSupported() { return false; }
	public static bool IsReadyForRecording() { return false; }
	public static bool IsRecording() { return false; }
	public static bool IsPaused() { return false; }

	public static void StartRecording() { }
	public static void StopRecording() { }
	public static void PauseRecording() { }
	public static void ResumeRecording() { }
	public static void PlayLastRecording() { }
	public static void Show() { }
	public static void PlayVideoWithURL(string url) { }
	public static void SetMetadata(Dictionary<string, object> dict) { }
}
