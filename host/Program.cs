// The start: does the engine's part. Registers the scenes, loads build index 0 and runs frames
// until Application.Quit or for the seconds given with --seconds.
using System;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
	public static int Main(string[] args)
	{
		float seconds = float.PositiveInfinity;
		int i = Array.IndexOf(args, "--seconds");
		if (i >= 0 && i + 1 < args.Length) seconds = float.Parse(args[i + 1], CultureInfo.InvariantCulture);
		Scenes.Register();
		SceneManager.LoadScene(0);
		// Frames of a sixtieth of a second, paced to the wall clock as the player runs them.
		var clock = Stopwatch.StartNew();
		while (!Engine.QuitRequested && Time.unscaledTime < seconds)
		{
			Engine.Step(1f / 60f);
			double ahead = Time.unscaledTime - clock.Elapsed.TotalSeconds;
			if (ahead > 0) Thread.Sleep(TimeSpan.FromSeconds(ahead));
		}
		if (!Engine.QuitRequested) Application.Quit();
		Console.WriteLine("Ran " + Time.frameCount + " frames, " + Time.unscaledTime.ToString("0.0", CultureInfo.InvariantCulture) + " s; scene: " + SceneManager.GetActiveScene().name);
		// The player's process ends here, whatever worker threads the game left running.
		Environment.Exit(0);
		return 0;
	}
}
