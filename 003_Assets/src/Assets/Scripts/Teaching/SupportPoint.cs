/*
 * Guides choosing a support member. Step 0 shows a text while the background collider is enabled,
 * and a click switches to the select touch target. ShowMissionMemberTeaching jumps to step 3 with
 * the start touch target. ShowEnempty sets step 4, which hides every object but re-enables the
 * collider. StartTeaching hides all objects before step 0, and each accepted click is followed by
 * a half-second lockout.
 */
using UnityEngine;
using System.Collections;
using Game;

public class SupportPoint : MonoBehaviour 
{
	public GameObject labelScreenPoint;
	public GameObject touchScreenSelect;
	public GameObject touchScreenstart;
	public GameObject techingLable;
	
	public BoxCollider backgroundCollider;
	
	/// <summary>
	/// Steps 2 and 5 have no case, so reaching them by a click leaves the display unchanged.
	/// </summary>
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
		EnableScreen(labelScreenPoint, false);
		EnableScreen(touchScreenSelect, false);
		EnableScreen(touchScreenstart, false);
		EnableScreen(techingLable, false);
		ShowStart();	
	}
	
	public void ShowMissionMemberTeaching()
	{
		m_Step = 3;
		ShowStart();
	}
	
	public void ShowEnempty()
	{
		m_Step = 4;
		ShowStart();
	}
	
	void ShowStart()
	{
		string str = string.Empty;
		switch(m_Step)
		{
			case 0:
				EnableScreen(labelScreenPoint, true);
				EnableScreen(techingLable, true);
				EnableBackgroundCollider(true);
				str = StaticData.Instance.FindNoviceInfoString(3,8,1);
				techingLable.GetComponent<TechingLabelScreen>().ShowTechingLabel(str);
				break;
			case 1:
				EnableScreen(labelScreenPoint, false);
				EnableScreen(techingLable, false);
				EnableScreen(touchScreenSelect, true);
				EnableBackgroundCollider(false);
				break;			
			case 3:
				EnableScreen(labelScreenPoint, false);
				EnableScreen(techingLable,false);
				EnableScreen(touchScreenSelect, false);
				EnableScreen(touchScreenstart, true);
				EnableBackgroundCollider(false);
				break;
			// Nothing is visible, but the collider stays on, so clicks on the background are still
			// caught.
			case 4:
				EnableScreen(labelScreenPoint, false);
				EnableScreen(techingLable, false);
				EnableScreen(touchScreenSelect, false);
				EnableScreen(touchScreenstart, false);				
				EnableBackgroundCollider(true);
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
	
	private void EnableBackgroundCollider(bool enable)
	{
		backgroundCollider.enabled = enable;
	}
	
	private void EnableScreen(GameObject screen , bool enable)
	{
		if(screen != null)
		{
			NGUITools.SetActive(screen, enable);
		}		
	}
}
