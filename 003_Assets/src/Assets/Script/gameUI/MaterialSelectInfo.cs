/*
 * Shows the gold cost, experience gain and card-box fill for material cards picked in a
 * multi-select list while training a card. Start registers ShowCardSelectInfo as the select
 * manager's CardSelectWorks callback, so each change in the selection rewrites all three labels,
 * and ShowDefaultInfo resets them to zero.
 */
using UnityEngine;
using System.Collections.Generic;

public class MaterialSelectInfo : MonoBehaviour
{
	public TrainingManager trainingManager;
	public MultiCardSelectManager multiSelectManager;
	public GameObject spendMoney;
	public GameObject rewardExp;
	public GameObject cardCount;
	private Game.Card m_TrainingCard;
	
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
	
	public void SetTrainingCard(Game.Card card)
	{
		m_TrainingCard = card;
	}
	
	private void ShowCardSelectInfo(List<string> cardsID)
	{
		Game.Card t_TrainingCard = trainingManager.GetTrainingCard();
		
		//Charge
		UILabel t_Label = spendMoney.GetComponent<UILabel>();
		// Cost is the training manager's card FeedCharge times the number of picked cards; e.g. 50
		// per card with 3 picked shows 150.
		t_Label.text = (t_TrainingCard.FeedCharge * cardsID.Count).ToString();
		
		//Exp
		int exp = 0;
		for(int i = 0; i < cardsID.Count; i++)
		{
			Game.Card t_CurCard = UIPlayerManager.Instance.FindCardWithStringID(cardsID[i]);
			
			// Experience is summed against the card stored by SetTrainingCard, not the training
			// manager's card used for the cost above.
			exp += t_CurCard.CalculateFeedExp(m_TrainingCard);
		}
		
		t_Label = rewardExp.GetComponent<UILabel>();
		t_Label.text = exp.ToString();
		
		t_Label = cardCount.GetComponent<UILabel>();
		t_Label.text = UIPlayerManager.Instance.CardList.Count.ToString() + "/" + UIPlayerManager.Instance.SelfData.MaxCardCapacity;
	}
	
	public void ShowDefaultInfo()
	{
		UILabel t_Label = spendMoney.GetComponent<UILabel>();
		t_Label.text = "0";
		
		t_Label = rewardExp.GetComponent<UILabel>();
		t_Label.text = "0";
		
		t_Label = cardCount.GetComponent<UILabel>();
		t_Label.text = UIPlayerManager.Instance.CardList.Count.ToString() + "/" + UIPlayerManager.Instance.SelfData.MaxCardCapacity;
	}
}
