// Stand-in for the game engine's value types and static services (UnityEngine: Vector3, Color, Time,
// Input, Application, Screen, Random, Debug, Resources, PlayerPrefs). PlayerPrefs is a real key/value
// file: its path is the PLAYERPREFS_FILE environment variable, else playerprefs.txt beside the program.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }
		public static Vector3 up { get { return new Vector3(0, 1, 0); } }
		public static Vector3 down { get { return new Vector3(0, -1, 0); } }
		public static Vector3 left { get { return new Vector3(-1, 0, 0); } }
		public static Vector3 right { get { return new Vector3(1, 0, 0); } }
		public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
		public static Vector3 back { get { return new Vector3(0, 0, -1); } }

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator *(float d, Vector3 a) { return a * d; }
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a = 1F)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}
	}

	[Flags]
	public enum RigidbodyConstraints
	{
		FreezePositionY = 4,
		FreezePositionZ = 8,
		FreezeRotationX = 16,
		FreezeRotationY = 32,
		FreezeRotationZ = 64,
		FreezeAll = 126
	}

	public enum KeyCode
	{
		Escape,
		Home
	}

	public static class Time
	{
		public static int frameCount;
		public static float time;
		/// <summary>
		/// Every frame lasts a fixed 0.02 seconds here, while in Unity deltaTime follows real frame
		/// time.
		/// </summary>
		public static float deltaTime = 0.02F;
		public static float fixedDeltaTime = 0.02F;
	}

	/// <summary>The host presses keys and lets go of the touch; both count for the next frame only.</summary>
	public static class Input
	{
		public static Vector3 acceleration;
		private static HashSet<KeyCode> keys = new HashSet<KeyCode>();
		private static bool mouseUp;

		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
		/// <summary>
		/// Only button 0 is ever reported up, and only in a frame after release.
		/// </summary>
		public static bool GetMouseButtonUp(int button) { return 0 == button && mouseUp; }

		public static void press(KeyCode key) { keys.Add(key); }
		public static void release() { mouseUp = true; }

		internal static void endFrame()
		{
			keys.Clear();
			mouseUp = false;
		}
	}

	public static class Application
	{
		public static int targetFrameRate;
		public static bool runInBackground;

		/// <summary>The scene is replaced at the end of the frame.</summary>
		public static void LoadLevel(string name) { Engine.nextLevel = name; }

		/// <summary>As the engine does on quitting, PlayerPrefs are written first.</summary>
		public static void Quit()
		{
			PlayerPrefs.Save();
			Engine.quit = true;
		}
	}

	public static class Screen
	{
		public static int sleepTimeout;
	}

	public static class Random
	{
		private static System.Random random = new System.Random();

		public static void InitState(int seed) { random = new System.Random(seed); }
		public static int Range(int min, int max) { return random.Next(min, max); }
		/// <summary>
		/// max is never returned here; Unity's float Range can return max itself.
		/// </summary>
		public static float Range(float min, float max) { return min + (float)random.NextDouble() * (max - min); }
	}

	public static class Debug
	{
		public static void LogError(object message) { Console.Error.WriteLine(message); }
	}

	public static class Resources
	{
		/// <summary>What the host registered under the path, or the component T on it; else null.</summary>
		public static T Load<T>(string path) where T : Object
		{
			Object found;
			if (!Engine.resources.TryGetValue(path, out found)) return null;
			if (found is GameObject && !typeof(GameObject).IsAssignableFrom(typeof(T))) return ((GameObject)found).GetComponent<T>();
			return found as T;
		}
	}

	public static class PlayerPrefs
	{
		private static Dictionary<string, string> values;

		private static string file
		{
			get { return Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? Path.Combine(AppContext.BaseDirectory, "playerprefs.txt"); }
		}

		private static Dictionary<string, string> store
		{
			get
			{
				if (null == values)
				{
					values = new Dictionary<string, string>();
					if (File.Exists(file))
					{
						foreach (string line in File.ReadAllLines(file))
						{
							int tab = line.IndexOf('\t');
							if (tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1);
						}
					}
				}
				return values;
			}
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			string v;
			return store.TryGetValue(key, out v) ? int.Parse(v) : defaultValue;
		}

		public static void SetInt(string key, int value) { store[key] = value.ToString(); }

		public static string GetString(string key, string defaultValue = "")
		{
			string v;
			return store.TryGetValue(key, out v) ? v : defaultValue;
		}

		public static void SetString(string key, string value) { store[key] = value; }

		public static void DeleteAll() { store.Clear(); }

		public static void Save()
		{
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, string> kv in store) lines.Add(kv.Key + "\t" + kv.Value);
			File.WriteAllLines(file, lines);
		}
	}
}
