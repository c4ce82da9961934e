// Stand-in for Unity's Application (scene loads over the scenes a host registers), Resources
// (TextAssets read from the Resources folder), PlayerPrefs (kept in a file) and Debug (a log on
// standard output that counts errors).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		/// <summary>
		/// The index of the last scene loaded (not counting additive loads).
		/// </summary>
		public static int loadedLevel { get; internal set; }

		/// <summary>
		/// This is a player, not the editor.
		/// </summary>
		public static bool isEditor { get { return false; } }

		public static void LoadLevel(string name)
		{
			int index = Engine.SceneIndex(name);
			if(index < 0)
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
			else
				LoadLevel(index);
		}

		/// <summary>
		/// Loads the scene at the end of this frame (of the next one when called between frames).
		/// </summary>
		public static void LoadLevel(int index)
		{
			if(!Engine.HasScene(index))
				Debug.LogError("Level " + index + " couldn't be loaded because it has not been added to the build settings.");
			else
				Engine.pendingLevel = index;
		}

		/// <summary>
		/// Builds the scene in addition to the loaded ones, over a few frames.
		/// </summary>
		public static AsyncOperation LoadLevelAdditiveAsync(int index)
		{
			if(!Engine.HasScene(index))
			{
				Debug.LogError("Level " + index + " couldn't be loaded because it has not been added to the build settings.");
				return new AsyncOperation(true);
			}
			AsyncOperation load = new AsyncOperation(false) { level = index };
			Engine.loads.Add(load);
			return load;
		}

		public static void OpenURL(string url)
		{
			Debug.Log("OpenURL: " + url);
		}
	}

	/// <summary>
	/// A text file loaded from Resources.
	/// </summary>
	public class TextAsset : Object
	{
		string content;

		internal TextAsset(string name, string text)
		{
			this.name = name;
			content = text;
		}

		public string text { get { return content; } }
	}

	public static class Resources
	{
		/// <summary>
		/// The files in Engine.resourcesPath/path, by file name: TextAssets named without extension.
		/// </summary>
		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			string folder = Path.Combine(Engine.resourcesPath, path);
			if(systemTypeInstance != typeof(TextAsset) || !Directory.Exists(folder))
				return new Object[0];
			string[] files = Directory.GetFiles(folder);
			Array.Sort(files, StringComparer.Ordinal);
			List<Object> assets = new List<Object>();
			foreach(string file in files)
				assets.Add(new TextAsset(Path.GetFileNameWithoutExtension(file), File.ReadAllText(file)));
			return assets.ToArray();
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			return new AsyncOperation(true);
		}
	}

	/// <summary>
	/// Ints kept in the file Engine.prefsPath (one "key&lt;TAB&gt;value" a line), or in memory.
	/// </summary>
	public static class PlayerPrefs
	{
		internal static string path;
		static Dictionary<string, int> values;

		internal static void Load()
		{
			values = new Dictionary<string, int>();
			if(path == null || !File.Exists(path))
				return;
			foreach(string line in File.ReadAllLines(path))
			{
				int tab = line.LastIndexOf('\t');
				int value;
				if(tab > 0 && int.TryParse(line.Substring(tab + 1), out value))
					values[line.Substring(0, tab)] = value;
			}
		}

		static Dictionary<string, int> Values
		{
			get
			{
				if(values == null)
					Load();
				return values;
			}
		}

		static void Save()
		{
			if(path == null)
				return;
			List<string> lines = new List<string>();
			foreach(KeyValuePair<string, int> pair in values)
				lines.Add(pair.Key + "\t" + pair.Value);
			File.WriteAllLines(path, lines);
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }

		public static int GetInt(string key) { return GetInt(key, 0); }

		public static int GetInt(string key, int defaultValue)
		{
			int value;
			return Values.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Values[key] = value;
			Save();
		}

		public static void DeleteKey(string key)
		{
			if(Values.Remove(key))
				Save();
		}
	}

	/// <summary>
	/// Log lines on standard output; errors are prefixed "ERROR: " and counted.
	/// </summary>
	public static class Debug
	{
		/// <summary>
		/// Errors logged so far: LogError calls and exceptions caught in script callbacks.
		/// </summary>
		public static int errorCount { get; set; }

		public static void Log(object message)
		{
			Console.WriteLine(message);
		}

		public static void LogError(object message)
		{
			errorCount++;
			Console.WriteLine("ERROR: " + message);
		}
	}
}
