/*
 * Shows the team's cards in the head icon slots and their summed leading value against the
 * player's maximum, then handles slot, edit and back clicks. Each click plays the leave animation,
 * waits TitleLeftMoveTime, runs its callback and destroys the page, so a page serves one choice.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Game;

// 隊伍資訊頁：顯示 5 個隊伍欄位（0 為隊長）與統率度，點欄位換卡、編輯整隊或返回
public class CardGroupInfo : MonoBehaviour
{
	#region Delegate
	public delegate void CallBackDelegate();
	public delegate void CardGroupSelectDelegate(int groupIndex);
	
	public CallBackDelegate OnBackFunction;
	public CardGroupSelectDelegate OnCardGroupSelect;
	public CallBackDelegate OnEditCardGroupClick;
	#endregion
	
	public GameObject[] groupHeadIcons;		// 各欄位的 SPHeadIcon，點擊時以 UIButtonMessage 送 OnGroupCardClick
	public GameObject leadingLabel;			// 統率度 目前/最大
	public UIAnimationControler uiAnimControler;
	
	private int m_SelectIndex;
	
	void Start ()
	{
	}
	
	void OnDestroy()
	{
		MRelease.ClearAllObjectPoint(this);
	}
	
	public void ShowGroup(List<Card> groupCards)
	{
		uiAnimControler.PlayUIAnimation(true);
		int leadingValue = 0;
		// A slot past the list's end or holding null shows as empty with its index; only filled
		// slots add their card's leading value, e.g. cards worth 3 and 5 with a maximum of 20 read
		// "8/20".
		for (int i = 0; i < groupHeadIcons.Length; i++)
		{
			SPHeadIcon headIcon = groupHeadIcons[i].GetComponent<SPHeadIcon>();
			if (i < groupCards.Count && groupCards[i] != null)
			{
				headIcon.ShowCardHeadIcon(groupCards[i], i);
				leadingValue += groupCards[i].Info.m_LeadingValue;
			}
			else
			{
				headIcon.ShowCardHeadIcon(i);
			}
		}
		leadingLabel.GetComponent<UILabel>().text = leadingValue.ToString() + "/" + UIPlayerManager.Instance.SelfData.MaxLeadingValue.ToString();
	}
	
	#region Button Click Event Handle
	void OnGroupCardClick(GameObject item)
	{
		// The index is kept here because GroupCardSelect runs only after the leave delay.
		m_SelectIndex = item.GetComponent<SPHeadIcon>().GetItemIndex();
		StartCoroutine(PageLeaveFunction(UIAnimationControler.TitleLeftMoveTime, new CallBackDelegate(GroupCardSelect)));
	}
	
	void OnEditClick()
	{
		// The delegate is read now, at the click, as in OnBackClick, whereas the slot click reads
		// OnCardGroupSelect only when the delay ends.
		StartCoroutine(PageLeaveFunction(UIAnimationControler.TitleLeftMoveTime, OnEditCardGroupClick));
	}
	
	void OnBackClick()
	{
		StartCoroutine(PageLeaveFunction(UIAnimationControler.TitleLeftMoveTime, OnBackFunction));
	}
	
	void GroupCardSelect()
	{
		if (OnCardGroupSelect != null)
		{
			OnCardGroupSelect(m_SelectIndex);
		}
	}
	#endregion
	
	IEnumerator PageLeaveFunction(float waitSec, CallBackDelegate leaveFunction)
	{
		uiAnimControler.PlayUIAnimation(false);
		yield return new WaitForSeconds(waitSec);
		if (leaveFunction != null)
		{
			leaveFunction();
		}
		Destroy(this.gameObject);
	}
}
