// Stands in for UnityEngine's static services: Time, Application, Screen, Input, Debug, JsonUtility, and SceneManagement/SocialPlatforms.
using System;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float time { get; internal set; }
	}

	public enum RuntimePlatform { LinuxPlayer = 13 }

	public static class Application
	{
		/// <summary>
		/// Fixed values: this stub always reports a non-mobile Linux player, whatever machine runs
		/// it.
		/// </summary>
		public static bool isMobilePlatform { get { return false; } }
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static string loadedLevelName { get; internal set; } = "";
		public static string persistentDataPath
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
				// Unity derives this path from the company and product names; here it comes from
				// GAME_DATA_DIR or a fixed folder under the home directory, created on each read.
				if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "game");
				Directory.CreateDirectory(dir);
				return dir;
			}
		}
		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
		/// <summary>
		/// Logs and sends OnApplicationQuit to live MonoBehaviours, but the process keeps running,
		/// unlike Unity, which closes the player.
		/// </summary>
		public static void Quit() { Debug.Log("Application.Quit"); StandInEngine.Broadcast("OnApplicationQuit"); }
	}

	public static class Screen
	{
		public static int width { get; internal set; } = 1920;
		public static int height { get; internal set; } = 1080;
	}

	public static class Input
	{
		internal static Vector3 mousePositionField;
		internal static bool mousePresentField;
		internal static int touchCountField;
		public static bool GetKeyDown(KeyCode key) { return StandInEngine.keysDown.Contains(key); }
		public static bool GetKey(KeyCode key) { return StandInEngine.keysDown.Contains(key) || StandInEngine.keysHeld.Contains(key); }
		public static bool GetMouseButton(int button) { return button >= 0 && button < 3 && StandInEngine.mouse[button]; }
		public static Vector2 mouseScrollDelta { get { return StandInEngine.scroll; } }
		public static Vector3 mousePosition { get { return mousePositionField; } }
		public static bool mousePresent { get { return mousePresentField; } }
		public static int touchCount { get { return touchCountField; } }
	}

	public enum KeyCode
	{
		Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		KeypadEnter = 271, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		F1 = 282, LeftShift = 304
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
		public static void LogException(Exception exception) { Console.WriteLine("Exception: " + exception); }
	}

	// Like Unity's: public fields only (no properties, no [NonSerialized] fields).
	public static class JsonUtility
	{
		static JsonSerializerOptions Options(bool indented)
		{
			var resolver = new DefaultJsonTypeInfoResolver();
			resolver.Modifiers.Add(info =>
			{
				if (info.Kind != JsonTypeInfoKind.Object) return;
				for (int i = info.Properties.Count - 1; i >= 0; i--)
				{
					var f = info.Properties[i].AttributeProvider as FieldInfo;
					if (f == null || f.IsDefined(typeof(NonSerializedAttribute), false)) info.Properties.RemoveAt(i);
				}
			});
			// IncludeFields makes System.Text.Json read public fields only, so private fields
			// marked SerializeField, which Unity's JsonUtility writes, are dropped here.
			return new JsonSerializerOptions { IncludeFields = true, WriteIndented = indented, TypeInfoResolver = resolver };
		}
		static readonly JsonSerializerOptions plain = Options(false), pretty = Options(true);
		public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, plain); }
		public static string ToJson(object obj) { return ToJson(obj, false); }
		public static string ToJson(object obj, bool prettyPrint) { return obj == null ? "" : JsonSerializer.Serialize(obj, obj.GetType(), prettyPrint ? pretty : plain); }
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static void LoadScene(string sceneName) { StandInEngine.pendingScene = sceneName; }
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface ISocialPlatform { }
}
