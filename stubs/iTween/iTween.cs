// Stand-in for iTween (the tweening library): MoveTo, MoveBy, RotateBy and Hash, as src calls them. A tween is a
// component on its target that runs over its time on the engine clock (after its delay), eases, can loop or
// ping-pong, can keep looking at a target, and sends its "oncomplete" message when it ends. A new tween replaces a
// running one of the same kind on the same object.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		linear, easeInQuad, easeOutQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic,
		easeInExpo, easeOutExpo, easeInOutExpo, easeInBack, easeOutBack, easeInOutBack
	}

	public enum LoopType { none, loop, pingPong }

	string kind;
	Hashtable args;
	Vector3 amount, startPosition, endPosition;
	Quaternion startRotation;
	float time = 1f, delay, elapsed;
	EaseType ease = EaseType.easeOutExpo;
	LoopType loop;
	bool running, backwards;

	public static Hashtable Hash(params object[] args)
	{
		var h = new Hashtable(args.Length / 2);
		for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	public static void MoveTo(GameObject target, Vector3 position, float time) { MoveTo(target, Hash("position", position, "time", time)); }

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, "move to", args); }

	public static void MoveBy(GameObject target, Hashtable args) { Launch(target, "move by", args); }

	/// <summary>The amounts are in full turns (0.25 is a quarter turn).</summary>
	public static void RotateBy(GameObject target, Hashtable args) { Launch(target, "rotate by", args); }

	static void Launch(GameObject target, string kind, Hashtable args)
	{
		foreach (iTween old in target.GetComponents<iTween>())
			if (old.kind == kind) { old.enabled = false; Destroy(old); }
		iTween t = target.AddComponent<iTween>();
		t.kind = kind;
		t.args = new Hashtable(args, StringComparer.OrdinalIgnoreCase);
		t.time = t.Float("time", 1f);
		t.delay = t.Float("delay", 0f);
		t.ease = (EaseType)t.Enum(typeof(EaseType), "easetype", t.ease);
		t.loop = (LoopType)t.Enum(typeof(LoopType), "looptype", LoopType.none);
		t.amount = t.args["amount"] is Vector3 ? (Vector3)t.args["amount"] : new Vector3(t.Float("x", 0f), t.Float("y", 0f), t.Float("z", 0f));
	}

	float Float(string key, float fallback) { return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : fallback; }

	object Enum(Type type, string key, object fallback)
	{
		object v = args[key];
		if (v == null) return fallback;
		return v is string ? (System.Enum.IsDefined(type, (string)v) ? System.Enum.Parse(type, (string)v) : fallback) : v;
	}

	void Begin()
	{
		running = true;
		startPosition = transform.position;
		startRotation = transform.localRotation;
		if (kind == "move by") endPosition = startPosition + transform.rotation * amount;
		else if (kind == "move to")
		{
			object p = args["position"];
			endPosition = p is Transform ? ((Transform)p).position : p is Vector3 ? (Vector3)p
				: new Vector3(Float("x", startPosition.x), Float("y", startPosition.y), Float("z", startPosition.z));
		}
	}

	/// <summary>In, Out or InOut on a cubic curve by the ease name; linear for "linear".</summary>
	float Ease(float t)
	{
		string n = ease.ToString();
		if (n.Contains("InOut")) return t < 0.5f ? 4f * t * t * t : 1f - (float)Math.Pow(-2f * t + 2f, 3) / 2f;
		if (n.Contains("In")) return t * t * t;
		if (n.Contains("Out")) return 1f - (float)Math.Pow(1f - t, 3);
		return t;
	}

	void Apply(float t)
	{
		float e = Ease(backwards ? 1f - t : t);
		if (kind == "rotate by") transform.localRotation = startRotation * Quaternion.Euler(amount * 360f * e);
		else transform.position = Vector3.Lerp(startPosition, endPosition, e);
		object look = args["looktarget"];
		if (look is Transform) transform.LookAt((Transform)look);
		else if (look is Vector3) transform.LookAt((Vector3)look);
	}

	void Update()
	{
		if (!running)
		{
			delay -= Time.deltaTime;
			if (delay > 0f) return;
			Begin();
		}
		elapsed += Time.deltaTime;
		if (elapsed < time) { Apply(elapsed / time); return; }
		Apply(1f);
		if (loop == LoopType.loop) { elapsed = 0f; Apply(0f); return; }
		if (loop == LoopType.pingPong) { elapsed = 0f; backwards = !backwards; return; }
		enabled = false;
		Destroy(this);
		string message = args["oncomplete"] as string;
		if (message != null)
		{
			GameObject to = args["oncompletetarget"] as GameObject ?? gameObject;
			to.SendMessage(message, args["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
		}
	}
}
