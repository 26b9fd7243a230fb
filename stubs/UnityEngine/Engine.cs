// Stand-in for the Unity player loop, scene loader and engine services (Time, Input, Debug,
// Application, PlayerPrefs, Resources), written for the console host. One frame is 0.02 s of game
// time: Start, FixedUpdate, physics, Update, coroutines and Invoke timers, then destroys and loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public const float FrameTime = 0.02f;
		internal static double time;
		public static int frameCount;
		internal static bool buildingTemplate;
		static int suspend;
		static readonly List<GameObject> roots = new List<GameObject>();
		static readonly List<MonoBehaviour> pendingAwake = new List<MonoBehaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<double, Action>> timers = new List<KeyValuePair<double, Action>>();
		static readonly List<Object> destroyQueue = new List<Object>();
		static readonly List<KeyValuePair<string, bool>> loadQueue = new List<KeyValuePair<string, bool>>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Dictionary<string, Action> prefabBuilders = new Dictionary<string, Action>();
		internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		/// <summary>Where Debug lines, sounds and host commands go; the host prints them.</summary>
		public static Action<string> Output = Console.WriteLine;
		public static readonly List<string> Lines = new List<string>();
		public static readonly List<string> Errors = new List<string>();

		/// <summary>A fresh world: no objects, no scenes, time 0.</summary>
		public static void Reset()
		{
			roots.Clear(); pendingAwake.Clear(); coroutines.Clear(); timers.Clear();
			destroyQueue.Clear(); loadQueue.Clear(); scenes.Clear(); prefabBuilders.Clear(); assets.Clear();
			Lines.Clear(); Errors.Clear();
			time = 0; frameCount = 0; suspend = 0; buildingTemplate = false;
			Input.Clear();
			Physics.Reset();
			PlayerPrefs.Reload();
		}

		public static void Write(string line)
		{
			if (Lines.Count > 20000) Lines.RemoveRange(0, 10000);
			Lines.Add(line);
			if (Output != null) Output(line);
		}

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }
		public static void RegisterPrefab(string path, Action build) { prefabBuilders[path] = build; }

		/// <summary>Builds a scene now, then wakes its active scripts.</summary>
		public static bool LoadScene(string name, bool additive)
		{
			Action build;
			if (!scenes.TryGetValue(name, out build))
			{
				// Unity logs a missing scene as an error, but this goes through Write, so Errors
				// does not record it.
				Write("Scene '" + name + "' couldn't be loaded: it is not in this build.");
				return false;
			}
			if (!additive)
				foreach (GameObject g in roots.ToArray()) if (!g.keep) DestroyNow(g);
			Build(build);
			return true;
		}
		internal static void QueueLoad(string name, bool additive) { loadQueue.Add(new KeyValuePair<string, bool>(name, additive)); }

		static void Build(Action build)
		{
			suspend++;
			try { build(); }
			finally { suspend--; }
			if (suspend == 0) WakePending();
		}
		static void WakePending()
		{
			MonoBehaviour[] list = pendingAwake.ToArray();
			pendingAwake.Clear();
			foreach (MonoBehaviour m in list) if (!m.destroyed && m.gameObject.activeInHierarchy) Awake(m);
		}

		internal static GameObject LoadPrefab(string path)
		{
			Object o;
			if (assets.TryGetValue(path, out o)) return o as GameObject;
			Action build;
			if (!prefabBuilders.TryGetValue(path, out build)) return null;
			int before = roots.Count;
			buildingTemplate = true;
			suspend++;
			try { build(); }
			finally { buildingTemplate = false; suspend--; }
			GameObject root = roots[before];
			roots.RemoveRange(before, roots.Count - before);
			pendingAwake.RemoveAll(m => m.gameObject.template);
			assets[path] = root;
			return root;
		}

		internal static void AddRoot(GameObject g) { if (!roots.Contains(g)) roots.Add(g); }
		internal static void RemoveRoot(GameObject g) { roots.Remove(g); }

		internal static void Added(Component c)
		{
			MonoBehaviour m = c as MonoBehaviour;
			if (m == null) return;
			if (suspend > 0) pendingAwake.Add(m);
			else if (c.gameObject.activeInHierarchy) Awake(m);
		}
		static void Awake(MonoBehaviour m)
		{
			if (m.awoken) return;
			m.awoken = true;
			Call(m, "Awake");
		}
		internal static void Activated(GameObject g)
		{
			if (suspend > 0) return;
			foreach (GameObject o in Walk(g, false))
				foreach (Component c in o.components.ToArray())
					if (c is MonoBehaviour && !c.destroyed) Awake((MonoBehaviour)c);
		}
		internal static void Deactivated(GameObject g)
		{
			coroutines.RemoveAll(c => c.owner.transform.IsChildOf(g.transform) && (c.done = true));
		}

		public static IEnumerable<GameObject> Walk(GameObject g, bool includeInactive)
		{
			if (g.destroyed || (!includeInactive && !g.activeInHierarchy)) yield break;
			yield return g;
			foreach (Transform c in g.transform.children.ToArray())
				foreach (GameObject o in Walk(c.gameObject, includeInactive)) yield return o;
		}
		public static IEnumerable<GameObject> AllActive()
		{
			foreach (GameObject r in roots.ToArray())
				foreach (GameObject g in Walk(r, false)) yield return g;
		}
		public static IEnumerable<GameObject> AllObjects()
		{
			foreach (GameObject r in roots.ToArray())
				foreach (GameObject g in Walk(r, true)) yield return g;
		}

		/// <summary>A plain name matches anywhere, "a/b" is a path, "/a/b" starts at a root.</summary>
		internal static GameObject Find(string name)
		{
			bool rooted = name.StartsWith("/");
			string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
			IEnumerable<GameObject> firsts = rooted ? roots.Where(r => r.activeInHierarchy) : AllActive();
			foreach (GameObject g in firsts.ToArray())
			{
				if (g.name != parts[0]) continue;
				if (parts.Length == 1) return g;
				Transform t = g.transform.Find(parts[1]);
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}

		internal static void Destroy(Object o, float t)
		{
			if (ReferenceEquals(o, null)) return;
			if (t > 0) timers.Add(new KeyValuePair<double, Action>(time + t, () => DestroyNow(o)));
			else destroyQueue.Add(o);
		}
		/// <summary>
		/// No OnDisable or OnDestroy is sent to the scripts, which Unity does; this only flags the
		/// objects, unlinks them and ends coroutines whose owner is destroyed.
		/// </summary>
		internal static void DestroyNow(Object o)
		{
			if (ReferenceEquals(o, null) || o.destroyed) return;
			GameObject g = o as GameObject;
			if (g != null)
			{
				foreach (GameObject x in Walk(g, true).ToArray())
				{
					foreach (Component c in x.components) c.destroyed = true;
					x.destroyed = true;
				}
				if (g.transform.parent != null) g.transform.parent.children.Remove(g.transform);
				else roots.Remove(g);
			}
			else
			{
				Component c = (Component)o;
				c.destroyed = true;
				c.gameObject.components.Remove(c);
			}
			coroutines.RemoveAll(c => c.owner.destroyed && (c.done = true));
		}

		internal static Object Instantiate(Object original, Transform parent)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<Component> scripts = new List<Component>();
			bool was = buildingTemplate;
			buildingTemplate = false;
			suspend++;
			GameObject copy;
			try
			{
				copy = Clone(src, map, scripts);
				copy.name = src.name + "(Clone)";
				if (parent != null) copy.transform.SetParent(parent, false);
				else { copy.transform.position = src.transform.position; copy.transform.rotation = src.transform.rotation; }
				foreach (Component c in scripts) CopyFields(c, (Component)map[c], map);
			}
			finally { suspend--; buildingTemplate = was; }
			if (suspend == 0) WakePending();
			return original is GameObject ? (Object)copy : map[original];
		}
		static GameObject Clone(GameObject src, Dictionary<Object, Object> map, List<Component> scripts)
		{
			GameObject g = src.transform is RectTransform ? new GameObject(src.name, typeof(RectTransform)) : new GameObject(src.name);
			g.tag = src.tag; g.layer = src.layer; g.active = src.active;
			map[src] = g;
			Transform t = g.transform, s = src.transform;
			map[s] = t;
			t.lp = s.lp; t.lr = s.lr; t.ls = s.ls;
			RectTransform rt = t as RectTransform, rs = s as RectTransform;
			if (rt != null) { rt.sizeDelta = rs.sizeDelta; rt.pivot = rs.pivot; }
			foreach (Component c in src.components)
			{
				if (c is Transform) continue;
				Component n;
				if (c is MonoBehaviour)
				{
					n = (Component)Activator.CreateInstance(c.GetType(), true);
					n.gameObject = g;
					((MonoBehaviour)n).enabled = ((MonoBehaviour)c).enabled;
				}
				else n = c.CloneFor(g);
				scripts.Add(c);
				map[c] = n;
				g.components.Add(n);
				Added(n);
			}
			foreach (Transform child in s.children)
			{
				GameObject gc = Clone(child.gameObject, map, scripts);
				gc.transform.SetParent(t, false);
			}
			return g;
		}
		static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
		{
			bool script = src is MonoBehaviour;
			for (Type ty = src.GetType(); ty != typeof(Component) && ty != null; ty = ty.BaseType)
				foreach (FieldInfo f in ty.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (script && !f.IsPublic) continue;
					f.SetValue(dst, Remap(f.GetValue(script ? src : dst), map, script));
				}
		}
		static object Remap(object v, Dictionary<Object, Object> map, bool deep)
		{
			Object o = v as Object;
			if (!ReferenceEquals(o, null)) { Object n; return map.TryGetValue(o, out n) ? n : o; }
			if (!deep || v == null || v is string) return v;
			Array a = v as Array;
			if (a != null)
			{
				Array c = (Array)a.Clone();
				for (int i = 0; i < c.Length; i++) c.SetValue(Remap(a.GetValue(i), map, false), i);
				return c;
			}
			IList l = v as IList;
			if (l != null && v.GetType().IsGenericType)
			{
				IList c = (IList)Activator.CreateInstance(v.GetType());
				foreach (object e in l) c.Add(Remap(e, map, false));
				return c;
			}
			return v;
		}

		// ---- script calls ----
		internal static MethodInfo FindMethod(Type t, string name)
		{
			string key = t.FullName + "." + name;
			MethodInfo m;
			if (methods.TryGetValue(key, out m)) return m;
			for (Type ty = t; ty != null && m == null; ty = ty.BaseType)
				m = ty.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
			methods[key] = m;
			return m;
		}
		internal static object Call(MonoBehaviour target, string name, params object[] args)
		{
			MethodInfo m = FindMethod(target.GetType(), name);
			if (m == null) return null;
			return Invoke(target, m, args);
		}
		public static object Invoke(object target, MethodInfo m, object[] args)
		{
			try
			{
				return m.Invoke(target, m.GetParameters().Length == 0 ? null : args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return null;
			}
		}
		/// <summary>SendMessage and Invoke: a method with no argument or one.</summary>
		internal static void CallMethod(MonoBehaviour target, string name, object arg)
		{
			MethodInfo m = FindMethod(target.GetType(), name);
			if (m == null) return;
			Invoke(target, m, new[] { arg });
		}

		// ---- coroutines and timers ----
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			Coroutine c = new Coroutine { owner = owner, routine = routine, methodName = name };
			coroutines.Add(c);
			Advance(c);
			return c;
		}
		static void Advance(Coroutine c)
		{
			bool more;
			try { more = c.routine.MoveNext(); }
			catch (Exception e) { Debug.LogException(e); more = false; }
			if (!more) { c.done = true; coroutines.Remove(c); return; }
			object y = c.routine.Current;
			c.resumeAt = time + FrameTime / 2;
			c.waitingOn = null;
			if (y is WaitForSeconds) c.resumeAt = time + ((WaitForSeconds)y).seconds - 1e-4;
			else if (y is Coroutine) c.waitingOn = (Coroutine)y;
			else if (y is IEnumerator) c.waitingOn = StartCoroutine(c.owner, (IEnumerator)y, null);
		}
		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
		{
			coroutines.RemoveAll(c => c.owner == owner && which(c) && (c.done = true));
		}
		internal static void Invoke(MonoBehaviour owner, string name, float t)
		{
			timers.Add(new KeyValuePair<double, Action>(time + t - 1e-4, () => { if (!owner.destroyed) CallMethod(owner, name, null); }));
		}

		// ---- the frame ----
		static List<MonoBehaviour> ActiveScripts()
		{
			List<MonoBehaviour> l = new List<MonoBehaviour>();
			foreach (GameObject g in AllActive())
				foreach (Component c in g.components)
				{
					MonoBehaviour m = c as MonoBehaviour;
					if (m != null && m.enabled && m.awoken && !m.destroyed) l.Add(m);
				}
			return l;
		}
		public static IEnumerable<MonoBehaviour> Scripts() { return ActiveScripts(); }

		static void Each(List<MonoBehaviour> list, string method)
		{
			foreach (MonoBehaviour m in list)
				if (m.started && !m.destroyed && m.enabled && m.gameObject.activeInHierarchy) Call(m, method);
		}

		public static void Step()
		{
			EndOfFrame();
			frameCount++;
			time = frameCount * (double)FrameTime;
			Input.BeginFrame();
			for (int pass = 0; pass < 10; pass++)
			{
				List<MonoBehaviour> fresh = ActiveScripts().Where(m => !m.started).ToList();
				if (fresh.Count == 0) break;
				foreach (MonoBehaviour m in fresh)
					if (!m.started && !m.destroyed && m.enabled && m.gameObject.activeInHierarchy) { m.started = true; Call(m, "Start"); }
			}
			// FixedUpdate runs exactly once per frame here, whereas Unity runs it zero or more
			// times per frame as fixed-step time accrues.
			Each(ActiveScripts(), "FixedUpdate");
			Physics.Simulate(FrameTime);
			// No LateUpdate pass follows, unlike Unity, which calls LateUpdate on each enabled
			// script after all Updates.
			Each(ActiveScripts(), "Update");
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done || time < c.resumeAt || (c.waitingOn != null && !c.waitingOn.done)) continue;
				Advance(c);
			}
			foreach (KeyValuePair<double, Action> t in timers.ToArray())
				if (time >= t.Key) { timers.Remove(t); t.Value(); }
			EndOfFrame();
			Input.EndFrame();
		}
		/// <summary>Destroys and loads asked for during the frame; also run before the next frame
		/// for those a host call asked for, as a press handled in a frame's Update is in Unity.</summary>
		static void EndOfFrame()
		{
			Object[] dq = destroyQueue.ToArray();
			destroyQueue.Clear();
			foreach (Object o in dq) DestroyNow(o);
			KeyValuePair<string, bool>[] lq = loadQueue.ToArray();
			loadQueue.Clear();
			foreach (KeyValuePair<string, bool> l in lq) LoadScene(l.Key, l.Value);
		}

		/// <summary>Runs the game for that much game time.</summary>
		public static void Run(float seconds)
		{
			int n = (int)Math.Round(seconds / FrameTime);
			for (int i = 0; i < n; i++) Step();
		}

		/// <summary>Calls OnApplicationFocus on every active script, as the player does on resume.</summary>
		public static void Focus(bool focus)
		{
			foreach (MonoBehaviour m in ActiveScripts()) Call(m, "OnApplicationFocus", focus);
		}
	}

	public static class Time
	{
		/// <summary>
		/// deltaTime is fixed at one frame's 0.02 s, whereas Unity's varies with the frame rate.
		/// </summary>
		public static float deltaTime { get { return Engine.FrameTime; } }
		public static float fixedDeltaTime { get { return Engine.FrameTime; } }
		public static float time { get { return (float)Engine.time; } }
	}

	public static class Input
	{
		static HashSet<string> pending = new HashSet<string>(), now = new HashSet<string>();
		internal static void Clear() { pending.Clear(); now.Clear(); }
		/// <summary>Presses a key ("a", "s", "1") or "mouse0"/"mouse1" for the next frame.</summary>
		public static void Press(string key) { pending.Add(key.ToLowerInvariant()); }
		internal static void BeginFrame() { now = pending; pending = new HashSet<string>(); }
		internal static void EndFrame() { now.Clear(); }
		public static bool GetKeyDown(string key) { return now.Contains(key.ToLowerInvariant()); }
		public static bool GetMouseButtonDown(int button) { return now.Contains("mouse" + button); }
	}

	public static class Debug
	{
		public static void Log(object message) { Engine.Write(message == null ? "Null" : message.ToString()); }
		public static void LogError(object message)
		{
			Engine.Errors.Add(message == null ? "Null" : message.ToString());
			Engine.Write("Error: " + message);
		}
		public static void LogException(Exception e)
		{
			string where = e.StackTrace == null ? "" : e.StackTrace.Split('\n')[0].Trim();
			LogError(e.GetType().Name + ": " + e.Message + " " + where);
		}
	}

	public enum RuntimePlatform { WindowsEditor, OSXEditor, LinuxEditor, WindowsPlayer, LinuxPlayer, Android, IPhonePlayer }

	public static class Application
	{
		/// <summary>
		/// A writable field that starts as Android, whereas Unity's platform is a read-only
		/// property reporting the real platform.
		/// </summary>
		public static RuntimePlatform platform = RuntimePlatform.Android;
		static string dataPath = Path.Combine(Path.GetTempPath(), "putting-data");
		public static string persistentDataPath
		{
			get { return dataPath; }
			// Unity's persistentDataPath is read-only; setting it here also creates the folder and
			// drops the cached PlayerPrefs, so they are read again from the new place.
			set { dataPath = value; Directory.CreateDirectory(value); PlayerPrefs.Reload(); }
		}
		public static void LoadLevel(string name) { Engine.QueueLoad(name, false); }
		public static void LoadLevelAdditive(string name) { Engine.QueueLoad(name, true); }
	}

	/// <summary>Kept in a file under Application.persistentDataPath.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string FileName { get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); } }
		internal static void Reload() { values = null; }
		static Dictionary<string, string> Values
		{
			get
			{
				if (values != null) return values;
				values = new Dictionary<string, string>();
				if (File.Exists(FileName))
					foreach (string line in File.ReadAllLines(FileName))
					{
						int tab = line.IndexOf('\t');
						if (tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1);
					}
				return values;
			}
		}
		static void Set(string key, string v)
		{
			Values[key] = v;
			Directory.CreateDirectory(Application.persistentDataPath);
			// Every Set rewrites the whole file at once, whereas Unity keeps changes in memory
			// until PlayerPrefs.Save or quitting.
			File.WriteAllLines(FileName, values.Select(kv => kv.Key + "\t" + kv.Value));
		}
		/// <summary>
		/// Values are stored untyped, so GetString reads a key set by SetInt as its number text,
		/// where Unity returns the default for a key of another type.
		/// </summary>
		static string Get(string key) { string v; return Values.TryGetValue(key, out v) ? v : null; }
		public static int GetInt(string key, int d = 0) { int v; return int.TryParse(Get(key), out v) ? v : d; }
		public static void SetInt(string key, int v) { Set(key, v.ToString()); }
		public static float GetFloat(string key, float d = 0) { float v; return float.TryParse(Get(key), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out v) ? v : d; }
		public static void SetFloat(string key, float v) { Set(key, v.ToString("R", System.Globalization.CultureInfo.InvariantCulture)); }
		public static string GetString(string key, string d = "") { return Get(key) ?? d; }
		/// <summary>
		/// Line breaks become spaces, which Unity's SetString does not do.
		/// </summary>
		public static void SetString(string key, string v) { Set(key, v.Replace("\n", " ")); }
	}

	public static class Resources
	{
		/// <summary>A registered prefab, or a blank art asset named by its path (typed by its folder).</summary>
		public static Object Load(string path)
		{
			GameObject p = Engine.LoadPrefab(path);
			if (p != null) return p;
			string folder = path.Split('/')[0];
			return Load(path, folder == "Sound" ? typeof(AudioClip) : folder == "Material" ? typeof(Material) : folder == "Prefab" ? typeof(GameObject) : typeof(Sprite));
		}
		public static Object Load(string path, Type type)
		{
			if (type == typeof(GameObject)) return Engine.LoadPrefab(path);
			Object o;
			string key = type.Name + ":" + path;
			if (!Engine.assets.TryGetValue(key, out o))
			{
				// Any path that is not a prefab gives a blank asset, whereas Unity's
				// Resources.Load returns null when nothing is at the path.
				o = type == typeof(Sprite) ? Sprite.Blank(path) : (Object)Activator.CreateInstance(type, true);
				o.name = path;
				Engine.assets[key] = o;
			}
			return o;
		}
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		/// <summary>
		/// Does nothing, unlike Unity, which frees the asset.
		/// </summary>
		public static void UnloadAsset(Object o) { }
	}
}
