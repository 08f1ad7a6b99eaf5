/*
 * Handles the reward screens at the end of a stage. StartTeaching hides everything without
 * changing the step. ShowConfirmTouch, PageOKScreen and ShowStageEndScreen set steps 0, 1 and 2. A
 * click from step 2 reaches step 3, which raises OnTeachingFinish. Accepted clicks are followed by
 * a half-second lockout.
 */
using UnityEngine;
using System.Collections;
using Game;
using Utility;
public class RewardGold : MonoBehaviour 
{
	public GameObject labelScreen;
	public GameObject touchScreen;
	public GameObject techingLable;
	public BoxCollider backgroundCollider;
	
	int m_Step=0;
	public delegate void TeachingFinish();
	/// <summary>
	/// Raised at step 3. It may be null, and then finishing the tutorial does nothing here.
	/// </summary>
	public TeachingFinish OnTeachingFinish;
	
	void Start () 
	{
	}
	void OnDestroy() 
	{																
		MRelease.ClearAllObjectPoint(this);
	}
		
	/// <summary>
	/// m_Step keeps its old value, so a click before any show method advances from wherever it was.
	/// </summary>
	public void StartTeaching()
	{		
		EnableLabelScreen(false);
		EnableTouchScreen(false);			
		EnableBackgroundCollider(false);
	}
	
	public void ShowConfirmTouch()
	{
		m_Step = 0;
		ShowStart();
	}
	
	public void PageOKScreen()
	{
		m_Step = 1;
		ShowStart();
	}
	
	public void ShowStageEndScreen()
	{
		m_Step = 2;
		ShowStart();
	}
	
	void ShowStart()
	{
		string str = string.Empty;
		switch(m_Step)
		{
			case 0:
				EnableBackgroundCollider(false);
				EnableLabelScreen(false);
				EnableTouchScreen(true);
				break;
			case 1:
				EnableLabelScreen(false);
				EnableTouchScreen(false);
				EnableBackgroundCollider(false);
				break;
			case 2:
				EnableLabelScreen(true);
				EnableTouchScreen(false);
				EnableBackgroundCollider(true);
				str = StaticData.Instance.FindNoviceInfoString(3,12,1);
				techingLable.GetComponent<TechingLabelScreen>().ShowTechingLabel(str);	
				break;
			// Step 3 leaves the label and collider as step 2 set them and only signals the
			// listener.
			case 3:
				if(OnTeachingFinish != null)
					OnTeachingFinish();
				break;
		}
	}
	
	/// <summary>
	/// Cleared for 0.5 seconds by OnclickDelay after each accepted click.
	/// </summary>
	bool techingBtnEnable = true;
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
