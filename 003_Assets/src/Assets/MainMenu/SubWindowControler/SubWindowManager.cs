/*
 * Switches the main menu between page objects held by index in Pages and highlights the matching
 * entry of mainMenuLabels. Button handlers ShowPage1–ShowPage7 call CloseCurrentPage, which asks
 * the current page's manager to end it and, if allowed, runs WaitForClosePage to show the next
 * page after a delay and set the background, while ChangePageEnable blocks further presses for
 * that delay. ActivePageID is the shared state all of these read and write. The invitation info
 * panel is built on demand from invite data that a server callback stores here.
 */
using UnityEngine;
using System.Collections;

public class SubWindowManager : MonoBehaviour {
	public GameObject[] Pages;
	public GameObject background;

	public GameObject minnionEventManager;
	public GameObject cardPageManager;
	public GameObject gachaPageManager;
	public GameObject shopPageManager;
	public GameObject otherListManager;
	public GameObject catHouseManager;
	public GameObject InvitationInfoRef;

	GameObject m_InvitationInfo;
	/// <summary>
	/// -1 means no page, 0–6 index Pages and mainMenuLabels, and 7 marks the invitation panel.
	/// </summary>
	int ActivePageID = -1;

	int ErrorCode = -1;
	int InvitePlayerCounts = -1;
	string InviteCode = string.Empty;
	/// <summary>
	/// Cleared by ChangePageEnable for the transition delay; every ShowPageN handler ignores
	/// presses while it is false.
	/// </summary>
	bool changeEnable = true;
	bool missionBtnEnable =false;
	/// <summary>
	/// When set, the label at index 6 is reset to white on the next page switch in ShowPage.
	/// </summary>
	bool TitleLeftBtnEnable = false;
	/// <summary>
	/// ShowPage2 opens the card page only while this is true; UICardPage sets it true after
	/// finishing a timed build.
	/// </summary>
	public bool CardBtnEnable = true;

	// main menu
	public System.Collections.Generic.List<GameObject> mainMenuLabels;
	// Use this for initialization
	void Start () 
	{
	
	}

	void OnDestroy()
	{
		MRelease.ClearAllObjectPoint(this);
	}
	
	public void HideAll(){
		for(int i = 0; i < Pages.Length; i++){
			if(Pages[i] != null){
				NGUITools.SetActive(Pages[i], false);
			}
		}
		
		// Removing the invitation panel sets ActivePageID to 1, so the next ShowPage treats page 1
		// as current.
		if(m_InvitationInfo != null)
		{
			ActivePageID = 1;
			TitleLeftBtnEnable = true;
			GameObject.Destroy(m_InvitationInfo);
		}
	}
	
	public void ShowPage(int iPageID){
		UISceneManager.Instance.SetBackPage(null,string.Empty);
		if(iPageID < 0 || iPageID >= Pages.Length) return;
		if(Pages[iPageID] == null) return;

		if(ActivePageID != iPageID){
			HideAll();
			// The reward-coins request goes out each time page 6 is newly shown, not when it is
			// reselected.
			if(iPageID == 6) ServerAssist.Instance.SendGetRewardCoins();
			if(iPageID != 5)
			{
				NGUITools.SetActive(Pages[iPageID], true);
				Pages[iPageID].SendMessage("OnPageShow", this.gameObject, SendMessageOptions.DontRequireReceiver);
				
			}
			else
			{
				Pages[iPageID].active=true;
				Pages[iPageID].GetComponent<OtherListManager>().ShowListMenu();
			}
	
			// change main menu
			if(ActivePageID != -1)
				mainMenuLabels[ActivePageID].GetComponent<UILabel>().color = new Color(1f,1f,1f,1f);
			if(TitleLeftBtnEnable)
			{
				mainMenuLabels[6].GetComponent<UILabel>().color = new Color(1f,1f,1f,1f);
				TitleLeftBtnEnable = false;
			}
			ActivePageID = iPageID;
			// The previous label goes back to white and the new one to (1, 0.8, 0); moving from 2
			// to 4 whitens label 2 and colours label 4.
			mainMenuLabels[iPageID].GetComponent<UILabel>().color = new Color(1f,0.8f,0f,1f);
				
		}else{
			// Reselecting a page returns it to its start: the list restarts, a non-default
			// UIPageManager page goes back to its default, the mission menu restarts, the gacha
			// page restarts or the shop returns to its menu.
			if(Pages[iPageID].GetComponent<UIPageManager>() != null){
				if(Pages[iPageID].GetComponent<OtherListManager>() != null){
					Pages[iPageID].GetComponent<OtherListManager>().OtherListStart();
				}else if(!Pages[iPageID].GetComponent<UIPageManager>().CheckCurrentPageIsDefault()){
					Pages[iPageID].GetComponent<UIPageManager>().ShowDefaultPage();
				}
					
			
			}else if(Pages[iPageID] == minnionEventManager){
				minnionEventManager.GetComponent<MissionEventManager>().MissionMenuStart();
			}else if(Pages[iPageID].GetComponent<GachaPageManager>() != null){
				Pages[iPageID].GetComponent<GachaPageManager>().GachaPageStart();
			}else if(Pages[iPageID].GetComponent<ShopPageManager>() != null){
				Pages[iPageID].GetComponent<ShopPageManager>().BackToShopMenu();
			}
		}
	}
	
