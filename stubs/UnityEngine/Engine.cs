// Stand-in for the part of Unity that runs scripts: the scene's objects, the lifecycle (Awake,
// OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy), SendMessage by name, Invoke,
// coroutines, Instantiate, Destroy at the end of the frame and level loading. Not Unity itself.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		class Invocation { public MonoBehaviour owner; public string method; public float time, repeat; }

		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Invocation> invocations = new List<Invocation>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Object> toDestroy = new List<Object>();
		static readonly Dictionary<string, MethodInfo[]> methods = new Dictionary<string, MethodInfo[]>();
		static int deferred;
		static string pendingLevel;

		public static readonly Dictionary<string, Action> Levels = new Dictionary<string, Action>();
		public static readonly List<string> Errors = new List<string>();
		public static Action<string> Output = Console.WriteLine;
		public static int frameCount { get; private set; }
		public static bool quitRequested { get; internal set; }
		public static string loadedLevel { get; private set; }

		/// <summary>Clears the scene, the clock and the input; PlayerPrefs are read from the data folder.</summary>
		public static void Reset()
		{
			foreach (GameObject g in objects.ToList()) DestroyNow(g);
			objects.Clear(); invocations.Clear(); coroutines.Clear(); toDestroy.Clear(); Errors.Clear();
			Application.OpenedURLs.Clear();
			pendingLevel = null; loadedLevel = null; quitRequested = false; frameCount = 0;
			Time.Reset();
			Input.Clear();
			PlayerPrefs.Load();
		}

		internal static void Log(string text) { Output(text); }

		internal static void LogError(string text)
		{
			Errors.Add(text);
			Output(text);
		}

		// ---- scenes ----

		public static void LoadLevelNow(string name)
		{
			foreach (GameObject g in objects.Where(o => !o.persistent && o.transform.parent == null).ToList()) DestroyNow(g);
			invocations.RemoveAll(i => !i.owner);
			coroutines.RemoveAll(c => !c.owner);
			loadedLevel = name;
			Time.LevelLoaded();
			Build(Levels[name]);
		}

		/// <summary>Runs build as a scene load: objects made inside wake only when it returns.</summary>
		public static void Build(Action build)
		{
			int first = objects.Count;
			deferred++;
			try { build(); }
			finally { deferred--; }
			foreach (GameObject g in objects.Skip(first).ToList())
				if (!g.prefab && g.transform.parent == null) Activate(g);
		}

		/// <summary>A prefab is kept out of the scene: it has no lifecycle until it is instantiated.</summary>
		public static GameObject MakePrefab(GameObject root)
		{
			foreach (GameObject g in Subtree(root)) { g.prefab = true; objects.Remove(g); }
			return root;
		}

		internal static void RequestLevel(string name) { pendingLevel = name; }

		internal static void KeepOnLoad(Object obj)
		{
			GameObject root = obj is Component c ? c.gameObject : (GameObject)obj;
			foreach (GameObject g in Subtree(root)) g.persistent = true;
		}

		internal static void Register(GameObject g) { objects.Add(g); }

		internal static IEnumerable<GameObject> Subtree(GameObject root)
		{
			yield return root;
			foreach (Transform child in root.transform.children.ToList())
				foreach (GameObject g in Subtree(child.gameObject)) yield return g;
		}

		public static IEnumerable<GameObject> SceneObjects { get { return objects.Where(g => g && !g.prefab); } }

		public static List<Component> FindComponents(Type type)
		{
			return SceneObjects.Where(g => g.activeInHierarchy)
				.SelectMany(g => g.components).Where(c => type.IsInstanceOfType(c) && c).ToList();
		}

		static IEnumerable<MonoBehaviour> Behaviours(GameObject g) { return g.components.OfType<MonoBehaviour>().ToList(); }

		static bool Live(MonoBehaviour m) { return m && !m.go.prefab && m.go.activeInHierarchy; }

		// ---- lifecycle ----

		static void Activate(GameObject root)
		{
			foreach (GameObject g in Subtree(root).ToList())
				if (g.activeInHierarchy && !g.prefab)
					foreach (MonoBehaviour m in Behaviours(g)) Wake(m);
		}

		static void Wake(MonoBehaviour m)
		{
			if (!Live(m)) return;
			if (!m.awoken) { m.awoken = true; Call(m, "Awake"); }
			if (m.isEnabled && !m.enableCalled && Live(m)) { m.enableCalled = true; Call(m, "OnEnable"); }
		}

		static void Sleep(MonoBehaviour m)
		{
			coroutines.RemoveAll(c => c.owner == m);
			if (m.enableCalled) { m.enableCalled = false; Call(m, "OnDisable"); }
		}

		internal static void ComponentAdded(Component c)
		{
			if (deferred == 0 && c is MonoBehaviour m) Wake(m);
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (!(b is MonoBehaviour m) || !Live(m) || deferred > 0) return;
			if (m.isEnabled) Wake(m);
			else if (m.enableCalled) { m.enableCalled = false; Call(m, "OnDisable"); }
		}

		internal static void ChangeActive(GameObject root, Action change)
		{
			List<GameObject> tree = Subtree(root).ToList();
			bool[] before = tree.Select(g => g.activeInHierarchy).ToArray();
			change();
			if (deferred > 0 || root.prefab) return;
			for (int i = 0; i != tree.Count; i++)
			{
				if (tree[i].activeInHierarchy == before[i]) continue;
				foreach (MonoBehaviour m in Behaviours(tree[i]))
				{
					if (before[i]) Sleep(m);
					else Wake(m);
				}
			}
		}

		internal static void Destroy(Object obj, bool now)
		{
			if (!obj) return;
			if (!now && (obj is GameObject || obj is Component)) { if (!toDestroy.Contains(obj)) toDestroy.Add(obj); return; }
			if (obj is GameObject g) DestroyNow(g);
			else if (obj is Component c)
			{
				if (c is MonoBehaviour m && Live(m)) { Sleep(m); Call(m, "OnDestroy"); }
				c.destroyed = true;
				c.go.components.Remove(c);
			}
			else obj.destroyed = true;
		}

		static void DestroyNow(GameObject root)
		{
			if (!root) return;
			List<GameObject> tree = Subtree(root).ToList();
			foreach (GameObject g in tree)
				foreach (MonoBehaviour m in Behaviours(g))
				{
					if (m.enableCalled) Sleep(m);
					if (m.awoken) Call(m, "OnDestroy");
				}
			if (root.transform.parent != null) root.transform.parent.children.Remove(root.transform);
			foreach (GameObject g in tree)
			{
				g.destroyed = true;
				foreach (Component c in g.components) c.destroyed = true;
				objects.Remove(g);
			}
			coroutines.RemoveAll(c => !c.owner);
		}

		// ---- the frame ----

		public static void Step()
		{
			// Step calls no FixedUpdate or OnGUI, which Unity calls each frame on scripts that
			// define them; here such methods run only when something calls them by name.
			frameCount++;
			Time.Advance();
			List<MonoBehaviour> all = SceneObjects.ToList().SelectMany(Behaviours).ToList();
			foreach (MonoBehaviour m in all)
				if (Live(m) && m.isEnabled && !m.started) { m.started = true; Call(m, "Start"); }
			foreach (MonoBehaviour m in all)
				if (Live(m) && m.isEnabled && m.started) Call(m, "Update");
			RunInvocations();
			ResumeCoroutines(false);
			foreach (Animation a in SceneObjects.ToList().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Animation>()).ToList())
				a.Tick(Time.deltaTime);
			foreach (MonoBehaviour m in all)
				if (Live(m) && m.isEnabled && m.started) Call(m, "LateUpdate");
			ResumeCoroutines(true);
			// Destroyed objects are removed only here, after LateUpdate and the end-of-frame
			// coroutines, while Unity removes them before rendering; so a coroutine resuming after
			// WaitForEndOfFrame still finds an object that Unity would already have destroyed.
			foreach (Object o in toDestroy.ToList()) Destroy(o, true);
			toDestroy.Clear();
			if (pendingLevel != null)
			{
				string level = pendingLevel;
				pendingLevel = null;
				LoadLevelNow(level);
			}
		}

		/// <summary>OnApplicationQuit on every script, then PlayerPrefs are written, as when Unity quits.</summary>
		public static void Quit()
		{
			foreach (MonoBehaviour m in SceneObjects.ToList().SelectMany(Behaviours)) if (m.awoken) Call(m, "OnApplicationQuit");
			PlayerPrefs.Save();
		}

		public static void Pause(bool pause)
		{
			foreach (MonoBehaviour m in SceneObjects.ToList().SelectMany(Behaviours)) if (Live(m)) Call(m, "OnApplicationPause", pause, true);
		}

		// ---- invoke ----

		internal static void AddInvoke(MonoBehaviour m, string method, float time, float repeat)
		{
			invocations.Add(new Invocation { owner = m, method = method, time = Time.time + time, repeat = repeat });
		}

		internal static void CancelInvoke(MonoBehaviour m, string method)
		{
			invocations.RemoveAll(i => i.owner == m && (method == null || i.method == method));
		}

		static void RunInvocations()
		{
			foreach (Invocation i in invocations.Where(i => i.time <= Time.time).ToList())
			{
				if (!invocations.Contains(i)) continue;
				if (i.repeat >= 0) i.time += Math.Max(i.repeat, Time.deltaTime);
				else invocations.Remove(i);
				if (i.owner) Call(i.owner, i.method);
				else invocations.Remove(i);
			}
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour m, IEnumerator routine)
		{
			// The coroutine starts even on an inactive GameObject, whereas Unity logs that it
			// couldn't be started because the game object is inactive and runs nothing.
			Coroutine c = new Coroutine { owner = m };
			if (routine == null) { c.done = true; return c; }
			c.stack.Push(routine);
			coroutines.Add(c);
			Advance(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour m) { coroutines.RemoveAll(c => c.owner == m); }

		static void Advance(Coroutine c)
		{
			while (c.stack.Count > 0)
			{
				IEnumerator top = c.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Report(e, c.owner, "coroutine"); more = false; c.stack.Clear(); break; }
				if (!more) { c.stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
				c.waitingFor = y is Coroutine ? y : null;
				c.atEndOfFrame = y is WaitForEndOfFrame;
				c.resumeFrame = c.atEndOfFrame ? frameCount : frameCount + 1;
				return;
			}
			c.done = true;
			coroutines.Remove(c);
		}

		static void ResumeCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in coroutines.ToList())
			{
				if (!coroutines.Contains(c) || c.atEndOfFrame != endOfFrame || c.resumeFrame > frameCount) continue;
				if (c.waitingFor is Coroutine other && !other.done) continue;
				if (!c.owner) { coroutines.Remove(c); continue; }
				Advance(c);
			}
		}

		// ---- messages ----

		static MethodInfo[] Methods(Type type, string name)
		{
			string key = type.FullName + "." + name;
			if (!methods.TryGetValue(key, out MethodInfo[] found))
			{
				List<MethodInfo> list = new List<MethodInfo>();
				for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
					list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(mi => mi.Name == name && mi.GetParameters().Length <= 1));
				methods[key] = found = list.ToArray();
			}
			return found;
		}

		public static bool HasMethod(MonoBehaviour m, string name) { return Methods(m.GetType(), name).Length > 0; }

		/// <summary>Calls a method by name, as Unity does for messages; an exception is logged and the frame goes on.</summary>
		public static object Call(MonoBehaviour m, string name, object arg = null, bool hasArg = false, bool returnsValue = false)
		{
			MethodInfo[] found = Methods(m.GetType(), name);
			if (found.Length == 0)
			{
				if (returnsValue) LogError("Coroutine '" + name + "' couldn't be started: no such method on " + m.GetType().Name);
				return null;
			}
			MethodInfo mi = found.FirstOrDefault(f => f.GetParameters().Length == (hasArg ? 1 : 0)) ?? found[0];
			object[] args = mi.GetParameters().Length == 0 ? null : new object[] { arg };
			try { return mi.Invoke(m, args); }
			catch (TargetInvocationException e) { Report(e.InnerException, m, name); }
			catch (ArgumentException e) { Report(e, m, name); }
			return null;
		}

		static void Report(Exception e, MonoBehaviour m, string where)
		{
			string frame = (e.StackTrace ?? "").Split('\n').FirstOrDefault()?.Trim();
			LogError(e.GetType().Name + ": " + e.Message + " (" + m.GetType().Name + "." + where + ") " + frame);
		}

		internal static void Send(GameObject g, string name, object arg, bool hasArg, SendMessageOptions options, bool broadcast)
		{
			bool received = false;
			IEnumerable<GameObject> targets = broadcast ? Subtree(g).Where(o => o == g || o.activeInHierarchy) : new[] { g };
			foreach (GameObject o in targets.ToList())
				foreach (MonoBehaviour m in Behaviours(o))
					if (m && HasMethod(m, name)) { received = true; Call(m, name, arg, hasArg); }
			if (!received && options == SendMessageOptions.RequireReceiver)
				LogError("SendMessage " + name + " has no receiver!");
		}

		// ---- instantiate ----

		internal static Object Instantiate(Object original)
		{
			GameObject source = original is Component c ? c.gameObject : (GameObject)original;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			deferred++;
			GameObject clone;
			try
			{
				clone = CloneTree(source, null, map);
				clone.name = source.name + "(Clone)";
				foreach (KeyValuePair<Object, Object> pair in map.ToList())
					if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
			}
			finally { deferred--; }
			Activate(clone);
			return original is Component ? map[original] : clone;
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject g = new GameObject(source.name) { layer = source.layer, tag = source.tag, self = source.self };
			map[source] = g;
			map[source.transform] = g.transform;
			if (parent != null) { g.transform.parent = parent; }
			g.transform.localPosition = source.transform.localPosition;
			g.transform.localRotation = source.transform.localRotation;
			g.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components)
				if (!(c is Transform)) map[c] = g.Attach((Component)Activator.CreateInstance(c.GetType(), true));
			foreach (Transform child in source.transform.children) CloneTree(child.gameObject, g.transform, map);
			return g;
		}

		// Engine components copy all their state; a script copies what Unity serializes: its public
		// and [SerializeField] fields that are not delegates. References into the tree point at the clones.
		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			if (from is Behaviour b) ((Behaviour)to).isEnabled = b.isEnabled;
			bool engineType = from.GetType().Namespace == "UnityEngine";
			for (Type t = from.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly && !engineType) continue;
					if (!engineType && (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.IsDefined(typeof(NonSerializedAttribute)) || typeof(Delegate).IsAssignableFrom(f.FieldType))) continue;
					// A script field holding a [Serializable] class is copied by reference, so the
					// clone and the original share one object, where Unity gives the clone its own
					// copy. Fields of types Unity doesn't serialize, such as Dictionary, are
					// copied too, where Unity leaves the clone with its own initial value.
					f.SetValue(to, Remap(f.GetValue(from), map));
				}
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
			if (value is Array array)
			{
				Array copy = (Array)array.Clone();
				for (int i = 0; i != copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
				return copy;
			}
			if (value is IList list && value.GetType().IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list) copy.Add(Remap(item, map));
				return copy;
			}
			return value;
		}
	}
}
