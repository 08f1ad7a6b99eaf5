/*
 * When OnPageShow runs, the cat house page refreshes its text, animation and photo slideshow, then
 * adds level-gated extras and at most one new-player teaching step. Overlays such as card
 * information, the member detail panel, the explore page and message boxes are spawned as NGUI
 * children of this object, with z offsets setting their relative stacking. Callbacks link them:
 * the photo show and the detail panel open card information, and the scene root's focus callback
 * opens the detail panel. The explore page reports low card space or low stamina back here, which
 * leads to the warehouse screen or a purchase prompt.
 */
using UnityEngine;
using Game;

public class CatHousePage : MonoBehaviour {

	/// <summary>
	/// Set only when this page started the house teaching, so OnDisable records and tears down only
	/// a teaching this page opened.
	/// </summary>
	private bool m_TechingOn = false;
	private GameObject m_CardInforItem = null;
	private GameObject m_CatHouseDetial = null;
	/// <summary>
	/// Card picked by the last focus event; ShowCatHouseDetial reads it, possibly after a delay.
	/// </summary>
	private Card m_CurrentCard = null;
	private GameObject m_ExplorePage = null;
	private GameObject m_CardSpaceNotEnough = null;
	
	public GameObject techingScreenPanel = null;
	public GameObject AnnoucementPrefab = null;
	public GameObject photoShowObject = null;
	public GameObject cardInforationRef = null;
	public GameObject catHouseDetialRef = null;
	public GameObject explorePageRef = null;
	public GameObject statminaScreen = null;
	public GameObject warehouseScreen = null;
	public GameObject uiMsgBoxRef = null;
	public ObjectStringManager stringManager = null;
	public UIAnimationControler uiAnimControler = null;
	
	/// <summary>
	/// Slide-in time for the detail panel; OnActiveFocusCamra also waits this plus 0.1 s (0.6 s by
	/// default) before re-showing a panel.
	/// </summary>
	private float m_TweenDuration = 0.5f;

	// Use this for initialization
	void Start () {
		
	}


	void OnDestroy(){
		MRelease.ClearAllObjectPoint(this);
	}

	void OnPageShow(){
		
		Resources.UnloadUnusedAssets();
		
		stringManager.ShowStringContent();
		
		uiAnimControler.PlayUIAnimation(true);
		
		StartPhotoShowPlayer();
		UIStaterUnit.RefreshAll();
		// Level gates: from level 8 a rating prompt appears unless AppRater reports this level as
		// rated; from level 10 the explore page is also added, so a level-9 player gets only the
		// rating check.
		if(UIPlayerManager.Instance.SelfData.Level >= 8){
			if(!AppRater.CheckRated(UIPlayerManager.Instance.SelfData.Level)){
				ShowRateInfoAndroid();
			}
			if(UIPlayerManager.Instance.SelfData.Level >= 10)
				ShowExplorePage();
		}
		if(UIManager.Instance){
			// Routes scene focus changes to OnActiveFocusCamra, which opens or closes the member
			// detail panel.
			UIManager.Instance.CatHouse.OnFocusFunction = OnActiveFocusCamra;
			UIManager.Instance.ShowCatHouseSceneRoot();
		}
		// At most one teaching branch runs per showing: the house intro while part (0,0) is
		// unrecorded, else in stage 4 the screen (4,1) while part (4,0) is unrecorded, else the
		// screen (4,2) while part (4,1) is unrecorded.
		if(UIPlayerManager.Instance.NewPlayer && !NewPlayerTeaching.Instance.CheckTeachingRecord(0, 0)){
			ShowNewPlayerTeaching();
			m_TechingOn = true;
		}
		else if(
			UIPlayerManager.Instance.NewPlayer 
			&& NewPlayerTeaching.Instance.CurrentStage == 4
			&& !NewPlayerTeaching.Instance.CheckTeachingRecord(4, 0)
		){
			// The part is recorded and the running teaching destroyed before the next screen is
			// created, so the next showing moves on to the following branch instead of repeating
			// this one.
			NewPlayerTeaching.Instance.RecordTeachingPart(4, 0);
			NewPlayerTeaching.Instance.DestoryCurrentTeaching();
			
			GameObject mailTeachingScreen = NewPlayerTeaching.Instance.CreatTeachingScreen(
				UIManager.Instance.teachingScreenPanel, 4, 1);
			MailTeaching mailTeach = mailTeachingScreen.GetComponent<MailTeaching>();
			mailTeach.StartTeaching();	
		}
		else if(
			UIPlayerManager.Instance.NewPlayer 
			&& NewPlayerTeaching.Instance.CurrentStage == 4
			&& !NewPlayerTeaching.Instance.CheckTeachingRecord(4, 1)
		){
			NewPlayerTeaching.Instance.RecordTeachingPart(4, 1);
			NewPlayerTeaching.Instance.DestoryCurrentTeaching();
			
			GameObject mailTeachingScreen = NewPlayerTeaching.Instance.CreatTeachingScreen(
				UIManager.Instance.teachingScreenPanel, 4, 2);
			GRGachaTeaching teach = mailTeachingScreen.GetComponent<GRGachaTeaching>();
			teach.StartTeaching();	
		}
	}
	
