/*
 * Exposes the most recently awakened instance as Inst and stores the negated half screen size
 * taken at Awake, for example (-640, -360) on a 1280×720 screen.
 */
using UnityEngine;

public class HpBarUIControl : MonoBehaviour {
	
    public GameObject anchor;
	public Camera TargetCamera;
	public Vector2 GUISpace = new Vector2(1,1);
	
	public Vector2 ScreenCenter;
	
	private static HpBarUIControl _m_Inst;
	public static HpBarUIControl Inst
	{
		get{return _m_Inst;}
		
	}

	void Awake()
	{
		_m_Inst = this;
		ScreenCenter = new Vector2(-Screen.width*0.5f, -Screen.height*0.5f);
	}


	// Use this for initialization
	void Start () {
		
	}
	
	void OnDestroy(){
        MRelease.ClearAllObjectPoint(this);
	}

}
