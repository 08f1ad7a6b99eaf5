/*
 * Keeps three labels current while cards are picked for sale: total sale price, picked count
 * against the manager's totalcards, and owned cards against capacity. Start registers
 * ShowCardSelectInfo as the multi-select manager's callback; OnEnable and Start both reset the
 * labels, and on first activation Unity calls OnEnable before Start.
 */
using UnityEngine;
using System.Collections.Generic;

public class SaleCardSelectInfo : MonoBehaviour
{
	public MultiCardSelectManager multiSelectManager;
	public GameObject earnMoney;
	public GameObject selectCount;
	public GameObject cardCount;
	// Use this for initialization
	private void Start()
	{
		multiSelectManager.CardSelectWorks = ShowCardSelectInfo;
		ShowDefaultInfo();
	}
	
	private void OnDestroy()
	{
		MRelease.ClearAllObjectPoint(this);
	}
	
	private void OnEnable()
	{
		ShowDefaultInfo();
	}
	
	private void ShowCardSelectInfo(List<string> cardsID)
	{
		int count = 0;
		// Sums SalePrice over the picked IDs; an empty pick gives 0, matching ShowDefaultInfo.
		for(int i = 0; i < cardsID.Count; i++)
		{
			Game.Card t_Card = UIPlayerManager.Instance.FindCardWithStringID(cardsID[i]);
			count += t_Card.SalePrice;
		}
		
		UILabel t_Label = earnMoney.GetComponent<UILabel>();
		t_Label.text = count.ToString();
		
		t_Label = selectCount.GetComponent<UILabel>();
		t_Label.text = cardsID.Count.ToString() + "/" + multiSelectManager.totalcards.ToString();
		
		t_Label = cardCount.GetComponent<UILabel>();
		t_Label.text = UIPlayerManager.Instance.CardList.Count.ToString() + "/" + UIPlayerManager.Instance.SelfData.MaxCardCapacity;
	}
	
	private void ShowDefaultInfo()
	{
		UILabel t_Label = earnMoney.GetComponent<UILabel>();
		t_Label.text = "0";
		
		t_Label = selectCount.GetComponent<UILabel>();
		t_Label.text = "0" + "/" + multiSelectManager.totalcards.ToString();
		
		t_Label = cardCount.GetComponent<UILabel>();
		t_Label.text = UIPlayerManager.Instance.CardList.Count.ToString() + "/" + UIPlayerManager.Instance.SelfData.MaxCardCapacity;
	}
}
