/*
 * Plays the confirm-character page animation in the given direction; on the backward pass it also
 * shrinks charObject from its current scale to zero over 0.3 s, replacing any TweenScale already
 * on it so tweens do not stack.
 */
using UnityEngine;

public class CreatConfirmChar : MonoBehaviour {

	public UIAnimationControler uiAnimControler = null;
	public GameObject charObject = null;
	// Use this for initialization
	void Start () {
		
	}
	
	void OnDestroy(){
		MRelease.ClearAllObjectPoint(this);
	}
	
	public void PlayCreatConfirmChar(bool foward){
		uiAnimControler.PlayUIAnimation(foward);
        
		if(!foward && charObject != null){
            TweenScale charTween = charObject.GetComponent<TweenScale>();
            if (charTween != null)
            {
                Destroy(charTween);
            }
			charTween = charObject.AddComponent<TweenScale>();
			charTween.method= UITweener.Method.EaseInOut;
			charTween.duration = 0.3f;
			charTween.from = charObject.transform.localScale;
			charTween.to = new Vector3(0f, 0f, 0f);
			charTween.Reset();
			charTween.Play(true);
		}
	}
}
