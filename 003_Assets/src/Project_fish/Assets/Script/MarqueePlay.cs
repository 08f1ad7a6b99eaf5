/*
 * Runs one leg of the marquee. Play adds a linear TweenPosition to the label; when the tween
 * finishes, TweenEnd removes it and destroys this component after DestroyTime. OnDestroy then
 * sends ReciveFunction to the same GameObject, which starts the next leg. All the write-only
 * properties must be set before Play.
 */
using UnityEngine;

public class MarqueePlay : MonoBehaviour {

	private GameObject m_label;
	private Vector3 m_from;
	private Vector3 m_to;
	private float m_duration = 1;
	private float m_destroyTime = 1;
	private string m_ReciveFunction = string.Empty;
	
	private TweenPosition m_currentTween;

    private bool _stopDestroy = false;
	// Use this for initialization
	void Start () {
	
	}

	public GameObject Label
    {
		set{m_label = value;}
	}

	public Vector3 From
    {
		set{m_from = value;}
	}

	public Vector3 To
    {
		set{m_to = value;}
	}

	public float Duration
    {
		set{m_duration = value;}
	}

	public float DestroyTime
    {
		set{m_destroyTime = value;}
	}

	public string ReciveFunction
    {
		set{m_ReciveFunction = value;}
	}

	public void SetDefaultObject(GameObject LableRef, Vector3 From, Vector3 To)
    {

	}
	
	public void Play(){

		m_currentTween = m_label.AddComponent<TweenPosition>();
		m_currentTween.from = m_from;
		m_currentTween.to = m_to;
		m_currentTween.method = UITweener.Method.Linear;
		m_currentTween.duration = m_duration;
		m_currentTween.eventReceiver = gameObject;
		m_currentTween.callWhenFinished = "TweenEnd";

	}

	/// <summary>
	/// Called by the tween when it finishes; the delayed destroy makes the pause between legs.
	/// </summary>
	private void TweenEnd(){
		Destroy(m_currentTween);
		Destroy(this , m_destroyTime); 
	}

	void OnDestroy() {

		// Skipped after StopMarquee, so a stopped leg does not start the next one.
		if(!_stopDestroy){ 
			SendMessage(m_ReciveFunction,gameObject,SendMessageOptions.DontRequireReceiver);
		}
		MRelease.ClearAllObjectPoint(this);
	}

    public void StopMarquee()
    {
        Destroy(m_currentTween);
        Destroy(this);
        // Destroy is deferred to the end of the frame, so setting the flag afterwards still takes
        // effect before OnDestroy runs.
        _stopDestroy = true;
    }
}
