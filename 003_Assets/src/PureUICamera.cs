using UnityEngine;

[ExecuteInEditMode()]
public class PureUICamera : MonoBehaviour {
	/// <summary>
	/// The display camera.
	/// </summary>
	public Camera BaseCamera;
	
	// Use this for initialization
	void Start ()
	{
		// Falls back to the camera on this object, then adds one, so BaseCamera is set after
		// Start.
		if (BaseCamera == null)
		{
			BaseCamera = camera;
		}
		
		if (BaseCamera == null)
		{
			BaseCamera = gameObject.AddComponent<Camera>();
		}
	}
	
	/// <summary>
	/// Raises the destroy event.
	/// </summary>
	private void OnDestroy()
	{
		MRelease.ClearAllObjectPoint(this);
	}
	
			
	
	// Update is called once per frame
	void Update () {}
	

	/// <summary>
	/// In pixels. It is 0 with no camera, which collapses every anchor to the centre.
	/// </summary>
	public float Width
	{
		get
		{
			if (BaseCamera)
			{
				return BaseCamera.pixelWidth;
			}
			else
			{
				return 0;
			}
		}
	}

	public float Height
	{
		get
		{
			if (BaseCamera)
			{
				return BaseCamera.pixelHeight;
			}
			else
			{
				return 0;
			}
		}
	}
	
	public float NearClipPlane
	{
		get 
		{
			if (BaseCamera)
			{
				return BaseCamera.nearClipPlane;
			}
			else
			{
				return 0;
			}
		}
	}
	

	
	
}
