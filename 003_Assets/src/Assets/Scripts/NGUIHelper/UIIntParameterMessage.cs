/*
 * When the chosen NGUI event arrives, calls functionName with functionParameter through
 * SendMessage. The message goes to target, or to target and its active children. An empty
 * functionName sends nothing, and a null target is replaced by this object on the first send.
 */
using UnityEngine;

/// <summary>
/// Give button a int parameter
/// </summary>
public class UIIntParameterMessage : MonoBehaviour
{
	public enum Trigger
	{
		OnClick,
		OnMouseOver,
		OnMouseOut,
		OnPress,
		OnRelease,
		OnDoubleClick,
	}
	
	public GameObject target;
	public string functionName;
	
	public int functionParameter;
	
	public Trigger trigger = Trigger.OnClick;
	public bool includeChildren = false;
	
	bool mStarted = false;
	bool mHighlighted = false;
	
	void Start ()
	{ 
		mStarted = true;
	}
	
	void OnDestroy()
	{
		MRelease.ClearAllObjectPoint(this);
	}
	
	void OnEnable ()
	{ 
		// mStarted skips this on the first enable, before Start. Later, a re-enable while
		// highlighted re-sends the current hover state.
		if (mStarted && mHighlighted) OnHover(UICamera.IsHighlighted(gameObject)); 
	}
	
	void OnHover (bool isOver)
	{
		if (enabled)
		{
			if ((isOver && trigger == Trigger.OnMouseOver) ||
				(!isOver && trigger == Trigger.OnMouseOut))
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
			if ((isPressed && trigger == Trigger.OnPress) ||
				(!isPressed && trigger == Trigger.OnRelease))
			{
				Send();
			}
		}
	}
	
	void OnClick () { if (enabled && trigger == Trigger.OnClick) Send(); }

	void OnDoubleClick () { if (enabled && trigger == Trigger.OnDoubleClick) Send(); }
	
	void Send ()
	{
		if (string.IsNullOrEmpty(functionName))
			return;
		
		if (target == null)
			target = gameObject;
		
		if (includeChildren)
		{
			// The result includes the target's own Transform, so the target also receives the
			// message.
			Transform[] transforms = target.GetComponentsInChildren<Transform>();
			
			for (int i = 0, imax = transforms.Length; i < imax; ++i)
			{
				Transform t = transforms[i];
				t.gameObject.SendMessage(functionName, functionParameter, SendMessageOptions.DontRequireReceiver);
			}
		}
		else
		{
			target.SendMessage(functionName, functionParameter, SendMessageOptions.DontRequireReceiver);
		}
	}
}
