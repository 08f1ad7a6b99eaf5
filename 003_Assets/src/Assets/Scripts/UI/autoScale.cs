using UnityEngine;

public class autoScale : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		// Pulses scale between 1.2 and 1 over 0.7 s each way, back and forth.
		gameObject.AddComponent<TweenScale>();
		TweenScale ts=gameObject.GetComponent<TweenScale>();	
		ts.from=new Vector3(1.2f,1.2f,1.2f);
		ts.to=new Vector3(1f,1f,1f);
		ts.duration=0.7f;
		ts.style=	UITweener.Style.PingPong;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
