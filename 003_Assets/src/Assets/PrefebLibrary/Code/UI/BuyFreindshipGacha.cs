/*
 * Drives a friendship-point gacha purchase screen. The one-draw and ten-draw handlers set the draw
 * count and its cost, then ShowInfoPage gets the player's current points from the manager object.
 * It shows the confirm button, or hides it and shows a warning when the points fall short.
 * Confirming sends the buy request to the server and registers ShowGachaAnimation as the reply
 * callback. The animation reports back through ShowMenu, which closes it and returns to the
 * default page.
 */
using UnityEngine;
using Definition;
using Game;

public class BuyFreindshipGacha : MonoBehaviour {
	public GameObject manager;
	
	int m_FriendshipValue;
	int m_ChargeFriendship;
	int m_gachaCount;
	public int m_GachaType;
	public GameObject owenFriendship;
	public GameObject chargeFriendship;
	public GameObject Button;
	public GameObject Warning;
	public GameObject animationPage;
	public GameObject gachaAnimation2DRef;

	// Use this for initialization
	void Awake(){
		m_ChargeFriendship = 200;
	}
	
	void Start () {
		
	}
	
	void OnDestroy(){
		MRelease.ClearAllObjectPoint(this);
	}
	
	/// <summary>
	/// Cost is 200 points per draw, reset before multiplying so repeated calls never compound: one
	/// draw costs 200, ten cost 2000.
	/// </summary>
	void CountCharge(int count){
		m_ChargeFriendship = 200;
		m_ChargeFriendship *= count;
	}
	
	void OnBuyOneGacha(){
		m_gachaCount = 1;
		CountCharge(m_gachaCount);

		ShowInfoPage();
	}
	
	void OnBuyTenGacha(){
		m_gachaCount = 10;
		CountCharge(m_gachaCount);
		
		ShowInfoPage();
	}
	
	void OnBuyGachaOk(){
		//buy corresponding gacha
		SendBuyGachaMsg(m_gachaCount);
		Debug.Log ("Buy OK");
	}
	
	void SetFriendshipValue(int friendshipValue){
		m_FriendshipValue = friendshipValue;
	}
	
	void ShowGachaAnimation()
	{
		
		gameObject.SendMessage("HideALLCompoent",gameObject,SendMessageOptions.DontRequireReceiver);
		
		NGUITools.SetActive(animationPage,true);
		
		var cardList =  UIPlayerManager.Instance.GachaCard;
		
		GameObject go = NGUITools.AddChild(animationPage, gachaAnimation2DRef);
		
		GachaAnimation2D ga2d = go.GetComponent<GachaAnimation2D>();
		// Clearing before adding leaves ShowMenu as the only end callback on the new animation.
		ga2d.AnimationEndWorks = null;
		ga2d.AnimationEndWorks += new GachaAnimation2D.OnAnimationEnd(ShowMenu);
		ga2d.ShowGachaAnimation2D(cardList);
		
	}
	
	void ShowMenu()
	{
		NGUITools.SetActive(animationPage,false);
		gameObject.SendMessage("ShowDefaultPage",gameObject,SendMessageOptions.DontRequireReceiver);
	}
	
	void ShowInfoPage(){
		// SendMessage runs synchronously, so a manager that answers through SetFriendshipValue (as
		// BuyGachaManager.RequireFriendshipValue does) updates m_FriendshipValue before the
		// comparison below; without an answer the last known value is used.
		manager.SendMessage("RequireFriendshipValue",this,SendMessageOptions.DontRequireReceiver);
		gameObject.SendMessage("ShowPage",0,SendMessageOptions.DontRequireReceiver);
		// Button and warning are reset first so an earlier shortfall doesn't stick; with 1500
		// points and ten draws costing 2000, the check below takes the fail path again.
		ShowButton();
		HideWarning();
		ShowChargeFriendship();
		ShowOwenFriendship();
		if(m_FriendshipValue < m_ChargeFriendship)
			ShowFailePage();
	}
	
	void ShowResultPage(){
		gameObject.SendMessage("ShowPage",1,SendMessageOptions.DontRequireReceiver);
	}
	
	void ShowFailePage(){
		HideButton();
		ShowWarning();
	}
	
	void ShowOwenFriendship(){
		owenFriendship.SendMessage("SetValue",m_FriendshipValue,SendMessageOptions.DontRequireReceiver);
	}
	
	void ShowChargeFriendship(){
		chargeFriendship.SendMessage("SetValue",m_ChargeFriendship,SendMessageOptions.DontRequireReceiver);
	}
	
	void ShowButton(){
		NGUITools.SetActive(Button, true);
	}
	
	void ShowWarning(){
		NGUITools.SetActive(Warning, true);
	}
	
	void HideButton(){
		NGUITools.SetActive(Button, false);
	}
	
	void HideWarning(){
		NGUITools.SetActive(Warning, false);
	}
	
	void SendBuyGachaMsg(int gachaCount){
		ServerMsgReciver.Instance.ShowWaitingPage();
		// Clears any pending data-update callback and replaces the buy-finish one, so the server
		// reply runs ShowGachaAnimation for this screen.
		ServerMsgReciver.Instance.OnDataUpdateFinish = null;
		ServerMsgReciver.Instance.OnBuyGachaFinish = new ServerMsgReciver.DataUpdateFinish(ShowGachaAnimation);
		ServerAssist.Instance.SendBuyGachaMsg(m_GachaType, gachaCount);
	}
}
