/*
 * Sets an NGUI UIRoot manual height and a scene-camera viewport once, in Awake, from the screen's
 * height-to-width ratio.
 */
using UnityEngine;

public class UIAutoResize : MonoBehaviour {

	private int resolutionID;
	private float error = 0.08f;
	private float[] hwRatio = 
	{
				3f / 2f ,   //iPhone 3GS/4/4S -- 960 x 640 (3:2)
				1136f / 640f ,  //iPhone 5 -- 1136 x 640
				4f / 3f ,   //iPad/2/mini -- 1024 x 768 (4:3)
				5f / 3f ,  //iPad3/4 -- 1280 x 768 (5:3)
				1.6f //Nexus 7 -- 1280 x 800(16:10)
		};

	public Camera SceneCamera;

	void Awake () {
		//GUIScale
		float tempRatio = (float)Screen.height / (float)Screen.width;

		// Each range is the listed ratio ±0.08 and the checks run in order, so a later match
		// overwrites an earlier one: a ratio of 1.55 falls in both the first and the last range
		// and ends as 2. With no match, resolutionID stays 0 and _Resize changes nothing.
		if(tempRatio < hwRatio[0] + error && tempRatio > hwRatio[0] - error){
			resolutionID = 1;
		}

		if(tempRatio < hwRatio[1] + error && tempRatio > hwRatio[1] - error){
			resolutionID = 2;
		}

		if(tempRatio < hwRatio[2] + error && tempRatio > hwRatio[2] - error){
			resolutionID = 3;
		}

		if(tempRatio < hwRatio[3] + error && tempRatio > hwRatio[3] - error){
			resolutionID = 2;
		}

		if(tempRatio < hwRatio[4] + error && tempRatio > hwRatio[4] - error){
			resolutionID = 2;
		}
		_Resize ();

	}
	private void _Resize(){

		if( resolutionID == 1)
		{
			GetComponent<UIRoot>().manualHeight = 960;
			
			
			if(SceneCamera!=null)
			{

				// Viewport rects are normalized, so this one spans the full width and the top 45%
				// of the height, from y 0.55 to 1.
				SceneCamera.rect = new Rect(0,0.55f,1,0.45f);
			}
		}



		if( resolutionID == 2)
		{
			GetComponent<UIRoot>().manualHeight = 1136;

			
			if(SceneCamera!=null)
			{
				SceneCamera.rect = new Rect(0,0.54f,1,0.39f);
			}
		}

		if( resolutionID == 3)
		{
			GetComponent<UIRoot>().manualHeight = 1024;
			
			
			if(SceneCamera!=null)
			{
				SceneCamera.rect = new Rect(0,0.55f,1,0.45f);
			}
		}
	}

	void OnDestroy()
    {
		MRelease.ClearAllObjectPoint(this);
    }
}
