/*
 * Each time the page object is enabled, sends its configured string ID to the marquee manager, if
 * one is assigned, to update the marquee text.
 */
using UnityEngine;

public class PageEnableWork : MonoBehaviour {

	public GameObject marqueeManager;
	public int marqueeStringID;
	// Use this for initialization
	void Start () {
		
	}
	
	void OnEnable()
	{
		ShowMarquee();
	}
	
	void ShowMarquee()

	{
		if (marqueeManager!= null){
			marqueeManager.SendMessage("SetMarqueeStringWithID", marqueeStringID,SendMessageOptions.DontRequireReceiver);
		}
	}
	
	void OnDestroy()
	{
		MRelease.ClearAllObjectPoint(this);
	}
}
