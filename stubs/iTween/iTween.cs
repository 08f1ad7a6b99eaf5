// Stand-in for iTween (outside library): only the members the game calls. A component added to the target moves, turns, scales or colours it over game time and then sends "oncomplete".
// Keys of the Hashtable are read without regard to case: position, path, x, y, z, amount, rotation, scale, color, r, g, b, a, time, delay, easetype, looptype,
// islocal, orienttopath, looktarget, includechildren, oncomplete, oncompletetarget, oncompleteparams.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
	// In iTween's order: the game keeps these as numbers in its action data.
	public enum EaseType
	{
		easeInQuad, easeOutQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic,
		easeInQuart, easeOutQuart, easeInOutQuart, easeInQuint, easeOutQuint, easeInOutQuint,
		easeInSine, easeOutSine, easeInOutSine, easeInExpo, easeOutExpo, easeInOutExpo,
		easeInCirc, easeOutCirc, easeInOutCirc, linear, spring, easeInBounce, easeOutBounce, easeInOutBounce,
		easeInBack, easeOutBack, easeInOutBack, easeInElastic, easeOutElastic, easeInOutElastic, punch
	}

	public enum LoopType { none, loop, pingPong }

	public static Hashtable Hash(params object[] args)
	{
		Hashtable h = new Hashtable(args.Length / 2);
		// An odd trailing argument is dropped silently here, unlike iTween, which logs an error
		// and returns null.
		for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	public static void MoveTo(GameObject target, Vector3 position, float time) { MoveTo(target, Hash("position", position, "time", time)); }
	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, "move", false); }
	public static void MoveBy(GameObject target, Hashtable args) { Launch(target, args, "move", true); }
	public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, "rotate", false); }
	public static void RotateBy(GameObject target, Hashtable args) { Launch(target, args, "rotate", true); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, "scale", false); }
	public static void ColorTo(GameObject target, Hashtable args) { Launch(target, args, "color", false); }

	static void Launch(GameObject target, Hashtable args, string kind, bool by)
	{
		if (target == null) return;
		Hashtable a = new Hashtable();
		foreach (DictionaryEntry e in args) a[e.Key.ToString().ToLowerInvariant()] = e.Value;
		iTween t = target.AddComponent<iTween>();
		t.m_Args = a;
		t.m_Kind = kind;
		t.m_By = by;
		t.m_Time = a.ContainsKey("time") ? Convert.ToSingle(a["time"]) : 1f;
		t.m_Delay = a.ContainsKey("delay") ? Convert.ToSingle(a["delay"]) : 0f;
		// These are plain casts, so an easetype or looptype given as a string name throws
		// InvalidCastException here, unlike iTween, which accepts either the enum or its name.
		t.m_Ease = a.ContainsKey("easetype") ? (EaseType)a["easetype"] : EaseType.easeOutExpo;
		t.m_Loop = a.ContainsKey("looptype") ? (LoopType)a["looptype"] : LoopType.none;
	}

	Hashtable m_Args;
	string m_Kind;
	bool m_By;
	float m_Time;
	float m_Delay;
	EaseType m_Ease;
	LoopType m_Loop;

	bool m_Running;
	bool m_Back;
	float m_Elapsed;
	bool m_Local;
	Vector3 m_From, m_To, m_Done;
	Vector3[] m_Path;
	List<Material> m_Materials;
	List<Color> m_FromColors, m_ToColors;

	void Update()
	{
		if (!m_Running)
		{
			m_Delay -= Time.deltaTime;
			if (m_Delay > 0f) return;
			Begin();
		}
		m_Elapsed += Time.deltaTime;
		float p = m_Time > 0f ? Mathf.Clamp01(m_Elapsed / m_Time) : 1f;
		Apply(Ease(m_Back ? 1f - p : p));
		if (p < 1f) return;

		if (m_Loop == LoopType.none) Destroy(this);
		else
		{
			m_Elapsed = 0f;
			if (m_Loop == LoopType.pingPong) m_Back = !m_Back;
			else Restart();
		}
		Complete();
	}

	// A new tween of the same kind takes over the object from a running one.
	void Begin()
	{
		m_Running = true;
		foreach (iTween other in GetComponents<iTween>())
			if (other != this && other.m_Running && other.m_Kind == m_Kind) Destroy(other);
		m_Local = Bool("islocal", false);
		Transform t = transform;
		switch (m_Kind)
		{
			case "move":
				if (m_By) { m_From = Vector3.zero; m_To = Axes(Vec("amount", Vector3.zero)); }
				else
				{
					m_From = m_Local ? t.localPosition : t.position;
					m_To = Axes(Target("position", m_From));
					if (m_Args.ContainsKey("path")) m_Path = PathPoints(m_From);
				}
				break;
			case "rotate":
				if (m_By) { m_From = Vector3.zero; m_To = Axes(Vec("amount", Vector3.zero)) * 360f; }
				else
				{
					m_From = m_Local ? t.localEulerAngles : t.eulerAngles;
					Vector3 to = Axes(Target("rotation", m_From));
					m_To = new Vector3(m_From.x + Mathf.DeltaAngle(m_From.x, to.x), m_From.y + Mathf.DeltaAngle(m_From.y, to.y), m_From.z + Mathf.DeltaAngle(m_From.z, to.z));
				}
				break;
			case "scale":
				m_From = t.localScale;
				m_To = Axes(Target("scale", m_From));
				break;
			case "color":
				m_Materials = new List<Material>();
				m_FromColors = new List<Color>();
				m_ToColors = new List<Color>();
				// Only Renderer materials are tinted, unlike iTween's ColorTo, which also colours
				// GUITexture, GUIText and Light components.
				Renderer[] renderers = Bool("includechildren", true) ? GetComponentsInChildren<Renderer>() : GetComponents<Renderer>();
				foreach (Renderer r in renderers)
					foreach (Material m in r.materials)
					{
						m_Materials.Add(m);
						m_FromColors.Add(m.color);
						m_ToColors.Add(TargetColor(m.color));
					}
				break;
		}
		m_Done = m_From;
	}

	// A loop starts again from the start; a "by" loop goes on by the same amount from where it is.
	void Restart()
	{
		if (m_By) m_Done = m_From;
		else Apply(0f);
	}

	void Apply(float e)
	{
		Transform t = transform;
		Vector3 v = m_From + (m_To - m_From) * e;
		switch (m_Kind)
		{
			case "move":
				if (m_By) { t.Translate(v - m_Done, Space.Self); m_Done = v; }
				else
				{
					Vector3 before = t.position;
					if (m_Path != null) v = OnPath(e);
					if (m_Local) t.localPosition = v; else t.position = v;
					Vector3 moved = t.position - before;
					if (Bool("orienttopath", false) && moved.sqrMagnitude > 1e-8f) t.LookAt(t.position + moved);
				}
				Look();
				break;
			case "rotate":
				if (m_By) { t.Rotate(v - m_Done, Space.Self); m_Done = v; }
				else if (m_Local) t.localEulerAngles = v;
				else t.eulerAngles = v;
				break;
			case "scale":
				t.localScale = v;
				break;
			case "color":
				for (int i = 0; i < m_Materials.Count; i++)
				{
					Color a = m_FromColors[i], b = m_ToColors[i];
					m_Materials[i].color = new Color(a.r + (b.r - a.r) * e, a.g + (b.g - a.g) * e, a.b + (b.b - a.b) * e, a.a + (b.a - a.a) * e);
				}
				break;
		}
	}

	void Look()
	{
		if (!m_Args.ContainsKey("looktarget")) return;
		object o = m_Args["looktarget"];
		if (o is Transform) transform.LookAt((Transform)o);
		else if (o is Vector3) transform.LookAt((Vector3)o);
	}

	void Complete()
	{
		if (!m_Args.ContainsKey("oncomplete")) return;
		GameObject receiver = m_Args["oncompletetarget"] as GameObject;
		if (receiver == null) receiver = gameObject;
		receiver.SendMessage(m_Args["oncomplete"].ToString(), m_Args["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
	}

	// ---- reading the arguments ----

	bool Bool(string key, bool otherwise) { return m_Args.ContainsKey(key) ? (bool)m_Args[key] : otherwise; }

	Vector3 Vec(string key, Vector3 otherwise) { return m_Args.ContainsKey(key) ? (Vector3)m_Args[key] : otherwise; }

	// A Vector3, or a Transform whose position, rotation or scale is meant.
	Vector3 Target(string key, Vector3 otherwise)
	{
		if (!m_Args.ContainsKey(key)) return otherwise;
		Transform tr = m_Args[key] as Transform;
		if (tr == null) return (Vector3)m_Args[key];
		if (key == "scale") return tr.localScale;
		if (key == "rotation") return m_Local ? tr.localEulerAngles : tr.eulerAngles;
		return m_Local ? tr.localPosition : tr.position;
	}

	// x, y and z override single axes.
	Vector3 Axes(Vector3 v)
	{
		if (m_Args.ContainsKey("x")) v.x = Convert.ToSingle(m_Args["x"]);
		if (m_Args.ContainsKey("y")) v.y = Convert.ToSingle(m_Args["y"]);
		if (m_Args.ContainsKey("z")) v.z = Convert.ToSingle(m_Args["z"]);
		return v;
	}

	Color TargetColor(Color c)
	{
		if (m_Args.ContainsKey("color")) c = (Color)m_Args["color"];
		if (m_Args.ContainsKey("r")) c.r = Convert.ToSingle(m_Args["r"]);
		if (m_Args.ContainsKey("g")) c.g = Convert.ToSingle(m_Args["g"]);
		if (m_Args.ContainsKey("b")) c.b = Convert.ToSingle(m_Args["b"]);
		if (m_Args.ContainsKey("a")) c.a = Convert.ToSingle(m_Args["a"]);
		return c;
	}

	// The path starts where the object is and runs through the given points (straight from point to point).
	Vector3[] PathPoints(Vector3 start)
	{
		List<Vector3> points = new List<Vector3>();
		points.Add(start);
		object o = m_Args["path"];
		if (o is Vector3[]) points.AddRange((Vector3[])o);
		else if (o is Transform[])
			foreach (Transform tr in (Transform[])o) points.Add(m_Local ? tr.localPosition : tr.position);
		return points.ToArray();
	}

	/// <summary>
	/// The point is placed by distance along straight segments, unlike iTween, which moves along a
	/// curved spline through the path points.
	/// </summary>
	Vector3 OnPath(float e)
	{
		float total = 0f;
		for (int i = 1; i < m_Path.Length; i++) total += Vector3.Distance(m_Path[i - 1], m_Path[i]);
		if (total <= 0f) return m_Path[m_Path.Length - 1];
		float d = Mathf.Clamp01(e) * total;
		for (int i = 1; i < m_Path.Length; i++)
		{
			float seg = Vector3.Distance(m_Path[i - 1], m_Path[i]);
			if (d <= seg && seg > 0f) return m_Path[i - 1] + (m_Path[i] - m_Path[i - 1]) * (d / seg);
			d -= seg;
		}
		return m_Path[m_Path.Length - 1];
	}

	// ---- easing: 0 at the start, 1 at the end ----

	float Ease(float t)
	{
		switch (m_Ease)
		{
			case EaseType.linear: return t;
			case EaseType.easeInQuad: return t * t;
			case EaseType.easeOutQuad: return 1f - (1f - t) * (1f - t);
			case EaseType.easeInOutQuad: return InOut(t, 2f);
			case EaseType.easeInCubic: return t * t * t;
			case EaseType.easeOutCubic: return 1f - Mathf.Pow(1f - t, 3f);
			case EaseType.easeInOutCubic: return InOut(t, 3f);
			case EaseType.easeInQuart: return Mathf.Pow(t, 4f);
			case EaseType.easeOutQuart: return 1f - Mathf.Pow(1f - t, 4f);
			case EaseType.easeInOutQuart: return InOut(t, 4f);
			case EaseType.easeInQuint: return Mathf.Pow(t, 5f);
			case EaseType.easeOutQuint: return 1f - Mathf.Pow(1f - t, 5f);
			case EaseType.easeInOutQuint: return InOut(t, 5f);
			case EaseType.easeInSine: return 1f - Mathf.Cos(t * Mathf.PI * 0.5f);
			case EaseType.easeOutSine: return Mathf.Sin(t * Mathf.PI * 0.5f);
			case EaseType.easeInOutSine: return (1f - Mathf.Cos(t * Mathf.PI)) * 0.5f;
			case EaseType.easeInExpo: return t <= 0f ? 0f : Mathf.Pow(2f, 10f * (t - 1f));
			case EaseType.easeOutExpo: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
			case EaseType.easeInOutExpo:
				if (t <= 0f || t >= 1f) return t;
				return t < 0.5f ? Mathf.Pow(2f, 20f * t - 10f) * 0.5f : (2f - Mathf.Pow(2f, -20f * t + 10f)) * 0.5f;
			case EaseType.easeInCirc: return 1f - Mathf.Sqrt(1f - t * t);
			case EaseType.easeOutCirc: return Mathf.Sqrt(1f - (t - 1f) * (t - 1f));
			case EaseType.easeInOutCirc:
				return t < 0.5f ? (1f - Mathf.Sqrt(1f - 4f * t * t)) * 0.5f : (Mathf.Sqrt(1f - (2f * t - 2f) * (2f * t - 2f)) + 1f) * 0.5f;
			case EaseType.spring:
				return (Mathf.Sin(t * Mathf.PI * (0.2f + 2.5f * t * t * t)) * Mathf.Pow(1f - t, 2.2f) + t) * (1f + 1.2f * (1f - t));
			case EaseType.easeInBounce: return 1f - BounceOut(1f - t);
			case EaseType.easeOutBounce: return BounceOut(t);
			case EaseType.easeInOutBounce: return t < 0.5f ? (1f - BounceOut(1f - 2f * t)) * 0.5f : (1f + BounceOut(2f * t - 1f)) * 0.5f;
			case EaseType.easeInBack: return t * t * (2.70158f * t - 1.70158f);
			case EaseType.easeOutBack: { float u = t - 1f; return 1f + u * u * (2.70158f * u + 1.70158f); }
			case EaseType.easeInOutBack:
				{
					const float s = 1.70158f * 1.525f;
					if (t < 0.5f) { float u = 2f * t; return u * u * ((s + 1f) * u - s) * 0.5f; }
					float w = 2f * t - 2f;
					return (w * w * ((s + 1f) * w + s) + 2f) * 0.5f;
				}
			case EaseType.easeInElastic:
				if (t <= 0f || t >= 1f) return t;
				return -Mathf.Pow(2f, 10f * t - 10f) * Mathf.Sin((10f * t - 10.75f) * (2f * Mathf.PI / 3f));
			case EaseType.easeOutElastic:
				if (t <= 0f || t >= 1f) return t;
				return Mathf.Pow(2f, -10f * t) * Mathf.Sin((10f * t - 0.75f) * (2f * Mathf.PI / 3f)) + 1f;
			case EaseType.easeInOutElastic:
				{
					if (t <= 0f || t >= 1f) return t;
					const float c = 2f * Mathf.PI / 4.5f;
					return t < 0.5f
						? -(Mathf.Pow(2f, 20f * t - 10f) * Mathf.Sin((20f * t - 11.125f) * c)) * 0.5f
						: Mathf.Pow(2f, -20f * t + 10f) * Mathf.Sin((20f * t - 11.125f) * c) * 0.5f + 1f;
				}
			case EaseType.punch:
				// A shake that dies away and ends where it started.
				if (t <= 0f || t >= 1f) return 0f;
				return Mathf.Pow(2f, -10f * t) * Mathf.Sin(t * 6f * Mathf.PI);
		}
		return t;
	}

	static float InOut(float t, float power)
	{
		return t < 0.5f ? Mathf.Pow(2f * t, power) * 0.5f : 1f - Mathf.Pow(2f - 2f * t, power) * 0.5f;
	}

	static float BounceOut(float t)
	{
		if (t < 1f / 2.75f) return 7.5625f * t * t;
		if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
		if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
		t -= 2.625f / 2.75f;
		return 7.5625f * t * t + 0.984375f;
	}
}
