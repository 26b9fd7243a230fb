// The start: a console program that plays the Unity player's part on the terminal. It boots the
// stand-in player on the boot scene, then runs commands, one a line, from standard input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Android;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			// "--data PATH" must be the first two arguments; otherwise the data folder is
			// "putting-host" under the temp folder.
			string data = args.Length > 1 && args[0] == "--data" ? args[1] : System.IO.Path.Combine(System.IO.Path.GetTempPath(), "putting-host");
			Player.Boot(data);
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				string answer = Player.Command(line);
				if (answer != null) Console.WriteLine(answer);
			}
		}
	}

	public static class Player
	{
		/// <summary>
		/// The game's static fields and their values as recorded on the first Boot; later boots
		/// restore copies of them.
		/// </summary>
		static readonly Dictionary<FieldInfo, object> statics = new Dictionary<FieldInfo, object>();

		/// <summary>A fresh stand-in world on that data folder, booted on the boot scene.</summary>
		public static void Boot(string dataPath)
		{
			// Statics are restored before any scene is built, so scripts that start in the boot
			// scene see first values such as a fresh hole list.
			ResetStatics();
			Engine.Reset();
			Application.platform = RuntimePlatform.Android;
			Application.persistentDataPath = dataPath;
			HostActivity.UpdateAvailable = false;
			HostActivity.Commands.Clear();
			SerialJava.Reset();
			// Every scene and prefab builder is registered before the boot scene is loaded.
			Scenes.Menu.Register();
			Scenes.Environment.Register();
			Scenes.Practice.Register();
			Scenes.Target.Register();
			Scenes.Match.Register();
			Scenes.Widgets.Register();
			Engine.LoadScene("Boot", false);
			// Advances the engine by 0.1, the same amount "wait 0.1" would.
			Engine.Run(0.1f);
		}

		/// <summary>The game's own static fields go back to their first values, as in a new process.</summary>
		static void ResetStatics()
		{
			// Takes only global-namespace types, skipping compiler-made names starting with "<"
			// and open generic types. Of their static fields it skips constants and readonly
			// fields.
			IEnumerable<FieldInfo> fields = typeof(MainScript).Assembly.GetTypes()
				.Where(t => t.Namespace == null && !t.Name.StartsWith("<") && !t.ContainsGenericParameters)
				.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				.Where(f => !f.IsLiteral && !f.IsInitOnly);
			// The first call only records values. Later calls restore only the fields recorded
			// then.
			bool first = statics.Count == 0;
			foreach (FieldInfo f in fields)
			{
				// The value is copied both when recorded and when restored, so the game's changes
				// to an array or list never reach the snapshot.
				if (first) statics[f] = Copy(f.GetValue(null));
				else if (statics.ContainsKey(f)) f.SetValue(null, Copy(statics[f]));
			}
		}
		/// <summary>
		/// A shallow copy: a new array or generic list holding the same elements. Any other value,
		/// reference or not, is returned as it is.
		/// </summary>
		static object Copy(object v)
		{
			if (v is Array) return ((Array)v).Clone();
			if (v is IList && v.GetType().IsGenericType) return Activator.CreateInstance(v.GetType(), v);
			return v;
		}

		public static string Command(string line)
		{
			// rest keeps the inner spaces after the command word. For "tap Canvas/main
			// button-MATCH", rest is "Canvas/main button-MATCH".
			string[] w = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0) return null;
			string rest = line.Trim().Substring(w[0].Length).Trim();
			switch (w[0])
			{
				// "call clickStartMatch 2" passes 2 as the handler's one int argument. Without a
				// number, only handlers with no parameters match.
				case "call": return Call(w[1], w.Length > 2 ? int.Parse(w[2]) : (int?)null);
				case "tap": return Tap(rest);
				// The 0.01 second value becomes 1 in the frame's hundredths; "noball" sends 0.
				case "ball": SerialJava.Report(0x12, 0, 0.01f); return null;
				case "noball": SerialJava.Report(0x12, 0, 0); return null;
				// "putt A B C" queues two frames: 0x30 carrying A and B, then 0x32 carrying C and
				// 0.
				case "putt":
					SerialJava.Report(0x30, F(w[1]), F(w[2]));
					SerialJava.Report(0x32, F(w[3]), 0);
					return null;
				case "key": Input.Press(w[1]); Engine.Step(); return null;
				case "wait": Engine.Run(F(w[1])); return null;
				case "update": HostActivity.UpdateAvailable = w[1] == "on"; return null;
				case "show": return Show();
				default: return "unknown command: " + w[0];
			}
		}
		/// <summary>
		/// Invariant culture, so "1.5" parses the same on any system locale.
		/// </summary>
		static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

		/// <summary>Presses the button wired to that handler: the first active script that has it.</summary>
		public static string Call(string handler, int? arg)
		{
			// The engine's script order decides which script wins when several have the handler.
			foreach (MonoBehaviour m in Engine.Scripts())
			{
				MethodInfo mi = m.GetType().GetMethod(handler, BindingFlags.Public | BindingFlags.Instance);
				if (mi == null || mi.GetParameters().Length != (arg.HasValue ? 1 : 0)) continue;
				Engine.Invoke(m, mi, arg.HasValue ? new object[] { arg.Value } : null);
				return null;
			}
			return "no active handler " + handler;
		}

		/// <summary>A pointer press on the object at PATH, optionally offset by X Y from its centre.</summary>
		public static string Tap(string args)
		{
			string[] w = args.Split(' ');
			float dx = 0, dy = 0;
			string path = args;
			// The last two words count as an X Y offset only when there are more than two words
			// and both parse. "tap Canvas/target 5 -3" gives path "Canvas/target", dx 5, dy -3.
			if (w.Length > 2 && float.TryParse(w[w.Length - 1], NumberStyles.Float, CultureInfo.InvariantCulture, out dy)
				&& float.TryParse(w[w.Length - 2], NumberStyles.Float, CultureInfo.InvariantCulture, out dx))
				path = string.Join(" ", w.Take(w.Length - 2));
			else dx = dy = 0;
			GameObject g = GameObject.Find(path);
			if (g == null) return "no active object " + path;
			Vector2 point = g.transform.position + new Vector3(dx, dy, 0);
			// Any raycast filter on the object can refuse the point and block the press.
			foreach (ICanvasRaycastFilter f in g.GetComponents<ICanvasRaycastFilter>())
				if (!f.IsRaycastLocationValid(point, null)) return "press blocked";
			PointerEventData data = new PointerEventData { position = point };
			// Only pointer-down handlers get the event; nothing sends pointer-up or click.
			foreach (IPointerDownHandler h in g.GetComponents<IPointerDownHandler>()) h.OnPointerDown(data);
			return null;
		}

		public static string Show()
		{
			List<string> lines = new List<string>();
			// Each active object gives up to two lines: its enabled text, and its enabled image
			// with the sprite name in brackets (empty when there is no sprite).
			foreach (GameObject g in Engine.AllActive())
			{
				Text t = g.GetComponent<Text>();
				Image i = g.GetComponent<Image>();
				if (t != null && t.enabled) lines.Add(PathOf(g) + ": " + t.text);
				if (i != null && i.enabled) lines.Add(PathOf(g) + " [" + (i.sprite == null ? "" : i.sprite.name) + "]");
			}
			return string.Join("\n", lines);
		}
		/// <summary>
		/// Builds the slash path from the root object down, the same form the scene builders use.
		/// </summary>
		public static string PathOf(GameObject g)
		{
			return g.transform.parent == null ? g.name : PathOf(g.transform.parent.gameObject) + "/" + g.name;
		}
	}
}
