// Stand-in for NGUI (layout and scrolling): grids and tables place their children as plain maths, the scroll view
// keeps its momentum values, SpringPanel glides a panel to a target and UICenterOnChild centres a child with it.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }

	public Arrangement arrangement = Arrangement.Horizontal;
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool hideInactive = true;

	void Start() { Reposition(); }

	/// <summary>Puts the children in cells left to right (or top to bottom), maxPerLine to a line (0: one line).</summary>
	public void Reposition()
	{
		int x = 0, y = 0;
		foreach (Transform t in transform)
		{
			if (hideInactive && !t.gameObject.activeSelf) continue;
			float z = t.localPosition.z;
			t.localPosition = arrangement == Arrangement.Horizontal ? new Vector3(cellWidth * x, -cellHeight * y, z) : new Vector3(cellWidth * y, -cellHeight * x, z);
			if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
		}
	}
}

public class UITable : MonoBehaviour
{
	public int columns;
	public Vector2 padding;
	public bool hideInactive = true;

	void Start() { Reposition(); }

	/// <summary>Lays the children out top-down in rows of `columns` (0: one row), each cell sized by the widgets it holds.</summary>
	public void Reposition()
	{
		var cells = new List<Transform>();
		var mins = new List<Vector2>();
		var maxs = new List<Vector2>();
		foreach (Transform t in transform)
		{
			if (hideInactive && !t.gameObject.activeSelf) continue;
			Vector2 min = Vector2.zero, max = Vector2.zero;
			bool any = false;
			foreach (UIWidget w in t.GetComponentsInChildren<UIWidget>(true))
			{
				Vector3 c = t.InverseTransformPoint(w.transform.position);
				Vector2 lo = new Vector2(c.x - w.width * 0.5f, c.y - w.height * 0.5f), hi = new Vector2(c.x + w.width * 0.5f, c.y + w.height * 0.5f);
				if (!any) { min = lo; max = hi; any = true; }
				else { min = new Vector2(Math.Min(min.x, lo.x), Math.Min(min.y, lo.y)); max = new Vector2(Math.Max(max.x, hi.x), Math.Max(max.y, hi.y)); }
			}
			cells.Add(t); mins.Add(min); maxs.Add(max);
		}
		int cols = columns > 0 ? columns : Math.Max(cells.Count, 1);
		var colWidth = new float[cols];
		var rowHeight = new float[cells.Count / cols + 1];
		for (int i = 0; i < cells.Count; i++)
		{
			colWidth[i % cols] = Math.Max(colWidth[i % cols], maxs[i].x - mins[i].x);
			rowHeight[i / cols] = Math.Max(rowHeight[i / cols], maxs[i].y - mins[i].y);
		}
		float x = 0f, y = 0f;
		for (int i = 0; i < cells.Count; i++)
		{
			int col = i % cols;
			if (col == 0 && i > 0) { x = 0f; y += rowHeight[i / cols - 1] + padding.y * 2f; }
			float z = cells[i].localPosition.z;
			cells[i].localPosition = new Vector3(x + padding.x - mins[i].x, -(y + padding.y) - maxs[i].y, z);
			x += colWidth[col] + padding.x * 2f;
		}
	}
}

/// <summary>Needs a UIPanel on its object, as in NGUI (one is added when missing).</summary>
public class UIScrollView : MonoBehaviour
{
	public Vector3 currentMomentum = Vector3.zero;
	public float momentumAmount = 35f;

	public UIPanel panel
	{
		get { UIPanel p = GetComponent<UIPanel>(); return p != null ? p : gameObject.AddComponent<UIPanel>(); }
	}
}

/// <summary>Glides the panel's local position to a target (in real time), keeping its clip region still, then calls onFinished.</summary>
public class SpringPanel : MonoBehaviour
{
	public delegate void OnFinished();

	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	[NonSerialized] public OnFinished onFinished;

	void Update()
	{
		Vector3 before = transform.localPosition;
		Vector3 after = Vector3.Lerp(before, target, 1f - (float)Math.Exp(-strength * Time.unscaledDeltaTime));
		bool done = (after - target).sqrMagnitude < 0.01f;
		if (done) after = target;
		transform.localPosition = after;
		UIPanel p = GetComponent<UIPanel>();
		if (p != null) p.clipOffset = p.clipOffset - new Vector2(after.x - before.x, after.y - before.y);
		if (!done) return;
		enabled = false;
		if (onFinished != null) onFinished();
	}

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;
		sp.enabled = true;
		return sp;
	}
}

/// <summary>On the grid inside a scroll view: brings the child nearest the panel's centre (or the one named) to the centre.</summary>
public class UICenterOnChild : MonoBehaviour
{
	public float springStrength = 8f;
	[NonSerialized] public SpringPanel.OnFinished onFinished;
	GameObject mCenteredObject;

	public GameObject centeredObject { get { return mCenteredObject; } }

	void Start() { Recenter(); }

	UIPanel Panel()
	{
		UIScrollView sv = GetComponentInParent<UIScrollView>();
		return sv != null ? sv.panel : GetComponentInParent<UIPanel>();
	}

	Vector3 PanelCenter(UIPanel p)
	{
		if (p == null) return transform.parent != null ? transform.parent.position : transform.position;
		Vector3[] c = p.worldCorners;
		return (c[0] + c[2]) * 0.5f;
	}

	public void Recenter()
	{
		Vector3 center = PanelCenter(Panel());
		Transform closest = null;
		float best = float.MaxValue;
		foreach (Transform t in transform)
		{
			if (!t.gameObject.activeSelf) continue;
			float d = (t.position - center).sqrMagnitude;
			if (d < best) { best = d; closest = t; }
		}
		CenterOn(closest);
	}

	/// <summary>Springs the panel so target sits at its centre; onFinished runs when it gets there (at once without a panel or target).</summary>
	public void CenterOn(Transform target)
	{
		UIPanel p = Panel();
		mCenteredObject = target != null ? target.gameObject : null;
		if (target == null || p == null) { if (onFinished != null) onFinished(); return; }
		Transform pt = p.transform;
		Vector3 offset = pt.InverseTransformPoint(target.position) - pt.InverseTransformPoint(PanelCenter(p));
		offset.z = 0f;
		SpringPanel.Begin(p.gameObject, pt.localPosition - offset, springStrength).onFinished = onFinished;
	}
}
