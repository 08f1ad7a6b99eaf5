/*
 * Binds one Mail to a row of the mail list. Setting MailItem copies the mail's index, read and
 * attachment flags, sender, title and date onto the row's UIMailBarProperty, and then picks the
 * attachment icon. ReadMail hands the row back to the owning UIMailListControl, which must be
 * assigned before a read can happen.
 */
using UnityEngine;
using Game;

public class UIMailBarControl : MonoBehaviour
{
    UIMailBarProperty m_UIProperty = null;
    UIMailListControl m_MailListControl = null;
    string m_sSysManager;
    int m_iMailIndex = -1;

    void Awake()
    {
        m_UIProperty = this.gameObject.GetComponent<UIMailBarProperty>();
        // Name shown when a mail has no sender; Awake must run before MailItem is set.
        m_sSysManager = Game.StaticData.Instance.FindString(737);
    }

    void OnDestroy()
    {
        MRelease.ClearAllObjectPoint(this);
    }

    // Read Mail
    // Called by UIMailBarProperty
    public void ReadMail()
    {
        if (MailListControl == null)
        {
            // With no owning list assigned, reading is ignored.
            return;
        }

        MailListControl.ReadMail(this.gameObject);
    }


    public Mail MailItem
    {
        set
        {
            if (value == null)
            {
                // A null mail leaves the row as it was.
                return;
            }

            // Set Index
            MailIndex = value.MailIndex;
            // Update Info
            UIProperty.IsNew        = !value.IsReaded;
            UIProperty.Received     = value.AttachmentGot;
            UIProperty.Sender       = string.IsNullOrEmpty(value.Sender) ? m_sSysManager : value.Sender; // 系統是寄件人為空字串
            UIProperty.Title        = value.Title;
            // ToShortDateString formats the date with the current culture.
            UIProperty.SendTime     = value.SendTime.ToShortDateString();

            // Icon
            SPHeadIcon headIconProperty = UIProperty.HeadIcon;
            // The card icon is hidden first so a reused row does not keep the previous mail's
            // card.
            headIconProperty.HideCardHeadIcon();

            if (value.IsAttached == true)
            {
                // 檢查該郵件所附帶的物件
                Mail.Attachment attachItem = value.m_Attachment;

                // Type 1 attachments show the card given by the attachment ID.
                if( attachItem.m_Type == 1 )
                {
                    CardInfo cardInfo = StaticData.Instance.FindCardInfo(attachItem.m_ID);
                    headIconProperty.ShowAsItem( cardInfo );
                }
                else
                {
                    string spritename = null;

                    // Any other type is used as an index into AttachmentIconName; out-of-range
                    // types pass a null sprite name.
                    if( attachItem.m_Type >= 0 && attachItem.m_Type < UIItemRelatedData.AttachmentIconName.Length )
                    {
                        spritename = UIItemRelatedData.AttachmentIconName[attachItem.m_Type];
                    }

                    headIconProperty.ShowAsItem(spritename);
                }
            }
        }
    }

    public int MailIndex
    {
        get
        {
            return m_iMailIndex;
        }

        set
        {
            m_iMailIndex = value;
        }
    }

    public UIMailListControl MailListControl
    {
        get
        {
            return m_MailListControl;
        }

        set
        {
            m_MailListControl = value;
        }
    }

    public UIMailBarProperty UIProperty
    {
        get
        {
            return m_UIProperty;
        }
    }

}
