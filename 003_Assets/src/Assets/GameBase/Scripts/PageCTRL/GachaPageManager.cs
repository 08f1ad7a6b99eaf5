/*
 * Runs the gacha screen as a chain of prefab pages spawned under this object. The menu opens a
 * purchase page for the chosen type, and the purchase goes to the server. The returned cards then
 * pass through a single reveal or a multi-card animation, then card information pages, and back to
 * the menu. Each step is linked by assigning delegates on the spawned page before showing it, so
 * those callbacks decide what opens next. m_CurrentPage and m_CurrentList track the open purchase
 * page and menu, and new-player tutorial steps are hooked in at fixed points.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using Game;

public class GachaPageManager : MonoBehaviour {
	public UIManager uiManager;
	public GameObject buyGachaRef;
	public GameObject animation2DRef;
	public GameObject cardRevealRef;
	public GameObject cardInformationRef;
	public GameObject warehouseScreen;
	public GameObject shopPage;
	public GameObject marquee;
	public GameObject techingScreenPanel;
	public GameObject gachaMenuRef;
	public GameObject gachaMenuGRRef;
	public GameObject buyGachaGRRef;
	
	public ObjectStringManager stringManager;
	
	/// <summary>
	/// Set once the first gacha tutorial step has run, so ShowList runs it at most once per
	/// instance.
	/// </summary>
	private bool m_TeachingPart1;
	/// <summary>
	/// First-time cards from the latest multi-card draw; m_NewCardInfoCount indexes the next one to
	/// show.
	/// </summary>
	private List<Card> m_FirstGotCards;
	private int m_NewCardInfoCount;
	/// <summary>
	/// Kept so ShowWarehouseScreen does not open a second copy while this one still exists.
	/// </summary>
	private GameObject m_CardSpaceNotEnough;
	private GameObject m_CurrentPage;
	private GameObject m_CurrentList;
	private bool m_GRTeaching;
	/// <summary>
	/// Last purchase page opened, reused by PreShowResult to play its cartoon before the results.
	/// </summary>
	private BuyGacha storedBuyGacha;
	// Use this for initialization
	void Start () {
		stringManager.ShowStringContent();
	}
	
	void OnDestroy(){
		MRelease.ClearAllObjectPoint(this);
	}
	
	void OnPageShow () {
		ShowList();
	}	
	
	public void GachaPageStart(){
		// The menu is rebuilt only when none is tracked, and any open purchase page is hidden
		// first.
		if(m_CurrentList == null){
			if(m_CurrentPage != null){
				NGUITools.SetActive(m_CurrentPage,false);
			}
			ShowList();
		}
	}
	
	private void ShowGachaTeaching(){
		// Step 0 is marked done and its overlay removed; step 1 is then created and started if not
		// yet recorded.
		if(UIPlayerManager.Instance.NewPlayer && !NewPlayerTeaching.Instance.CheckTeachingRecord(TeachingTrack.Gacha,0)){
			NewPlayerTeaching.Instance.RecordTeachingPart(TeachingTrack.Gacha,0);
			NewPlayerTeaching.Instance.DestoryCurrentTeaching();
		}
	
		if(UIPlayerManager.Instance.NewPlayer && !NewPlayerTeaching.Instance.CheckTeachingRecord(TeachingTrack.Gacha,1)){
			GameObject teaching = NewPlayerTeaching.Instance.CreatTeachingScreen(techingScreenPanel,TeachingTrack.Gacha,1);
			teaching.GetComponent<GoldGachaPage>().StartTeaching();
    	}
	}
	
	private void ShowBuyGacha(GachaType type){
		// GR uses its own prefab, and every other type uses buyGachaRef.
		if (type==GachaType.GR) m_CurrentPage = NGUITools.AddChild(gameObject,buyGachaGRRef);
		else m_CurrentPage = NGUITools.AddChild(gameObject,buyGachaRef);
		
		// Each stage gets its own z: purchase -10, warehouse -130, reveal -150, animation -190,
		// info -200.
		m_CurrentPage.transform.localPosition = new Vector3(0,0,-10);
		BuyGacha _buyGacha = m_CurrentPage.GetComponent<BuyGacha>();
		_buyGacha.BackFunction = ShowList;
		_buyGacha.BuyGachaFunction = SendBuyGachaMsg;
		_buyGacha.OnBuyGold = ShowBuyGoldPage;
		_buyGacha.OnCardSpaceNotEnough = ShowWarehouseScreen;
		int gachaCharge = 0;
		int gachaCost = 0;
		int musicId = 0;
		// Friend cost is ten times the charge, e.g. charge 200 gives cost 2000; an unknown type
		// leaves charge, cost and music ID at 0.
		if(type == GachaType.Friend){
			StaticData.Instance.GetFreeGachaCharge(ref gachaCharge);
			gachaCost = gachaCharge*10;
			
            musicId = 18;
		}else if(type == GachaType.Gold){
			StaticData.Instance.GetGoldGachaCharge(ref gachaCharge,ref gachaCost);
			
			musicId = 19;
			
		}else if(type == GachaType.GR ){
			StaticData.Instance.GetGRGachaCharge(ref gachaCharge,ref gachaCost);
            musicId = 41;
        }else{
			
		}
		_buyGacha.ShowBuyGacha(type,gachaCharge,gachaCost);

		ShowMarquee(musicId);
		
		storedBuyGacha = _buyGacha;
	}
	
	private void ShowBuyGoldPage(){
		UIManager.Instance.ShowBuyGoldList();
	}
	
	private void PreShowResult(){
		// Called when the server reports the purchase; if a purchase page exists, results wait for
		// its cartoon to end.
		UIStaterUnit.RefreshAll();
		if(storedBuyGacha != null){
			storedBuyGacha.OnCartonFinishPlay = ShowResult;
			storedBuyGacha.ShowGachaCaton();
		}else{
			ShowResult();
		}
	}
	
	private void ShowResult(){
		// For several cards, first-time cards are collected and removed from FirstGotCards before
		// the animation; a single card gets the reveal page, and zero cards show nothing.
		if(UIPlayerManager.Instance.GachaCard.Count > 1){

            m_FirstGotCards = new List<Card>();
            m_NewCardInfoCount = 0;
            foreach(Card _card in UIPlayerManager.Instance.GachaCard){
                if(UIPlayerManager.Instance.SelfData.FirstGotCards.ContainsKey(_card.ID)){
                    m_FirstGotCards.Add(_card);
                    UIPlayerManager.Instance.SelfData.FirstGotCards.Remove(_card.ID);
                }
            }

			ShowGachaAnimation2D(UIPlayerManager.Instance.GachaCard);
		}else{
            if(UIPlayerManager.Instance.GachaCard.Count == 1){
                ShowCardReveal(UIPlayerManager.Instance.GachaCard[0]);
            }
		}
	}
	
	private void ShowCardInfo(){
		ShowCardInformation(UIPlayerManager.Instance.GachaCard[0]);
	}
	
	private void ShowGachaAnimation2D(List<Card> cards){
		GameObject _anim2D = NGUITools.AddChild(gameObject,animation2DRef);
		_anim2D.transform.localPosition = new Vector3(0,0,-190);
		GachaAnimation2D _ga2 = _anim2D.GetComponent<GachaAnimation2D>();
		_ga2.AnimationEndWorks = ShowFirstGetCardInfos;
		_ga2.ShowGachaAnimation2D(cards);
	}

	/// <summary>
	/// With three first-time cards, indices 0 and 1 open multi pages whose back returns here, and
	/// index 2 opens the final page whose back goes to ShowList; with none, the menu returns at
	/// once.
	/// </summary>
	private void ShowFirstGetCardInfos(){
		if(m_FirstGotCards.Count > 0){
			if(m_NewCardInfoCount < m_FirstGotCards.Count-1){
				ShowCardInformationMulti(m_FirstGotCards[m_NewCardInfoCount]);
			}else{
				ShowCardInformation(m_FirstGotCards[m_NewCardInfoCount]);
			}
			m_NewCardInfoCount++;
		}else{
			ShowList();
		}
	}
	
	private void ShowCardReveal(Card card){
		GameObject _cardRe = NGUITools.AddChild(gameObject,cardRevealRef);
		_cardRe.transform.localPosition = new Vector3(0,0,-150);
		CardReveal _cr = _cardRe.GetComponent<CardReveal>();
		_cr.BackFunction = ShowCardInfo;
		_cr.ShowReveal(card);
	}
	
	private void ShowCardInformation(Card card){
		GameObject _cardInfo = NGUITools.AddChild(gameObject,cardInformationRef);
		_cardInfo.transform.localPosition = new Vector3(0,0,-200);
		CardInformation _ci = _cardInfo.GetComponent<CardInformation>();
		_ci.BackFunction = ShowList;
		// New players go through the overload with an extra 0 argument.
		if(UIPlayerManager.Instance.NewPlayer){
			_ci.ShowCardInfomation(card,0);
		}else{
			_ci.ShowCardInfomation(card);
		}
	}
	
	private void ShowCardInformationMulti(Card card){
		GameObject _cardInfo = NGUITools.AddChild(gameObject,cardInformationRef);
		_cardInfo.transform.localPosition = new Vector3(0,0,-200);
		CardInformation _ci = _cardInfo.GetComponent<CardInformation>();
		_ci.BackFunction = ShowFirstGetCardInfos;
		_ci.ShowCardInfomation(card);
	}
	
	private void SendBuyGachaMsg(GachaType type, int gachaNum){
		// The finish callback is set and the data-update callback cleared before sending, so the
		// reply lands only in PreShowResult.
		ServerMsgReciver.Instance.ShowWaitingPage();
		ServerMsgReciver.Instance.OnBuyGachaFinish = PreShowResult;
		ServerMsgReciver.Instance.OnDataUpdateFinish = null;
		ServerAssist.Instance.SendBuyGachaMsg((int)type,gachaNum);
	}
	
	private void ShowFriendShipGacha(){
		ShowBuyGacha(GachaType.Friend);
	}
	
	private void ShowGoldGacha(){
		ShowBuyGacha(GachaType.Gold);
		
		// During tutorial step 1, the open overlay is told to show its purchase screen; this
		// relies on GetCurrentCreat returning that overlay.
		if(UIPlayerManager.Instance.NewPlayer && !NewPlayerTeaching.Instance.CheckTeachingRecord(TeachingTrack.Gacha,1)){	
			NewPlayerTeaching.Instance.GetCurrentCreat().GetComponent<GoldGachaPage>().ShowBuyGachaScreen();
		}
		
	}
	private void ShowGRGacha(){
		ShowBuyGacha(GachaType.GR);
		
		if(UIPlayerManager.Instance.NewPlayer && !NewPlayerTeaching.Instance.CheckTeachingRecord(TeachingTrack.GRGacha,2)){	
			NewPlayerTeaching.Instance.GetCurrentCreat().GetComponent<GRGachaTeaching>().ShowEnterBuyGacha();
		}
	}
	private void ShowList(){
		if(UIPlayerManager.Instance.IsWithGR){
			m_CurrentList = NGUITools.AddChild(gameObject,gachaMenuGRRef);
		}else{
			m_CurrentList = NGUITools.AddChild(gameObject,gachaMenuRef);
		}
		
		GachaMenu _gm = m_CurrentList.GetComponent<GachaMenu>();
		_gm.OnFriendShipGacha = ShowFriendShipGacha;
		_gm.OnGoldGacha = ShowGoldGacha;
		_gm.OnGRGacha = ShowGRGacha;
		_gm.ShowGachaMenu();
		
		ShowMarquee(17);
		
		// The warehouse screen opens once the card count reaches capacity, e.g. 100 cards with
		// capacity 100.
		if(UIPlayerManager.Instance.SelfData.MaxCardCapacity <= UIPlayerManager.Instance.CardList.Count){
			ShowWarehouseScreen();
		}
		
		// Only one tutorial branch runs; the second returns early when no overlay exists.
		if(UIPlayerManager.Instance.NewPlayer && !m_TeachingPart1 && NewPlayerTeaching.Instance.CurrentStage == 3){
			ShowGachaTeaching();
			m_TeachingPart1 = true;
		}else if(UIPlayerManager.Instance.NewPlayer && !NewPlayerTeaching.Instance.CheckTeachingRecord(TeachingTrack.Gacha,2)){
			if(NewPlayerTeaching.Instance.GetCurrentCreat() == null) return;
			NewPlayerTeaching.Instance.GetCurrentCreat().GetComponent<BuyGachaTeaching>().ShowTeachingEndLabel();
		}else if(UIPlayerManager.Instance.NewPlayer &&  !NewPlayerTeaching.Instance.CheckTeachingRecord(TeachingTrack.GRGacha,2)){
			
		}
	}
	
	private void ShowMarquee(int id){
		// DontRequireReceiver keeps a marquee without the handler from raising an error.
		marquee.SendMessage("SetMarqueeStringWithID",id,SendMessageOptions.DontRequireReceiver);	
	}
	
	private void ShowWarehouseScreen(){
		if(m_CardSpaceNotEnough == null){
			m_CardSpaceNotEnough = NGUITools.AddChild(gameObject,warehouseScreen);
			m_CardSpaceNotEnough.transform.localPosition = new Vector3(0,0,-130);
			WarehouseNotEnough wne = m_CardSpaceNotEnough.GetComponent<WarehouseNotEnough>();
			wne.TrainingWork = uiManager.ShowTrainPage;
			wne.SellingCardWork = uiManager.ShowSellingPage;
			wne.CancelWork = ShowList;
			wne.OnBuyGold = uiManager.ShowBuyGoldList;
			wne.OnBuyCardSpaceOK = GenerateCSNotEnoughScreen;
			wne.ShowWarehouseNotEnough();
		}
	}

	private void GenerateCSNotEnoughScreen(){
		// After buying space, the screen reopens only if the cards still fill capacity and no
		// warehouse screen is tracked.
		if(UIPlayerManager.Instance.CardList.Count >= UIPlayerManager.Instance.SelfData.MaxCardCapacity){
			ShowWarehouseScreen();
		}
	}
	
	public void EndCurrentPage(){
		if(m_CurrentPage != null){
			// LeaveFunction receives this object, and pages without the handler are skipped.
			m_CurrentPage.SendMessage("LeaveFunction",gameObject,SendMessageOptions.DontRequireReceiver);
		}
		if(m_CurrentList != null){
			m_CurrentList.SendMessage("LeaveFunction",gameObject,SendMessageOptions.DontRequireReceiver);
		}
	}
	
	/// <summary>
	/// Returns whether any page was told to leave; isSamePage keeps the menu open.
	/// </summary>
	public bool EndCurrentPage(bool isSamePage){
		bool _return = false;
		if(m_CurrentPage != null){
			m_CurrentPage.SendMessage("LeaveFunction",gameObject,SendMessageOptions.DontRequireReceiver);
			_return = true;
		}
		if(m_CurrentList != null && !isSamePage){
			m_CurrentList.SendMessage("LeaveFunction",gameObject,SendMessageOptions.DontRequireReceiver);
			_return = true;
		}
		return _return;
	}
}
