using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class laodingDot : MonoBehaviour
{
	public float waitingSCE;
    // Use this for initialization
	void Start () {
		// Started by name, so StopCoroutine with the same string can stop it.
		StartCoroutine("ShowDOTanimation", waitingSCE);//start show dot animation
	}
	
	/// <summary>
	/// Shows the dot animation.
	/// </summary>
	public IEnumerator ShowDOTanimation(float duration)
	{
		//wait until other animation is complected
		yield return new WaitForSeconds(duration);

		// After the delay, alpha ping-pongs between 1 and 0.2 with a one-second duration.
		gameObject.AddComponent<TweenColor>();
		TweenColor tc = gameObject.GetComponent<TweenColor>();
	    tc.from = new Color(1,1,1,1);
	    tc.to = new Color(1,1,1,0.2f);
		tc.duration = 1.0f;
		tc.style = UITweener.Style.PingPong;
	}
    // Update is called once per frame
	void Update () 
    {
	}
}
