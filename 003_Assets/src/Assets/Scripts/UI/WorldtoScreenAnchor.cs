/*
 * Creates a UIPref copy under HpBarUIControl's anchor, either at Start when Auto_Generate is set
 * or through Instance. That copy is destroyed along with this object.
 */
using UnityEngine;
public class WorldtoScreenAnchor : MonoBehaviour {

	
	public GameObject UIPref;
	public Vector3 offset;
	public GameObject UI;
	public bool Auto_Generate;
	// Use this for initialization
	void Start () {
		if (Auto_Generate)
			UI=NGUITools.AddChild( HpBarUIControl.Inst.anchor ,UIPref);
	}
	
	public GameObject Instance(){
		return UI=NGUITools.AddChild( HpBarUIControl.Inst.anchor ,UIPref);
	}
	
	void OnDestroy(){

		GameObject.Destroy( UI );
		MRelease.ClearAllObjectPoint( this );
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
