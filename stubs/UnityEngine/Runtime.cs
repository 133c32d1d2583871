// Stand-in for Unity's runtime services: time, input (fed by the example's input script),
// Application, PlayerPrefs (kept in a file of the data folder), Resources (from the game's
// Resources folder and the prefabs a scene registers), Debug, animation clips and audio state.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>
	/// Provides frame time, pointer and key input set from outside, fixed platform values,
	/// PlayerPrefs kept in a JSON file, Resources read from a folder or a registration table, and
	/// simple animation and audio state. Each frame adds the fixed step, so deltaTime always equals
	/// step, unlike Unity, which measures real frame time.
	/// </summary>
	public static class Time
	{
		public static float step = 1f / 30f;
		static float levelStart;
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float timeSinceLevelLoad { get { return time - levelStart; } }

		internal static void Reset() { time = 0; deltaTime = 0; levelStart = 0; }
		internal static void Advance() { deltaTime = step; time += step; }
		internal static void LevelLoaded() { levelStart = time; }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public enum KeyCode { None, Escape, Space, Return }

	public struct Touch
	{
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
		public int fingerId { get; set; }
	}

	/// <summary>Input as a frame sees it; the example's runner sets it before each frame.</summary>
	public static class Input
	{
		static bool down, held, up;
		static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();

		public static Vector3 mousePosition { get; private set; }
		public static Touch[] touches { get; private set; } = new Touch[0];
		public static int touchCount { get { return touches.Length; } }

		public static Touch GetTouch(int index) { return touches[index]; }
		/// <summary>
		/// Only button 0 is ever reported; every other button always gives false.
		/// </summary>
		public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
		public static bool GetMouseButton(int button) { return button == 0 && held; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
		public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }

		/// <summary>The pointer for the next frame: the mouse and, while it is pressed or released, one touch.</summary>
		public static void SetPointer(Vector3 position, bool isDown, bool isHeld, bool isUp)
		{
			mousePosition = position;
			down = isDown; held = isHeld; up = isUp;
			TouchPhase phase = isDown ? TouchPhase.Began : isUp ? TouchPhase.Ended : TouchPhase.Moved;
			touches = isDown || isHeld || isUp ? new[] { new Touch { position = position, phase = phase } } : new Touch[0];
		}

		/// <summary>Several fingers for the next frame (after SetPointer for the mouse).</summary>
		public static void SetTouches(params Touch[] fingers) { touches = fingers; }

		public static void SetKeyUp(KeyCode key) { keysUp.Add(key); }

		public static void Clear()
		{
			SetPointer(mousePosition, false, false, false);
			keysUp.Clear();
		}
	}

	public enum RuntimePlatform { LinuxPlayer, Android, IPhonePlayer }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum SystemLanguage { Arabic, Chinese, English, French, German, Italian, Japanese, Korean, Polish, Portuguese, Russian, Spanish }

	public static class Application
	{
		public static readonly List<string> OpenedURLs = new List<string>();
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static bool isPlaying { get { return true; } }
		public static bool isEditor { get { return false; } }
		public static string persistentDataPath { get; set; } = Path.GetTempPath();
		public static string temporaryCachePath { get { return Path.Combine(persistentDataPath, "cache"); } }
		public static int targetFrameRate { get; set; } = -1;
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static string loadedLevelName { get { return Engine.loadedLevel; } }

		public static void OpenURL(string url)
		{
			// Only records and logs the URL; nothing is opened.
			OpenedURLs.Add(url);
			Engine.Log("[OpenURL] " + url);
		}

		public static void LoadLevel(string name)
		{
			Engine.Log("[LoadLevel] " + name);
			Engine.RequestLevel(name);
		}

		public static void Quit()
		{
			Engine.Log("[Quit]");
			Engine.quitRequested = true;
		}
	}

	public static class SystemInfo
	{
		/// <summary>
		/// A fixed value that is the same on every run, unlike Unity's value for each device.
		/// </summary>
		public static string deviceUniqueIdentifier = "0f3a9c6e51b2d8047e6a1c9b3d5f7a20";
	}

	public static class Debug
	{
		public static void Log(object message) { Engine.Log(message == null ? "Null" : message.ToString()); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { Log(message); }
		public static void LogError(object message) { Engine.LogError(message == null ? "Null" : message.ToString()); }
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
	}

	/// <summary>Ints, floats and strings, kept in PlayerPrefs.json of the data folder.</summary>
	public static class PlayerPrefs
	{
		class Store
		{
			public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
			public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
		}

		/// <summary>
		/// Starts empty until Load is called, whereas Unity reads the saved preferences by itself.
		/// </summary>
		static Store store = new Store();
		static string File_ { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		public static void Load()
		{
			store = File.Exists(File_) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(File_)) : new Store();
		}

		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(File_, JsonSerializer.Serialize(store));
		}

		public static int GetInt(string key, int defaultValue = 0) { return store.ints.TryGetValue(key, out int v) ? v : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0) { return store.floats.TryGetValue(key, out float v) ? v : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return store.strings.TryGetValue(key, out string v) ? v : defaultValue; }
		public static void SetInt(string key, int value) { DeleteKey(key); store.ints[key] = value; }
		public static void SetFloat(string key, float value) { DeleteKey(key); store.floats[key] = value; }
		public static void SetString(string key, string value) { DeleteKey(key); store.strings[key] = value; }
		public static bool HasKey(string key) { return store.ints.ContainsKey(key) || store.floats.ContainsKey(key) || store.strings.ContainsKey(key); }
		public static void DeleteKey(string key) { store.ints.Remove(key); store.floats.Remove(key); store.strings.Remove(key); }
	}

	public class TextAsset : Object
	{
		public TextAsset(string text) { this.text = text; }
		public string text { get; private set; }
	}

	/// <summary>Files of the Resources folder (PNG as Texture2D, text as TextAsset) and the prefabs a scene registered.</summary>
	public static class Resources
	{
		public static string folder = "Assets/Resources";
		public static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static Object Load(string path, Type systemTypeInstance)
		{
			if (registered.TryGetValue(path, out Object o) && systemTypeInstance.IsInstanceOfType(o)) return o;
			string dir = Path.Combine(folder, Path.GetDirectoryName(path) ?? "");
			string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
			if (file == null) return null;
			// Each call reads the file again and gives a new object, whereas Unity returns the
			// same loaded asset.
			Object loaded;
			if (file.EndsWith(".png"))
			{
				Texture2D t = new Texture2D(1, 1);
				t.LoadImage(File.ReadAllBytes(file));
				loaded = t;
			}
			else loaded = new TextAsset(File.ReadAllText(file));
			loaded.name = Path.GetFileName(path);
			return systemTypeInstance.IsInstanceOfType(loaded) ? loaded : null;
		}

		public static void UnloadUnusedAssets() { }
	}

	public class SerializeField : Attribute { }
	public class HideInInspector : Attribute { }
	public class ExecuteInEditMode : Attribute { }

	public class ContextMenu : Attribute
	{
		public ContextMenu(string itemName) { }
	}

	public sealed class WaitForEndOfFrame { }

	public struct Keyframe
	{
		public float time, value;
		public Keyframe(float time, float value) { this.time = time; this.value = value; }
	}

	public class AnimationCurve
	{
		public Keyframe[] keys;
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

		public float Evaluate(float time)
		{
			if (keys.Length == 0) return 0;
			if (time <= keys[0].time) return keys[0].value;
			for (int i = 1; i < keys.Length; i++)
				if (time <= keys[i].time)
					return Mathf.Lerp(keys[i - 1].value, keys[i].value, Mathf.InverseLerp(keys[i - 1].time, keys[i].time, time));
			return keys[keys.Length - 1].value;
		}
	}

	/// <summary>A clip of the scene: float members of the object's scripts animated from a value to a value, and events by name.</summary>
	public class AnimationClip : Object
	{
		public float length;
		public readonly List<(string member, float from, float to)> curves = new List<(string, float, float)>();
		public readonly List<(float time, string function)> events = new List<(float, string)>();
	}

	public sealed class Animation : Behaviour
	{
		public Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
		AnimationClip playing;
		float clipTime;

		public bool isPlaying { get { return playing != null; } }

		public bool Play(string animation)
		{
			if (!clips.TryGetValue(animation, out playing)) return false;
			clipTime = 0;
			Sample();
			return true;
		}

		public void Stop() { playing = null; }

		internal void Tick(float dt)
		{
			if (playing == null || !enabled) return;
			AnimationClip clip = playing;
			float from = clipTime;
			clipTime = Math.Min(clipTime + dt, clip.length);
			Sample();
			if (clipTime >= clip.length) playing = null;
			foreach ((float time, string function) e in clip.events)
				if (e.time > from && e.time <= clipTime || from == 0 && e.time == 0) gameObject.SendMessage(e.function, SendMessageOptions.DontRequireReceiver);
		}

		void Sample()
		{
			float t = playing.length > 0 ? clipTime / playing.length : 1;
			foreach ((string member, float from, float to) c in playing.curves)
				foreach (MonoBehaviour m in gameObject.components.OfType<MonoBehaviour>())
				{
					Type type = m.GetType();
					FieldInfo f = type.GetField(c.member);
					PropertyInfo p = type.GetProperty(c.member);
					float value = Mathf.Lerp(c.from, c.to, t);
					if (f != null) f.SetValue(m, value);
					else if (p != null) p.SetValue(m, value);
				}
		}
	}

	public class AudioClip : Object { }

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool mute;
		public bool isPlaying { get; private set; }
		/// <summary>
		/// isPlaying stays true until Stop is called, unlike Unity, where it turns false when the
		/// clip ends.
		/// </summary>
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	/// <summary>Android's Java bridge; this build is not for Android, so the game never reaches it.</summary>
	public class AndroidJavaObject : IDisposable
	{
		public void Call(string methodName, params object[] args) { throw new NotSupportedException("Android only"); }
		public ReturnType Call<ReturnType>(string methodName, params object[] args) { throw new NotSupportedException("Android only"); }
		public FieldType GetStatic<FieldType>(string fieldName) { throw new NotSupportedException("Android only"); }
		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) { throw new NotSupportedException("Android only"); }
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) { }
	}
}