	/// <summary>
	/// Each ShowPageN targets index N-1, so ShowPage3 closes toward page 2, and starts the press
	/// lock for the TitleLeftMoveTime delay that most CloseCurrentPage cases also use.
	/// </summary>
	public  void ShowPage1(GameObject sender){
		if(changeEnable){
			CloseCurrentPage(ActivePageID, 0);
			StartCoroutine(ChangePageEnable(UIAnimationControler.TitleLeftMoveTime));
		}
	}
	
	public  void ShowPage2(GameObject sender){
		if(changeEnable && CardBtnEnable){
			CloseCurrentPage(ActivePageID, 1);
			StartCoroutine(ChangePageEnable(UIAnimationControler.TitleLeftMoveTime));
		}
	}
	
	public  void ShowPage3(GameObject sender){
		if(changeEnable){
			CloseCurrentPage(ActivePageID, 2);
			StartCoroutine(ChangePageEnable(UIAnimationControler.TitleLeftMoveTime));
		}
	}
	
	public  void ShowPage4(GameObject sender){
		if(changeEnable){
			CloseCurrentPage(ActivePageID, 3);
			StartCoroutine(ChangePageEnable(UIAnimationControler.TitleLeftMoveTime));
		}
	}
	
	public  void ShowPage5(GameObject sender){
		if(changeEnable){
			CloseCurrentPage(ActivePageID, 4);
			StartCoroutine(ChangePageEnable(UIAnimationControler.TitleLeftMoveTime));
		}
	}
	
	public  void ShowPage6(GameObject sender){
		if(changeEnable){
			CloseCurrentPage(ActivePageID, 5);
			StartCoroutine(ChangePageEnable(UIAnimationControler.TitleLeftMoveTime));
		}
	}
	
	public  void ShowPage7(GameObject sender)
	{
		if(changeEnable){
			// Requests fresh invite data before moving to page 6; the invitation panel's back
			// button also calls this handler.
			GetServerInviteinfo();
			CloseCurrentPage(ActivePageID, 6);
			StartCoroutine(ChangePageEnable(UIAnimationControler.TitleLeftMoveTime));
		}
	}

	public  void ShowPageDirectly(int pageID){
		HideAll();
		ShowPage(pageID);
		EnableBackground(ActivePageID != 6);
	}
	
	void EnableBackground(bool enable){
		NGUITools.SetActive(background, enable);
	}
	
	public void EnableMissionBtn(bool boolValue)
	{
		missionBtnEnable = boolValue;
	}
	
