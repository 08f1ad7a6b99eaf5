/*
 * Acts as the card manager that answers gacha screens. It hands the player's friendship points
 * back to whichever component asks and keeps the gacha type and count. It can also send the buy
 * request itself, storing the resulting card list when the server's data update finishes.
 */
using UnityEngine;
using System.Collections.Generic;
using Definition;
using Game;

public class BuyGachaManager : CardsManager {
	
	List<Game.Card> m_GachaCard;
	int m_GachaType;
	int m_GachaCount;
	
	public ServerMsgReciver serverMsgReciver;

	// Use this for initialization
	void Start () {
	
	}
	
	void OnDestroy(){
		MRelease.ClearAllObjectPoint(this);
	}
	
	void SetGachaCard(){
		m_GachaCard = UIPlayerManager.Instance.GachaCard;
	}
	
	void SetFreindshipGacha(int gachaType){
		m_GachaType = gachaType;
	}
	
	void SetGachaCount(int count){
		m_GachaCount = count;
	}
	
	void RequireFriendshipValue(Component target){
		int friendshipValue = UIPlayerManager.Instance.SelfData.FriendshipValue;
	
		target.SendMessage("SetFriendshipValue", friendshipValue, SendMessageOptions.DontRequireReceiver);
	}

	void SendBuyGachaMsg(){
		ServerMsgReciver.Instance.ShowWaitingPage();
		ServerMsgReciver.Instance.OnDataUpdateFinish = null;
		// Clearing first drops earlier subscribers, so SetGachaCard is the only update callback
		// for this request.
		ServerMsgReciver.Instance.OnDataUpdateFinish += new ServerMsgReciver.DataUpdateFinish(SetGachaCard);
		ServerAssist.Instance.SendBuyGachaMsg(m_GachaType, m_GachaCount);
	}
	
	//Event received from GachaButons
	
	void OnFriendshipButtonClick(){
		m_GachaType = 0;
	}

}
