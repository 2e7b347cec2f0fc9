// Stand-in for NGUI (tweens): a tween runs once over its duration in real time (NGUI ignores the time scale by
// default), moves its value from `from` to `to`, then disables itself. Begin adds or reuses the tween on the object.
using System;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method { Linear, EaseInOut }

	public Method method = Method.Linear;
	public float duration = 1f;
	float factor;

	void Update()
	{
		factor = duration > 0f ? factor + Time.unscaledDeltaTime / duration : 1f;
		if (factor >= 1f) { factor = 1f; enabled = false; }
		Sample(factor);
	}

	void Sample(float f)
	{
		const double pi2 = Math.PI * 2.0;
		if (method == Method.EaseInOut) f = f - (float)(Math.Sin(f * pi2) / pi2);
		OnUpdate(f);
	}

	protected abstract void OnUpdate(float f);

	protected static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		comp.duration = duration;
		comp.factor = 0f;
		comp.enabled = true;
		return comp;
	}

	/// <summary>A zero duration jumps to the end at once, as NGUI does.</summary>
	protected T Finish<T>() where T : UITweener
	{
		if (duration <= 0f) { factor = 1f; Sample(1f); enabled = false; }
		return (T)this;
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from, to;

	protected override void OnUpdate(float f) { transform.localPosition = from + (to - from) * f; }

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		TweenPosition comp = Begin<TweenPosition>(go, duration);
		comp.from = go.transform.localPosition;
		comp.to = pos;
		return comp.Finish<TweenPosition>();
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one, to = Vector3.one;

	protected override void OnUpdate(float f) { transform.localScale = from + (to - from) * f; }

	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		TweenScale comp = Begin<TweenScale>(go, duration);
		comp.from = go.transform.localScale;
		comp.to = scale;
		return comp.Finish<TweenScale>();
	}
}

/// <summary>Tweens the color of the widget on its object (or a color of its own when there is none).</summary>
public class TweenColor : UITweener
{
	public Color from = Color.white, to = Color.white;
	Color own = Color.white;

	Color value
	{
		get { UIWidget w = GetComponent<UIWidget>(); return w != null ? w.color : own; }
		set { UIWidget w = GetComponent<UIWidget>(); if (w != null) w.color = value; else own = value; }
	}

	protected override void OnUpdate(float f)
	{
		value = new Color(Mathf.Lerp(from.r, to.r, f), Mathf.Lerp(from.g, to.g, f), Mathf.Lerp(from.b, to.b, f), Mathf.Lerp(from.a, to.a, f));
	}

	public static TweenColor Begin(GameObject go, float duration, Color color)
	{
		TweenColor comp = Begin<TweenColor>(go, duration);
		comp.from = comp.value;
		comp.to = color;
		return comp.Finish<TweenColor>();
	}
}

/// <summary>Tweens the local rotation between two sets of Euler angles.</summary>
public class TweenRotation : UITweener
{
	public Vector3 from, to;

	protected override void OnUpdate(float f) { transform.localRotation = Quaternion.Euler(from + (to - from) * f); }

	public static TweenRotation Begin(GameObject go, float duration, Quaternion rot)
	{
		return Begin(go, duration, go.transform.localRotation.eulerAngles, rot.eulerAngles);
	}

	/// <summary>Not in NGUI: the game calls Begin with explicit start and end angles.</summary>
	public static TweenRotation Begin(GameObject go, float duration, Vector3 from, Vector3 to)
	{
		TweenRotation comp = Begin<TweenRotation>(go, duration);
		comp.from = from;
		comp.to = to;
		return comp.Finish<TweenRotation>();
	}
}
