// Stand-in for the Unity engine's object model (Object, GameObject, Component, Transform,
// MonoBehaviour, coroutines), written for the console host. Engine.cs drives the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string _name = "";
		public virtual string name { get { return _name; } set { _name = value; } }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a)) return IsNull(b);
			return !IsNull(b) && ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object o) { return o is Object ? this == (Object)o : o == null && destroyed; }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static void Destroy(Object o) { Engine.Destroy(o, 0f); }
		public static void Destroy(Object o, float t) { Engine.Destroy(o, t); }
		public static void DestroyImmediate(Object o) { Engine.DestroyNow(o); }
		public static void DontDestroyOnLoad(Object o)
		{
			GameObject go = o as GameObject ?? ((Component)o).gameObject;
			// Any object is kept by marking the root of its hierarchy, whereas Unity applies
			// DontDestroyOnLoad only to root objects and warns for others.
			go.transform.root.gameObject.keep = true;
		}
		public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Instantiate(original, null); }
		public static Object Instantiate(Object original) { return Engine.Instantiate(original, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object o = Engine.Instantiate(original, null);
			Transform t = o is GameObject ? ((GameObject)o).transform : ((Component)o).transform;
			t.position = position;
			t.rotation = rotation;
			return o;
		}
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Engine.Instantiate(original, parent); }
		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (GameObject g in Engine.AllActive())
			{
				Component c = g.GetComponent(typeof(T));
				if (c != null) return c as T;
			}
			return null;
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		/// <summary>
		/// The types are ignored, so AddComponent adds no required component here, unlike Unity.
		/// </summary>
		public RequireComponent(Type a) { }
		public RequireComponent(Type a, Type b) { }
	}
	public class ExecuteInEditMode : Attribute { }
	public class UnityException : Exception { public UnityException(string m) : base(m) { } }
	public enum Space { World, Self }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true, keep, template;
		Transform _transform;
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] types)
		{
			this.name = name;
			template = Engine.buildingTemplate;
			_transform = Array.IndexOf(types, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform();
			_transform.gameObject = this;
			components.Add(_transform);
			Engine.AddRoot(this);
			foreach (Type t in types) if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
		}
		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return _transform; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy
		{
			get { return active && !template && !destroyed && (_transform.parent == null || _transform.parent.gameObject.activeInHierarchy); }
		}
		public void SetActive(bool value)
		{
			if (active == value) return;
			bool was = activeInHierarchy;
			active = value;
			// Only Awake can follow from activation here, whereas Unity also sends OnEnable, and
			// OnDisable on deactivation; this stub never calls either.
			if (!was && activeInHierarchy) Engine.Activated(this);
			else if (was && !activeInHierarchy) Engine.Deactivated(this);
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}
		public T[] GetComponents<T>()
		{
			List<T> l = new List<T>();
			foreach (Component c in components) if (c is T && !c.destroyed) l.Add((T)(object)c);
			return l.ToArray();
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			if (type == typeof(RectTransform))
			{
				if (_transform is RectTransform) return _transform;
				RectTransform rt = new RectTransform();
				rt.TakeOver(_transform);
				components[components.IndexOf(_transform)] = rt;
				_transform = rt;
				return rt;
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			Engine.Added(c);
			return c;
		}

		public void SendMessage(string method) { SendMessage(method, null); }
		/// <summary>
		/// A method name that no script has is silently ignored, whereas Unity's default
		/// SendMessage logs an error that the message had no receiver.
		/// </summary>
		public void SendMessage(string method, object value)
		{
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour) Engine.CallMethod((MonoBehaviour)c, method, value);
		}

		public static GameObject Find(string name) { return Engine.Find(name); }
		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject g in Engine.AllActive()) if (g.tag == tag) return g;
			return null;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public void SendMessage(string method) { gameObject.SendMessage(method, null); }
		public void SendMessage(string method, object value) { gameObject.SendMessage(method, value); }
		// Built-in components are copied field by field on Instantiate.
		internal virtual Component CloneFor(GameObject owner)
		{
			Component c = (Component)MemberwiseClone();
			c.gameObject = owner;
			return c;
		}
	}

	public class Behaviour : Component
	{
		bool _enabled = true;
		/// <summary>
		/// A plain flag: setting it sends no OnEnable or OnDisable, unlike Unity.
		/// </summary>
		public bool enabled { get { return _enabled; } set { _enabled = value; } }
	}

	public class YieldInstruction { }
	public class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal double resumeAt;
		internal Coroutine waitingOn;
		internal bool done;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Engine.FindMethod(GetType(), methodName);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			object[] args = m.GetParameters().Length == 1 ? new object[] { value } : null;
			return Engine.StartCoroutine(this, (IEnumerator)m.Invoke(this, args), methodName);
		}
		public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, c => c.methodName == methodName); }
		public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutines(this, c => c.routine == routine); }
		public void StopCoroutine(Coroutine routine) { Engine.StopCoroutines(this, c => c == routine); }
		public void Invoke(string methodName, float time) { Engine.Invoke(this, methodName, time); }
	}

	public class Transform : Component, IEnumerable
	{
		internal Vector3 lp, ls = Vector3.one;
		internal Quaternion lr = Quaternion.identity;
		internal Transform _parent;
		internal readonly List<Transform> children = new List<Transform>();

		internal void TakeOver(Transform t)
		{
			gameObject = t.gameObject; lp = t.lp; lr = t.lr; ls = t.ls; _parent = t._parent;
			children.AddRange(t.children);
			foreach (Transform c in children) c._parent = this;
			if (_parent != null) _parent.children[_parent.children.IndexOf(t)] = this;
		}

		public Vector3 localPosition { get { return lp; } set { lp = value; } }
		public Quaternion localRotation { get { return lr; } set { lr = value; } }
		public Vector3 localScale { get { return ls; } set { ls = value; } }
		public Vector3 localEulerAngles { get { return lr.eulerAngles; } set { lr = Quaternion.Euler(value); } }
		public Vector3 lossyScale { get { return _parent == null ? ls : Vector3.Scale(_parent.lossyScale, ls); } }
		public Vector3 position
		{
			get { return _parent == null ? lp : _parent.TransformPoint(lp); }
			set { lp = _parent == null ? value : _parent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return _parent == null ? lr : _parent.rotation * lr; }
			set { lr = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 s = lossyScale, v = Quaternion.Inverse(rotation) * (p - position);
			return new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
		}
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }

		public void Translate(Vector3 v) { Translate(v, Space.Self); }
		public void Translate(Vector3 v, Space space) { position += space == Space.Self ? rotation * v : v; }
		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z), Space.Self); }
		public void Translate(float x, float y, float z, Space space) { Translate(new Vector3(x, y, z), space); }
		public void Rotate(Vector3 euler) { Rotate(euler, Space.Self); }
		public void Rotate(Vector3 euler, Space space)
		{
			Quaternion q = Quaternion.Euler(euler);
			if (space == Space.Self) lr = lr * q;
			else rotation = q * rotation;
		}
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z), Space.Self); }
		public void Rotate(Vector3 axis, float angle) { lr = lr * Quaternion.AngleAxis(angle, axis); }
		public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }
		public void LookAt(Vector3 target) { LookAt(target, Vector3.up); }
		public void LookAt(Vector3 target, Vector3 worldUp)
		{
			Vector3 d = target - position;
			if (d != Vector3.zero) rotation = Quaternion.LookRotation(d, worldUp);
		}

		public Transform parent { get { return _parent; } set { SetParent(value, true); } }
		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			Vector3 wp = position, s = lossyScale;
			Quaternion wr = rotation;
			if (_parent != null) _parent.children.Remove(this);
			else Engine.RemoveRoot(gameObject);
			bool was = gameObject.activeInHierarchy;
			_parent = p;
			if (p != null) p.children.Add(this);
			else Engine.AddRoot(gameObject);
			if (worldPositionStays)
			{
				position = wp;
				rotation = wr;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				ls = new Vector3(ps.x == 0 ? s.x : s.x / ps.x, ps.y == 0 ? s.y : s.y / ps.y, ps.z == 0 ? s.z : s.z / ps.z);
			}
			bool now = gameObject.activeInHierarchy;
			if (!was && now) Engine.Activated(gameObject);
			else if (was && !now) Engine.Deactivated(gameObject);
		}
		public Transform root { get { return _parent == null ? this : _parent.root; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int i) { return children[i]; }
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				Transform next = null;
				foreach (Transform c in t.children) if (c.gameObject.name == part && !c.destroyed) { next = c; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}
		public bool IsChildOf(Transform p) { return this == p || (_parent != null && _parent.IsChildOf(p)); }
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
		internal override Component CloneFor(GameObject owner) { throw new InvalidOperationException(); }
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta = new Vector2(100, 100);
		public Vector2 pivot = new Vector2(0.5f, 0.5f);
		/// <summary>
		/// Anchors are not modeled, so the rect comes from sizeDelta and pivot alone; in Unity this
		/// holds only when the anchors coincide.
		/// </summary>
		public Rect rect { get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); } }
	}

	public static class RectTransformUtility
	{
		// Overlay canvases: screen points are canvas world points.
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			// The camera is ignored and the result is always true, whereas Unity projects through
			// a given camera and can return false.
			localPoint = rect.InverseTransformPoint(screenPoint);
			return true;
		}
	}
}
