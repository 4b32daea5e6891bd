/*
 * Plays crash sounds whose volume grows with impact speed, and a splash sound when the object
 * enters a water trigger; each sound is throttled by its own timestamp.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;

public class CarCollisionSounds : MonoBehaviour
{
	void OnCollisionEnter2D(Collision2D col)
	{
		
		var timeElapsedSinceLastSound = Time.time - _lastSoundTriggered;
		if (timeElapsedSinceLastSound > 0.25f)
		{
			// The timestamp updates even when the impact is too soft to play, so a soft hit also
			// blocks sounds for the next 0.25 s.
			_lastSoundTriggered = Time.time;
			var magnitude = col.relativeVelocity.magnitude;

			if (col.relativeVelocity.magnitude > _minCollisionMagnitude)
			{
				// Volume rises linearly between the two magnitudes. E.g. a speed of 160 gives
				// (160-100)/120 = 0.5, and the 0.8 cap is reached at 196.
				var soundVolume = (magnitude - _minCollisionMagnitude)/(_maxCollisionMagnitude - _minCollisionMagnitude);
				soundVolume = Mathf.Clamp(soundVolume, 0f, 0.8f);

				SingletonBase<AudioManager>.Instance.PlayRandomFXOneShot(crashSoundKeys, soundVolume, UnityEngine.Random.Range(0.8f, 1.1f));
			}
		}
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		if (other.CompareTag("Water"))
		{
			var timeElapsedSinceLastSound = Time.time - _lastWaterSoundTriggered;
			// Splashes are limited to one per 1.51 s.
			if (timeElapsedSinceLastSound > 1.51f)
			{
				_lastWaterSoundTriggered = Time.time;
				SingletonBase<AudioManager>.Instance.FXPlayOneShot(enterWaterSoundKey);
			}
		}
	}

	private float _lastSoundTriggered;
	private float _lastWaterSoundTriggered;
	public string[] crashSoundKeys = new string[] {"AutoCrash1", "AutoCrash2", "AutoCrash3", "AutoCrash4"};

	private float _maxCollisionMagnitude = 220f;
	private float _minCollisionMagnitude = 100f;
	public string enterWaterSoundKey = "WaterIn";
 }
