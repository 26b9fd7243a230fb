// Stand-in scene tools, written for the console host: Unity's scenes and prefabs are not here, so
// each stand-in scene or prefab is built in code from blank objects, named as the scripts look
// them up, with the components they use.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes
{
	public static class Kit
	{
		/// <summary>The object at a slash path (made with its parents when missing); UI under a Canvas.</summary>
		public static GameObject Obj(string path, params Type[] types)
		{
			string[] parts = path.Split('/');
			Transform t = null;
			foreach (string part in parts)
			{
				Transform next = t == null ? Root(part) : t.Find(part);
				if (next == null)
				{
					bool ui = t != null ? t is RectTransform : part == "Canvas";
					GameObject g = ui ? new GameObject(part, typeof(RectTransform)) : new GameObject(part);
					if (ui && t == null) g.AddComponent<Canvas>();
					if (t != null) g.transform.SetParent(t, false);
					next = g.transform;
				}
				t = next;
			}
			foreach (Type ty in types) if (t.gameObject.GetComponent(ty) == null) t.gameObject.AddComponent(ty);
			return t.gameObject;
		}
		static Transform Root(string name)
		{
			foreach (GameObject g in Engine.AllObjects())
				if (g.transform.parent == null && g.name == name && g.template == Engine.buildingTemplate) return g.transform;
			return null;
		}
		public static T Add<T>(string path) where T : Component { return Obj(path, typeof(T)).GetComponent<T>(); }
		public static Image Image(string path) { return Add<Image>(path); }
		public static Text Text(string path, string text = "")
		{
			Text t = Add<Text>(path);
			t.text = text;
			return t;
		}
		/// <summary>Images and buttons, one path a line.</summary>
		public static void Images(string paths) { foreach (string p in Lines(paths)) Image(p); }
		public static void Buttons(string paths) { foreach (string p in Lines(paths)) Obj(p, typeof(Image), typeof(Button)); }
		public static void Texts(string paths) { foreach (string p in Lines(paths)) Text(p); }
		public static void Objs(string paths) { foreach (string p in Lines(paths)) Obj(p); }
		public static string[] Lines(string s) { return s.Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries); }
		public static GameObject At(string path, float x, float y, float z)
		{
			GameObject g = Obj(path);
			g.transform.position = new Vector3(x, y, z);
			return g;
		}
		public static AudioSource Sound(string path, string clip)
		{
			AudioSource a = Obj(path).AddComponent<AudioSource>();
			if (clip != null) a.clip = Resources.Load<AudioClip>(clip);
			return a;
		}
	}
}
