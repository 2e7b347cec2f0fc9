// Stand-in for the Unity engine's player loop: objects, life-cycle messages, coroutines, scenes, cloning and
// the blank placeholders that stand in for scene and prefab data that can't be had. The host program drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Component> live = new List<Component>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<float, Object>> destroyQueue = new List<KeyValuePair<float, Object>>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly List<string> sceneOrder = new List<string>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static List<Component> pendingAwake;
		static string pendingScene;
		static AsyncOperation pendingLoad;

		/// <summary>Runs at the start of every frame, before Start and Update (the network stand-in delivers its messages here).</summary>
		public static event Action BeforeUpdate;

		public static bool quitRequested { get; internal set; }

		public static void RegisterScene(string name, Action build)
		{
			if (!scenes.ContainsKey(name)) sceneOrder.Add(name);
			scenes[name] = build;
		}

		/// <summary>Loads a scene at once: what the player does with the first scene of a build.</summary>
		public static void LoadScene(string name)
		{
			// The current roots are destroyed before the name is checked, so an unregistered name
			// leaves an empty world with loadedLevel -1; Unity logs an error and keeps the current
			// scene.
			foreach (GameObject g in objects.Where(g => g.transform.parent == null && !g.keptOnLoad).ToArray()) DestroyNow(g);
			Application.loadedLevelName = name;
			Application.loadedLevel = sceneOrder.IndexOf(name);
			Debug.Log("[Engine] Load scene " + name);
			Action build;
			if (scenes.TryGetValue(name, out build)) Build(build);
			else Debug.LogError("[Engine] Scene '" + name + "' is not registered");
			foreach (Component c in live.ToArray())
				if (!c.destroyed && c.go.activeInHierarchy) Call(c, "OnLevelWasLoaded", Application.loadedLevel);
		}

		/// <summary>Builds objects as a scene file would: Awake runs once the builder has set every field.</summary>
		public static void Build(Action build)
		{
			var outer = pendingAwake;
			pendingAwake = new List<Component>();
			try { build(); }
			finally
			{
				var built = pendingAwake;
				pendingAwake = outer;
				foreach (Component c in built.ToArray()) if (!c.destroyed) FillPlaceholders(c);
				foreach (Component c in built.ToArray())
					if (!c.destroyed && c.go.activeInHierarchy && objects.Contains(c.go)) Wake(c);
			}
		}

		/// <summary>Takes a built object out of the scene as a prefab: it is kept, never runs, and is cloned by Instantiate.</summary>
		public static GameObject MakePrefab(GameObject go)
		{
			foreach (Transform t in go.transform.SelfAndDescendants()) objects.Remove(t.gameObject);
			foreach (Component c in go.transform.SelfAndDescendants().SelectMany(t => t.gameObject.components)) live.Remove(c);
			return go;
		}

		/// <summary>Ends the running world at once (every object, kept ones too), as quitting the player does; scenes stay registered.</summary>
		public static void Reset()
		{
			foreach (GameObject g in objects.Where(g => g.transform.parent == null).ToArray()) DestroyNow(g);
			coroutines.Clear();
			destroyQueue.Clear();
			pendingScene = null;
			quitRequested = false;
			Time.timeScale = 1f;
		}

		internal static AsyncOperation RequestLoad(string name)
		{
			pendingScene = name;
			pendingLoad = new AsyncOperation();
			return pendingLoad;
		}

		internal static bool isLoading { get { return pendingScene != null; } }

		/// <summary>One frame: network, Start, Update, coroutines, LateUpdate, end of frame, destruction, scene change.</summary>
		public static void Step(float realDelta)
		{
			// A frame runs only the steps listed: FixedUpdate and physics never run, and deltaTime
			// is realDelta times timeScale with no cap, whereas Unity clamps it to
			// Time.maximumDeltaTime.
			Time.frameCount++;
			Time.unscaledDeltaTime = realDelta;
			Time.deltaTime = realDelta * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.realtimeSinceStartup += realDelta;
			Input.NextFrame();
			BeforeUpdate?.Invoke();
			foreach (Component c in live.ToArray())
			{
				var b = c as Behaviour;
				if (c.started || c.destroyed || !c.go.activeInHierarchy || (b != null && !b.enabled)) continue;
				c.started = true;
				Call(c, "Start");
			}
			RunMessage("Update");
			RunCoroutines(false);
			RunMessage("LateUpdate");
			RunCoroutines(true);
			foreach (var d in destroyQueue.ToArray())
				if (d.Key <= Time.time) { destroyQueue.Remove(d); DestroyNow(d.Value); }
			if (pendingScene != null)
			{
				string s = pendingScene; var op = pendingLoad;
				pendingScene = null;
				LoadScene(s);
				op.isDone = true;
				op.progress = 1f;
			}
		}

		static void RunMessage(string message)
		{
			foreach (Component c in live.ToArray())
				if (c.started && !c.destroyed && c.go.activeInHierarchy && ((Behaviour)c).enabled) Call(c, message);
		}

		internal static Component AddComponent(GameObject go, Type type, bool wake)
		{
			if (type == typeof(Transform)) return go.transform;
			var c = (Component)Activator.CreateInstance(type, true);
			c.go = go;
			go.components.Add(c);
			if (go.isPlaceholder) FillPlaceholders(c);
			if (pendingAwake != null && objects.Contains(go)) pendingAwake.Add(c);
			else if (wake && go.activeInHierarchy && objects.Contains(go)) Wake(c);
			return c;
		}

		static void Wake(Component c)
		{
			if (c.awoken || !(c is Behaviour)) return;
			c.awoken = true;
			live.Add(c);
			Call(c, "Awake");
			if (!c.destroyed && ((Behaviour)c).enabled && c.go.activeInHierarchy) Call(c, "OnEnable");
		}

		internal static void ActivationChanged(GameObject go, bool active)
		{
			if (!objects.Contains(go) || pendingAwake != null && !active) return;
			foreach (Transform t in Subtree(go.transform))
				foreach (Component c in t.gameObject.components.ToArray())
				{
					var b = c as Behaviour;
					if (b == null || c.destroyed) continue;
					if (active)
					{
						if (!c.awoken) { if (pendingAwake == null) Wake(c); }
						else if (b.enabled) Call(c, "OnEnable");
					}
					else
					{
						if (c.awoken && b.enabled) Call(c, "OnDisable");
						StopCoroutines(c as MonoBehaviour, x => true);
					}
				}
		}

		static IEnumerable<Transform> Subtree(Transform t)
		{
			yield return t;
			foreach (Transform c in t.children.ToArray())
				if (c.gameObject.activeSelf)
					foreach (Transform d in Subtree(c)) yield return d;
		}

		internal static void Destroy(Object obj, float delay)
		{
			if (ReferenceEquals(obj, null)) return;
			destroyQueue.Add(new KeyValuePair<float, Object>(Time.time + delay, obj));
		}

		internal static void DestroyNow(Object obj)
		{
			// A Transform passed here destroys its whole GameObject; Unity refuses to destroy a
			// Transform and logs an error saying to destroy the game object instead.
			if (ReferenceEquals(obj, null) || obj.destroyed) return;
			var go = obj as GameObject;
			if (go != null)
			{
				foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
				foreach (Component c in go.components.ToArray()) DestroyComponent(c);
				go.transform.parent?.children.Remove(go.transform);
				objects.Remove(go);
				go.destroyed = true;
			}
			else if (obj is Component && !(obj is Transform)) { DestroyComponent((Component)obj); ((Component)obj).go.components.Remove((Component)obj); }
			else if (obj is Transform) DestroyNow(((Transform)obj).gameObject);
			else obj.destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			var b = c as Behaviour;
			if (b != null && c.awoken)
			{
				if (b.enabled && c.go.activeInHierarchy) Call(c, "OnDisable");
				Call(c, "OnDestroy");
			}
			StopCoroutines(c as MonoBehaviour, x => true);
			live.Remove(c);
			c.destroyed = true;
		}

		// ---- messages -------------------------------------------------------------------------------

		internal static MethodInfo FindMethod(Type type, string name)
		{
			string key = type.FullName + "." + name;
			MethodInfo m;
			if (methods.TryGetValue(key, out m)) return m;
			for (Type t = type; m == null && t != null && t != typeof(Object); t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
			methods[key] = m;
			return m;
		}

		/// <summary>Calls a message method if the component has it; an IEnumerator result runs as a coroutine.</summary>
		internal static bool Call(Component c, string name, object arg = null)
		{
			MethodInfo m = FindMethod(c.GetType(), name);
			if (m == null) return false;
			try
			{
				object r = m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg });
				if (r is IEnumerator && c is MonoBehaviour) StartCoroutine((MonoBehaviour)c, (IEnumerator)r);
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			catch (ArgumentException e) { Debug.LogException(e); }
			return true;
		}

		internal static bool SendMessage(GameObject go, string name, object value)
		{
			if (!go.activeInHierarchy) return false;
			bool any = false;
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour && !c.destroyed) any |= Call(c, name, value);
			return any;
		}

		/// <summary>Sends a message to every behaviour in the scene, as uLink and the engine do for their events.</summary>
		public static void Broadcast(string name, object value = null)
		{
			foreach (Component c in live.ToArray())
				if (!c.destroyed && c.go.activeInHierarchy) Call(c, name, value);
		}

		// ---- coroutines -----------------------------------------------------------------------------

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) return null;
			if (!owner.go.activeInHierarchy || owner.destroyed)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { owner = owner };
			co.stack.Push(routine);
			coroutines.Add(co);
			Advance(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
		{
			if (owner == null) return;
			foreach (Coroutine c in coroutines.ToArray())
				if (c.owner == (object)owner && which(c)) { c.done = true; coroutines.Remove(c); }
		}

		internal static bool HasCoroutine(MonoBehaviour owner, string method)
		{
			return coroutines.Any(c => c.owner == (object)owner && c.method == method && !c.done);
		}

		static void Advance(Coroutine co)
		{
			while (co.stack.Count > 0 && !co.done)
			{
				IEnumerator top = co.stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); co.faulted = true; break; }
				if (!moved) { co.stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator) { co.stack.Push((IEnumerator)y); continue; }
				co.wait = y;
				co.waitFrame = Time.frameCount;
				co.resumeAt = y is WaitForSeconds ? Time.time + ((WaitForSeconds)y).seconds : 0f;
				return;
			}
			co.done = true;
			coroutines.Remove(co);
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.done) continue;
				if (co.owner.destroyed || !co.owner.go.activeInHierarchy) { co.done = true; coroutines.Remove(co); continue; }
				if ((co.wait is WaitForEndOfFrame) != endOfFrame || !Ready(co)) continue;
				Advance(co);
			}
		}

		static bool Ready(Coroutine co)
		{
			object w = co.wait;
			if (w is WaitForEndOfFrame) return true;
			if (co.waitFrame >= Time.frameCount) return false;
			if (w is WaitForSeconds) return Time.time >= co.resumeAt;
			if (w is Coroutine) return ((Coroutine)w).done && !((Coroutine)w).faulted;
			if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
			if (w is WWW) return ((WWW)w).isDone;
			// Any other yield, WaitForFixedUpdate included, resumes in the coroutine pass after
			// Update on a later frame; Unity resumes WaitForFixedUpdate after the next physics
			// step.
			return true;
		}

		internal static IEnumerator Invoker(MonoBehaviour owner, string method, float time, float repeat)
		{
			yield return new WaitForSeconds(time);
			while (true)
			{
				Call(owner, method);
				if (repeat < 0f) yield break;
				yield return new WaitForSeconds(repeat);
			}
		}

		// ---- cloning and placeholders ---------------------------------------------------------------

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null)
			{
				// An object that is neither a GameObject nor a Component comes back as a fresh
				// instance carrying only the new name; Unity's Instantiate copies its serialized
				// fields.
				var copy = (Object)Activator.CreateInstance(original.GetType(), true);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<Object, Object>();
			GameObject root = CloneTree(source, null, map);
			root.name = source.name + "(Clone)";
			foreach (var pair in map.ToArray())
				if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
			if (position.HasValue) root.transform.position = position.Value;
			if (rotation.HasValue) root.transform.rotation = rotation.Value;
			foreach (Transform t in Subtree(root.transform).ToArray())
				foreach (Component c in t.gameObject.components.ToArray())
					if (root.activeSelf && !c.destroyed) Wake(c);
			return original is GameObject ? root : map[original];
		}

		static GameObject CloneTree(GameObject g, Transform parent, Dictionary<Object, Object> map)
		{
			var n = new GameObject(g.name) { tag = g.tag, layer = g.layer, isPlaceholder = g.isPlaceholder };
			if (!g.activeSelf) n.SetActive(false);
			map[g] = n;
			map[g.transform] = n.transform;
			n.transform.SetParent(parent, false);
			n.transform.localPosition = g.transform.localPosition;
			n.transform.localRotation = g.transform.localRotation;
			n.transform.localScale = g.transform.localScale;
			foreach (Component c in g.components)
			{
				if (c is Transform || c.destroyed) continue;
				var copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.go = n;
				n.components.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in g.transform.children) CloneTree(child.gameObject, n.transform, map);
			return n;
		}

		static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			for (Type t = type; t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly)
						yield return f;
		}

		static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			if (from is Behaviour) ((Behaviour)to).enabled = ((Behaviour)from).enabled;
			foreach (FieldInfo f in SerializedFields(from.GetType())) f.SetValue(to, CopyValue(f.GetValue(from), map, 0));
		}

		static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v == null || v is string || v.GetType().IsValueType) return v;
			if (v is Object) { Object o; return map.TryGetValue((Object)v, out o) ? o : v; }
			if (depth > 8) return v;
			Type t = v.GetType();
			if (t.IsArray)
			{
				var src = (Array)v;
				var dst = Array.CreateInstance(t.GetElementType(), src.Length);
				for (int i = 0; i < src.Length; i++) dst.SetValue(CopyValue(src.GetValue(i), map, depth + 1), i);
				return dst;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var dst = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) dst.Add(CopyValue(e, map, depth + 1));
				return dst;
			}
			// An instance of a class not marked [Serializable] is shared by reference between
			// original and clone; Unity does not serialize such a class, so its clone keeps
			// whatever the clone's own initializer gives.
			if (!t.IsDefined(typeof(SerializableAttribute), false) || t.GetConstructor(Type.EmptyTypes) == null) return v;
			object copy = Activator.CreateInstance(t);
			foreach (FieldInfo f in SerializedFields(t)) f.SetValue(copy, CopyValue(f.GetValue(v), map, depth + 1));
			return copy;
		}

		static bool IsUnityRef(Type t) { return typeof(Object).IsAssignableFrom(t); }

		/// <summary>Fills each null inspector reference of a component: with the scene object of that name or (for the
		/// game's own types) of that type, else with a blank placeholder named after the field.</summary>
		static int fillDepth;

		static void FillPlaceholders(Component c)
		{
			if (fillDepth > 2 || c is Transform) return;
			fillDepth++;
			try { FillFields(c, c, 0); }
			finally { fillDepth--; }
		}

		static void FillFields(object target, Component owner, int nesting)
		{
			foreach (FieldInfo f in SerializedFields(target.GetType()))
			{
				Type ft = f.FieldType;
				object value = f.GetValue(target);
				Type element = ft.IsArray ? ft.GetElementType() : ft.IsGenericType && value is IList ? ft.GetGenericArguments()[0] : null;
				if (value == null && !IsUnityRef(ft)) f.SetValue(target, value = Empty(ft));
				if (IsUnityRef(ft))
				{
					// Unity leaves a reference that the scene does not set as null; here it gets a
					// matching scene object or a new blank one, so such fields are often non-null
					// where Unity's would be null.
					if (value == null) f.SetValue(target, Resolve(ft, f.Name, owner));
				}
				else if (value is IList && element != null)
				{
					var l = (IList)value;
					for (int i = 0; i < l.Count; i++)
					{
						if (IsUnityRef(element)) { if (l[i] == null) l[i] = Resolve(element, f.Name + i, owner); }
						else if (l[i] != null && nesting < 3 && element.IsDefined(typeof(SerializableAttribute), false)) FillFields(l[i], owner, nesting + 1);
					}
				}
				else if (value != null && nesting < 3 && !ft.IsValueType && ft != typeof(string) && ft.IsDefined(typeof(SerializableAttribute), false))
					FillFields(value, owner, nesting + 1);
			}
		}

		/// <summary>What Unity's serializer gives a field the scene file leaves empty: "", an empty list or array, a new serializable object.</summary>
		static object Empty(Type t)
		{
			if (t == typeof(string)) return "";
			if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
			if (t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null) return Activator.CreateInstance(t);
			return null;
		}

		static Object Resolve(Type type, string name, Component owner)
		{
			bool inScene = !owner.go.isPlaceholder;
			if (inScene && (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)))
			{
				GameObject named = objects.FirstOrDefault(g => !g.isPlaceholder && !g.destroyed && g.name == name && (type == typeof(GameObject) || g.GetComponent(type) != null));
				if (named != null) return type == typeof(GameObject) ? (Object)named : named.GetComponent(type);
				if (typeof(Component).IsAssignableFrom(type) && type.Assembly != typeof(Engine).Assembly)
				{
					Component existing = objects.Where(g => !g.destroyed && !g.isPlaceholder).SelectMany(g => g.components).FirstOrDefault(x => type.IsInstanceOfType(x));
					if (existing != null) return existing;
				}
			}
			if (type.IsAbstract) return null;
			if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				var g = new GameObject(name) { isPlaceholder = true };
				if (!inScene) g.transform.SetParent(owner.transform, false);
				if (!objects.Contains(owner.go)) MakePrefab(g);
				if (type == typeof(GameObject)) return g;
				if (type == typeof(Transform)) return g.transform;
				Component comp = AddComponent(g, type, true);
				return comp;
			}
			var asset = (Object)Activator.CreateInstance(type, true);
			asset.name = name;
			return asset;
		}

		/// <summary>A blank placeholder asset, as Resources.Load gives for any path here.</summary>
		internal static GameObject PlaceholderAsset(string name)
		{
			return MakePrefab(new GameObject(name) { isPlaceholder = true });
		}
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		internal int waitFrame;
		internal float resumeAt;
		internal bool done;
		/// <summary>Ended by an exception: like Unity, whoever waits on it is never resumed.</summary>
		internal bool faulted;
		internal string method;

		internal bool Holds(IEnumerator routine) { return stack.Contains(routine); }
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
		/// <summary>
		/// allowSceneActivation is never read: the load finishes at the end of the next Step, with
		/// progress going straight from 0 to 1, whereas Unity holds a load at 0.9 while this is
		/// false.
		/// </summary>
		public bool allowSceneActivation = true;
	}
}
