/*
 * Walks the player through continuing a mission. Steps 0 and 1 show two texts while the background
 * collider is enabled, and step 2 swaps in the mission touch target with the collider off. Outside
 * code then calls ShowLevelGroupTouch and ShowLevelTouch to move to the level-group and level
 * targets. StartTeaching first hides every object, so no target from an earlier run stays visible.
 * Each accepted click is followed by a half-second lockout.
 */
using UnityEngine;
using System.Collections;
using Game;

public class ContinueMission : MonoBehaviour 
{	
	public GameObject labelScreen;
	public GameObject touchScreenMission;
	public GameObject touchScreenLevelGroup;
	public GameObject touchScreenLevel;	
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
		EnableScreen(labelScreen, false);
		EnableScreen(touchScreenLevelGroup, false);
		EnableScreen(touchScreenLevel, false);
		EnableScreen(techingLable, false);
		EnableScreen(touchScreenMission, false);
		ShowStart();	
	}
	
	public void ShowLevelGroupTouch()
	{
		m_Step = 3;
		ShowStart();
	}
	
	public void ShowLevelTouch()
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
				EnableScreen(labelScreen,true);
				EnableScreen(techingLable, true);
				EnableBackgroundCollider(true);
				str = StaticData.Instance.FindNoviceInfoString(3,7,1);
				techingLable.GetComponent<TechingLabelScreen>().ShowTechingLabel(str);
				break;
			case 1:
				// Only the text changes. The label, the text object and the collider stay as step
				// 0 left them.
				str = StaticData.Instance.FindNoviceInfoString(3,7,2);
				techingLable.GetComponent<TechingLabelScreen>().ShowTechingLabel(str);
				break;
			case 2:
				EnableScreen(labelScreen, false);
				EnableScreen(techingLable, false);
				EnableScreen(touchScreenMission, true);
				EnableBackgroundCollider(false);
				break;
			// Steps 3 and 4 do not set the background collider, so it keeps the state the previous
			// step gave it. When the steps run in order, step 2 has left it disabled.
			case 3:
				EnableScreen(labelScreen, false);
				EnableScreen(techingLable, false);
				EnableScreen(touchScreenMission, false);
				EnableScreen(touchScreenLevelGroup, true);
				break;
			// Hides the level-group target before showing the level target, so only one highlight
			// is active.
			case 4:
				EnableScreen(labelScreen, false);
				EnableScreen(techingLable, false);
				EnableScreen(touchScreenLevelGroup, false);
				EnableScreen(touchScreenLevel, true);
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
