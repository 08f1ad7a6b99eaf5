/*
 * Guides card selection in three steps. Step 0 shows a text while the background collider is
 * enabled, and a click switches to the selection touch target with the collider off.
 * ShowDetialTouchScreen jumps to step 2, which swaps the selection target for the detail target.
 * StartTeaching hides all four objects before opening step 0. Each accepted click locks out
 * further clicks for half a second.
 */
using UnityEngine;
using System.Collections;
using Game;

public class FedCardSelect : MonoBehaviour 
{
	public GameObject labelScreen;
	public GameObject touchScreenSelect;
	public GameObject touchScreenDetial;	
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
		EnableScreen(labelScreen,false);
		EnableScreen(touchScreenSelect, false);
		EnableScreen(touchScreenDetial, false);
		EnableScreen(techingLable, false);
		ShowStart();	
	}
	
	/// <summary>
	/// Called from outside rather than by a click. It moves from the selection target to the detail
	/// target.
	/// </summary>
	public void ShowDetialTouchScreen ()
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
				EnableScreen(labelScreen, true);
				EnableScreen(techingLable, true);
				EnableBackgroundCollider(true);
				str = StaticData.Instance.FindNoviceInfoString(3,3,1);
				techingLable.GetComponent<TechingLabelScreen>().ShowTechingLabel(str);
				break;
			case 1:
				EnableScreen(labelScreen, false);
				EnableScreen(techingLable, false);
				EnableScreen(touchScreenSelect, true);
				EnableBackgroundCollider(false);
				break;
			// The collider is not set here, so after step 1 it stays disabled. A click from step 2
			// reaches step 3, which has no case.
			case 2:
				EnableScreen(touchScreenSelect, false);
				EnableScreen(touchScreenDetial, true);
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
