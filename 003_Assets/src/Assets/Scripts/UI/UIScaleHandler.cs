/*
 * Records the local scale at Start so restore can later put it back after other code changes it.
 */
using UnityEngine;

public class UIScaleHandler : MonoBehaviour {
	Vector3 scale;
	// Use this for initialization
	void Start () {
		scale=transform.localScale;
		
	}
	
	public void restore(){
		transform.localScale=scale;
	}
	
	void OnDestroy(){
		MRelease.ClearAllObjectPoint( this );
	}
}
