/*
 * Runs a step-by-step gacha tutorial, with m_Step as the state number and ShowStart setting up the
 * screens for the current step. Explanation steps show the label and turn the background collider
 * on, and each OnClick moves one step forward. Touch steps hide the label, turn the collider off
 * and show one touch-area screen. From there the step moves on when other code calls
 * ShowEnterGachaMenu, ShowEnterBuyGacha, ShowEnpty or ShowFinial. Step 10 ends the new-player
 * tutorial and shows the first page.
 */
using UnityEngine;

public class GRGachaTeaching : MonoBehaviour
{
	public GameObject labelScreen;				// ラベル
	public GameObject touchMenuScreen;			// タッチ場所
	public GameObject touchGRGachaScreen;
	public GameObject touchBuyGachaScreen;
	public GameObject techingLable;				// ★説明用ラベル
	public BoxCollider backgroundCollider;
	/// <summary>
	/// Used values run from -1 to 10. Any other value matches no case and changes nothing on
	/// screen.
	/// </summary>
	private int m_Step;
		
	// Use this for initialization
	void Start () 
	{
		
	}
	
	void OnDestroy()
	{
		MRelease.ClearAllObjectPoint(this);
	}
	
	public void StartTeaching()
	{
		// All screens are hidden first, so step -1 starts from a clean state and shows only the
		// label.
		m_Step = -1;
		
		EnableScreen(labelScreen,false);
		EnableScreen(touchMenuScreen,false);
		EnableScreen(touchGRGachaScreen,false);
		EnableScreen(touchBuyGachaScreen,false);
		EnableScreen(techingLable,false);
		ShowStart();
	}
	
	public void ShowEnterGachaMenu()
	{
		m_Step = 1;	
		ShowStart();
	}
	
	public void ShowEnterBuyGacha()
	{
		m_Step = 3;	
		ShowStart();
	}
	
	public void ShowEnpty()
	{
		// Step 5 hides every screen and turns the collider off, so nothing is shown until
		// ShowFinial sets step 6.
		m_Step = 5;	
		ShowStart();
	}
	
	public void ShowFinial()
	{
		m_Step = 6;	
		ShowStart();
	}
	
	
	
	// 表示開始
	void ShowStart()
	{
		string strText = string.Empty;
		switch(m_Step)
		{
		case -1:
			EnableScreen(labelScreen,true);
			EnableScreen(techingLable,true);							
			EnableBackgroundCollider(true);
			strText = Game.StaticData.Instance.FindNoviceInfoString(5, 1, 2);
			techingLable.GetComponent<TechingLabelScreen>().ShowTechingLabel(strText);
			break;
		case 0:
			EnableScreen(labelScreen,false);
			EnableScreen(techingLable,false);
			EnableScreen(touchMenuScreen,true);
			EnableBackgroundCollider(false);
			break;
		case 1:
			EnableScreen(touchMenuScreen,false);
			EnableScreen(labelScreen,true);
			EnableScreen(techingLable,true);							
			EnableBackgroundCollider(true);
			strText = Game.StaticData.Instance.FindNoviceInfoString(5, 2, 1);
			techingLable.GetComponent<TechingLabelScreen>().ShowTechingLabel(strText);
			break;
		case 2:
			EnableScreen(labelScreen,false);
			EnableScreen(techingLable,false);
			EnableScreen(touchGRGachaScreen,true);
			EnableBackgroundCollider(false);
			break;
		case 3:
			EnableScreen(touchGRGachaScreen,false);
			EnableScreen(labelScreen,true);
			EnableScreen(techingLable,true);							
			EnableBackgroundCollider(true);
			strText = Game.StaticData.Instance.FindNoviceInfoString(5, 3, 1);
			techingLable.GetComponent<TechingLabelScreen>().ShowTechingLabel(strText);
			break;
		case 4:
			EnableScreen(labelScreen,false);
			EnableScreen(techingLable,false);
			EnableScreen(touchBuyGachaScreen,true);
			EnableBackgroundCollider(false);
			break;
		case 5:
			EnableScreen(labelScreen,false);
			EnableScreen(techingLable,false);
			EnableScreen(touchBuyGachaScreen,false);
			EnableBackgroundCollider(false);
			break;
		case 6:
			EnableScreen(touchBuyGachaScreen,false);
			EnableScreen(labelScreen,true);
			EnableScreen(techingLable,true);							
			EnableBackgroundCollider(true);
			strText = Game.StaticData.Instance.FindNoviceInfoString(5, 4, 1);
			techingLable.GetComponent<TechingLabelScreen>().ShowTechingLabel(strText);
			break;
		// Steps 7 to 9 only swap the label text, keeping the screens and collider from step 6, so
		// each tap shows the next text.
		case 7:
			strText = Game.StaticData.Instance.FindNoviceInfoString(5, 4, 2);
			techingLable.GetComponent<TechingLabelScreen>().ShowTechingLabel(strText);
			break;
		case 8:
			strText = Game.StaticData.Instance.FindNoviceInfoString(5, 4, 3);
			techingLable.GetComponent<TechingLabelScreen>().ShowTechingLabel(strText);
			break;
		case 9:
			strText = Game.StaticData.Instance.FindNoviceInfoString(5, 4, 4);
			techingLable.GetComponent<TechingLabelScreen>().ShowTechingLabel(strText);
			break;
		case 10:
			// Reached by tapping on step 9. The tutorial is ended here, and the first page is
			// shown.
			NewPlayerTeaching.Instance.EndNewPlayerTeaching();
			UIManager.Instance.ShowFirstPage();
			break;
		default:
			break;
		}
	}
	
	// ScreenClick
	void OnClick()
	{		
		// Moves forward by exactly one step, and ShowStart applies the new step at once.
		m_Step  = m_Step + 1;
		ShowStart();
    }
	
	// Mask ON/OFF
	void EnableBackgroundCollider(bool enable)
	{
		backgroundCollider.enabled = enable;
	}
	
	void EnableScreen(GameObject screen, bool enable)
	{
		// Null screens are skipped, so any screen field may be left unassigned.
		if(screen != null)
		{
			NGUITools.SetActive(screen, enable);
		}
	}
}
