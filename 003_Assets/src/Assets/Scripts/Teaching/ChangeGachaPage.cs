/*
 * Runs a three-step tutorial overlay. Step 0 shows the label with the first text and enables the
 * background collider, and a click shows the second text. A second click hides the label, shows
 * the touch target and disables the collider. Clicks are ignored for half a second after each
 * accepted one.
 */
using UnityEngine;
using System.Collections;
using Game;
using Utility;

public class ChangeGachaPage : MonoBehaviour 
{
	public GameObject labelScreen;
	public GameObject touchScreen;
	public GameObject techingLable;
	public BoxCollider backgroundCollider;
	
	int m_Step;
	private bool techingBtnEnable = true;
	void Start () 
	{
	}
	void OnDestroy() 
	{																
		MRelease.ClearAllObjectPoint(this);
	}
	
	public void StartTeaching()
	{
		m_Step = 0;
		ShowStart();	
	}
		
	void ShowStart()
	{
		string str = string.Empty;
		switch(m_Step)
		{
			case 0:				
				EnableLabelScreen(true);
				EnableTouchScreen(false);
				EnableBackgroundCollider(true);
				str = StaticData.Instance.FindNoviceInfoString(4,1,1);
				techingLable.GetComponent<TechingLabelScreen>().ShowTechingLabel(str);	
				break;
			case 1:
				// Only the text changes here. The label stays visible from step 0, and the
				// collider stays on so the background still takes the next click.
				EnableBackgroundCollider(true);
				str = StaticData.Instance.FindNoviceInfoString(4,1,2);
				techingLable.GetComponent<TechingLabelScreen>().ShowTechingLabel(str);	
				break;					
			case 2:
				// Turning the collider off lets the touch target be pressed instead of the
				// background.
				EnableBackgroundCollider(false);
				EnableLabelScreen(false);
				EnableTouchScreen(true);				
				break;
		}
	}
	
	void OnClick()
	{
		if(techingBtnEnable == true)
		{
			m_Step++;
			ShowStart();
			StartCoroutine(OnclickDelay());
		}	
	}
	
	private IEnumerator OnclickDelay()
	{
		techingBtnEnable = false;
		yield return new WaitForSeconds(0.5f);
		techingBtnEnable = true;
	}
	
	private void EnableLabelScreen(bool enable)
	{
		NGUITools.SetActive(labelScreen, enable);
	}
	
	private void EnableTouchScreen(bool enable)
	{
		NGUITools.SetActive(touchScreen, enable);
	}
	
	private void EnableBackgroundCollider(bool enable)
	{
		backgroundCollider.enabled = enable;
	}
}
