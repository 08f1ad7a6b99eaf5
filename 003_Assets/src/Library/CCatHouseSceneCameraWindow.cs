/*
 * Turns horizontal one-finger drags into yaw rotation of the camera root, clamped to RotateRange.
 * It only acts while the scene handler reports camera position 0.
 */
using UnityEngine;

public class CCatHouseSceneCameraWindow : MonoBehaviour
{
	public CCatHouseSceneHandler HouseSceneHandler;
	public GameObject CatHouseSceneCameraRoot;
	public float DragPercentage = 0.1f;

	public Vector2 RotateRange;

	float m_touchDistance = 0;
	
	float m_doubleClickThreshold = 0.33f;
	float m_lastTouchTime = -1;
	float m_touchTime = -1;

	int iTweenID = 0;
	bool isPressed = false;
	float longPressCheckTime = 0;
	float longPressCheckGap = 1.0f;
	float inertia = 0;
	float decay = 0.5f;
	
	void OnDestroy()
	{
		MRelease.ClearAllObjectPoint(this);
	}

	void OnDrag(Vector2 delta)
	{
		if(CatHouseSceneCameraRoot == null || HouseSceneHandler == null || HouseSceneHandler.CameraRootPositionID != 0)
			return;
		
		isPressed = false;
		
		if(Input.touchCount > 1)
		{
			return;
		}

		// The drag is scaled by screen width and inverted. For example, on a 1000-pixel screen
		// with DragPercentage 0.1, a 100-pixel drag right gives 100*0.1*300/1000*-1 = -3 degrees.
		float fAdjust = delta.x * DragPercentage * 300 / Screen.width * -1;
		RotateCamera(fAdjust);
		inertia = fAdjust;

	}
	
	void RotateCamera(float delta)
	{
		Vector3 v = CatHouseSceneCameraRoot.transform.localEulerAngles;
		
		v.y += delta;
		float ref_y = v.y;
		// Euler angles read back as 0..360, so 350 becomes -10 to compare against a signed range.
		// A yaw outside the range is set to the bound itself.
		if(ref_y > 180)
			ref_y -= 360;
		

		if(ref_y < RotateRange.x)
			v.y = RotateRange.x;
		else if(ref_y > RotateRange.y)
			v.y = RotateRange.y;
	
		CatHouseSceneCameraRoot.transform.localEulerAngles = v;
	}

}
