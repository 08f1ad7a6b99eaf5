/*
 * Fades this widget in and out by alpha. Start remembers the widget's original alpha, adds a
 * TweenAlpha and hides the object. Active(true) shows the object and fades it from 0 up to that
 * alpha. Active(false) fades it down and hides it again when the tween finishes.
 */
using UnityEngine;

public class JewelBlockerControl : MonoBehaviour {

    private Vector4 prevColor;
    private TweenAlpha ta;
    public float changeDuration = 0.5f;

    void OnDestroy()
    {
        MRelease.ClearAllObjectPoint(this);
    }

	// Use this for initialization
	void Start () {
        prevColor = (Vector4)gameObject.GetComponent<UIWidget>().color;
        ta = gameObject.AddComponent<TweenAlpha>();
        gameObject.SetActiveRecursively(false);
	}
	
    /// <summary>
    /// Must run after Start, which creates the tween.
    /// </summary>
    public void Active(bool enable)
    {
        if (enable)
        {
            gameObject.SetActiveRecursively(true);
            ta.from = 0.0f;
            ta.to= prevColor.w;
            ta.duration = changeDuration;
            ta.eventReceiver = this.gameObject;
            ta.callWhenFinished = "OnTweenUpFinished";
            ta.Reset();
            ta.Play(true);
        }else
        {
            ta.from = prevColor.w;
            ta.to= 0.0f;
            ta.duration = changeDuration;
            ta.eventReceiver = this.gameObject;
            ta.callWhenFinished= "OnTweenDownFinished";
            ta.Reset();
            ta.Play(true);
        }

    }


    void OnTweenUpFinished()
    {
    }
    void OnTweenDownFinished()
    {
        this.gameObject.SetActiveRecursively(false);
    }
}
