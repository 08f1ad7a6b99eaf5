/*
 * Plays the input page's UI animation, then on the forward pass scales tweenObject from zero to
 * full size over 0.3 s with a fresh TweenScale replacing any old one. Going back reverses the
 * tween left by the last forward pass, and does nothing if there is none.
 */
using UnityEngine;

public class CreatInputPage : MonoBehaviour {

	public UIAnimationControler uiAnimControler = null;
	public GameObject tweenObject = null;
	// Use this for initialization
	void Start () {
		
	}
	
	void OnDestroy(){
		MRelease.ClearAllObjectPoint(this);
	}
	
	public void PlayeCreatInputPage(bool foward){
		uiAnimControler.PlayUIAnimation(foward);
		if(foward){
            TweenScale inputTween = tweenObject.GetComponent<TweenScale>();
            if (inputTween != null)
            {
                Destroy(inputTween);
            }
			inputTween = tweenObject.AddComponent<TweenScale>();
			inputTween.method= UITweener.Method.EaseInOut;
			inputTween.duration = 0.3f;
			inputTween.from = new Vector3 (0.0f,0.0f,0.0f);
			inputTween.to = new Vector3 (1.0f,1.0f,1.0f);
			inputTween.Reset();
			inputTween.Play(true);
		}
		else{
			TweenScale inputTween = tweenObject.GetComponent<TweenScale>();
			if(inputTween != null){
				inputTween.Play(false);
			}
		}
	}
}
