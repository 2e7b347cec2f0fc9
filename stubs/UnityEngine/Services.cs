// Stand-in for the Unity engine's services: Time, Application, PlayerPrefs (a file per device), SystemInfo,
// Debug (to stdout/stderr), Resources (a blank placeholder asset for any path), Screen, and Input fed by the host.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class Time
	{
		public static float time;
		public static float deltaTime;
		public static float unscaledDeltaTime;
		public static float realtimeSinceStartup;
		public static float timeScale = 1f;
		public static int frameCount;
	}

	public static class Application
	{
		public static string loadedLevelName { get; internal set; } = "";
		public static int loadedLevel { get; internal set; }
		public static int targetFrameRate = 30;
		public static bool isLoadingLevel { get { return Engine.isLoading; } }

		public static AsyncOperation LoadLevelAsync(string name) { return Engine.RequestLoad(name); }

		public static void OpenURL(string url) { Debug.Log("[Application] OpenURL " + url); }

		public static void Quit() { Debug.Log("[Application] Quit"); Engine.quitRequested = true; }
	}

	/// <summary>PlayerPrefs in a JSON file per device: UNITY_PREFS_DIR (default "prefs") / device id + ".json".</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, JsonElement> values;
		static string loadedFrom;

		static string FilePath
		{
			get { return Path.Combine(Environment.GetEnvironmentVariable("UNITY_PREFS_DIR") ?? "prefs", SystemInfo.deviceUniqueIdentifier + ".json"); }
		}

		static Dictionary<string, JsonElement> Values
		{
			get
			{
				if (values == null || loadedFrom != FilePath)
					values = File.Exists(loadedFrom = FilePath) ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath)) : new Dictionary<string, JsonElement>();
				return values;
			}
		}

		static void Set(string key, object value)
		{
			Values[key] = JsonSerializer.SerializeToElement(value);
			Save();
		}

		public static void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }

		public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }

		public static void SetInt(string key, int value) { Set(key, value); }

		public static void SetFloat(string key, float value) { Set(key, value); }

		public static void SetString(string key, string value) { Set(key, value); }

		public static int GetInt(string key, int defaultValue = 0)
		{
			JsonElement e;
			return Values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.Number ? (int)e.GetDouble() : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue = 0f)
		{
			JsonElement e;
			return Values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.Number ? (float)e.GetDouble() : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			JsonElement e;
			return Values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.String ? e.GetString() : defaultValue;
		}
	}

	public static class SystemInfo
	{
		/// <summary>From the setting UNITY_DEVICE_ID, so two clients can be two devices.</summary>
		public static string deviceUniqueIdentifier
		{
			get { return Environment.GetEnvironmentVariable("UNITY_DEVICE_ID") ?? "device-1"; }
		}
	}

	public static class Debug
	{
		static readonly object gate = new object();

		public static void Log(object message) { lock (gate) Console.Out.WriteLine(message); }

		public static void LogWarning(object message) { Log(message); }

		public static void LogError(object message) { lock (gate) Console.Error.WriteLine(message); }

		public static void LogException(Exception e) { LogError(e); }
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

		public static Object Load(string path) { return Load(path, typeof(GameObject)); }

		public static Object Load(string path, Type type)
		{
			string key = type.Name + ":" + path;
			Object asset;
			if (assets.TryGetValue(key, out asset) && asset) return asset;
			if (type == typeof(GameObject)) asset = Engine.PlaceholderAsset(path);
			else if (typeof(Component).IsAssignableFrom(type)) asset = Engine.PlaceholderAsset(path).GetComponent(type);
			else { asset = (Object)Activator.CreateInstance(type, true); asset.name = path; }
			assets[key] = asset;
			return asset;
		}

		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true, progress = 1f }; }
	}

	public static class Screen
	{
		public static int width = 1280;
		public static int height = 720;
	}

	public enum KeyCode { None, A, G, X, Z, Escape }

	/// <summary>The device stand-in: the host turns typed commands into key presses and taps (a mouse click); there are no touches.</summary>
	public static class Input
	{
		static readonly HashSet<KeyCode> queued = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
		static bool tapQueued, mouseDown, mouseUp;

		public static bool multiTouchEnabled;

		/// <summary>A tap on the screen: the left mouse button goes down next frame and up the frame after.</summary>
		public static void Tap() { lock (queued) tapQueued = true; }

		/// <summary>Makes GetKeyUp (and GetKeyDown, GetKey) true for the next frame.</summary>
		public static void PressKey(KeyCode key) { lock (queued) queued.Add(key); }

		internal static void NextFrame()
		{
			up.Clear();
			mouseUp = mouseDown;
			lock (queued) { up.UnionWith(queued); queued.Clear(); mouseDown = tapQueued; tapQueued = false; }
		}

		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }

		public static bool GetKeyDown(KeyCode key) { return up.Contains(key); }

		public static bool GetKey(KeyCode key) { return up.Contains(key); }

		public static int touchCount { get { return 0; } }

		public static Touch GetTouch(int index) { throw new ArgumentOutOfRangeException("index", "no touches on this device"); }

		public static Vector3 mousePosition { get { return Vector3.zero; } }

		public static bool GetMouseButton(int button) { return button == 0 && mouseDown; }

		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }

		public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public Vector2 deltaPosition;
		public TouchPhase phase;
	}

	[AttributeUsage(AttributeTargets.Method)]
	public sealed class RPC : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }
}
