/*
 * Creates a GameObject that shows a native Android dialog through a Java plugin class and turns
 * the pressed button into one of three C# events. The Java object is built with this object's name
 * and the method name "_ClickEventResult", which is where the button code comes back to. Instance
 * creates the GameObject on first use. Handlers must be assigned before the dialog is answered,
 * and the GameObject destroys itself once a result arrives.
 */
using UnityEngine;


public class UIAndroidDialogBox : MonoBehaviour 
{
	public delegate void DialogBoxClickEvent();

	public DialogBoxClickEvent OnPositiveClick;
	public DialogBoxClickEvent OnNegativeClick;
	public DialogBoxClickEvent OnNeutralClick;
	//distroy itself, after click

	private string dialogBoxName = "_UIAndroidDialogBox";
	private static UIAndroidDialogBox instance = null;

	//change name to udentify its
	void Awake()
	{
		// The name must equal dialogBoxName, because the plugin finds the receiver by that name.
		// Every instance gets the same name.
		this.gameObject.name = dialogBoxName;
		// The last instance to wake becomes the static instance returned by Instance.
		instance = this;
	}

	void OnDestroy()
	{
		MRelease.ClearAllObjectPoint(this);
	}
	

	/// <summary>
	/// Maps the plugin's result string to a handler: "-1" is positive, "-2" is negative and "-3" is
	/// neutral. Any other string runs no handler, but the object is still destroyed.
	/// </summary>
	protected virtual void _ClickEventResult(string result)
	{
		if(result == "-1") // button-one clicked
		{
			if( OnPositiveClick != null )OnPositiveClick();
		}
		else if(result == "-2") // button-two
		{
			if( OnNegativeClick != null )OnNegativeClick();
		}
		else if(result == "-3") // button-three
		{
			if( OnNeutralClick != null )OnNeutralClick();
		}

		// destroy self
		Destroy(this.gameObject);
	}
	
	
	
	
	
	protected AndroidJavaObject _DialogBox()
	{
		AndroidJavaObject m_AlertDialogBoxObject = null; 
		
		using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"); 
			
			// The arguments are the current Unity activity, the receiver object's name and the
			// callback method name.
			m_AlertDialogBoxObject = new AndroidJavaObject("com.QualeZa.AndroidPlugin.DialogBox", jo , dialogBoxName, "_ClickEventResult"); 
		}
		
		return m_AlertDialogBoxObject;
	}
	
	/// <summary>
	/// Unlike the other overloads, this one destroys the object right after the dialog is shown
	/// instead of waiting for a result.
	/// </summary>
	public void ShowDialogBox(string title, string message)
	{
		using (AndroidJavaObject jo = _DialogBox())
		{
			jo.Call("showDialogBox", title, message);
		}

		//destroy self after click
		Destroy(this.gameObject);
	}
	
	public void ShowDialogBox(string title, string message, string neutralButton)
	{
		using (AndroidJavaObject jo = _DialogBox())
		{
			jo.Call("showDialogBox", title, message, neutralButton);
		}
	}

	public void ShowDialogBox(string title, string message, string positiveButton, string negativeButton)
	{
		using (AndroidJavaObject jo = _DialogBox())
		{
			jo.Call("showDialogBox", title, message, positiveButton, negativeButton);
		}
	}

	public void ShowDialogBox(string title, string message, string positiveButton, string negativeButton, string neutralButton)
	{
		using (AndroidJavaObject jo = _DialogBox())
		{
			jo.Call("showDialogBox", title, message, positiveButton, negativeButton, neutralButton);
		}
	}

	public static UIAndroidDialogBox Instance
	{
		get
		{
			if(instance == null)
			{
				GameObject go = new GameObject();
				// Unity runs Awake inside AddComponent, so instance is already set when the next
				// line returns it.
				go.AddComponent<UIAndroidDialogBox>();
			}
			return instance;
		}
	}
}
