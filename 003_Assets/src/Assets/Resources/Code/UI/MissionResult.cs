/*
 * Fills in a mission result panel each time the page is shown. Every result widget is first
 * deactivated, then the finished level is read from UIPlayerManager, then each widget gets its
 * label text and is activated again. The sub-mission name comes from the level's string entry in
 * StaticData. Silver coin and experience come from the level's totaled enemy reward, and the
 * remaining-experience line is worked out from the player's own data. The level is kept in a field
 * that all the show methods read, so it must be set before ShowMissionReward runs.
 */
using UnityEngine;
using Definition;
using Game;

using System.Collections.Generic;


public class MissionResult : MonoBehaviour {

	public GameObject missionName;
	public GameObject subMissionName;
	public GameObject specialRule;
	public GameObject moneyReward;
	public GameObject expReward;
	public GameObject spliter;
	public GameObject nextRankExp;
	public List<RewardIcon> rewardItems;
	public GameObject reward;
	public GameObject rewardItem;
	public GameObject buttonOK;
	
	private Level m_MissionResult;
	private Level.EnemyReward m_MissionReward;
	private string m_NextRankExpPrefix;
	// Use this for initialization
	void Awake () {
	
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	void OnDestroy()
	{
		MRelease.ClearAllObjectPoint(this);
	}
	
	void OnPageShow()
	{
		HideAll();
		// The result is read before any Show method runs, because each of them dereferences
		// m_MissionResult.
		m_MissionResult = UIPlayerManager.Instance.MissionResult;
		ShowMissionReward();
	}
	
	void HideAll()
	{
		HideSubMissionName();
		HideSpecialRule();
		HideMoneyReward();
		HideExpReward();
		HideSpliter();
		HideNextRankExp();
		HideButtonOK();
	}
	
	void HideMissionName()
	{
		NGUITools.SetActive(missionName, false);
	}
	
	void HideSubMissionName()
	{
		NGUITools.SetActive(subMissionName, false);
	}
	
	void HideSpecialRule()
	{
		NGUITools.SetActive(specialRule, false);
	}
	
	void HideMoneyReward()
	{
		NGUITools.SetActive(moneyReward, false);
	}
	
	void HideExpReward()
	{
		NGUITools.SetActive(expReward, false);
	}
	
	void HideSpliter()
	{
		NGUITools.SetActive(spliter, false);
	}
	
	void HideNextRankExp()
	{
		NGUITools.SetActive(nextRankExp, false);
	}
	
	void HideButtonOK()
	{
		NGUITools.SetActive(buttonOK, false);
	}
	
	void ShowMissionReward()
	{
		ShowSubMissionName();
		ShowSpecialRule();
		ShowMoneyReward();
		ShowExpReward();
		ShowSpliter();
		ShowNextRankExp();
		ShowButtonOK();
	}
	
	void ShowMissionName()
	{
		int levelInfoID = m_MissionResult.m_InfoID;
		LevelInfo levelInfo = StaticData.Instance.FindLevelInfo(levelInfoID);
		LevelGroupInfo levelGroupInfo = StaticData.Instance.FindLevelGroupInfo(levelInfo.LevelGroupID);
		
		NGUITools.SetActive(missionName, true);
		missionName.SendMessage("SetValue",StaticData.Instance.FindString(levelGroupInfo.m_NameStringID), SendMessageOptions.DontRequireReceiver);
	}
	
	void ShowSubMissionName()
	{
		// Looks up the level's static entry by its info ID and shows that level's own name string,
		// not the group name that ShowMissionName uses.
		int levelInfoID = m_MissionResult.m_InfoID;
		LevelInfo levelInfo = StaticData.Instance.FindLevelInfo(levelInfoID);
		
		UILabel tempText = subMissionName.GetComponent<UILabel>();
		tempText.text = StaticData.Instance.FindString(levelInfo.m_NameStringID);
		
		NGUITools.SetActive(subMissionName, true);
	}
	
	void ShowSpecialRule()
	{
		NGUITools.SetActive(specialRule, true);
	}
	
	void ShowMoneyReward()
	{
		UILabel tempText = moneyReward.GetComponent<UILabel>();
		// GetTotalEnemyReward is called again in ShowExpReward, so both labels show totals built
		// from the same level.
		tempText.text = m_MissionResult.GetTotalEnemyReward().m_SilverCoin.ToString();
		
		NGUITools.SetActive(moneyReward, true);
	}
	
	void ShowExpReward()
	{
		UILabel tempText = expReward.GetComponent<UILabel>();
		tempText.text = m_MissionResult.GetTotalEnemyReward().m_Exp.ToString();
		
		NGUITools.SetActive(expReward, true);
		 
	}
	
	void ShowSpliter()
	{
		NGUITools.SetActive(spliter, true);
	}
	
	void ShowNextRankExp()
	{
		int exp = UIPlayerManager.Instance.SelfData.NextLvExp;
		int experience = UIPlayerManager.Instance.SelfData.Exp;
		UILabel tempText = nextRankExp.GetComponent<UILabel>();
		// The label's designer-set text is stored as a prefix on the first showing only. Without
		// this cache, each later showing would add another number after the one already there.
		if (m_NextRankExpPrefix == null)
		{
			m_NextRankExpPrefix = tempText.text;
		}
		// Remaining experience is NextLvExp minus Exp, e.g. 500 and 320 give the prefix followed
		// by " 180".
		tempText.text = m_NextRankExpPrefix + (" " + (exp - experience).ToString());
		
		NGUITools.SetActive(nextRankExp, true);
	}
	
	void ShowRewardItem()
	{
		Level.EnemyReward rewardCards = m_MissionResult.GetTotalEnemyReward();
		
		// Logs the card-drop count and silver coin of the totaled reward.
		Debug.Log("Card drop count :" + rewardCards.m_CardDrops.Count.ToString());
		Debug.Log("money drop count :" + rewardCards.m_SilverCoin.ToString());
		
		for (int i = 0; i < rewardItems.Count; i++)
		{
			
		
		}
		

	}
	
	void ShowButtonOK()
	{
		NGUITools.SetActive(buttonOK, true);
	}
}
