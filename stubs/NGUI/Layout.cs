// Stand-in for NGUI 2.x (outside library): UIGrid, UITable and NGUIMath, only the members the game calls; they lay out children by localPosition, nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

// Puts the active children in cells: cellWidth apart along the arrangement, maxPerLine to a line (0: one line), lines cellHeight apart downwards.
public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }

	public Arrangement arrangement = Arrangement.Horizontal;
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool sorted = false;
	public bool repositionNow = false;

	void Start() { Reposition(); }

	void Update()
	{
		if (repositionNow)
		{
			repositionNow = false;
			Reposition();
		}
	}

	public virtual void Reposition()
	{
		List<Transform> list = NGUIMath.ActiveChildren(transform, sorted);
		int x = 0, y = 0;
		foreach (Transform t in list)
		{
			float z = t.localPosition.z;
			t.localPosition = arrangement == Arrangement.Horizontal
				? new Vector3(cellWidth * x, -cellHeight * y, z)
				: new Vector3(cellWidth * y, -cellHeight * x, z);
			if (++x >= maxPerLine && maxPerLine > 0)
			{
				x = 0;
				++y;
			}
		}
	}
}

// Puts the active children one after another by the size of their widgets: left to right, columns to a row (0: one row), rows downwards, padding around each.
public class UITable : MonoBehaviour
{
	public int columns = 0;
	public Vector2 padding = Vector2.zero;
	public bool sorted = false;
	public bool repositionNow = false;

	void Start() { Reposition(); }

	void Update()
	{
		if (repositionNow)
		{
			repositionNow = false;
			Reposition();
		}
	}

	public void Reposition()
	{
		List<Transform> list = NGUIMath.ActiveChildren(transform, sorted);
		int count = list.Count;
		if (count == 0) return;
		int cols = columns > 0 ? columns : count;
		int rows = (count + cols - 1) / cols;
		Bounds[] bounds = new Bounds[count];
		float[] widths = new float[cols];
		float[] heights = new float[rows];
		for (int i = 0; i < count; i++)
		{
			Bounds b = NGUIMath.CalculateRelativeWidgetBounds(list[i]);
			Vector3 s = list[i].localScale;
			b.min = Vector3.Scale(b.min, s);
			b.max = Vector3.Scale(b.max, s);
			bounds[i] = b;
			widths[i % cols] = Mathf.Max(widths[i % cols], b.size.x);
			heights[i / cols] = Mathf.Max(heights[i / cols], b.size.y);
		}
		float yOffset = 0f;
		for (int r = 0, i = 0; r < rows; r++)
		{
			float xOffset = 0f;
			for (int c = 0; c < cols && i < count; c++, i++)
			{
				Transform t = list[i];
				Bounds b = bounds[i];
				float x = xOffset + padding.x - b.min.x;
				float y = -(yOffset + padding.y) - b.max.y;
				t.localPosition = new Vector3(x, y, t.localPosition.z);
				xOffset += widths[c] + padding.x * 2f;
			}
			yOffset += heights[r] + padding.y * 2f;
		}
	}
}

public static class NGUIMath
{
	// The box around the widgets in t and under it (active ones), in t's own space.
	public static Bounds CalculateRelativeWidgetBounds(Transform t)
	{
		UIWidget[] widgets = t.GetComponentsInChildren<UIWidget>();
		if (widgets.Length == 0) return new Bounds(Vector3.zero, Vector3.zero);
		bool any = false;
		Vector3 min = Vector3.zero, max = Vector3.zero;
		foreach (UIWidget w in widgets)
		{
			Vector2 lo, hi;
			w.GetLocalRect(out lo, out hi);
			Transform wt = w.transform;
			Vector3[] corners = { new Vector3(lo.x, lo.y, 0f), new Vector3(lo.x, hi.y, 0f), new Vector3(hi.x, hi.y, 0f), new Vector3(hi.x, lo.y, 0f) };
			foreach (Vector3 corner in corners)
			{
				Vector3 v = t.InverseTransformPoint(wt.TransformPoint(corner));
				if (!any) { min = max = v; any = true; }
				else { min = Vector3.Min(min, v); max = Vector3.Max(max, v); }
			}
		}
		Bounds b = new Bounds(Vector3.zero, Vector3.zero);
		b.SetMinMax(min, max);
		return b;
	}

	internal static List<Transform> ActiveChildren(Transform parent, bool sortByName)
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < parent.childCount; i++)
		{
			Transform t = parent.GetChild(i);
			if (t.gameObject.activeSelf) list.Add(t);
		}
		if (sortByName) list.Sort(delegate(Transform a, Transform b) { return string.CompareOrdinal(a.name, b.name); });
		return list;
	}
}
