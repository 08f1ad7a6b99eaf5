/*
 * Offers a full stamina recovery. With more than one gold coin it shows the waiting page, requests
 * the purchase, and closes itself when the server data update finishes; otherwise it swaps the
 * recover panel for the buy-gold panel.
 */
using UnityEngine;


public class StaminaNotEnought : MonoBehaviour 
{
	public GameObject staminaRecover;
	public GameObject buyGold;
	
	// Use this for initialization
	void Start () 
	{
	
	}
	
	void OnDestroy()
	{
		MRelease.ClearAllObjectPoint(this);	
	}
	
	public void ShowStaminaRecover()
	{
		NGUITools.SetActive(staminaRecover, true);
		NGUITools.SetActive(buyGold, false);
	}
	
	void OnRecoverOK()
	{
		if(UIPlayerManager.Instance.SelfData.GoldCoin > 1)
		{
			ServerMsgReciver.Instance.ShowWaitingPage();
			// Clearing first makes HidePage the only handler, so older subscribers are not also
			// run.
			ServerMsgReciver.Instance.OnDataUpdateFinish = null;
			ServerMsgReciver.Instance.OnDataUpdateFinish += new ServerMsgReciver.DataUpdateFinish(HidePage);
			ServerAssist.Instance.SendPurchaseProductMsg(Game.eProductType.RecoverAllStamina);
		}
		else
		{
			NGUITools.SetActive(staminaRecover, false);
			NGUITools.SetActive(buyGold, true);
		}
	}
	
	void OnRecoverCancel()
	{
		HidePage();
	}
	
	void HidePage()
	{
		NGUITools.SetActive(staminaRecover, false);
		NGUITools.SetActive(buyGold, false);
		Destroy(gameObject);
	}
}