	void OnEnable(){

	}
	
	void OnDisable(){
		// Leaving the page counts the house intro as finished: it is recorded and destroyed only
		// if still unrecorded and this page started it.
		if(UIPlayerManager.Instance.NewPlayer && !NewPlayerTeaching.Instance.CheckTeachingRecord(0, 0) && m_TechingOn){
			NewPlayerTeaching.Instance.RecordTeachingPart(0, 0);
			NewPlayerTeaching.Instance.DestoryCurrentTeaching();
			m_TechingOn = false;
		}
	}
	
	
	private void ShowNewPlayerTeaching(){
		GameObject teachingScreen = NewPlayerTeaching.Instance.CreatTeachingScreen(techingScreenPanel, 0, 0);
		HouseStart teaching = teachingScreen.GetComponent<HouseStart>();
		teaching.StartTeaching();	
	}
	
	private void ShowAnnouncement(){
		if(AnnoucementPrefab != null){
			// Spawned as a child at z -400, the largest offset used on this page.
			GameObject announceObject = NGUITools.AddChild(gameObject, AnnoucementPrefab);
			Vector3 pos = announceObject.transform.localPosition;
			pos.z = -400;
			announceObject.transform.localPosition = pos;
			AnnouncementManager announceScript = announceObject.GetComponent<AnnouncementManager>();
			announceScript.ShowAnnouncement(1);
		}
	}
	
	//***** Photo Show *****
	private void StartPhotoShowPlayer(){
		// Clicking a photo routes its CardInfo to ShowCardInforation; the callback is assigned
		// before the show starts.
		photoShowObject.GetComponent<ShowPhotoManager>().OnPhotoShowClick = ShowCardInforation;
		photoShowObject.GetComponent<ShowPhotoManager>().StartPhotoShow();
	}
	
	public void ShowCardInforation(Game.CardInfo cardInfo){
		// Creates a panel only while m_CardInforItem is null; a null template or card does
		// nothing. Closing this panel restarts the photo show through BackFunction.
		if(cardInforationRef != null && cardInfo != null && m_CardInforItem == null){
			m_CardInforItem = NGUITools.AddChild(gameObject, cardInforationRef);
			m_CardInforItem.transform.localPosition = new Vector3(0, 0, -200);
			
			CardInformation cardInforation = m_CardInforItem.GetComponent<CardInformation>();
			cardInforation.BackFunction = photoShowObject.GetComponent<ShowPhotoManager>().ReStartPhotoShow;
			cardInforation.ShowCardInfomation(cardInfo);
		}
	}
	
