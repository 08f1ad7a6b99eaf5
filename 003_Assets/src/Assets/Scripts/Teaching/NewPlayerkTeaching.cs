/*
 * Runs an invite-a-friend tutorial overlay with four states. Step 0 shows a text, step 1 the
 * invite touch target, step 2 the reward target and step 3 the OK target. Each step sets all four
 * objects and the background collider, so any step can be entered directly without leftovers from
 * the previous one. StartTeaching enters step 0, StartRewardOK and StartOK jump to steps 2 and 3,
 * and HideAll turns everything off. Clicks advance by one step with a half-second lockout.
 */
using UnityEngine;
using System.Collections;
using Game;
public class InviteFriend : MonoBehaviour 
{
	public GameObject labelScreen;
	public GameObject touchScreen;
	public GameObject touchReward;
	public GameObject touchOK;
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
	
	/// <summary>
	/// Leaves m_Step unchanged, so a later click continues from the step that was active before.
	/// </summary>
	public void HideAll()
	{
		EnableBackgroundCollider(false);
		EnableLabelScreen(false);
		EnableTouchScreen(false);
		NGUITools.SetActive(touchReward,false);
		NGUITools.SetActive(touchOK,false);
	}
		
	public void StartRewardOK()
	{
		m_Step = 2;
		ShowStart();
	}
	
	public void StartTeaching()
	{
		m_Step = 0;
		ShowStart();	
	}
	
	public void StartOK()
	{
		m_Step = 3;
		ShowStart(); 	
	}
	
	void ShowStart()
	{
		string str = string.Empty;
		switch(m_Step)
		{
			// The collider is on only in this step, where it catches the click that moves on from
			// the text.
			case 0:
				EnableLabelScreen(true);
				EnableTouchScreen(false);
				NGUITools.SetActive(touchReward,false);
				NGUITools.SetActive(touchOK,false);
				EnableBackgroundCollider(true);
				str = StaticData.Instance.FindNoviceInfoString(2,14,2);
				techingLable.GetComponent<TechingLabelScreen>().ShowTechingLabel(str);
				break;
			case 1:
				EnableBackgroundCollider(false);
				EnableLabelScreen(false);
				EnableTouchScreen(true);
				NGUITools.SetActive(touchReward, false);
				NGUITools.SetActive(touchOK, false);
				break;
			case 2:
				EnableBackgroundCollider(false);
				EnableLabelScreen(false);
				EnableTouchScreen(false);
				NGUITools.SetActive(touchReward,true);
				NGUITools.SetActive(touchOK,false);
				break;
			case 3:
				EnableBackgroundCollider(false);
				EnableLabelScreen(false);
				EnableTouchScreen(false);
				NGUITools.SetActive(touchReward,false);
				NGUITools.SetActive(touchOK,true);
				break;
		}
	}
	
	/// <summary>
	/// A click at step 3 reaches step 4, which has no case, so the OK target stays shown.
	/// </summary>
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
