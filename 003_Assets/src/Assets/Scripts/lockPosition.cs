/*
 * Clamps local x and y every frame, with each Vector2 holding the maximum in x and the minimum in
 * y. X_MaxMin (100,-100) keeps x within -100 to 100, and z is left alone.
 */
using UnityEngine;

public class lockPosition : MonoBehaviour {
	
	public Vector2 Y_MaxMin;
	public Vector2 X_MaxMin;
	
	// Update is called once per frame
	void Update () {
		Vector3 pos=gameObject.transform.localPosition;
		if(pos.x>X_MaxMin.x)
			pos.x=X_MaxMin.x;
		if(pos.x<X_MaxMin.y)
			pos.x=X_MaxMin.y;
		
		if(pos.y>Y_MaxMin.x)
			pos.y=Y_MaxMin.x;
		if(pos.y<Y_MaxMin.y)
			pos.y=Y_MaxMin.y;
		
			

		gameObject.transform.localPosition=new Vector3( pos.x,pos.y,gameObject.transform.localPosition.z );
	}
	
	void OnDestroy(){
		MRelease.ClearAllObjectPoint( this );
	}
}
