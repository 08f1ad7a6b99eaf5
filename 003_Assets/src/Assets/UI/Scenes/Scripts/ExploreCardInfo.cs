/*
 * Shows a card reward panel with the card's head icon framed by its first element's icon. The text
 * line joins the card's name, a string-table separator with its <$t> token removed, and the
 * amount.
 */
using UnityEngine;
using Game;

public class ExploreCardInfo : MonoBehaviour
{
	public GameObject titleLabel;
	public GameObject rewardIcon;
	public GameObject rewardLabel;
	
	// Use this for initialization
	void Start ()
	{
	
	}
	
	void OnDestroy ()
	{
		MRelease.ClearAllObjectPoint(this);
	}
	
	public void ShowExploreCardInfo (CardInfo cardsReward, int amount)
	{
		titleLabel.GetComponent<UILabel>().text = StaticData.Instance.FindString(223);
		
		NGUITools.SetActive(rewardIcon, true);
		// The element enum's numeric value indexes First_secondIconName directly, so each element
		// needs an entry at that index.
		int t_eAttribute = (int)cardsReward.GetFistElement();
		rewardIcon.GetComponent<RewardIcon>().ShowRewardIcon(cardsReward.m_DisplayData.m_HeadID.ToString(), ElementRelatedData.First_secondIconName[t_eAttribute]);
		string title = StaticData.Instance.FindString(226);
		title = title.Replace("<$t>", string.Empty);
		rewardLabel.GetComponent<UILabel>().text = StaticData.Instance.FindString(cardsReward.m_NameStringID) + title + amount;
	}
}
