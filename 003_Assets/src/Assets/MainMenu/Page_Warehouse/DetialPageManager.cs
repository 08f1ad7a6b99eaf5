/*
 * Shows one card's head icon and name above a row of buttons. Card info and confirmation go back
 * to the caller through the two delegates, while training and rank-up are sent as messages to the
 * parent object. Every button except card info destroys the page after acting.
 */
using UnityEngine;
using Game;

// 卡片詳細頁：顯示選中的卡片，按鈕 0 卡片資訊、1 訓練、2 進化、3 確定（呼叫者可隱藏按鈕或改文字）
public class DetialPageManager : MonoBehaviour
{
	#region public delegate apis
	/// <summary>
	/// The caller assigns these; a null delegate makes its button do nothing except, for OK, close
	/// the page.
	/// </summary>
	public delegate void OnShowCardInfo(Card card);
	public delegate void OnSelectOK();
	
	public OnShowCardInfo ShowCardInfoWorks;
	public OnSelectOK SelectOKWorks;
	#endregion
	
	#region public value
	public GameObject spHeadIcon;
	public GameObject cardName;
	public GameObject[] btn;
	public GameObject[] btnLabels;
	public GameObject[] btnLabelShadows;
	public GameObject btnGrid;
	#endregion
	
	#region private value
	private Card m_DetialCard;
	#endregion
	
	void Start ()
	{
	}
	
	void OnDestroy ()
	{
		MRelease.ClearAllObjectPoint(this);
	}
	
	/// <summary>
	/// Call before the buttons are used, since card info passes on the card stored here;
	/// repositionNow lets the grid re-lay out the buttons after a caller hides some.
	/// </summary>
	public void ShowCardDetialInfo(Card card)
	{
		m_DetialCard = card;
		spHeadIcon.GetComponent<SPHeadIcon>().ShowCardHeadIcon(card);
		cardName.GetComponent<UILabel>().text = StaticData.Instance.FindString(card.Info.m_NameStringID);
		btnGrid.GetComponent<UIGrid>().repositionNow = true;
	}
	
	#region private Button api
	void OnCardInfoClick ()
	{
		if (ShowCardInfoWorks != null && m_DetialCard != null)
		{
			ShowCardInfoWorks(m_DetialCard);
		}
	}
	
	// 倉庫頁：訓練與進化由同一物件上的 TrainingManager / RankUpManager 接手
	void OnTrainingClick ()
	{
		// DontRequireReceiver lets the click pass even if the parent has no such handler; the page
		// is destroyed either way.
		transform.parent.gameObject.SendMessage("OnTraingClick", SendMessageOptions.DontRequireReceiver);
		SelfDestroy();
	}
	
	void OnRankUpClick ()
	{
		transform.parent.gameObject.SendMessage("RankUpClick", SendMessageOptions.DontRequireReceiver);
		SelfDestroy();
	}
	
	void OnSelectOKClick ()
	{
		if (SelectOKWorks != null)
		{
			SelectOKWorks();
		}
		SelfDestroy();
	}
	
	void OnBackClick ()
	{
		SelfDestroy();
	}
	#endregion
	
	private void SelfDestroy ()
	{
		Destroy(this.gameObject);
	}
}
