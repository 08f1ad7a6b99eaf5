/*
 * Puts the StaticData string for stringID, with "<br>" turned into newlines, into the UILabel on
 * label (this object if unset) and on shadowLabel if set; ID 0 does nothing, and Start runs it
 * only when ShowAtStart is true.
 */
using UnityEngine;
using Game;

public class StringLoader : MonoBehaviour 
{
	public GameObject label;
	public GameObject shadowLabel;
	public int stringID;
	public bool ShowAtStart =false;
	
	// Use this for initialization
	void Start () 
	{
		if(ShowAtStart)
			ShowString();
	}

	void OnDestroy()
	{
		MRelease.ClearAllObjectPoint(this);
	}
	public void ShowString()
	{
		if(stringID == 0)
		{
			return;
		}
		if(label == null)
			label = this.gameObject;
		UILabel myLabel = label.GetComponent<UILabel>();
		string str=StaticData.Instance.FindString(stringID);
		str = str.Replace("<br>","\n");
		myLabel.text = str;
		
		if(shadowLabel != null)
		{
			myLabel = shadowLabel.GetComponent<UILabel>();
			myLabel.text = str;
		}
		
	}
}
