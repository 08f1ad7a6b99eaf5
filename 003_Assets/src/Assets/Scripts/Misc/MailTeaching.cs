/*
 * Runs the mail tutorial as steps 0 to 3, using the same screen and collider pattern as the gacha
 * tutorial. Step 0 shows a touch area, and step 1 shows an explanation that a tap moves on to step
 * 2's attachment touch area. Step 3 shows the touch area for getting it. ShowEnterMailBox and
 * ShowAfterAttchment let outside code jump to steps 1 and 3.
 */
using UnityEngine;

public class MailTeaching : MonoBehaviour
{
	public GameObject labelScreen;			// ラベル
	public GameObject touchScreen;			// タッチ場所
	public GameObject touchAttacgementScreen;	
	public GameObject touchGetScreen;		
	public GameObject techingLable;			// ★説明用ラベル
	public BoxCollider backgroundCollider;
	/// <summary>
	/// Values above 3 match no case, so further taps leave the screens as they are.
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
		// Unlike the gacha tutorial, this starts directly on a touch step, with no label and the
		// collider off.
		m_Step = 0;
		
		EnableScreen(labelScreen,false);
		EnableScreen(touchScreen,false);
		EnableScreen(techingLable,false);
		EnableScreen(touchAttacgementScreen,false);
		EnableScreen(touchGetScreen,false);	
		ShowStart();
	}
	
	public void ShowEnterMailBox()
	{
		m_Step = 1;	
		ShowStart();
	}
	
	public void ShowAfterAttchment()
	{
		m_Step = 3;	
		ShowStart();
	}
	
	// 表示開始
	void ShowStart()
	{
		string strText = string.Empty;
		switch(m_Step)
		{
		case 0:
			EnableScreen(touchScreen,true);
			EnableBackgroundCollider(false);
			break;
		case 1:
			EnableScreen(touchScreen,false);
			EnableScreen(labelScreen,true);
			EnableScreen(techingLable,true);							
			EnableBackgroundCollider(true);
			strText = Game.StaticData.Instance.FindNoviceInfoString(5, 6, 1);
			techingLable.GetComponent<TechingLabelScreen>().ShowTechingLabel(strText);
			break;
		case 2:
			EnableScreen(labelScreen,false);
			EnableScreen(techingLable,false);
			EnableScreen(touchAttacgementScreen,true);
			EnableBackgroundCollider(false);
			break;
		case 3:
			EnableScreen(touchAttacgementScreen,false);
			// Step 3 keeps the collider off and has no later case here.
			EnableScreen(touchGetScreen,true);
			EnableBackgroundCollider(false);
			break;
		}
	}
	
	// ScreenClick
	void OnClick()
	{		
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
		if(screen != null)
		{
			NGUITools.SetActive(screen, enable);
		}
	}
}
