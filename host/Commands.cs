// The device stand-in's typed commands: what a player's taps, typing and keys would do.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Host
{
	public static class Commands
	{
		public const string Help =
			"click NAME | tap [NAME] | hold NAME SECONDS | drag NAME ONTO | send NAME Method [arg] | set NAME Component.member value | type NAME text | key G | screen | quit";

		/// <summary>The active object of that name (scene objects before blank placeholders), or of that path (Parent/Child).</summary>
		public static GameObject Find(string name)
		{
			if (name.Contains('/')) return GameObject.Find(name);
			return UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject)
				.Where(g => g.name == name).OrderBy(g => g.isPlaceholder ? 1 : 0).FirstOrDefault();
		}

		public static void Run(string line)
		{
			string[] words = line.Trim().Split(new[] { ' ' }, 4, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) return;
			try
			{
				switch (words[0])
				{
					case "click": Target(new[] { "click", line.Trim().Substring(5).Trim() }, 2).SendMessage("OnClick", SendMessageOptions.DontRequireReceiver); break;
					case "drag": Drag(Target(words, 3), Find(words[2]) ?? throw new ArgumentException("no active object named " + words[2])); break;
					case "send": Send(Target(words, 3), words[2], words.Length > 3 ? words[3] : null); break;
					case "set": Set(Target(words, 4), words[2], words[3]); break;
					case "type": Target(words, 2).GetComponent<UIInput>().value = line.Trim().Split(new[] { ' ' }, 3).ElementAtOrDefault(2) ?? ""; break;
					case "tap": Tap(words.Length > 1 ? Target(words, 2) : null); break;
					case "hold": Tap(Target(words, 3), float.Parse(words[2], CultureInfo.InvariantCulture)); break;
					case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true)); break;
					case "screen": Console.Out.Write(Screen()); break;
					case "quit": Engine.quitRequested = true; break;
					default: Console.WriteLine(Help); break;
				}
			}
			catch (Exception e) { Console.WriteLine("! " + e.Message); }
		}

		/// <summary>A finger on the screen's centre, or where a camera sees the object (its box's centre; a camera whose ray
		/// through that point hits it, a UI camera before the main one), lifted after the seconds given.</summary>
		static void Tap(GameObject go, float seconds = 0f)
		{
			Vector3 p = new Vector3(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f, 0f);
			if (go != null)
			{
				BoxCollider box = go.GetComponents<BoxCollider>().FirstOrDefault();
				Vector3 centre = box != null ? go.transform.TransformPoint(box.center) : go.transform.position;
				RaycastHit hit;
				Camera seeing = UnityEngine.Object.FindObjectsOfType<Camera>().Where(c => !c.gameObject.isPlaceholder).OrderBy(c => c == Camera.main)
					.FirstOrDefault(c => Physics.Raycast(c.ScreenPointToRay(c.WorldToScreenPoint(centre)), out hit) && hit.transform == go.transform);
				p = (seeing ?? Camera.main).WorldToScreenPoint(centre);
			}
			for (int frame = 0; frame <= seconds * 30f; frame++) Input.SetMouse(true, p);
			Input.SetMouse(false, p);
		}

		static GameObject Target(string[] words, int count)
		{
			if (words.Length < count) throw new ArgumentException(Help);
			GameObject go = Find(words[1]);
			if (go == null) throw new ArgumentException("no active object named " + words[1]);
			return go;
		}

		/// <summary>A drag as NGUI's UICamera turns one into messages: a press on the object, the pointer's move (in screen
		/// pixels) from it onto the other object, the release, then OnDrop on the other object.</summary>
		static void Drag(GameObject from, GameObject onto)
		{
			Vector3 move = (onto.transform.position - from.transform.position) / UIRoot.GetPixelSizeAdjustment(from);
			from.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
			from.SendMessage("OnDrag", new Vector2(move.x, move.y), SendMessageOptions.DontRequireReceiver);
			from.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
			onto.SendMessage("OnDrop", from, SendMessageOptions.DontRequireReceiver);
		}

		/// <summary>Calls a method as a scene's EventDelegate would, converting the argument to its parameter type.</summary>
		public static void Send(GameObject go, string method, string arg)
		{
			foreach (MonoBehaviour c in go.GetComponents<MonoBehaviour>())
				for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					MethodInfo m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == method && x.GetParameters().Length == (arg == null ? 0 : 1));
					if (m == null) continue;
					object result = m.Invoke(c, arg == null ? null : new[] { Convert(arg, m.GetParameters()[0].ParameterType) });
					if (result is System.Collections.IEnumerator) c.StartCoroutine((System.Collections.IEnumerator)result);
					return;
				}
			throw new ArgumentException("no method " + method + " on " + go.name);
		}

		static void Set(GameObject go, string member, string value)
		{
			string[] parts = member.Split('.');
			Component c = go.GetComponents<Component>().FirstOrDefault(x => x.GetType().Name == parts[0]);
			if (c == null) throw new ArgumentException("no component " + parts[0] + " on " + go.name);
			const BindingFlags any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			FieldInfo f = c.GetType().GetField(parts[1], any);
			if (f != null) { f.SetValue(c, Convert(value, f.FieldType)); return; }
			PropertyInfo p = c.GetType().GetProperty(parts[1], any);
			if (p == null) throw new ArgumentException("no member " + member);
			p.SetValue(c, Convert(value, p.PropertyType));
		}

		static object Convert(string value, Type type)
		{
			if (type.IsEnum) return Enum.Parse(type, value, true);
			if (typeof(Component).IsAssignableFrom(type)) return Find(value)?.GetComponent(type) ?? throw new ArgumentException("no active " + type.Name + " named " + value);
			if (type == typeof(GameObject)) return Find(value) ?? throw new ArgumentException("no active object named " + value);
			return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
		}

		/// <summary>The renderer's stand-in: the scene, then every active label that shows text.</summary>
		public static string Screen()
		{
			var text = new System.Text.StringBuilder("== " + Application.loadedLevelName + " ==\n");
			foreach (UILabel l in UnityEngine.Object.FindObjectsOfType<UILabel>())
				if (!string.IsNullOrEmpty(l.text)) text.Append(l.name).Append(": ").Append(l.text.Replace("\n", " | ")).Append('\n');
			return text.ToString();
		}
	}
}
