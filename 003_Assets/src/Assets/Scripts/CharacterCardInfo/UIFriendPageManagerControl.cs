using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Game.Contact;

// Friend list page of the contact page: show a friend's card, delete a friend, change the sorting rule
public class UIFriendPageManagerControl : UIContactPageManagerControl
{
    public delegate void CallBackDelegate();

    public NGUIControlLabel m_TitleLabel;
    public NGUIControlLabel m_BackLabel;

    public NGUIControlLabel m_SortLabel; // sorting rule button

    public UIPageManagerControl mainPageManager;

    enum FloatingPagesID //corrspond with floating pages in the UIFriendPageManager so careful with the order
    {
        Confirm,
        Result,
    }

    int cachedContactID = -1;

    // false while UIContactMainControl.RefreshFriend still has the rest of a long list to add
    public bool IsRefreshAgain { get; set; }

    public override void OnPageShow()
    {
        UISceneManager.Instance.SetBackPage(this.gameObject, "OnBack");

        // play animation
        this.uiAnimControler.PlayUIAnimation(true);
    }

    void Awake()
    {
        if (m_PageManager == null)
        {
            m_PageManager = this.GetComponent<UIPageManagerControl>();
        }

        ContactPageType = ContactType.Friend;

        // set label
        if (m_TitleLabel != null)
            m_TitleLabel.text = Game.StaticData.Instance.FindString(710);
        if (m_BackLabel != null)
            m_BackLabel.text = Game.StaticData.Instance.FindString(105);
        if (m_SortLabel != null)
            m_SortLabel.text = UIContactMainControl.Instance.SortingRuleName;

        //set pop up handler
        m_ConfirmActionProperty.onConfirm = OnConfirm;
        m_ConfirmActionProperty.onCancel = OnCancel;
        m_ResultProperty.onConfirm = OnResultOK;
    }

    void OnDestroy()
    {
        MRelease.ClearAllObjectPoint(this);
    }

    void OnResultOK( UIContactResultPageProperty sender )
    {
        m_PageManager.ShowDefaultPage();
    }

    //refresh the friend list
    public override void Refresh()
    {
        if (UIContactMainControl.Instance == null)
            return;

        IsRefreshAgain = true;
        UIContactMainControl.Instance.OnRefreshFriendDelayInfo = OnRefreshFriendDelay;
        List<GameObject> friendList = UIContactMainControl.Instance.RefreshFriend();
        if (friendList != null)
            SetAnimationList(friendList);
    }

    // the rest of a long friend list has been added
    void OnRefreshFriendDelay(List<GameObject> friendList)
    {
        IsRefreshAgain = true;
        SetAnimationList(friendList);
    }

    void SetAnimationList(List<GameObject> friendList)
    {
        List<GameObject> AnimList = new List<GameObject>();
        for (int i = 0; i < friendList.Count; i++)
        {
            AnimList.Add(friendList[i].GetComponent<UIContactInfoBarProperty>().animationObject);
        }
        uiAnimControler.menuBtns = AnimList;
    }

    //show friend detail by id
    public override void OnShowContactDetail(int id)
    {
        if (m_PageManager == null)
            return;

        if (UIContactMainControl.Instance != null)
        {
            UIContactMainControl.Instance.ReadFriendInfoByIndex(id);
        }
    }

    //remove friend by id
    public override void OnRemoveContact(int id)
    {
        if (m_PageManager == null)
            return;

        CContactInfo info = UIContactMainControl.Instance.GetFriendInfo(id);
        if (info == null)
        {
            cachedContactID = -1;
            return;
        }
        cachedContactID = id;

        ConfirmActionUIProperty.Title           = Game.StaticData.Instance.FindString(714);
        ConfirmActionUIProperty.Description     = Game.StaticData.Instance.FindString(715);
        ConfirmActionUIProperty.Confirm = Game.StaticData.Instance.FindString(101);
        ConfirmActionUIProperty.Cancel = Game.StaticData.Instance.FindString(108);
        // 填入朋友訊息
        ConfirmActionUIProperty.ContactInfoProperty.AssignContactInfo(info);
        m_PageManager.ShowFloatingPage((int)FloatingPagesID.Confirm);
    }

    //confirm remove friend
    public void OnConfirm( UIContactConfirmActionPageProperty sender )
    {
        if (cachedContactID == -1)
            return;

        if (UIContactMainControl.Instance != null)
        {
            UIContactMainControl.Instance.DeleteFriendByIndex(cachedContactID);
        }
        cachedContactID = -1;

        // hide all floats
        m_PageManager.HideFloatPages();
    }

    // cancel remove friend
    public void OnCancel( UIContactConfirmActionPageProperty sender )
    {
        cachedContactID = -1;
        m_PageManager.ShowDefaultPage();
    }

    //signal that the friend is deleted
    public void OnDeleteSuccess(CContactInfo _info)
    {
        if (_info == null)
            return;

        ResultUIProperty.Title              = Game.StaticData.Instance.FindString(716);
        ResultUIProperty.Description        = Game.StaticData.Instance.FindString(717);
        ResultUIProperty.Confirm = Game.StaticData.Instance.FindString(101);
        m_PageManager.ShowFloatingPage((int)FloatingPagesID.Result);
    }

    public void OnSortButtonClick()
    {
        if (UIContactMainControl.Instance != null)
        {
            //change the sortingRule
            UIContactMainControl.Instance.ChangeSortRule();

            //change the menu's label
            if (m_SortLabel != null)
                m_SortLabel.text = UIContactMainControl.Instance.SortingRuleName;
        }
    }

    // return this page
    void OnBack()
    {
        CallBackDelegate leavePage = new CallBackDelegate(mainPageManager.ShowDefaultPage);
        StartCoroutine(LeavePageDelay(UIAnimationControler.TitleLeftMoveTime, leavePage));
    }

    IEnumerator LeavePageDelay(float waitSec, CallBackDelegate function)
    {
        uiAnimControler.PlayUIAnimation(false);
        yield return new WaitForSeconds(waitSec);
        if (function != null)
            function();
    }
}