	/// <summary>
	/// Each case asks the current page's manager to end it, passing whether the same page was
	/// chosen again; false keeps the current page, true shows nextIndex after TitleLeftMoveTime.
	/// Page 4, -1 and 7 switch with no delay and without asking.
	/// </summary>
	void CloseCurrentPage(int activeIndex, int nextIndex){
		bool enableClose = false;
		switch(activeIndex){
		case 0:
			// A pending EnableMissionBtn(true) forces false to be passed even when reselecting,
			// and the flag is cleared on any close from page 0.
			if(!missionBtnEnable)
			{
				enableClose = minnionEventManager.GetComponent<MissionEventManager>().EndCurrentPage(activeIndex == nextIndex);
			}
			else 
				enableClose = minnionEventManager.GetComponent<MissionEventManager>().EndCurrentPage(false);
			missionBtnEnable = false;
			if(enableClose)
				StartCoroutine(WaitForClosePage(nextIndex, UIAnimationControler.TitleLeftMoveTime, nextIndex != 6));
			break;
		case 1:
			// Hides every child of the card page manager except the first before ending the page.
			for(int i = 1 ; i < cardPageManager.transform.childCount ; ++i)
			{
				cardPageManager.transform.GetChild(i).gameObject.SetActive(false);
			}
			enableClose = cardPageManager.GetComponent<UIPageManager>().EndCurrentPage(activeIndex == nextIndex);
			if(enableClose)
				StartCoroutine(WaitForClosePage(nextIndex, UIAnimationControler.TitleLeftMoveTime, nextIndex != 6));
			break;
		case 2:
			enableClose = gachaPageManager.GetComponent<GachaPageManager>().EndCurrentPage(activeIndex == nextIndex);
			if(enableClose)
				StartCoroutine(WaitForClosePage(nextIndex, UIAnimationControler.TitleLeftMoveTime, nextIndex != 6));
			break;
		case 3:
			enableClose = shopPageManager.GetComponent<ShopPageManager>().EndCurrentPage(activeIndex == nextIndex);
			if(enableClose)
				StartCoroutine(WaitForClosePage(nextIndex, UIAnimationControler.TitleLeftMoveTime, nextIndex != 6));
			break;
		case 4:
			StartCoroutine(WaitForClosePage(nextIndex, 0f, nextIndex != 6));
			break;
		case 5:
			enableClose = otherListManager.GetComponent<UIPageManager>().EndCurrentPage(activeIndex == nextIndex);
			if(enableClose)
				StartCoroutine(WaitForClosePage(nextIndex, UIAnimationControler.TitleLeftMoveTime, nextIndex != 6));
			break;
		case 6:
			enableClose = catHouseManager.GetComponent<CatHousePage>().EndCurrentPage(activeIndex == nextIndex);
			if(enableClose)
				StartCoroutine(WaitForClosePage(nextIndex, UIAnimationControler.TitleLeftMoveTime, nextIndex != 6));
			break;
		default:
			StartCoroutine(WaitForClosePage(nextIndex, 0f, nextIndex != 6));
			break;
		}
	}
	
	IEnumerator WaitForClosePage(int nextIndex, float waitSec, bool isBackground){
		yield return new WaitForSeconds(waitSec);
		ShowPage(nextIndex);
		EnableBackground(isBackground);
	}
	
	/// <summary>
	/// Opens page 5 without ShowPage, so label colours are left alone and TitleLeftBtnEnable makes
	/// the next switch whiten label 6; child 0 is the inviter list.
	/// </summary>
	void ShowFriendPage(){
		EnableBackground(true);
		HideAll();
		Pages[5].active = true;
		ActivePageID = 5;
		TitleLeftBtnEnable = true;
		StartCoroutine(_DelayedOtherPageShowChild(0, 0f));
	}
	
	void ShowMailPage(){
		EnableBackground(true);
			HideAll();
			Pages[5].active = true;
			ActivePageID = 5;
			TitleLeftBtnEnable = true;
			StartCoroutine(_DelayedOtherPageShowChild(1, 0.1f));
		if(UIPlayerManager.Instance.NewPlayer && NewPlayerTeaching.Instance.CurrentStage == 4)
		{
			NewPlayerTeaching.Instance.GetCurrentCreat().GetComponent<MailTeaching>().ShowEnterMailBox();
		}
	}

