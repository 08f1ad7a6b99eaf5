// Stand-in for NGUI 2.x (outside library): UITweener and the Tween* components, only the members the game calls. They interpolate over the frames the engine stand-in plays and then call their finish callbacks.
using AnimationOrTween;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method { Linear, EaseIn, EaseOut, EaseInOut }
	public enum Style { Once, Loop, PingPong }

	public delegate void OnFinished(UITweener tween);

	public Method method = Method.Linear;
	public Style style = Style.Once;
	public float delay = 0f;
	public float duration = 1f;
	public int tweenGroup = 0;
	public GameObject eventReceiver;
	public string callWhenFinished;
	public OnFinished onFinished;

	bool mStarted;
	float mStartTime;
	bool mForward = true;
	float mFactor;

	public Direction direction { get { return mForward ? Direction.Forward : Direction.Reverse; } }

	// NGUI tweens run on real time: a menu that sets Time.timeScale to 0 still plays its tweens.
	void Update()
	{
		float now = Time.unscaledTime;
		if (!mStarted)
		{
			mStarted = true;
			mStartTime = now + delay;
		}
		if (now < mStartTime) return;

		float step = (duration > 0f ? 1f / duration : 1000f) * Time.unscaledDeltaTime;
		mFactor += mForward ? step : -step;

		if (style == Style.Loop)
		{
			if (mFactor > 1f) mFactor -= Mathf.Floor(mFactor);
			else if (mFactor < 0f) mFactor -= Mathf.Floor(mFactor);
		}
		else if (style == Style.PingPong)
		{
			if (mFactor > 1f)
			{
				mFactor = 1f - (mFactor - Mathf.Floor(mFactor));
				mForward = false;
			}
			else if (mFactor < 0f)
			{
				mFactor = -mFactor;
				mFactor -= Mathf.Floor(mFactor);
				mForward = true;
			}
		}

		if (style == Style.Once && (mFactor > 1f || mFactor < 0f))
		{
			mFactor = Mathf.Clamp01(mFactor);
			Sample(mFactor, true);
			if (onFinished != null) onFinished(this);
			if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
				eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
			// Stop, unless a callback sent the tween on again (Play the other way, Reset).
			if ((mFactor == 1f && mForward) || (mFactor == 0f && !mForward)) enabled = false;
		}
		else
		{
			Sample(mFactor, false);
		}
	}

	public void Sample(float factor, bool isFinished)
	{
		float val = Mathf.Clamp01(factor);
		switch (method)
		{
			case Method.EaseIn: val = 1f - Mathf.Cos(val * Mathf.PI * 0.5f); break;
			case Method.EaseOut: val = Mathf.Sin(val * Mathf.PI * 0.5f); break;
			case Method.EaseInOut: val = (1f - Mathf.Cos(val * Mathf.PI)) * 0.5f; break;
		}
		OnUpdate(val, isFinished);
	}

	public void Play(bool forward)
	{
		mForward = forward;
		enabled = true;
	}

	public void Reset()
	{
		mStarted = false;
		mFactor = mForward ? 0f : 1f;
		Sample(mFactor, false);
	}

	public void Toggle()
	{
		mForward = !(mFactor > 0f);
		enabled = true;
	}

	// factor: 0 at the start, 1 at the end, after the easing.
	protected abstract void OnUpdate(float factor, bool isFinished);
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	public Transform cachedTransform { get { return transform; } }
	public Vector3 position { get { return cachedTransform.localPosition; } set { cachedTransform.localPosition = value; } }

	protected override void OnUpdate(float factor, bool isFinished) { position = from * (1f - factor) + to * factor; }
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	public Vector3 scale { get { return transform.localScale; } set { transform.localScale = value; } }

	protected override void OnUpdate(float factor, bool isFinished) { scale = from * (1f - factor) + to * factor; }
}

// Colours the widget on the object (or under it), else its renderer's material, else its light.
public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	public Color color
	{
		get
		{
			UIWidget w = GetComponentInChildren<UIWidget>();
			if (w != null) return w.color;
			Renderer r = GetComponent<Renderer>();
			if (r != null) return r.material.color;
			Light l = GetComponent<Light>();
			if (l != null) return l.color;
			return Color.black;
		}
		set
		{
			UIWidget w = GetComponentInChildren<UIWidget>();
			if (w != null) { w.color = value; return; }
			Renderer r = GetComponent<Renderer>();
			if (r != null) { r.material.color = value; return; }
			Light l = GetComponent<Light>();
			if (l != null) l.color = value;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished) { color = Color.Lerp(from, to, factor); }
}

// Fades the widget on the object, else its panel, else the first widget under it.
public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	public float alpha
	{
		get
		{
			UIWidget w = GetComponent<UIWidget>();
			if (w != null) return w.alpha;
			UIPanel p = GetComponent<UIPanel>();
			if (p != null) return p.alpha;
			w = GetComponentInChildren<UIWidget>();
			return w != null ? w.alpha : 0f;
		}
		set
		{
			UIWidget w = GetComponent<UIWidget>();
			if (w != null) { w.alpha = value; return; }
			UIPanel p = GetComponent<UIPanel>();
			if (p != null) { p.alpha = value; return; }
			w = GetComponentInChildren<UIWidget>();
			if (w != null) w.alpha = value;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished) { alpha = Mathf.Lerp(from, to, factor); }

	// Fades go from its alpha now to the given one; with no duration it is there at once.
	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha comp = go.GetComponent<TweenAlpha>();
		if (comp == null) comp = go.AddComponent<TweenAlpha>();
		comp.from = comp.alpha;
		comp.to = alpha;
		comp.duration = duration;
		comp.style = Style.Once;
		comp.onFinished = null;
		comp.eventReceiver = null;
		comp.callWhenFinished = null;
		comp.Play(true);
		comp.Reset();
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}

// Moves, turns and scales the object from one transform to another. With no "from" (or itself as "from") it starts where it is when it starts.
public class TweenTransform : UITweener
{
	public Transform from;
	public Transform to;

	bool mHasStart;
	Vector3 mPos;
	Quaternion mRot;
	Vector3 mScale;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		if (to == null) return;
		Transform t = transform;
		Vector3 pos, scale;
		Quaternion rot;
		if (from != null && from != t)
		{
			pos = from.position; rot = from.rotation; scale = from.localScale;
			mHasStart = false;
		}
		else
		{
			if (!mHasStart || factor == 0f)
			{
				mHasStart = true;
				mPos = t.position; mRot = t.rotation; mScale = t.localScale;
			}
			pos = mPos; rot = mRot; scale = mScale;
		}
		t.position = pos * (1f - factor) + to.position * factor;
		t.rotation = Quaternion.Slerp(rot, to.rotation, factor);
		t.localScale = scale * (1f - factor) + to.localScale * factor;
		if (isFinished) mHasStart = false;
	}
}
