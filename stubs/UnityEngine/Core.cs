// Stand-in for the Unity engine's static services: Time (a fixed step a frame), Debug,
// Input (what the host set for this frame), Application, Screen, SystemInfo, PlayerPrefs
// (kept in a file between runs when StandIn.Engine gives it a path) and the inspector
// attributes, which only mark fields.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using StandIn;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; private set; }
		public static float time { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static float timeScale { get; set; } = 1f;
		internal static void Advance(float step)
		{
			// Each frame lasts the fixed step the host passes, unlike Unity, where deltaTime
			// follows the real frame time.
			deltaTime = step * timeScale;
			time += deltaTime;
			realtimeSinceStartup += step;
		}
		internal static void Reset() { deltaTime = time = realtimeSinceStartup = 0f; timeScale = 1f; }
	}

	public static class Debug
	{
		public static void Log(object message) { Engine.Log?.WriteLine(message); }
		public static void LogError(object message)
		{
			Engine.Errors.Add(Convert.ToString(message));
			Engine.Log?.WriteLine(message);
		}
	}

	/// <summary>
	/// Only these keys exist, and their numbers differ from Unity's, where KeyCode values follow
	/// character codes.
	/// </summary>
	public enum KeyCode { None, W, A, S, D, Escape, Space, Return, UpArrow, DownArrow, LeftArrow, RightArrow }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
		static readonly HashSet<int> mouseDown = new HashSet<int>(), mouseUp = new HashSet<int>();
		static readonly List<Touch> touchList = new List<Touch>();

		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		/// <summary>
		/// A name that is no KeyCode gives false here, unlike Unity, which throws for an unknown
		/// key name.
		/// </summary>
		public static bool GetKeyDown(string name) { return Enum.TryParse(name, true, out KeyCode key) && down.Contains(key); }
		public static bool GetMouseButtonDown(int button) { return mouseDown.Contains(button); }
		public static bool GetMouseButtonUp(int button) { return mouseUp.Contains(button); }
		public static Touch[] touches { get { return touchList.ToArray(); } }
		public static Touch GetTouch(int index) { return touchList[index]; }

		// The host's side: what happens in the next frame; cleared after it.
		public static void PressKey(KeyCode key) { down.Add(key); }
		public static void PressMouse(int button, bool up) { (up ? mouseUp : mouseDown).Add(button); }
		public static void AddTouch(Touch touch) { touchList.Add(touch); }
		internal static void Clear() { down.Clear(); mouseDown.Clear(); mouseUp.Clear(); touchList.Clear(); }
	}

	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer }

	public static class Application
	{
		public static RuntimePlatform platform { get { return Engine.Platform; } }
		public static string loadedLevelName { get { return Engine.ActiveScene; } }
		public static int targetFrameRate { get; set; } = -1;
		/// <summary>
		/// Only a flag is raised for the host; Unity closes the player.
		/// </summary>
		public static void Quit() { Engine.QuitRequested = true; }
	}

	public static class Resources
	{
		public static T Load<T>(string path) where T : Object { return Engine.Resources.TryGetValue(path, out var asset) ? asset as T : null; }
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed and settable here, unlike Unity, where both are read-only and report the window
		/// size.
		/// </summary>
		public static int width { get; set; } = 1920;
		public static int height { get; set; } = 1080;
	}

	public static class SystemInfo
	{
		public static string deviceModel { get { return "StandIn host"; } }
	}

	/// <summary>Keys and values in memory, written through to File when it is set.</summary>
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		static string file;

		/// <summary>The file that keeps the values between runs; null keeps them in memory only.</summary>
		public static string File
		{
			get { return file; }
			set
			{
				file = value;
				values.Clear();
				if (file == null || !System.IO.File.Exists(file)) return;
				foreach (var line in System.IO.File.ReadAllLines(file))
				{
					var p = line.Split('\t');
					if (p.Length < 3) continue;
					var key = Uri.UnescapeDataString(p[1]);
					var text = Uri.UnescapeDataString(p[2]);
					values[key] = p[0] == "i" ? int.Parse(text, CultureInfo.InvariantCulture)
						: p[0] == "f" ? (object)float.Parse(text, CultureInfo.InvariantCulture) : text;
				}
			}
		}
		public static void Save()
		{
			if (file == null) return;
			System.IO.File.WriteAllLines(file, values.Select(kv =>
				(kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t" + Uri.EscapeDataString(kv.Key) + "\t"
				+ Uri.EscapeDataString(Convert.ToString(kv.Value, CultureInfo.InvariantCulture))));
		}
		/// <summary>
		/// Every set writes the file at once, unlike Unity, which writes PlayerPrefs on Save or at
		/// quit.
		/// </summary>
		static void Set(string key, object value) { values[key] = value; Save(); }

		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }
		public static int GetInt(string key, int defaultValue = 0) { return values.TryGetValue(key, out var v) && v is int i ? i : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0f) { return values.TryGetValue(key, out var v) && v is float f ? f : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return values.TryGetValue(key, out var v) && v is string s ? s : defaultValue; }
		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static void DeleteKey(string key) { values.Remove(key); Save(); }
		public static void DeleteAll() { values.Clear(); Save(); }
	}

	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
	[AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class SpaceAttribute : Attribute { public SpaceAttribute(float height) { } }
	[AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
	[AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
}
