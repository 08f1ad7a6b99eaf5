/*
 * Runs a click-through tutorial overlay. An integer step decides which label and touch-target
 * objects are active, and whether the full-screen background collider catches clicks.
 * StartTeaching hides every object and opens step 0, and each accepted click raises the step by
 * one. Outside code can jump straight to step 3 or step 5 through ShowListTouchScreen and
 * ShowConfirmTouchScreen. After each accepted click, further clicks are ignored for half a second.
 */
using UnityEngine;
using System.Collections;
using Game;

public class AddMaterial : MonoBehaviour 
{
	public GameObject labelScreen;	
	public GameObject touchScreenAdd;
	public GameObject touchScreenList;
	public GameObject touchScreenConfirm;
	public GameObject techingLable;
	
	public BoxCollider backgroundCollider;
	
	/// <summary>
	/// Current step. Only 0, 1, 3 and 5 have cases, so any other value leaves the active objects as
	/// they are.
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
		EnableScreen(labelScreen, false);
		EnableScreen(touchScreenAdd, false);
		EnableScreen(touchScreenList, false);
		EnableScreen(touchScreenConfirm, false);
		EnableScreen(techingLable, false);
		ShowStart();	
	}
	
	public void ShowListTouchScreen()
	{
		m_Step = 3;
		ShowStart();
	}
	
	public void ShowConfirmTouchScreen()
	{
		m_Step = 5;
		ShowStart();
	}
		
	void ShowStart()
	{
		string str = string.Empty;
		switch(m_Step)
		{
			case 0:
				EnableScreen(labelScreen,true);
				EnableScreen(techingLable, true);
				EnableBackgroundCollider(true);
				str = StaticData.Instance.FindNoviceInfoString(3,4,2);
				techingLable.GetComponent<TechingLabelScreen>().ShowTechingLabel(str);
				break;
			case 1:
				EnableScreen(labelScreen, false);
				EnableScreen(techingLable, false);
				EnableScreen(touchScreenAdd, true);
				EnableBackgroundCollider(false);
				break;			
			case 3:
				EnableScreen(touchScreenAdd, false);
				EnableScreen(labelScreen, false);
				EnableScreen(techingLable, false);
				EnableScreen(touchScreenList, true);
				EnableBackgroundCollider(false);
				break;
			case 5:
				EnableScreen(touchScreenList, false);
				EnableScreen(touchScreenConfirm, true);
				EnableBackgroundCollider(false);
				break;
		}
	}
	
	/// <summary>
	/// NGUI sends this message on a click. From step 1 a click reaches step 2, which has no case,
	/// so nothing changes until a jump method sets step 3.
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
	
	/// <summary>
	/// Holds techingBtnEnable false for 0.5 seconds, so a fast double tap cannot skip a step.
	/// </summary>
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
	
	/// <summary>
	/// Null objects are skipped, so an unassigned field does not throw here.
	/// </summary>
	private void EnableScreen(GameObject screen , bool enable)
	{
		if(screen != null)
		{
			NGUITools.SetActive(screen, enable);
		}		
	}
}
