/*
 * Draws an IMGUI repeat button whose rectangle is rebuilt in Update from the transform, and while
 * it is held, sends FunctionName with this GameObject as argument to EventListener.
 */
using UnityEngine;

[ExecuteInEditMode()]

public class PureUIButton : MonoBehaviour
{
	public	string	Label = "PureUI Button";
	public float Width = 100, Height = 100;
	public GameObject EventListener;
	public string FunctionName;
	
	private Rect _offset = new Rect();
	private int _depth;
	

	
	public string Caption
	{
		set { Label = value; }
		get { return Label; }
	}

	// Use this for initialization
	void Start ()
	{}
	
	/// <summary>
	/// Raises the destroy event.
	/// </summary>
	private void OnDestroy()
	{
		MRelease.ClearAllObjectPoint(this);
	}
	
	void Update()
	{
		_offset.width = Width;
		_offset.height = Height;
		Vector2 _center = Vector2.zero;
		// Screen y grows downward, so y is subtracted: on an 800x600 screen, position (100, 50)
		// centres the button at (500, 250).
		_center.Set(Screen.width/2 +  transform.position.x,Screen.height/2 - transform.position.y);
		_offset.center = _center;
		
		_depth = (int)transform.position.z;
	} 
	
	void OnGUI()
	{
		if (GUI.depth != _depth)
		{
			GUI.depth = _depth;
		}

		if (GUI.RepeatButton(_offset, Label))
		{
			OnPress();
		}
	}
	
	void OnPress()
	{
		if (EventListener)
		{
			EventListener.SendMessage(FunctionName, gameObject);
		}

	}
}
