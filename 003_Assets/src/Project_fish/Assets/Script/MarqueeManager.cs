/*
 * Scrolls a label in an endless two-leg loop. ShowHintIn moves it from `from` to `to`, then
 * ShowHintOut moves it from `to` past that point by the label's measured length. Each leg is a
 * MarqueePlay component that, when destroyed, sends the name of the other leg back to this object.
 * SetMarqueeStringWithID sets new text, stops the running leg so its message is not sent, and
 * restarts the loop.
 */
using UnityEngine;
using Game;

public class MarqueeManager : MonoBehaviour {

	public GameObject LabelRef;
	public Vector3 from;
	public Vector3 to;
	private Vector3 _modifyTo;

	/// <summary>
	/// Set by Display from the label's measured width times 30; AdjustPostionTo reads it.
	/// </summary>
	private float _labelLength;

	public float Induration = 1f;
	public float Outduration = 2f;
	public float labelInDelay = 1f;
	public float labelOutDelay = 3f;

	private MarqueePlay m_marqueePlay;

	// Use this for initialization
	void Start () {
	
	}


	void OnDestroy() {
		MRelease.ClearAllObjectPoint(this);
	}

    public void SetMarqueeStringWithID(int stringID) {

        // Text is set and measured before restarting, so the exit leg uses the new length.
        this.Display(StaticData.Instance.FindString(stringID));
        if (m_marqueePlay != null) {
            m_marqueePlay.StopMarquee();
        }
        this.ShowHintIn();
    }

	void SetMarquee(){

		Display(string.Empty);
		AdjustPostionTo();
		PlayMarquee();
	}

	void Display(string str){

		if(LabelRef == null){
			return;
		}

		if(str == null){
			str = string.Empty;
		}

		UILabel label = LabelRef.GetComponent<UILabel>();
		label.text = str;

		_labelLength = NGUIMath.CalculateRelativeWidgetBounds(LabelRef.transform).size.x*30;
	}

	void PlayMarquee(){

		MarqueePlay play = gameObject.AddComponent<MarqueePlay>();
	}

	void AdjustPostionTo(){

		// Extends the exit point in the direction of travel; for example, from.x 0, to.x -100 and
		// a length of 50 give -150.
		_modifyTo = to;
		float mask = 1;
		mask = to.x > from.x ? 1 : -1;
		_modifyTo.x = to.x + mask * _labelLength;
	}

	TweenPosition SetTweenPostion(Vector3 posForm,Vector3 posTo,string reciverfunction){
		TweenPosition tweenPos = LabelRef.AddComponent<TweenPosition>();
		tweenPos.from = posForm;
		tweenPos.to = posTo;
		tweenPos.eventReceiver = gameObject;
		tweenPos.callWhenFinished = reciverfunction;
		return tweenPos;
	}

	void DestroyTweenPostion(TweenPosition tween , float delayTime){
		Destroy(tween , delayTime); 
	}

	void ShowHintIn(){

		LabelRef.transform.position = from;
        MarqueePlay mqPlay = AddMarqueePlay(from, to, Induration, labelInDelay, "ShowHintOut");
        // Kept so a later SetMarqueeStringWithID can stop this leg.
        m_marqueePlay = mqPlay;
        mqPlay.Play();
	}

	void ShowHintOut(){
		
		AdjustPostionTo();
        MarqueePlay mqPlay = AddMarqueePlay(to, _modifyTo, Outduration, labelOutDelay, "ShowHintIn");
        m_marqueePlay = mqPlay;
        mqPlay.Play();
	}

	MarqueePlay AddMarqueePlay(Vector3 posForm,Vector3 posTo,float duration,float delayTime,string reciverfunction){
		MarqueePlay mqPlay = gameObject.AddComponent<MarqueePlay>();
		mqPlay.Label = LabelRef;
		mqPlay.From = posForm;
		mqPlay.To = posTo;
		mqPlay.Duration = duration;
		mqPlay.DestroyTime = delayTime;
		mqPlay.ReciveFunction = reciverfunction;
		return mqPlay;
	}

	void TestMarquee(){

		this.SetMarqueeStringWithID(2);
	}
}
