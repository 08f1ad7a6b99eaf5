/*
 * Shows a scrollable list of support contacts for a level and reports which one the player picks.
 * ShowSupportList must be called first, because it creates m_SupportButtons. The static friend and
 * stranger lists act as a cache shared by every instance: they are refilled from
 * CGameContactManager when either list is empty or a refresh is forced, and otherwise reused.
 * GenerateSupportItem builds the first DelaySupportNum buttons at once, and AddSupportFriend
 * builds the rest after a delay. Choosing a button or going back plays the exit animation, waits,
 * fires the matching delegate and then destroys this page's GameObject.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Game;
using Game.Contact;

public class SupportList : MonoBehaviour
{

    /// <summary>
    /// Pairs a contact with the type it was shown as; the type is Friend when the contact is found
    /// in m_FriendList, otherwise Stranger.
    /// </summary>
    public sealed class SupportInfo
    {
        public CContactInfo contactInfo = null;
        public CContactSystem.EContactType type = CContactSystem.EContactType.undefined;
    }

    public delegate void BackEvent();
    public delegate void CallBackDelegate();
    /// <summary>
    /// Receives the chosen contact and the Friend or Stranger type that GenerateSupportItem or
    /// AddSupportFriend gave it.
    /// </summary>
    public delegate void SupportSelected(CContactInfo cContactInfo, CContactSystem.EContactType supportType);

    /// <summary>
    /// Button instances in display order, strangers first and then friends; OnDestroy destroys all
    /// of them.
    /// </summary>
    private List<GameObject> m_SupportButtons;

    //================ Resource Ref ====================//

    public GameObject supportButtonRef = null;
    public GameObject cardInforationRef = null;
    public GameObject list = null;
    public GameObject titleName = null;
    public GameObject titleShadow = null;
    public UIAnimationControler uiAnimControler = null;
    public ObjectStringManager stringManager = null;

    //================ Delegate ====================//

    public BackEvent OnBackEvent = null;
    public CallBackDelegate OnNewPlayerTeaching = null;
    public SupportSelected OnSupportSelected = null;

    //================ Test Data ====================//

    public static List<CContactInfo> m_FriendList = new List<CContactInfo>();
    /// <summary>
    /// Both lists are static, so contacts fetched by one page are reused by the next until a forced
    /// refresh replaces them.
    /// </summary>
    public static List<CContactInfo> m_StrangerList = new List<CContactInfo>();

    //================ Test Setting ====================//

    private static int DelaySupportNum = 10;
    /// <summary>
    /// Seconds AddSupportFriend waits before building the buttons past the first DelaySupportNum.
    /// </summary>
    private float DelaySupportWaitingTime = 1f;

    /// <summary>
    /// Cleared on the first support click and set again only after the exit wait, so a second click
    /// during the animation does nothing.
    /// </summary>
    private bool SupportBtnEnble = true;

    #region Unity Function

    void Start()
    {
        
    }
    /// <summary>
    /// Unregisters GetSupportsInfo so a reply that arrives after this page is gone is not delivered
    /// to it.
    /// </summary>
    void OnDestroy()
    {
        if (CGameContactManager.Instance)
        {
            CGameContactManager.Instance.UnRegisterGetHelperListHandler(GetSupportsInfo);
        }
        if (m_SupportButtons != null)
        {
            for (int i = 0; i < m_SupportButtons.Count; ++i)
            {
                Destroy(m_SupportButtons[i]);
            }
        }
        MRelease.ClearAllObjectPoint(this);
    }

    #endregion

    #region Page Function

    #region Page OnEnter

    public void ShowSupportList(string levelName)
    {
        stringManager.ShowStringContent();
        uiAnimControler.PlayTitleAnimation(true);
        titleName.GetComponent<UILabel>().text = levelName;
        titleShadow.GetComponent<UILabel>().text = levelName;
        m_SupportButtons = new List<GameObject>();
        ShowSuportList(false);
    }
 
    private void ShowSuportList(bool isForceRefresh)
    {
        list.GetComponent<ListManager>().ClearListItems();  // 確保呼叫到這個，下拉可以重新刷新
        m_SupportButtons.Clear();
        // Routes the back button to OnBackButtonClick by method name.
        UISceneManager.Instance.SetBackPage(this.gameObject, "OnBackButtonClick");
        // A fetch happens on a forced refresh or when either cached list is empty, so a player
        // with strangers but no friends fetches every time.
        if (isForceRefresh || m_StrangerList.Count == 0 || m_FriendList.Count == 0)
        {
            ServerMsgReciver.Instance.ShowWaitingPage();
            CGameContactManager.Instance.RegisterGetHelperListHandler(GetSupportsInfo);
            CGameContactManager.Instance.GetHelperList();
        }
        else 
        {
            GetSupportsInfoAready();
        }
    }
    
    private void GetSupportsInfoAready()
    {
        GenerateSupportItem();
    }

    /// <summary>
    /// Server reply handler: a contact type missing from the pack leaves that cached list as it
    /// was, and unregistering makes this a one-shot handler.
    /// </summary>
    private void GetSupportsInfo(CContactInfoListPack pack)
    {
        ServerMsgReciver.Instance.HideWaitingPage();
        CContactInfoList friendInfoList = pack.GetContactInfoList(CContactSystem.EContactType.Friend);
        if ( friendInfoList != null)
        {
            m_FriendList = friendInfoList.ToList();
        }
        CContactInfoList strangerInfoList = pack.GetContactInfoList(CContactSystem.EContactType.Stranger);
        if (strangerInfoList != null)
        {
            m_StrangerList = strangerInfoList.ToList();
        }
        CGameContactManager.Instance.UnRegisterGetHelperListHandler(GetSupportsInfo);
        GenerateSupportItem();
    }

    private IEnumerator LoadStrangerTexture(List<CContactInfo> strangerList)
    {
        List<string> bodyTexture = new List<string>();
        for (int i = 0; i < strangerList.Count; ++i)
        {
            CardInfo cardInfo = StaticData.Instance.FindCardInfo (strangerList [i].ContactCardInfo.InfoID);
            bodyTexture.Add((cardInfo.m_DisplayData.m_HeadID + 1).ToString());
        }
        yield return StartCoroutine(BodyTextureLoader.Instance.UpdateBodyTextureInceptTask(bodyTexture));
        GenerateSupportItem();
    }

    /// <summary>
    /// Example: 4 strangers and 3 friends make 7 contacts, fewer than 10, so DelaySupportNum
    /// becomes 7 and all buttons are built here; with 25 contacts the first 10 are built now and
    /// the other 15 by AddSupportFriend a second later.
    /// </summary>
    private void GenerateSupportItem()
    {
        List<CContactInfo> combineList = new List<CContactInfo>();
        combineList.AddRange(m_StrangerList);
        combineList.AddRange(m_FriendList);

        if (combineList.Count < DelaySupportNum)
        {
            DelaySupportNum = combineList.Count; 
        }
        else 
        {
            StartCoroutine(AddSupportFriend());
        }
        
        for (int i = 0; i < DelaySupportNum; ++i)
        {
            SupportInfo info = new SupportInfo();
            info.contactInfo = combineList[i];
            // A contact present in both lists is marked Friend, because only m_FriendList is
            // checked.
            if (m_FriendList.Exists(x => x.Equals(combineList[i])))
            {
                info.type = CContactSystem.EContactType.Friend;
            }
            else
            {
                info.type = CContactSystem.EContactType.Stranger;
            }
            GameObject go = (GameObject)Instantiate(supportButtonRef);
            go.GetComponent<SupportButton>().ShowSupportButton(info);
            // The button sends its click to OnSupportButtonClick on this object by name.
            go.GetComponent<SupportButton>().buttonMsg.target = gameObject;
            go.GetComponent<SupportButton>().buttonMsg.functionName = "OnSupportButtonClick";
            // Lets a drag that starts on the button scroll the list's draggable panel.
            UIDragPanelContents content = go.AddComponent<UIDragPanelContents>();
            content.draggablePanel = list.GetComponentInChildren<UIDraggablePanel>();
            Destroy(go.GetComponent("UIPanel"));
            m_SupportButtons.Add(go);
        }
        
        list.GetComponent<ListManager>().AddObjectsToList(m_SupportButtons);


        List<GameObject> animationObjects = new List<GameObject>();
        // Only the first batch of buttons gets the entry animation here.
        for (int i = 0; i < DelaySupportNum; i++ )
        {
            animationObjects.Add(m_SupportButtons[i].GetComponent<SupportButton>().animationObject);
        }

        uiAnimControler.menuBtns = animationObjects;
        uiAnimControler.PlayUIAnimation(true);

        // Fired once, then cleared, so a tutorial step hooked here runs after whichever batch of
        // buttons finishes first.
        if (OnNewPlayerTeaching != null)
        {
            OnNewPlayerTeaching();
            OnNewPlayerTeaching = null;
        }
    }

    private void ShowCardInfo(Card card)
    {
        // New players get no card popup on a long press.
        if (card != null && !UIPlayerManager.Instance.NewPlayer)
        {
            GameObject go = NGUITools.AddChild(gameObject, cardInforationRef);
            // The negative z places the popup in front of the list.
            go.transform.localPosition = new Vector3(0, 0, -200);
            CardInformation cInfo = go.GetComponent<CardInformation>();
            cInfo.ShowCardInfomation(card, 0);
        }
    }
  
    #endregion
    #region Page OnLeave

    void OnSortButtonClick()
    {
        bool isForceRefresh = true;
        ShowSuportList(isForceRefresh);  
    }

    void OnSupportButtonClick(GameObject item)
    {
        if (SupportBtnEnble)
        {
            SupportBtnEnble = false;

            // Waits the title slide-out time before reporting the selection.
            StartCoroutine(SupportSelectWork(item.GetComponent<SupportButton>().Support, UIAnimationControler.TitleLeftMoveTime));
        }
    }

    void OnSupportButtonLongPress(GameObject item)
    {
        ShowCardInfo(item.GetComponent<SupportButton>().Support.contactInfo.ContactCardInfo.ToGameCard()); 
    }

    public void OnBackButtonClick()
    {
        CallBackDelegate callBackDelegate = new CallBackDelegate(OnBackEvent);
        StartCoroutine(PageLeaveFunction(UIAnimationControler.TitleLeftMoveTime, callBackDelegate));
    }
    
    #endregion
    #region Function

    /// <summary>
    /// Rebuilds the combined list from the static lists as they are after the wait and creates
    /// buttons from index DelaySupportNum to the end.
    /// </summary>
    private IEnumerator AddSupportFriend()
    {
        yield return new WaitForSeconds(DelaySupportWaitingTime);
        
        List<CContactInfo> combineList = new List<CContactInfo>();
        combineList.AddRange(m_StrangerList);
        combineList.AddRange(m_FriendList);

        for (int i = DelaySupportNum; i < combineList.Count; ++i)
        {
            SupportInfo supportInfo = new SupportInfo();
            supportInfo.contactInfo = combineList[i];
            if (m_FriendList.Exists(x => x.Equals(combineList[i])))
            {
                supportInfo.type = CContactSystem.EContactType.Friend;
            }
            else
            {
                supportInfo.type = CContactSystem.EContactType.Stranger;
            }
            GameObject go = (GameObject)Instantiate(supportButtonRef);
            go.GetComponent<SupportButton>().ShowSupportButton(supportInfo);
            go.GetComponent<SupportButton>().buttonMsg.target = gameObject;
            go.GetComponent<SupportButton>().buttonMsg.functionName = "OnSupportButtonClick";
            UIDragPanelContents content = go.AddComponent<UIDragPanelContents>();
            content.draggablePanel = list.GetComponentInChildren<UIDraggablePanel>();
            Destroy(go.GetComponent("UIPanel"));
            m_SupportButtons.Add(go);
        }

        list.GetComponent<ListManager>().AddObjectsToList(m_SupportButtons);

        List<GameObject> animationObjects = new List<GameObject>();
        for(int i = DelaySupportNum;i<m_SupportButtons.Count;i++ )
        {
            animationObjects.Add(m_SupportButtons[i].GetComponent<SupportButton>().animationObject);
        }
        uiAnimControler.menuBtns = animationObjects;
         
        if(OnNewPlayerTeaching != null)
        {
            OnNewPlayerTeaching();
            OnNewPlayerTeaching = null;
        }
        
    }

    /// <summary>
    /// Runs the exit animation, waits waitSec, re-enables support clicks, reports the choice and
    /// destroys the page.
    /// </summary>
    private IEnumerator SupportSelectWork(SupportInfo info, float waitSec)
    {
        uiAnimControler.PlayUIAnimation(false);
        yield return new WaitForSeconds(waitSec);
        SupportBtnEnble = true; //確保這頁的按鈕效果做完才會能在按下一次。
        if (OnSupportSelected != null)
        {
            OnSupportSelected(info.contactInfo, info.type);
        }
        SelfDestroyFunction();

    }

    /// <summary>
    /// Same exit sequence as SupportSelectWork, but calls leaveFunction instead of reporting a
    /// choice.
    /// </summary>
    private IEnumerator PageLeaveFunction(float waitSec, CallBackDelegate leaveFunction)
    {
        uiAnimControler.PlayUIAnimation(false);
        yield return new WaitForSeconds(waitSec);
        if (leaveFunction != null)
        {
            leaveFunction();
        }
        SelfDestroyFunction();
    }

    private IEnumerator PageLeaveFunction(float waitSec)
    {
        uiAnimControler.PlayUIAnimation(false);
        yield return new WaitForSeconds(waitSec);
        SelfDestroyFunction();
    }

    // for 斷線處理
    void OnDisable()
    {
        // Disabling the page, as a disconnect does, destroys it outright.
        SelfDestroyFunction();
    }

    public void LeaveFunction()
    {
        // Clears the reconnect callback before leaving.
        ServerMsgReciver.Instance.AfterReconnect = null;
        StartCoroutine(PageLeaveFunction(UIAnimationControler.TitleLeftMoveTime));
    }

    private void SelfDestroyFunction()
    {
        Destroy(gameObject);
    }

    #endregion

    #endregion
}
