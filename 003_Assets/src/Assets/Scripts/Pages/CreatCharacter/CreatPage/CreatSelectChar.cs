/*
 * Animates the character selection page: the UI animation plays in the given direction, and on the
 * forward pass each object in tweenObject gets a fresh TweenPosition sliding it to its origin over
 * 0.3 s from 1000 units off to one side. Going back reverses each object's existing tween and
 * skips objects without one.
 */
using UnityEngine;
using System.Collections.Generic;

public class CreatSelectChar : MonoBehaviour {
	
	public UIAnimationControler uiAnimControler = null;
	
	public List<GameObject> tweenObject;

	// Use this for initialization
	void Start () {
		
	}
	
	void OnDestroy(){
		MRelease.ClearAllObjectPoint(this);
	}
	
	public void PlayCreatSelectChar(bool foward){
		uiAnimControler.PlayUIAnimation(foward);
		
		if(foward){
			for (int i =0 ; i<tweenObject.Count ; i++){
                TweenPosition charTween = tweenObject[i].GetComponent<TweenPosition>();
                if (charTween != null)
                {
                    Destroy(charTween);
                }
				charTween = tweenObject[i].AddComponent<TweenPosition>();
				// Only the second object (i == 1) enters from x -1000; all others come from x
				// 1000. Delays stagger by index, e.g. the third object starts 0.4 s after the
				// first.
				if(i == 0){
					charTween.method=  UITweener.Method.EaseInOut;
					charTween.duration = 0.3f;
					charTween.from = new Vector3 (1000f,0f,0f);
					charTween.to = new Vector3 (0f,0f,0f);	
					charTween.delay = i*0.2f;
					charTween.Reset();
					charTween.Play(true);
				}
				else if(i == 1){
					charTween.method=  UITweener.Method.EaseInOut;
					charTween.duration = 0.3f;
					charTween.from = new Vector3 (-1000f,0f,0f);
					charTween.to = new Vector3 (0f,0f,0f);	
					charTween.delay = i*0.2f;
					charTween.Reset();
					charTween.Play(true);
				}
				else{
					charTween.method=  UITweener.Method.EaseInOut;
					charTween.duration = 0.3f;
					charTween.from = new Vector3 (1000f,0f,0f);
					charTween.to = new Vector3 (0f,0f,0f);	
					charTween.delay = i*0.2f;
					charTween.Reset();
					charTween.Play(true);
				}
			}
		}
		else{
			for (int i =0 ; i<tweenObject.Count ; i++){
				TweenPosition charTween = tweenObject[i].GetComponent<TweenPosition>();
				if(charTween != null){
					charTween.Play(false);
				}
			}
		}
	}
}
