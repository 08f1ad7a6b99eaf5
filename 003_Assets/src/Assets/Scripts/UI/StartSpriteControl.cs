/*
 * Plays a slide-through label. Run or RunLabel activates the object and tweens it from x 400 to 0;
 * OnComplete1 waits WaitTime and tweens it on to x -400; OnComplete2 then deactivates it. Each
 * stage swaps in a fresh TweenPosition and chains on by naming the method NGUI calls when the
 * tween finishes.
 */
using UnityEngine;
using System.Collections;
using System;

public class StartSpriteControl : MonoBehaviour {
	public  float speed=0.25f;
	public float WaitTime=0.5f;
	void OnDestroy(){
		MRelease.ClearAllObjectPoint( this );
	}

	public void RunLabel(String DisplayString)
	{
		gameObject.SetActiveRecursively( true );
		gameObject.GetComponent<UILabel>().text = DisplayString;
		TweenPosition tp = gameObject.GetComponent<TweenPosition>();
        if (tp != null)
        {
            GameObject.Destroy(tp);
        }
		tp =gameObject.AddComponent<TweenPosition>();
		
		float y = gameObject.transform.localPosition.y;
		tp.from= new Vector3(400,y,gameObject.transform.localPosition.z);
		tp.to= new Vector3(0,y,gameObject.transform.localPosition.z);
		// Each slide lasts speed minus 0.12 seconds, so the default 0.25 gives 0.13 seconds.
		tp.duration= speed-0.12f;
		tp.eventReceiver=gameObject;
		tp.callWhenFinished="OnComplete1";
		tp.method= UITweener.Method.EaseIn;
		
		
	}

	public void Run()
	{
		gameObject.SetActiveRecursively( true );
		TweenPosition tp = gameObject.GetComponent<TweenPosition>();
		if( tp != null ){
			GameObject.Destroy(tp);
        }
		tp =gameObject.AddComponent<TweenPosition>();
		
		float y=gameObject.transform.localPosition.y;
		tp.from= new Vector3(400,y,gameObject.transform.localPosition.z);
		tp.to= new Vector3(0,y,gameObject.transform.localPosition.z);
		tp.duration= speed-0.12f;
		tp.eventReceiver=gameObject;
		tp.callWhenFinished="OnComplete1";  
		tp.method= UITweener.Method.EaseIn;
		

	}
	IEnumerator OnComplete1(){
		yield return new WaitForSeconds(WaitTime);
		
		TweenPosition tp = gameObject.GetComponent<TweenPosition>();
		GameObject.Destroy(tp);
		tp =gameObject.AddComponent<TweenPosition>();
		
		float y=gameObject.transform.localPosition.y;
		tp.from= new Vector3(0,y,gameObject.transform.localPosition.z);
		tp.to= new Vector3(-400,y,gameObject.transform.localPosition.z);
		tp.duration= speed-0.12f;
		tp.eventReceiver=gameObject;
		tp.callWhenFinished="OnComplete2";
		tp.method= UITweener.Method.EaseOut;
		
	    
	}

	void OnComplete2()
	{
		gameObject.SetActiveRecursively( false );
		
		
	}

	/// <summary>
	/// Returns 2 * speed + WaitTime, which is 1.0 second with the defaults.
	/// </summary>
	public float GetDuration()
	{
		return  2 * speed +WaitTime; 
	}

	// Use this for initialization
	void Start () {

		// Hidden until Run or RunLabel shows it.
		gameObject.SetActiveRecursively( false );
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
