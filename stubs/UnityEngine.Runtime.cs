// Stand-in for the Unity engine's runtime services (UnityEngine): game time, the screen, input
// fed by the host, PlayerPrefs kept in a text file, the application, Resources (blank
// placeholders: no art is here), logging and random numbers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine {
	/// <summary>Game time; the host advances it by deltaTime each frame.</summary>
	public static class Time {
		public static float deltaTime = 1f / 30;
		public static double timeAsDouble;
		public static int frameCount;
		public static float time { get { return (float)timeAsDouble; } }
	}

	public static class Screen {
		public static int width { get; private set; } = 1280;
		public static int height { get; private set; } = 720;
		public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; }
	}

	public enum KeyCode { None, Escape, UpArrow, DownArrow, LeftArrow, RightArrow }

	/// <summary>Only what the host feeds for the next frame: released keys. It holds no key or
	/// mouse button down.</summary>
	public static class Input {
		public static readonly HashSet<KeyCode> keysReleased = new HashSet<KeyCode>();
		public static bool GetKeyUp(KeyCode key) { return keysReleased.Contains(key); }
		public static bool GetKey(KeyCode key) { return false; }
		public static bool GetMouseButton(int button) { return false; }
		public static bool GetMouseButtonUp(int button) { return false; }
	}

	/// <summary>Ints and strings kept in PlayerPrefs.txt in the working directory, one
	/// "key, type, value" line each, written at every change.</summary>
	public static class PlayerPrefs {
		const string file = "PlayerPrefs.txt";
		static Dictionary<string, object> values;

		static Dictionary<string, object> All() {
			if (values != null) return values;
			values = new Dictionary<string, object>();
			if (File.Exists(file))
				foreach (string[] line in File.ReadAllLines(file).Select(l => l.Split('\t')).Where(l => l.Length == 3))
					values[line[0]] = line[1] == "int" ? int.Parse(line[2]) : (object)line[2];
			return values;
		}

		static void Set(string key, object value) {
			if (All().TryGetValue(key, out object old) && old.Equals(value)) return;
			values[key] = value;
			File.WriteAllLines(file, values.Select(v => v.Key + "\t" + (v.Value is int ? "int" : "string") + "\t" + v.Value));
		}

		public static int GetInt(string key) { return All().TryGetValue(key, out object v) && v is int i ? i : 0; }
		public static string GetString(string key) { return All().TryGetValue(key, out object v) && v is string s ? s : ""; }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value); }

		public static void DeleteAll() {
			values = new Dictionary<string, object>();
			File.Delete(file);
		}
	}

	public enum SystemLanguage { English, Russian }

	public static class Application {
		public static event Action quitting;

		/// <summary>From the locale (LC_ALL, then LC_MESSAGES, then LANG): Russian for ru_*,
		/// English otherwise.</summary>
		public static SystemLanguage systemLanguage {
			get {
				string locale = new[] { "LC_ALL", "LC_MESSAGES", "LANG" }.Select(Environment.GetEnvironmentVariable).FirstOrDefault(v => !string.IsNullOrEmpty(v)) ?? "";
				return locale.StartsWith("ru") ? SystemLanguage.Russian : SystemLanguage.English;
			}
		}

		public static void OpenURL(string url) { Console.WriteLine("[open] " + url); }

		public static void Quit() {
			Console.WriteLine("[quit]");
			quitting?.Invoke();
		}

		internal static void Clear() { quitting = null; }
	}

	public static class Resources {
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

		/// <summary>A blank placeholder of the asked type, named by its path.</summary>
		public static Object Load(string path, Type type) {
			Object placeholder = (Object)Activator.CreateInstance(type, true);
			placeholder.name = path;
			return placeholder;
		}
	}

	public static class Debug {
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogException(Exception exception) { Console.WriteLine("[exception] " + exception.GetType().Name + ": " + exception.Message + " " + exception.StackTrace?.Split('\n').FirstOrDefault()?.Trim()); }
	}

	public static class Random {
		static readonly System.Random random = new System.Random();
		/// <summary>min included, max excluded.</summary>
		public static int Range(int min, int max) { return random.Next(min, max); }
	}

	public sealed class AnimationClip : Object { }

	public sealed class AnimationState {
		public float speed = 1;
		public float time;
	}

	/// <summary>Named states; the host advances the time of each by its speed while playing.</summary>
	public sealed class Animation : Behaviour, IEnumerable<AnimationState> {
		Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		public bool isPlaying { get; private set; }

		public AnimationState this[string name] { get { return states.TryGetValue(name, out AnimationState s) ? s : null; } }
		public void AddClip(AnimationClip clip, string newName) { states[newName] = new AnimationState(); }
		public void Play() { isPlaying = true; }
		public void Stop() {
			isPlaying = false;
			foreach (AnimationState state in states.Values) state.time = 0;
		}

		public IEnumerator<AnimationState> GetEnumerator() { return states.Values.GetEnumerator(); }
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }

		internal override Component Clone() {
			Animation copy = (Animation)base.Clone();
			copy.states = states.ToDictionary(s => s.Key, s => new AnimationState { speed = s.Value.speed, time = s.Value.time });
			return copy;
		}
	}

	/// <summary>No sound is played here: a source is playing from Play until Stop.</summary>
	public sealed class AudioSource : Behaviour {
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}
}
