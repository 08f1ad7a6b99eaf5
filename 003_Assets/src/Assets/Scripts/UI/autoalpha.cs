using UnityEngine;

public class autoalpha : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		// Ping-pongs from opaque dark blue to full blue at 0.8 alpha over 1.7 s each way.
		gameObject.AddComponent<TweenColor>();
		TweenColor ts=gameObject.GetComponent<TweenColor>();	
		ts.from=new Color(0,0,0.4f,1);
		ts.to=new Color(0,0,1,0.8f);
		ts.duration=1.7f;  
		ts.style=	UITweener.Style.PingPong;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