	public void ShowPageInvitationInfo()
	{
		HideAll();
		ActivePageID = 7;
		m_InvitationInfo = NGUITools.AddChild(this.gameObject, InvitationInfoRef);
		m_InvitationInfo.transform.localPosition = new Vector3(0f, 0f, -2f);
		InvitationInfoManager InvItem = m_InvitationInfo.GetComponent<InvitationInfoManager>();
		UIButtonMessage Btn =InvItem.BackBtnRef.GetComponent<UIButtonMessage>();
		Btn.target = this.gameObject;
		Btn.functionName ="ShowPage7";
		InvItem.GetComponent<UIAnimationControler>().PlayUIAnimation(true);
		InvItem.sInviteCodeRef.text = InviteCode;
		InvItem.iInvitePlayerCountsRef.text = string.Empty + InvitePlayerCounts + "/30";
		InvItem.SetMemberCount(InvitePlayerCounts);
		InvItem.CardTexture.mainTexture = AssetModel.Instance.GetAsset("209003002") as Texture;
		//檢查邀請獎勵
		//檢查獎勵時間
		string strData = PlayerPrefs.GetString(UIPlayerManager.Instance.AccountStr + "CheckInvitationReward",string.Empty);

		// The reward check is sent at most once per 5 seconds per account: the last send time is
		// stored as DateTime ticks in PlayerPrefs, so a stamp 3 seconds old skips the send and one
		// 6 seconds old sends and restamps.
		if(strData == string.Empty)
		{
			ServerAssist.Instance.SendCheckInviteCodeRewardMsg();
			PlayerPrefs.SetString(UIPlayerManager.Instance.AccountStr + "CheckInvitationReward",System.DateTime.Now.Ticks.ToString());
		}
		else
		{
			System.DateTime DT = new System.DateTime(System.Convert.ToInt64(strData));
			System.TimeSpan TS = new System.TimeSpan(System.DateTime.Now.Ticks - DT.Ticks);
			if(TS.TotalSeconds >5)
			{
				ServerAssist.Instance.SendCheckInviteCodeRewardMsg();
				PlayerPrefs.SetString(UIPlayerManager.Instance.AccountStr + "CheckInvitationReward",System.DateTime.Now.Ticks.ToString());
			}
		}
	}

	void GetServerInviteinfo()
	{
		// Each call replaces the receiver's invite callback with GetInviteinfo before sending the
		// request, whose reply is stored for ShowPageInvitationInfo.
		ServerMsgReciver.Instance.OnGetInviteCode = new ServerMsgReciver.GetInviteCode(GetInviteinfo);
		ServerAssist.Instance.SendGetInviteCodeMsg();
	}

	void GetInviteinfo(int iErrorCode, string sInviteCode, int iInvitePlayerCounts)
	{
		ErrorCode = iErrorCode;
		InviteCode = sInviteCode;
		InvitePlayerCounts = iInvitePlayerCounts;
	}

	

	void _OnCatHomeFunctionCallback()
	{
		// Both close handlers are detached first so this runs once, then the page closes toward
		// page 6.
		if((bool)UIContactMainControl.Instance)
			UIContactMainControl.Instance.OnPageClose=null;
		if((bool)UIMailBoxMainControl.Instance)
			UIMailBoxMainControl.Instance.OnPageClose=null;
		
		CloseCurrentPage(ActivePageID, 6);
	}

	IEnumerator _DelayedOtherPageShowChild(int childIndex, float waitSec){
		yield return new WaitForSeconds(waitSec);
		
		if(Pages != null){
			if(Pages.Length >= 5){
				if(Pages[5] != null){
					OtherListManager olm = Pages[5].GetComponent<OtherListManager>();
					if(childIndex == 0){
						// Child 0 opens the inviter list and any other index the mail page, each
						// hooking its close event to return to page 6.
						olm.SendMessage("ShowInviterList");
						if((bool)UIContactMainControl.Instance)
							UIContactMainControl.Instance.OnPageClose=new UIContactMainControl.PageCloseEvent(_OnCatHomeFunctionCallback);
					}else{
						olm.SendMessage("ShowMailPage");
						if((bool)UIMailBoxMainControl.Instance)
							UIMailBoxMainControl.Instance.OnPageClose=new UIMailBoxMainControl.PageCloseEvent(_OnCatHomeFunctionCallback);
					}
				}
			}
		}
	}
	
	public void SetActivePageID(int pageID){
		ActivePageID = pageID;
		// Only -1 resets every label to white; other IDs are stored without recolouring.
		if(pageID == -1)
		{
			for(int i = 0 ; i < mainMenuLabels.Count ; ++i)
			{
				if(mainMenuLabels[i] != null)
				{
					
					if(mainMenuLabels[i].GetComponent<UILabel>() != null)
						mainMenuLabels[i].GetComponent<UILabel>().color = new Color( 1f,1f,1f,1f);
				}
			}
		}
	}
	
	IEnumerator ChangePageEnable(float waitSec){
		changeEnable = false;
		yield return new WaitForSeconds(waitSec);
		changeEnable = true;
	}
}
