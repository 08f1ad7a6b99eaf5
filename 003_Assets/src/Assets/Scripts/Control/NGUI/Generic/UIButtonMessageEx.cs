/*
 * Sends the message named by functionName to a target object when a chosen input event reaches
 * this object, with double-click and long-press triggers alongside click, hover and press. Each
 * NGUI input callback checks the trigger and calls Send, while a long press is armed in OnPress
 * and fired from Update.
 */
using UnityEngine;

public class UIButtonMessageEx : MonoBehaviour
{
	public enum Trigger
	{
		OnClick,
		OnMouseOver,
		OnMouseOut,
		OnPress,
		OnRelease,
		OnDoubleClick,
		OnLongPress,
	}

	public GameObject target;
	public string functionName;
	public Trigger trigger = Trigger.OnClick;
	public bool includeChildren = false;
	public float longPressDuration = 1.0f;

	private bool mStarted = false;
	private bool mHighlighted = false;
	private bool longPressTrigger = false;
	private float longPressTime = 0.0f;

	void Start ()
	{
		mStarted = true;
	}

	void Update () 
	{
		if (trigger == Trigger.OnLongPress && longPressTrigger)
		{
			// Fires once the deadline passes while the press is held: pressed at Time.time 5.0
			// with a 1.0 duration, Send runs on the first frame after 6.0, and a release before
			// that clears longPressTrigger in OnPress.
			if (longPressTime < Time.time)
			{
				longPressTrigger = false;
				Send();
			}	
		}
	}
	
	void OnDestroy()
	{
		MRelease.ClearAllObjectPoint(this);
	}

	void OnEnable () { if (mStarted && mHighlighted) OnHover( UICamera.IsHighlighted(gameObject) ); }

	void OnHover (bool isOver)
	{
		if (enabled)
		{
			if (isOver && trigger == Trigger.OnMouseOver ||
			   !isOver && trigger == Trigger.OnMouseOut)
			{
				Send();
			}
			mHighlighted = isOver;
		}
	}

	void OnPress (bool isPressed)
	{
		if (enabled)
		{
			if (isPressed && trigger == Trigger.OnPress ||
			   !isPressed && trigger == Trigger.OnRelease)
			{
				Send();
			}

			if (trigger == Trigger.OnLongPress && isPressed) {
				longPressTime = Time.time + longPressDuration;
				longPressTrigger = true;
			} else {
				longPressTrigger = false;
			}
		}
	}

	void OnClick () { if (enabled && trigger == Trigger.OnClick) Send(); }
	void OnDoubleClick () { if (enabled && trigger == Trigger.OnDoubleClick) Send(); }

	void Send ()
	{
		if (string.IsNullOrEmpty(functionName)) return;
		// An unset target falls back to this object, and that assignment stays for later sends.
		// The sender object is passed as the message argument, and receivers without the method
		// are ignored.
		if (target == null) target = gameObject;

		if (includeChildren)
		{
			Transform[] transforms = target.GetComponentsInChildren<Transform>();
			for (int i = 0, imax = transforms.Length; i < imax; ++i)
			{
				Transform t = transforms[i];
				t.gameObject.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
			}
		}
		else
		{
			target.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
		}
	}
}
