/*
 * On the forward pass tweenObject scales from zero to full size over 0.3 s with a fresh TweenScale
 * replacing any earlier one; the backward pass replays the existing tween in reverse and does
 * nothing if none has been added yet.
 */
using UnityEngine;

public class CreatConfirmName : MonoBehaviour {

	public GameObject tweenObject = null;
	// Use this for initialization
	void Start () {
		
	}
	
	void OnDestroy(){
		MRelease.ClearAllObjectPoint(this);
	}
	
	public void PlayCreatConfirmName(bool foward){
		if(foward){
            TweenScale nameTween = tweenObject.GetComponent<TweenScale>();
            if (nameTween != null)
            {
                Destroy(nameTween);
            }
			nameTween = tweenObject.AddComponent<TweenScale>();
			nameTween.method= UITweener.Method.EaseInOut;
			nameTween.duration = 0.3f;
			nameTween.from = new Vector3 (0.0f,0.0f,0.0f);
			nameTween.to = new Vector3 (1.0f,1.0f,1.0f);
			nameTween.Reset();
			nameTween.Play(true);
		}
		else{
			TweenScale nameTween = tweenObject.GetComponent<TweenScale>();
			if(nameTween != null){
				nameTween.Play(false);
			}
		}
	}
}
