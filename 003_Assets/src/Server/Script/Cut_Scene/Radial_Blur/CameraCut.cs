using UnityEngine;

/// <summary>
/// Fixed mode in CameraManager copies this object's position, rotation and FOV onto the camera.
/// </summary>
public class CameraCut : MonoBehaviour
{
	public int      index;
	public string   Name;
	public float    FOV;

	// Use this for initialization
	void Start ()
	{
	    
	}

    void OnDestroy()
    {
        MRelease.ClearAllObjectPoint(this);
    }

    // Update is called once per frame
    void Update ()
	{
	
	}
}
