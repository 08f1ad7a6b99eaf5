/*
 * Shakes an object for Duration seconds. Shake records the current local pose, sets the flag that
 * makes Update jitter position and z rotation each frame, and schedules Stop to restore the
 * recorded pose.
 */
using UnityEngine;

public class ShakeObject : MonoBehaviour {
	public float TransformRange=0.5f;
	public float RotationRange=10;
	public float Duration=0.12f;
	Vector3 prevTrans;
	Vector3 prevEular;
	Vector3 halfTrange;
	bool enable=false;
	
	public bool Shaking(){
		return enable;
	}
	
	/// <summary>
	/// The current transform is read here, so Stop restores whatever pose the object held when
	/// Shake was last called.
	/// </summary>
	public void SetUp(){
		halfTrange=new Vector3( 0.5f * TransformRange, 0.5f * TransformRange, 0.5f * TransformRange);
		prevTrans=gameObject.transform.localPosition;
		prevEular=gameObject.transform.localRotation.eulerAngles;
	}
	
	public void Shake(){
		SetUp();
		enable=true;
		Invoke("Stop" ,Duration);
	}
	
	public void Stop(){
		enable=false;
		gameObject.transform.localPosition=prevTrans;
		gameObject.transform.localRotation=Quaternion.Euler(prevEular);
	}
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if(enable){
			// Each axis moves up to half of TransformRange either way (0.5 gives -0.25 to 0.25),
			// and rotation swings -5 to 5 degrees by default.
			Vector3 randomOffset=new Vector3(Random.Range( 0,TransformRange), Random.Range( 0,TransformRange), Random.Range( 0,TransformRange));
			transform.localPosition= prevTrans + (randomOffset - halfTrange);
			float rotate=Random.Range( 0,RotationRange ) - RotationRange*0.5f;
			transform.localRotation=Quaternion.Euler( prevEular + new Vector3(0,0,rotate) );
		}
	}
	
	void OnDestroy(){
		MRelease.ClearAllObjectPoint( this );
	}
}
