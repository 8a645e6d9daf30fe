// Stand-in for the Unity engine: input, platform, screen, time and saved preferences.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum RuntimePlatform { WindowsPlayer, WindowsEditor, OSXPlayer, OSXEditor, Android, IPhonePlayer }

	public enum KeyCode { Escape }

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	// The host sets the input for one frame; only the accelerometer keeps its value.
	public static class Input
	{
		public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		public static bool mouseButtonDown;
		public static Vector3 mousePosition;
		public static Touch[] touches = new Touch[0];
		// A phone held upright.
		public static Vector3 acceleration = new Vector3(0, -1, 0);

		public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out float value) ? value : 0; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseButtonDown; }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }

		internal static void Clear()
		{
			axes.Clear();
			keysDown.Clear();
			mouseButtonDown = false;
			touches = new Touch[0];
		}
	}

	public static class Application
	{
		public static RuntimePlatform platform = RuntimePlatform.WindowsPlayer;

		// Happens at the start of the next frame.
		public static void LoadLevel(string name) { Engine.pending = name; }

		public static void Quit()
		{
			Console.WriteLine("quit");
			Engine.quit = true;
		}
	}

	public static class Screen
	{
		public static bool showCursor = true, lockCursor;
	}

	public static class Time
	{
		public static float timeScale = 1;
	}

	// Kept for the run of the program.
	public static class PlayerPrefs
	{
		private static readonly Dictionary<string, int> ints = new Dictionary<string, int>();

		public static int GetInt(string key) { return ints.TryGetValue(key, out int value) ? value : 0; }
		public static void SetInt(string key, int value) { ints[key] = value; }
	}
}
