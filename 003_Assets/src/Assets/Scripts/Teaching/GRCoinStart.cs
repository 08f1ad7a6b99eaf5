/*
 * Runs a tutorial overlay that starts after an animation. StartTeaching hides all objects and sets
 * step 0, which only disables the background collider. ShowAnimationFinish moves to step 1 and
 * shows the first text. Clicks then show a second text and finally swap to the touch target with
 * the collider off. Clicks advance at once, with no lockout.
 */
using UnityEngine;
using Game;

public class GRCoinStart : MonoBehaviour 
{
	public GameObject labelScreen;
	public GameObject touchScreen;
	public GameObject techingLable;
	public BoxCollider backgroundCollider;
	
	int m_Step = 0;
		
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
		EnableScreen(touchScreen,false);
		EnableScreen(techingLable,false);
		ShowStart();
	}
	
	public void ShowAnimationFinish()
	{
		m_Step = 1;
		ShowStart();
	}
	
	void ShowStart()
	{
		string str = string.Empty;
		switch(m_Step)
		{
			// Nothing is visible and the collider is off, so input passes through until
			// ShowAnimationFinish is called.
			case 0:		
				EnableBackgroundCollider(false);				
				break;
			case 1:	
				EnableScreen(labelScreen,true);
				EnableScreen(techingLable,true);
				EnableBackgroundCollider(true);
				str = StaticData.Instance.FindNoviceInfoString(5,1,1);
				techingLable.GetComponent<TechingLabelScreen>().ShowTechingLabel(str);
				break;
			// The label and collider stay on from step 1, and only the text changes.
			case 2:				
				str = StaticData.Instance.FindNoviceInfoString(5,5,1);
				techingLable.GetComponent<TechingLabelScreen>().ShowTechingLabel(str);
				break;
			case 3:
				EnableScreen(labelScreen,false);
				EnableScreen(techingLable,false);
				EnableScreen(touchScreen,true);
				EnableBackgroundCollider(false);
				break;
		}
	}
	
	void OnClick()
	{		
		m_Step++;
		ShowStart();				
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
