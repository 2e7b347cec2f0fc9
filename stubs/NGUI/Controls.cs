// Stand-in for NGUI (input controls, event listener, camera, event delegates): values kept, callbacks fired as NGUI fires them.
using System.Collections.Generic;
using UnityEngine;

/// <summary>A callback set in the inspector (here: by the host's scene builders).</summary>
public class EventDelegate
{
	public delegate void Callback();

	readonly Callback callback;

	public EventDelegate(Callback call) { callback = call; }

	public static void Add(List<EventDelegate> list, Callback call) { list.Add(new EventDelegate(call)); }

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (EventDelegate d in list.ToArray()) if (d != null && d.callback != null) d.callback();
	}
}

public class UIInput : MonoBehaviour
{
	internal static UIInput selection;
	string mValue = "";

	public UILabel label;

	public string value
	{
		get { return mValue; }
		set { mValue = value ?? ""; if (label != null) label.text = mValue; }
	}

	public bool isSelected
	{
		get { return selection == this; }
		set { if (value) selection = this; else if (selection == this) selection = null; }
	}
}

public class UISlider : MonoBehaviour
{
	float mValue = 1f;
	bool notifying;

	/// <summary>0 or 1 for a continuous slider, else the number of positions it snaps to.</summary>
	public int numberOfSteps;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	/// <summary>0..1; a change runs onChange (a change made inside onChange does not run it again), as NGUI does.</summary>
	public float value
	{
		get { return mValue; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (numberOfSteps > 1) v = Mathf.RoundToInt(v * (numberOfSteps - 1)) / (float)(numberOfSteps - 1);
			if (v == mValue) return;
			mValue = v;
			if (notifying) return;
			notifying = true;
			try { EventDelegate.Execute(onChange); }
			finally { notifying = false; }
		}
	}
}

public class UIPopupList : MonoBehaviour
{
	public List<string> items = new List<string>();
	public string value;
}

/// <summary>Forwards the OnClick message that the host (NGUI's UICamera here) sends to its object.</summary>
public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);

	[System.NonSerialized] public VoidDelegate onClick;

	void OnClick() { if (onClick != null) onClick(gameObject); }

	public static UIEventListener Get(GameObject go)
	{
		UIEventListener l = go.GetComponent<UIEventListener>();
		return l != null ? l : go.AddComponent<UIEventListener>();
	}
}

/// <summary>The host does NGUI's touch handling (it sends OnClick); the last raycast hit is a plain value it may set.</summary>
public class UICamera : MonoBehaviour
{
	public static RaycastHit lastHit;

	/// <summary>True while a UIInput is selected (keys then go to its text).</summary>
	public static bool inputHasFocus { get { return UIInput.selection != null; } }
}
