/*
 * Toggles the StaterRef panel: Start hides it with an empty label, ShowState activates it and
 * passes its text to StaterFunction.ShowLabel, and both do nothing while StaterRef is unassigned.
 */
using UnityEngine;

public class StateButton : MonoBehaviour 
{
	public GameObject StaterRef;
	// Use this for initialization
	void Start () 
	{
		HideState();
	}
	
	void OnDestroy()
	{
		MRelease.ClearAllObjectPoint(this);	
	}
	
	void ShowState(string str)
	{
		if(StaterRef == null)
			return;
		NGUITools.SetActive(StaterRef, true);
		StaterFunction sf = StaterRef.GetComponent<StaterFunction>();
		sf.ShowLabel(str);
	}
	
	void HideState()
	{
		if(StaterRef == null)
			return;
		
		StaterFunction sf = StaterRef.GetComponent<StaterFunction>();
		sf.ShowLabel(string.Empty);
		NGUITools.SetActive(StaterRef, false);
	}
}
