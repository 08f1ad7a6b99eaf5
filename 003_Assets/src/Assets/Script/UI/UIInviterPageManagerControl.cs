/*
 * Drives the inviter page of the contacts UI, where received invitations are accepted or removed.
 * An add or remove request first checks that the inviter exists, then caches the contact index and
 * the action. An add goes straight to OnConfirm, while a remove fills the confirm floating page
 * and shows it; that page's buttons route back to OnConfirm or OnCancel. OnConfirm replies to the
 * invitation, with true for add and false for remove, then clears the cached state, resets the
 * drag panel and hides floating pages. Leaving plays the exit animation before the main page
 * manager shows its default page.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Game.Contact;

public class UIInviterPageManagerControl : UIContactPageManagerControl
{
    public delegate void CallBackDelegate();

    public NGUIControlLabel m_TitleLabel;
    public NGUIControlLabel m_BackLabel;

    public NGUIControlLabel m_SortLabel; // sorting rule button

    public GameObject m_DragPanel;
    public UIPageManagerControl mainPageManager;

    /// <summary>
    /// Values are cast to int and used as page indices, so their order must match the page
    /// manager's page list.
    /// </summary>
    enum PagesID //corrspond with pages in the UIInviterPageManager so careful with the order
    {
        ContactDetail,
    }

    enum FloatingPagesID //corrspond with floating pages in the UIInviterPageManager so careful with the order
    {
        Confirm,
        Result,
    }

    enum ActionType
    {
        /// <summary>
        /// undefined pairs with cachedContactID == -1 to mean no action is pending.
        /// </summary>
        undefined = -1,
        AddContact, //add contact
        RemoveContact,  //remove contact
    }

   ActionType SelectActionType = ActionType.undefined;

    /// <summary>
    /// Inviter index from the last add or remove request; -1 when nothing is pending.
    /// </summary>
    int cachedContactID = -1;

    void OnPageShow()
    {
        // Registers OnBack as this page's back handler each time the page is shown.
        UISceneManager.Instance.SetBackPage(this.gameObject, "OnBack");
        RefreashDragPanel();

        // play animation
        this.uiAnimControler.PlayUIAnimation(true);
    }

    // Use this for initialization
    void Awake()
    {
        if (m_PageManager == null)
        {
            // Falls back to a page manager on the same object when none is assigned.
            m_PageManager = this.GetComponent<UIPageManagerControl>();
        }

        ContactPageType = ContactType.Inviter;

        // set label
        if (m_TitleLabel != null)
            m_TitleLabel.text = Game.StaticData.Instance.FindString(711); //邀請面板(Invite board)
        if (m_BackLabel != null)
            m_BackLabel.text = Game.StaticData.Instance.FindString(105); //返回(Back)
        if (m_SortLabel != null)
        {
            //change the menu's label
            m_SortLabel.text = UIContactMainControl.Instance.SortingRuleName;
        }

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

    //refresh the inviter list
    public override void Refresh()
    {
        if (UIContactMainControl.Instance != null)
        {
            List<GameObject> inviterList = UIContactMainControl.Instance.RefreshInviter();

            List<GameObject> AnimList = new List<GameObject>();

            for (int i = 0; i < inviterList.Count; i++)
            {
                // Gathers each inviter bar's animationObject so the page animation also moves the
                // list rows; every bar needs a UIContactInfoBarProperty.
                AnimList.Add(inviterList[i].GetComponent<UIContactInfoBarProperty>().animationObject);
            }

            uiAnimControler.menuBtns = AnimList;
        }
    }

    //show friend detail by id
    public override void OnShowContactDetail(int id)
    {
        if (m_PageManager == null)
            return;

        print("contact: waiting implement\n(show friend detail by id)");

        if (UIContactMainControl.Instance != null)
        {
            UIContactMainControl.Instance.ReadInviterInfoByIndex(id);
        }
    }

    //add contact by id
    public override void OnAddContact(int id)
    {
        if (m_PageManager == null)
            return;

        cachedContactID = id;
        SelectActionType = ActionType.AddContact;

        // If the inviter is gone, the cached state is rolled back so no stale action stays
        // pending.
        CContactInfo info = UIContactMainControl.Instance.GetInviterInfo(id);
        if (info == null)
        {
            cachedContactID = -1;
            SelectActionType = ActionType.undefined;
            return;
        }

        // An add skips the confirm popup; OnConfirm ignores its sender, so null is enough.
        OnConfirm( null );
    }

    //remove contact by id
    public override void OnRemoveContact(int id)
    {
        if (m_PageManager == null)
            return;

        cachedContactID = id;
        SelectActionType = ActionType.RemoveContact;

        CContactInfo info = UIContactMainControl.Instance.GetInviterInfo(id);
        if (info == null)
        {
            cachedContactID = -1;
            SelectActionType = ActionType.undefined;
            return;
        }

        // The remove path fills the confirm popup's text and contact info before showing it.
        ConfirmActionUIProperty.Title           = Game.StaticData.Instance.FindString(724);
        ConfirmActionUIProperty.Description     = Game.StaticData.Instance.FindString(725);

        // Setup confirm and cancel button
        ConfirmActionUIProperty.Confirm = Game.StaticData.Instance.FindString(101);
        ConfirmActionUIProperty.Cancel = Game.StaticData.Instance.FindString(108);
        // 填入朋友訊息
        ConfirmActionUIProperty.ContactInfoProperty.AssignContactInfo(info);
        m_PageManager.ShowFloatingPage((int)FloatingPagesID.Confirm);
    }

    //confirm add/remove contact
    public void OnConfirm( UIContactConfirmActionPageProperty sender)
    {
        // A confirm with nothing pending does nothing, for example a second confirm after the
        // state has already been cleared.
        if (SelectActionType == ActionType.undefined || cachedContactID == -1)
            return;

        print("contact: waiting implement\n(confirm add/remove contact)");
        
        if (UIContactMainControl.Instance != null)
        {
            switch (SelectActionType)
            {
                case ActionType.AddContact: 
                    // The bool passed to ReplyInviterByIndex is true for an add and false for a
                    // remove.
                    UIContactMainControl.Instance.ReplyInviterByIndex(cachedContactID, true);
                    break;
                case ActionType.RemoveContact: 
                    UIContactMainControl.Instance.ReplyInviterByIndex(cachedContactID, false);
                    break;
            }
        }

        // clear state
        SelectActionType = ActionType.undefined;
        cachedContactID = -1;
        RefreashDragPanel();

        // hide all floats
        m_PageManager.HideFloatPages();
    }

    // cancel add/remove contact
    public void OnCancel( UIContactConfirmActionPageProperty sender )
    {
        // clear state
        SelectActionType = ActionType.undefined;
        cachedContactID = -1;
        RefreashDragPanel();

        // no save
        m_PageManager.ShowDefaultPage();
    }
    /************************************************************/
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


    //signal that add contact is success
    public void OnAddContactSuccess(CContactInfo _info)
    {
        if (_info == null)
            return;

        // Show add friend success message
        ResultUIProperty.Title = ConfirmActionUIProperty.Cancel = Game.StaticData.Instance.FindString(718); 
        ResultUIProperty.Description        = Game.StaticData.Instance.FindString(719);
        
        m_PageManager.ShowFloatingPage((int)FloatingPagesID.Result);
    }

    //signal that target's invitation list is full
    public void OnAddContactInviteeTooMany(CContactInfo _info)
    {
        if (_info == null)
            return;

        ResultUIProperty.Title              = Game.StaticData.Instance.FindString(722);
        ResultUIProperty.Description        = Game.StaticData.Instance.FindString(723);
        m_PageManager.ShowFloatingPage((int)FloatingPagesID.Result);
    }

    //signal that my friend list is full
    public void OnAddContactInviterTooMany(CContactInfo _info)
    {
        if (_info == null)
            return;
        ResultUIProperty.Title              = Game.StaticData.Instance.FindString(720);
        ResultUIProperty.Description        = Game.StaticData.Instance.FindString(721);
        // Of the three result messages, only this one also sets the confirm button text.
        ResultUIProperty.Confirm = Game.StaticData.Instance.FindString(101);
        m_PageManager.ShowFloatingPage((int)FloatingPagesID.Result);
    }

    // return this page
    void OnBack()
    {
        // The main page manager's default page is shown only after the exit animation has had
        // TitleLeftMoveTime to play.
        CallBackDelegate leavePage = new CallBackDelegate(mainPageManager.ShowDefaultPage);
        StartCoroutine(LeavePageDelay(UIAnimationControler.TitleLeftMoveTime, leavePage));
    }

    /************************************************************/
    //handle the extend panel's clipping region and offset when list up data
    private void RefreashDragPanel()
    {
        //drag panel relative pos to scroll view
        Vector3 extendPanelLocalPos = m_DragPanel.transform.localPosition;
        // Dragging in NGUI moves the panel and offsets its clip range, so both are reset together
        // to return the list to its starting scroll position.
        m_DragPanel.transform.localPosition = new Vector3(extendPanelLocalPos.x, 0, extendPanelLocalPos.z);

        //reset the revealing range of scroll view
        Vector4 extendPanelClipRange = m_DragPanel.GetComponent<UIPanel>().clipRange;
        extendPanelClipRange.y = -45f;
        m_DragPanel.GetComponent<UIPanel>().clipRange = extendPanelClipRange;
    }

    /************************************************************/
    IEnumerator LeavePageDelay(float waitSec, CallBackDelegate function)
    {
        // The exit animation starts first; the callback runs after the wait and is skipped when
        // null.
        uiAnimControler.PlayUIAnimation(false);
        yield return new WaitForSeconds(waitSec);
        if (function != null)
            function();
    }

    public void LeaveFunction()
    {
        // Plays the exit animation without leaving the page.
        uiAnimControler.PlayUIAnimation(false);
    }
}