	/// <summary>
	/// Overload for an owned Card, used by the detail panel's head click; it shares the
	/// single-panel guard but sets no back callback, so the photo show is not restarted.
	/// </summary>
	public void ShowCardInforation(Game.Card card){
		if(cardInforationRef != null && card != null && m_CardInforItem == null){
			m_CardInforItem = NGUITools.AddChild(gameObject, cardInforationRef);
			m_CardInforItem.transform.localPosition = new Vector3(0, 0, -200);
			
			CardInformation cardInforation = m_CardInforItem.GetComponent<CardInformation>();
			cardInforation.ShowCardInfomation(card, 0);
		}
	}
	
	private void OnActiveFocusCamra(int memberIndex){
		// -1 means focus was cleared: the detail panel leaves and the explore button tween plays
		// forward. Any other value indexes CardGroupID, e.g. 2 picks the third group member's uid.
		if(memberIndex != -1){
			string cardUid = UIPlayerManager.Instance.CardGroupID[memberIndex];
			m_CurrentCard = UIPlayerManager.Instance.SelfData.FindCard(cardUid);
			if(m_CatHouseDetial != null){
				m_CatHouseDetial.GetComponent<CatHouseDetial>().LeaveFunction();
				// Invoke looks the method up by its string name, so renaming ShowCatHouseDetial
				// breaks this call without a compile error. The delayed call builds a new panel
				// only if m_CatHouseDetial has been cleared by then.
				Invoke("ShowCatHouseDetial", m_TweenDuration + 0.1f);
			}
			else{
				ShowCatHouseDetial();
			}
			if(m_ExplorePage != null && m_ExplorePage.GetComponent<ExplorePageManager>() != null){
				m_ExplorePage.GetComponent<ExplorePageManager>().PlayExploreBtnTween(false);
			}
		}
		else {
			if(m_CatHouseDetial != null){
				m_CatHouseDetial.GetComponent<CatHouseDetial>().LeaveFunction();
			}
			if(m_ExplorePage != null && m_ExplorePage.GetComponent<ExplorePageManager>() != null){
				m_ExplorePage.GetComponent<ExplorePageManager>().PlayExploreBtnTween(true);
			}
		}
		
	}
	
	private void ShowCatHouseDetial(){
		// Builds nothing when the focused uid found no card or a panel already exists.
		if(m_CurrentCard != null && m_CatHouseDetial == null){
			m_CatHouseDetial = NGUITools.AddChild(gameObject, catHouseDetialRef);
			m_CatHouseDetial.transform.localPosition = new Vector3(0, 0, -200);
			CatHouseDetial cardDetailScript = m_CatHouseDetial.GetComponent<CatHouseDetial>();
			
			cardDetailScript.OnButtonClickFunction = UIManager.Instance.ShowTrainingWithCard;
			cardDetailScript.OnHeadClickFunction = ShowCardInforation;
			
			// Slides the panel along x from -465 to -165 (300 units) over m_TweenDuration; Reset
			// rewinds it, and the tween is handed to the detail script together with the card.
			TweenPosition cardPosTween = m_CatHouseDetial.AddComponent<TweenPosition>();
			cardPosTween.method = UITweener.Method.EaseInOut;
			cardPosTween.style = UITweener.Style.Once;
			cardPosTween.duration = m_TweenDuration;
			cardPosTween.from = new Vector3(-465, -70, -30);
			cardPosTween.to = new Vector3(-165, -70, -30);	
			cardPosTween.Reset();
			
			cardDetailScript.ShowCatHouseDetial(m_CurrentCard, cardPosTween);
		}
		
	}
	
	//*********** Exploring ***********
	private void ShowExplorePage(){
		m_ExplorePage = NGUITools.AddChild(gameObject, explorePageRef);
		m_ExplorePage.transform.localPosition = new Vector3(0,0,-10);
		
		ExplorePageManager explorePageScript = m_ExplorePage.GetComponent<ExplorePageManager>();
		// Low card space opens the warehouse screen and low stamina the stamina purchase prompt.
		explorePageScript.OnCSNotEnough = ShowWarehouseScreen;
		explorePageScript.OnStaminaNotEnough = ShowStaminaNotEnough;
		// The explore start entry is the second-to-last item of level group 0: with 5 entries,
		// currentLevel is 5 and index 3 is used.
		int currentLevel = UIPlayerManager.Instance.GetRuntimeLevelGroup()[0].Count;
		explorePageScript.StartExplorePage(UIPlayerManager.Instance.GetRuntimeLevelGroup()[0][currentLevel - 2]);
	}
	
