/*
 * Cycles the object's color back and forth between From and To without end, using a TweenColor
 * added at Start and two methods that schedule each other with Invoke.
 */
using UnityEngine;
using System.Collections;

public class TweenColorAnim : MonoBehaviour {
	TweenColor tc;

	public Color From = new Color(1f,1f,1f,1f);
	public Color To = new Color(1f,1f,1f,0f);

	public float duration = 1f;
	public bool randomStart = true;

	// Use this for initialization
	IEnumerator Start () {
		tc = gameObject.AddComponent<TweenColor>();
		tc.duration = duration * 0.5f;
		if(randomStart){
			yield return new WaitForSeconds(UnityEngine.Random.Range(0f,1f));
		}
		PlayAnim();
	}

	void PlayAnim(){
		tc.from = From;
		tc.to = To;
		tc.Reset();
		tc.Play(true);
		// Each leg lasts duration/2, and the reverse leg starts 0.1 s after it ends; with duration
		// 1, a full cycle takes 1.2 s.
		Invoke("InversePlayAnim",duration*0.5f + 0.1f);
	}

	void InversePlayAnim(){
		tc.from = To;
		tc.to = From;
		tc.Reset();
		tc.Play(true);
		Invoke("PlayAnim",duration*0.5f + 0.1f);
	}

	void OnDestroy()
    {
		if(tc!=null){
			tc.color = From;
		}
	  Destroy(tc);
	  MRelease.ClearAllObjectPoint(this);
    }

}
