using UnityEngine;

[ExecuteInEditMode()]
public class PureUIRoot : MonoBehaviour {
	public float ScreenHeight = 800;
	public bool Automatic = true;

	// Use this for initialization
	void Start ()
	{
		// Overwrites the inspector value even when Automatic is off.
		ScreenHeight = Screen.height;
	}
	
	/// <summary>
	/// Raises the destroy event.
	/// </summary>
	private void OnDestroy()
	{
		MRelease.ClearAllObjectPoint(this);
	}
	
	/// <summary>
	/// Update the scale so that one unit matches one screen pixel.
	/// </summary>
	void Update ()
	{
		ScreenHeight = Automatic ? Screen.height : ScreenHeight;
		// Example: 800 px gives 0.0025, so the screen height spans 2 units. A height of 0 would
		// give an infinite scale.
		float pixelSize = 2f / ScreenHeight;

		Vector3 s = transform.localScale;
		Vector3 vPixelSize = Vector3.one;
			
		vPixelSize *= pixelSize;

		if (!Mathf.Approximately(s.x,vPixelSize.x) ||
			!Mathf.Approximately(s.y,vPixelSize.y) ||
			!Mathf.Approximately(s.z,vPixelSize.z))
		{
			transform.localScale = vPixelSize;
		}
	}
}