	//****** Application Rate ********
	private void ShowRateInfoAndroid(){
		// The prompt appears when no custom app URL is used, or for OPERATOR_TW_CHT regardless of
		// that; OK leads to RateAppAndroid.
		if(!CommonData.UseCustomAppURL || CommonData.Operator == CommonData.OPERATOR.OPERATOR_TW_CHT){
			UIMessageBoxInfo msgInfo = new UIMessageBoxInfo();
			msgInfo.title = StaticData.Instance.FindString(912);
			msgInfo.inforation = StaticData.Instance.FindString(913);
			msgInfo.okBthstring = StaticData.Instance.FindString(914);
			msgInfo.cancelBtnstring = StaticData.Instance.FindString(915);
			
			GameObject msgBoxObject = NGUITools.AddChild(gameObject, uiMsgBoxRef);
			msgBoxObject.transform.localPosition = new Vector3(0, 0, -300);
			UIMessageBox msgBox = msgBoxObject.GetComponent<UIMessageBox>();
			msgBox.OKFunction = RateAppAndroid;
			msgBox.ShowMesageBox(msgInfo);
		}
	}
	
	private void RateAppAndroid(){
		AppRater.Instance.RateApp();
		//send reward
		ServerInterface.MessageBox(string.Empty, StaticData.Instance.FindString(916));
		// Stores a per-account PlayerPrefs flag keyed by account ID plus "AppRater_Rewarded"
		// before requesting the promotion gift.
		string key = UIPlayerManager.Instance.SelfData.AccountID + "AppRater_Rewarded";
		PlayerPrefs.SetInt (key, -100);
		ServerAssist.Instance.SendPromotionGiftRequest("AndroidMarket");
	}
	
	
	//*********** Stamina not enough ***********
	private void ShowStaminaNotEnough(){
		UIMessageBoxInfo msgInfo = new UIMessageBoxInfo();
		msgInfo.title = StaticData.Instance.FindString(509);
		string inforText = StaticData.Instance.FindString(510);
		// Fills placeholders in the string table text: "<br>" becomes a line break and "<$t>" the
		// stamina charge, so a charge of 50 shows as 50.
		inforText = inforText.Replace("<br>", "\n");
		int charge = 0;
		StaticData.Instance.GetRecoverStaminaCharge(ref charge);
		inforText = inforText.Replace("<$t>", charge.ToString());
		msgInfo.inforation = inforText;
		msgInfo.chechInfo = string.Empty;
		msgInfo.isSingle = false;
		msgInfo.okBthstring = StaticData.Instance.FindString(101);
		msgInfo.cancelBtnstring = StaticData.Instance.FindString(108);
		GameObject msgBoxObject = NGUITools.AddChild(gameObject, uiMsgBoxRef);
		msgBoxObject.transform.localPosition = new Vector3(0, 0, -300);
		UIMessageBox msgBox = msgBoxObject.GetComponent<UIMessageBox>();
		msgBox.OKFunction = BuyStatminaFunction;
		msgBox.ShowMesageBox(msgInfo);
		
	}
	
	
	/// <summary>
	/// Uses the same stamina text as ShowStaminaNotEnough plus a warning line; OK opens the gold
	/// purchase list instead of buying.
	/// </summary>
	private void ShowBuyGoldMessage(){
		UIMessageBoxInfo msgInfo = new UIMessageBoxInfo();
		msgInfo.title = StaticData.Instance.FindString(509);
		string inforText = StaticData.Instance.FindString(510);
		inforText = inforText.Replace("<br>", "\n");
		int charge = 0;
		StaticData.Instance.GetRecoverStaminaCharge(ref charge);
		inforText = inforText.Replace("<$t>", charge.ToString());
		msgInfo.inforation = inforText;
		msgInfo.chechInfo = string.Empty;
		msgInfo.warningInfo = StaticData.Instance.FindString(330);
		msgInfo.isSingle = false;
		msgInfo.okBthstring = StaticData.Instance.FindString(110);
		msgInfo.cancelBtnstring = StaticData.Instance.FindString(108);
		GameObject msgBoxObject = NGUITools.AddChild(gameObject, uiMsgBoxRef);
		UIMessageBox msgBox = msgBoxObject.GetComponent<UIMessageBox>();
		msgBox.OKFunction = UIManager.Instance.ShowBuyGoldList;
		msgBox.ShowMesageBox(msgInfo);
	}
	
