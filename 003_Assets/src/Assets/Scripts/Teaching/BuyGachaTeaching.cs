/*
 * Steps the closing gacha tutorial through a step counter. StartTeaching and ShowMidEnpty both set
 * step 1, which hides the label and the touch target and disables the background collider.
 * ShowTeachingEndLabel opens step 2 with the first of three texts, and clicks then show the second
 * and third texts at steps 3 and 4. Step 5 hides the overlay, shows the announcement and sets the
 * sub-window page to -1. Half a second later it ends or discards the tutorial. A half-second click
 * lockout follows each accepted click.
 */
using UnityEngine;
using System.Collections;
using Game;

public class BuyGachaTeaching : MonoBehaviour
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
		m_Step = 1;
		ShowStart();
	}
	
	public void ShowMidEnpty()
	{
		m_Step = 1;
		ShowStart();
	}
	
	public void ShowTeachingEndLabel()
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
				str = StaticData.Instance.FindNoviceInfoString(4,3,1);			
				techingLable.GetComponent<TechingLabelScreen>().ShowTechingLabel(str);
				break;
			case 3:
				EnableBackgroundCollider(true);
				str = StaticData.Instance.FindNoviceInfoString(4,3,2);				
				techingLable.GetComponent<TechingLabelScreen>().ShowTechingLabel(str);
				break;
			case 4:
				EnableBackgroundCollider(true);
				str = StaticData.Instance.FindNoviceInfoString(4,3,3);
				techingLable.GetComponent<TechingLabelScreen>().ShowTechingLabel(str);
				break;
			case 5:
				EnableBackgroundCollider(true);
				EnableLabelScreen(false);
				EnableTouchScreen(false);
				// Invoke finds OnEndNewPlayerTeaching by its name string, so renaming that method
				// would stop this call from reaching it.
				Invoke("OnEndNewPlayerTeaching", 0.5f);
				UIManager.Instance.ShowAnnouncement();
				UIManager.Instance.subWindows.SetActivePageID(-1);
				break;
		}
	}
	
	/// <summary>
	/// Ends the whole new-player tutorial when UIPlayerManager.Instance.IsWithGR is false.
	/// Otherwise it only destroys the current teaching object.
	/// </summary>
	void OnEndNewPlayerTeaching()
	{
		if(UIPlayerManager.Instance.IsWithGR == false)
			NewPlayerTeaching.Instance.EndNewPlayerTeaching();		
		else
			NewPlayerTeaching.Instance.DestoryCurrentTeaching();
	}
	
	/// <summary>
	/// From step 2, three clicks pass through steps 3 and 4 to step 5. Each one must wait out the
	/// 0.5-second lockout.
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
