// Stand-in for Unity's application services: Application, scene loading, PlayerPrefs, Input, Time,
// Debug, Screen, QualitySettings and Gizmos (which draw nothing).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public enum SystemLanguage
	{
		Dutch,
		English,
		French,
		Italian
	}

	public static class Application
	{
		public static int targetFrameRate = -1;

		public static int loadedLevel {
			get { return EngineLoop.sceneIndex; }
		}

		public static string loadedLevelName {
			get { return EngineLoop.SceneName (EngineLoop.sceneIndex); }
		}

		/// <summary>
		/// Only Dutch, French and Italian are told apart here; any other UI culture gives English,
		/// unlike Unity, which reports many more languages and Unknown.
		/// </summary>
		public static SystemLanguage systemLanguage {
			get {
				switch (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName) {
				case "nl":
					return SystemLanguage.Dutch;
				case "fr":
					return SystemLanguage.French;
				case "it":
					return SystemLanguage.Italian;
				default:
					return SystemLanguage.English;
				}
			}
		}

		/// <summary>
		/// The scene changes at the end of the frame.
		/// </summary>
		public static void LoadLevel (int index)
		{
			// An index not in buildScenes is still taken here, leaving loadedLevelName empty,
			// unlike Unity, which refuses to load a scene missing from the build settings.
			EngineLoop.pendingScene = index;
		}

		public static void LoadLevel (string name)
		{
			foreach (KeyValuePair<int, string> scene in EngineLoop.buildScenes)
				if (scene.Value == name) {
					LoadLevel (scene.Key);
					return;
				}
			Debug.Log ("Scene '" + name + "' is not in the build settings");
		}

		/// <summary>
		/// The process goes on after Quit in this stub, with hasQuit set, unlike a Unity player,
		/// which exits.
		/// </summary>
		public static void Quit ()
		{
			foreach (MonoBehaviour mb in EngineLoop.Behaviours ())
				EngineLoop.Call (mb, "OnApplicationQuit");
			EngineLoop.hasQuit = true;
		}
	}

	public static class Time
	{
		public static float timeScale = 1f;
		public static float deltaTime;

		public static float time {
			get { return (float)EngineLoop.now; }
		}

		public static int frameCount {
			get { return EngineLoop.frameCount; }
		}
	}

	public static class Screen
	{
		public static int sleepTimeout;
	}

	public static class QualitySettings
	{
		public static int vSyncCount = 1;
	}

	public static class Debug
	{
		public static void Log (object message)
		{
			Console.WriteLine (message);
		}
	}

	public static class Gizmos
	{
		public static Color color;

		public static void DrawWireSphere (Vector3 center, float radius)
		{
		}

		public static void DrawLine (Vector3 from, Vector3 to)
		{
		}
	}

	public enum KeyCode
	{
		Space,
		W,
		Escape
	}

	public static class Input
	{
		// True in the frame after the host pressed the key.
		public static bool GetKeyDown (KeyCode key)
		{
			return EngineLoop.keysDown.Contains (key);
		}

		public static float GetAxis (string axisName)
		{
			float value;
			return EngineLoop.axes.TryGetValue (axisName, out value) ? value : 0f;
		}
	}

	/// <summary>
	/// Kept in a file for the user, written on each change and read at the first use; the
	/// PLAYERPREFS_FILE environment variable names another file.
	/// </summary>
	public static class PlayerPrefs
	{
		class Store
		{
			public Dictionary<string, int> ints = new Dictionary<string, int> ();
			public Dictionary<string, float> floats = new Dictionary<string, float> ();
			public Dictionary<string, string> strings = new Dictionary<string, string> ();
		}

		static Store s_store;

		static string path {
			get {
				string file = Environment.GetEnvironmentVariable ("PLAYERPREFS_FILE");
				return string.IsNullOrEmpty (file) ? Path.Combine (Environment.GetFolderPath (Environment.SpecialFolder.LocalApplicationData), "unity3d", "playerprefs.json") : file;
			}
		}

		static Store store {
			get {
				if (s_store == null)
					s_store = File.Exists (path) ? JsonConvert.DeserializeObject<Store> (File.ReadAllText (path)) : new Store ();
				return s_store;
			}
		}

		internal static void Unload ()
		{
			s_store = null;
		}

		static void Set<T> (Dictionary<string, T> into, string key, T value)
		{
			store.ints.Remove (key);
			store.floats.Remove (key);
			store.strings.Remove (key);
			into [key] = value;
			Save ();
		}

		static void Save ()
		{
			Directory.CreateDirectory (Path.GetDirectoryName (Path.GetFullPath (path)));
			File.WriteAllText (path, JsonConvert.SerializeObject (store));
		}

		public static int GetInt (string key, int defaultValue = 0)
		{
			int value;
			return store.ints.TryGetValue (key, out value) ? value : defaultValue;
		}

		public static float GetFloat (string key, float defaultValue = 0f)
		{
			float value;
			return store.floats.TryGetValue (key, out value) ? value : defaultValue;
		}

		public static string GetString (string key, string defaultValue = "")
		{
			string value;
			return store.strings.TryGetValue (key, out value) ? value : defaultValue;
		}

		public static void SetInt (string key, int value)
		{
			Set (store.ints, key, value);
		}

		public static void SetFloat (string key, float value)
		{
			Set (store.floats, key, value);
		}

		public static void SetString (string key, string value)
		{
			Set (store.strings, key, value);
		}

		public static void DeleteAll ()
		{
			s_store = new Store ();
			Save ();
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single
	}

	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		/// <summary>
		/// Raised after a scene has loaded, so that the host can build its objects.
		/// </summary>
		public static Action<Scene, LoadSceneMode> sceneLoaded;

		public static Scene GetActiveScene ()
		{
			return new Scene { name = Application.loadedLevelName };
		}
	}
}
