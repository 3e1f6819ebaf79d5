// Stand-in for the Unity engine's static services: Time, Input, Screen, Debug (printed),
// PlayerPrefs (in memory, or kept in a file between runs), Application (levels through the
// example's build list; URLs and quitting are printed) and Resources (assets built by the example).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		/// <summary>0.02 s of game time a frame, times timeScale.</summary>
		public static float deltaTime { get; internal set; }

		public static float timeScale { get; set; }
	}

	public enum KeyCode
	{
		Escape = 27
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

		public static Vector3 mousePosition { get; set; }

		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }

		public static float GetAxis(string axisName)
		{
			float value;
			axes.TryGetValue(axisName, out value);
			return value;
		}

		/// <summary>The key is down during the next frame only.</summary>
		public static void PressKey(KeyCode key) { pressed.Add(key); }

		/// <summary>The axis is held at this value until set again.</summary>
		public static void SetAxis(string axisName, float value) { axes[axisName] = value; }

		// Keys pressed since the last call are down until the next; the engine calls this at the
		// start and at the end of each frame.
		internal static void NextFrame()
		{
			down.Clear();
			down.UnionWith(pressed);
			pressed.Clear();
		}

		internal static void Reset()
		{
			pressed.Clear();
			down.Clear();
			axes.Clear();
			mousePosition = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0);
		}
	}

	public static class Screen
	{
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine("log: " + message); }
		public static void LogWarning(object message) { Console.WriteLine("warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("error: " + message); }
	}

	public static class PlayerPrefs
	{
		internal static readonly Dictionary<string, int> ints = new Dictionary<string, int>();

		/// <summary>The plain file that keeps them between runs ("key=value" lines); none, in memory only.</summary>
		public static string file;

		/// <summary>Starts from the file's values, or empty.</summary>
		internal static void Load()
		{
			ints.Clear();
			if (file == null || !File.Exists(file)) return;
			foreach (string line in File.ReadAllLines(file))
			{
				string[] pair = line.Split('=');
				ints[pair[0]] = int.Parse(pair[1]);
			}
		}

		/// <summary>A key never set reads 0.</summary>
		public static int GetInt(string key)
		{
			int value;
			ints.TryGetValue(key, out value);
			return value;
		}

		public static void SetInt(string key, int value)
		{
			ints[key] = value;
			if (file == null) return;
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, int> pair in ints) lines.Add(pair.Key + "=" + pair.Value);
			File.WriteAllLines(file, lines);
		}
	}

	public static class Application
	{
		public static int loadedLevel { get { return Engine.loadedIndex; } }

		public static string loadedLevelName { get { return Engine.BuildList[Engine.loadedIndex].Key; } }

		/// <summary>The scene is swapped at the end of the frame.</summary>
		public static void LoadLevel(string name)
		{
			int index = Engine.BuildList.FindIndex(level => level.Key == name);
			if (index < 0) Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
			else Engine.pendingIndex = index;
		}

		public static void LoadLevel(int index)
		{
			if (index < 0 || index >= Engine.BuildList.Count) Debug.LogError("Level " + index + " couldn't be loaded because it has not been added to the build settings.");
			else Engine.pendingIndex = index;
		}

		public static void OpenURL(string url) { Console.WriteLine("open URL " + url); }

		public static void Quit()
		{
			Console.WriteLine("quit");
			Engine.quitRequested = true;
		}
	}

	public static class Resources
	{
		/// <summary>Asset builders by path, filled by the program that hosts the scenes.</summary>
		public static readonly Dictionary<string, Func<Object>> Builders = new Dictionary<string, Func<Object>>();
		internal static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		/// <summary>
		/// Builds the asset once; a GameObject asset is a prefab, kept out of the scene.
		/// </summary>
		public static Object Load(string path, Type systemTypeInstance)
		{
			Object asset;
			if (!loaded.TryGetValue(path, out asset))
			{
				Func<Object> build;
				if (!Builders.TryGetValue(path, out build)) return null;
				asset = build();
				if (asset is GameObject prefab) Engine.roots.Remove(prefab);
				loaded[path] = asset;
			}
			return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
		}
	}
}
