/*
 * Shows two texts in turn and then a touch target. Steps 0 and 1 display texts while the
 * background collider is enabled. Step 2 hides the label, shows the touch screen and disables the
 * collider. Clicks advance with no delay.
 */
using UnityEngine;
using Game;

public class FeedDescribe : MonoBehaviour 
{
	public GameObject labelScreen;
	public GameObject touchScreen;
	public GameObject techingLable;
	public BoxCollider backgroundCollider;
	
	int m_Step;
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
				str = StaticData.Instance.FindNoviceInfoString(3,1,2);
				techingLable.GetComponent<TechingLabelScreen>().ShowTechingLabel(str);	
				break;
			case 1:
				EnableBackgroundCollider(true);
				str = StaticData.Instance.FindNoviceInfoString(3,1,3);
				techingLable.GetComponent<TechingLabelScreen>().ShowTechingLabel(str);
				break;					
			case 2:
				EnableBackgroundCollider(false);
				EnableLabelScreen(false);
				EnableTouchScreen(true);				
				break;
		}
	}
	
	/// <summary>
	/// There is no lockout, so two quick clicks move two steps. For example, a double tap at step 0
	/// jumps straight to the touch target.
	/// </summary>
	void OnClick()
	{					
		m_Step++;
		ShowStart();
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
