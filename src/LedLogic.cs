/*
 * Animates a row of LED sprites: every `rate` seconds all LEDs are switched off, then the ones
 * named by the next pattern string are switched on, wrapping back to the first pattern after the
 * last one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LedLogic : MonoBehaviour 
{
	[SerializeField] private SpriteRenderer[] Leds;
	/// <summary>
	/// Each pattern lists 1-based LED numbers separated by commas, so "1,3" enables Leds[0] and
	/// Leds[2]; an empty pattern leaves every LED off for that step.
	/// </summary>
	[SerializeField] private String[] Patterns;
	[SerializeField] private float rate = .2f;

	// Use this for initialization
	void Start ()
	{
		StartCoroutine (LedCoroutine ());
	}

	IEnumerator LedCoroutine()
	{
		int patternIndex = 0;

		while(true)
		{
			// Shutdown the lights
			ShutdownAll ();

			// Light up the lights
			LightupPattern (patternIndex);
			patternIndex++;
			if (patternIndex >= Patterns.Length) 
			{
				patternIndex = 0;
			}

			yield return new WaitForSeconds (rate);
		}
	}

	private void ShutdownAll()
	{
		foreach (SpriteRenderer c in Leds) 
		{
			if (c != null)
			{
				c.enabled = false;
			}
		}
	}

	private void LightupPattern(int pattern)
	{
		if (Patterns [pattern] == String.Empty) 
		{
			return;
		}
		String[] lights = Patterns[pattern].Split(new String[] { "," }, StringSplitOptions.None);
		foreach (String s in lights) 
		{
			int n = int.Parse (s)-1;
			if (Leds [n] != null) 
			{
				Leds [n].enabled = true;
			}
		}
	}
}
