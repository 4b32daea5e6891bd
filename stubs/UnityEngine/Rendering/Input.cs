// Stand-in for the Unity engine: Input (keys, virtual buttons, axes, mouse and touches that a test sets), Touch, TouchPhase and KeyCode.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>Nothing is pressed until a test says so with SetKey, SetButton, SetAxis, SetMouseButton, SetMousePosition
	/// or SetTouches. A change made while Time.frameCount is N belongs to frame N+1, the next one the frame loop runs:
	/// GetKeyDown/GetKeyUp (and the button and mouse forms) are true from the change until frame N+1 ends.</summary>
	public static class Input
	{
		sealed class State { public bool down; public int changedFrame = int.MinValue; }

		static readonly Dictionary<KeyCode, State> s_Keys = new Dictionary<KeyCode, State>();
		static readonly Dictionary<string, State> s_Buttons = new Dictionary<string, State>();
		static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();
		static Touch[] s_Touches = new Touch[0];
		static int s_TouchFrame = int.MinValue;

		static bool ThisFrame(int changedFrame) { return Time.frameCount == changedFrame || Time.frameCount == changedFrame + 1; }

		static void Set<T>(Dictionary<T, State> states, T key, bool down)
		{
			if (!states.TryGetValue(key, out State s)) states[key] = s = new State();
			if (s.down == down) return;
			s.down = down;
			s.changedFrame = Time.frameCount;
		}
		static bool Held<T>(Dictionary<T, State> states, T key) { return states.TryGetValue(key, out State s) && s.down; }
		static bool Pressed<T>(Dictionary<T, State> states, T key) { return states.TryGetValue(key, out State s) && s.down && ThisFrame(s.changedFrame); }
		static bool Released<T>(Dictionary<T, State> states, T key) { return states.TryGetValue(key, out State s) && !s.down && ThisFrame(s.changedFrame); }

		// ---- What a test sets ----

		/// <summary>Presses (true) or releases (false) a key; the mouse buttons are KeyCode.Mouse0.. too.</summary>
		public static void SetKey(KeyCode key, bool down) { Set(s_Keys, key, down); }
		/// <summary>Presses or releases a virtual button of the input settings, such as "Submit".</summary>
		public static void SetButton(string buttonName, bool down) { Set(s_Buttons, buttonName, down); }
		/// <summary>Sets a virtual axis, such as "Horizontal", to a value in -1..1.</summary>
		public static void SetAxis(string axisName, float value) { s_Axes[axisName] = Mathf.Clamp(value, -1f, 1f); }
		public static void SetMouseButton(int button, bool down) { SetKey(KeyCode.Mouse0 + button, down); }
		public static void SetMousePosition(Vector3 position) { mousePosition = position; }
		/// <summary>Sets the touches of the next frame. After it, Began and Moved touches stay as Stationary, Ended and Canceled ones are gone.</summary>
		public static void SetTouches(params Touch[] touches)
		{
			s_Touches = touches ?? new Touch[0];
			s_TouchFrame = Time.frameCount;
		}
		/// <summary>Releases every key and button and zeroes every axis and touch (the engine's ResetInputAxes; a fresh start for a test too).</summary>
		public static void ResetInputAxes()
		{
			s_Keys.Clear(); s_Buttons.Clear(); s_Axes.Clear();
			s_Touches = new Touch[0];
			s_TouchFrame = int.MinValue;
		}

		// ---- What the scripts read ----

		public static bool GetKeyDown(KeyCode key) { return Pressed(s_Keys, key); }
		public static bool GetButton(string buttonName) { return Held(s_Buttons, buttonName); }
		public static bool GetButtonDown(string buttonName) { return Pressed(s_Buttons, buttonName); }
		public static float GetAxis(string axisName) { return s_Axes.TryGetValue(axisName, out float v) ? v : 0f; }
		public static bool GetMouseButtonDown(int button) { return Pressed(s_Keys, KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return Released(s_Keys, KeyCode.Mouse0 + button); }
		public static Vector3 mousePosition { get; private set; }

		public static Touch[] touches
		{
			get
			{
				if (ThisFrame(s_TouchFrame)) return (Touch[])s_Touches.Clone();
				var held = new List<Touch>();
				foreach (Touch t in s_Touches)
				{
					if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) continue;
					Touch still = t;
					still.phase = TouchPhase.Stationary;
					held.Add(still);
				}
				return held.ToArray();
			}
		}
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6
	}
}