	private void BuyStatminaFunction(){
		int charge = 0;
		StaticData.Instance.GetRecoverStaminaCharge(ref charge);
		// Equality counts as affordable: a charge of 5 with 5 gold coins sends the purchase, while
		// 4 coins fall through to the gold prompt.
		if(charge <= UIPlayerManager.Instance.SelfData.GoldCoin){
			ServerMsgReciver.Instance.ShowWaitingPage();
			// Clearing the delegate first drops handlers left from earlier requests, so only
			// HideWaitingPage runs when the data update finishes.
			ServerMsgReciver.Instance.OnDataUpdateFinish = null;
			ServerMsgReciver.Instance.OnDataUpdateFinish += ServerMsgReciver.Instance.HideWaitingPage;
			ServerAssist.Instance.SendPurchaseProductMsg(eProductType.RecoverAllStamina);
		}
		else{
			ShowBuyGoldMessage();
		}
	}
		
	private void ShowWarehouseScreen(){
		// Repeated low-space reports open only one warehouse screen while m_CardSpaceNotEnough is
		// set.
		if(m_CardSpaceNotEnough == null){
			m_CardSpaceNotEnough = NGUITools.AddChild(gameObject, warehouseScreen);
			m_CardSpaceNotEnough.transform.localPosition = new Vector3(0, 0, -130);
			
			WarehouseNotEnough warehouseNotEnoughScript = m_CardSpaceNotEnough.GetComponent<WarehouseNotEnough>();
			warehouseNotEnoughScript.TrainingWork = UIManager.Instance.ShowTrainPage;
			warehouseNotEnoughScript.SellingCardWork = UIManager.Instance.ShowSellingPage;
			warehouseNotEnoughScript.OnBuyGold = UIManager.Instance.ShowBuyGoldList;
			warehouseNotEnoughScript.ShowWarehouseNotEnough();
		}
	}
	
	private void GenerateCSNotEnoughScreen(){
		// Capacity is full at equality, e.g. 100 cards with a capacity of 100 shows the screen.
		if(UIPlayerManager.Instance.CardList.Count >= UIPlayerManager.Instance.SelfData.MaxCardCapacity){
			ShowWarehouseScreen();
		}
		
	}
	
	
	//********** End Current Page ***********
	public void EndCurrentPage(){
		// Plays the page animation backward, retracts the explore button tween and hides the scene
		// root.
		uiAnimControler.PlayUIAnimation(false);
		if(m_ExplorePage != null){
			m_ExplorePage.GetComponent<ExplorePageManager>().PlayExploreBtnTween(false);
		}
		if(UIManager.Instance){
			UIManager.Instance.HideCatHouseSceneRoot();
		}
	}
	public bool EndCurrentPage(bool isSamePage){
		// Returns false with no teardown when the target is this same page; otherwise performs the
		// same teardown as EndCurrentPage() and returns true.
		if(isSamePage){
			return false;
		}else{
			uiAnimControler.PlayUIAnimation(false);
			if(m_ExplorePage != null){
				m_ExplorePage.GetComponent<ExplorePageManager>().PlayExploreBtnTween(false);
			}
			if(UIManager.Instance){
				UIManager.Instance.HideCatHouseSceneRoot();
			}
			return true;
		}
	}
}
