/*
 * Writes text into the UILabel on StaterLabel, turning null into an empty string; StaterIcon is
 * not touched here.
 */
using UnityEngine;

public class StaterFunction : MonoBehaviour 
{
	public GameObject StaterIcon;
	public GameObject StaterLabel;
	// Use this for initialization
	void Start () 
	{
	
	}
	
	void OnDestroy()
	{
		MRelease.ClearAllObjectPoint(this);	
	}
	
	public void ShowLabel(string str)
	{
		if(str == null)
			str = string.Empty;
		
		UILabel label = StaterLabel.GetComponent<UILabel>();
		label.text = str;
	}
}
