// Stand-in for NGUI 2.x (outside library): NGUITools, only the members the game calls.
using UnityEngine;

public static class NGUITools
{
	// A new empty object under parent, on the parent's layer, with an identity local transform.
	public static GameObject AddChild(GameObject parent)
	{
		GameObject go = new GameObject();
		Attach(go, parent);
		return go;
	}

	// A copy of prefab under parent, on the parent's layer, with an identity local transform.
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab) as GameObject;
		Attach(go, parent);
		return go;
	}

	static void Attach(GameObject go, GameObject parent)
	{
		if (go == null || parent == null) return;
		Transform t = go.transform;
		t.parent = parent.transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		go.layer = parent.layer;
	}

	// Turning an object on also turns on its children when every one of them is off (NGUI 2.x, written for Unity 3 where activation did not nest).
	public static void SetActive(GameObject go, bool state)
	{
		if (go == null) return;
		if (!state)
		{
			go.SetActive(false);
			return;
		}
		Activate(go.transform);
	}

	static void Activate(Transform t)
	{
		t.gameObject.SetActive(true);
		for (int i = 0; i < t.childCount; i++)
			if (t.GetChild(i).gameObject.activeSelf) return;
		for (int i = 0; i < t.childCount; i++) Activate(t.GetChild(i));
	}

	public static void SetActiveChildren(GameObject go, bool state)
	{
		if (go == null) return;
		Transform t = go.transform;
		for (int i = 0; i < t.childCount; i++) SetActive(t.GetChild(i).gameObject, state);
	}

	public static void SetLayer(GameObject go, int layer)
	{
		if (go == null) return;
		go.layer = layer;
		Transform t = go.transform;
		for (int i = 0; i < t.childCount; i++) SetLayer(t.GetChild(i).gameObject, layer);
	}

	// Destroys at the end of the frame, but takes an object out of its parent at once so that layouts no longer count it.
	public static void Destroy(Object obj)
	{
		if (obj == null) return;
		GameObject go = obj as GameObject;
		if (go != null) go.transform.parent = null;
		Object.Destroy(obj);
	}

	// A box collider around the object's widgets (kept if it has one already).
	public static BoxCollider AddWidgetCollider(GameObject go)
	{
		if (go == null) return null;
		BoxCollider box = go.GetComponent<BoxCollider>();
		if (box == null) box = go.AddComponent<BoxCollider>();
		Bounds b = NGUIMath.CalculateRelativeWidgetBounds(go.transform);
		box.center = b.center;
		box.size = new Vector3(b.size.x, b.size.y, 0f);
		return box;
	}

	// The text without NGUI's colour codes: "[rrggbb]" and "[-]".
	public static string StripSymbols(string text)
	{
		if (text == null) return null;
		for (int i = 0; i < text.Length; )
		{
			int n = SymbolLength(text, i);
			if (n > 0) text = text.Remove(i, n);
			else ++i;
		}
		return text;
	}

	static int SymbolLength(string text, int i)
	{
		if (text[i] != '[') return 0;
		if (i + 2 < text.Length && text[i + 1] == '-' && text[i + 2] == ']') return 3;
		if (i + 7 < text.Length && text[i + 7] == ']')
		{
			for (int k = 1; k <= 6; k++)
				if (!System.Uri.IsHexDigit(text[i + k])) return 0;
			return 8;
		}
		return 0;
	}
}
