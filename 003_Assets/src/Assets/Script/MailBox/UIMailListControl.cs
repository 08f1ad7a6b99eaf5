/*
 * Connects a ListManager of mail rows to the mailbox page. Add creates a row and points its
 * UIMailBarControl back here. A row click reaches ReadMail, which forwards that bar's MailIndex to
 * the page control. Clear, TableReposition and OnEnable ask the list manager to empty or re-lay
 * its table.
 */
using System;
using UnityEngine;

public class UIMailListControl : MonoBehaviour
{
    #region UI control member
    public ListManager m_listMgr;

    public UIMailBoxMainControl m_PageControl;

    public UIDraggablePanel m_dragPanel;

    public NGUIControlLabel m_counterLabel;
    #endregion

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// to clear all refrence
    /// </summary>
    void OnDestroy()
    {
        MRelease.ClearAllObjectPoint(this);
    }

    void Awake()
    {
        // Falls back to a ListManager on the same object when none was assigned in the inspector.
        if (m_listMgr == null)
        {
            m_listMgr = this.GetComponent<ListManager>();
        }
    }


    void OnEnable()
    {
        if (m_listMgr)
        {
            m_listMgr.AdjustTable = true;
        }
    }


    /// <summary>
    /// on listbar click
    /// </summary>
    /// <param name="sender"></param>
    public void ReadMail(GameObject sender)
    {
        int index;

        // Nothing happens when the clicked object is not one of this list's rows or has no
        // UIMailBarControl.
        if (!_IsValid(sender, out index))
        {
            return;
        }

        if (PageControl)
            PageControl.OnReadMailItem(index);
    }


    protected bool _IsValid(GameObject sender, out int index)
    {
        index = -1;

        if (m_listMgr == null || m_listMgr.Items == null || m_listMgr.Items.Count == 0)
            return false;

        // Finding the sender's position only checks membership. The result is replaced by the
        // bar's MailIndex, so a row at position 2 with MailIndex 7 yields 7.
        index = m_listMgr.Items.IndexOf(sender);

        if (index == -1)
            return false;

        UIMailBarControl mailControl = sender.GetComponent<UIMailBarControl>();

        if (mailControl == null)
            return false;

        index = mailControl.MailIndex;
        return true;
    }

    public void Clear()
    {
        if (m_listMgr == null)
            return;
        m_listMgr.ClearListItems();
    }

    public GameObject Add()
    {
        // Returns null when the manager, its item list or its item template is missing, or when no
        // item is created; callers must handle null.
        if (m_listMgr == null || m_listMgr.Items == null || m_listMgr.ItemReference == null) return null;
        var item = m_listMgr.AddListItem();
        if (item == null) return null;
        UIMailBarControl mailbarControler = item.GetComponent<UIMailBarControl>();
        if (mailbarControler != null)
        {
            mailbarControler.MailListControl = this;
        }
        return item;
    }

    public void TableReposition()
    {
        if (m_listMgr == null || m_listMgr.Items == null || m_listMgr.ItemReference == null)
            return;
        m_listMgr.AdjustTable = true;
        if (m_dragPanel)
        {
            m_dragPanel.Press(false);
        }
    }

    /// <summary>
    /// UI 管理器
    /// </summary>
    protected UIMailBoxMainControl PageControl { get { return m_PageControl; } }

    public string ListCounter
    {
        set
        {
            m_counterLabel.text = value;
        }
    }

}
