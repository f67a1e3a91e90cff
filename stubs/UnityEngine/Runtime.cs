// Stand-in for Unity's runtime services: Time, Input, PlayerPrefs (kept in memory for the run), Application,
// Screen, Cursor, Debug, Gizmos (editor drawing: nothing in play) and the script attributes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float fixedDeltaTime => 0.02f;
		/// <summary>0 freezes Time.time, invokes and physics; Update still runs.</summary>
		public static float timeScale = 1;
	}

	public enum KeyCode { None, Escape }

	public static class Input
	{
		static readonly HashSet<KeyCode> _held = new HashSet<KeyCode>();
		public static bool GetKey(KeyCode key) => _held.Contains(key);
		/// <summary>The host holds a key down until the end of the next frame.</summary>
		public static void Hold(KeyCode key) => _held.Add(key);
		internal static void Release() => _held.Clear();
	}

	public static class PlayerPrefs
	{
		static readonly SortedDictionary<string, object> _prefs = new SortedDictionary<string, object>(StringComparer.Ordinal);
		public static int GetInt(string key, int defaultValue = 0) => _prefs.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0) => _prefs.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
		public static void SetInt(string key, int value) => _prefs[key] = value;
		public static void SetFloat(string key, float value) => _prefs[key] = value;
		public static void DeleteAll() => _prefs.Clear();
		/// <summary>Every saved key with its value, for the host's prefs command.</summary>
		public static IEnumerable<string> Lines => _prefs.Select(p => p.Key + " = " + p.Value);
	}

	public static class Application
	{
		public static void LoadLevel(string name) => Engine.RequestScene(name);
		public static void OpenURL(string url) => Engine.Log("open URL: " + url);
		public static void Quit() { Engine.Log("quit"); Engine.QuitRequested = true; }
	}

	public static class Screen
	{
		public static int width => 1920;
		public static int height => 1080;
	}

	public static class Cursor
	{
		public static bool visible = true;
	}

	public static class Debug
	{
		public static void Log(object message) => Engine.Log(message?.ToString());
		public static void DrawRay(Vector3 start, Vector3 direction, Color color) { }
	}

	public static class Gizmos
	{
		public static Color color;
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}

	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class SpaceAttribute : Attribute { public SpaceAttribute(float height) { } }
	[AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
}
