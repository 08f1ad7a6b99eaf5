/*
 * Fills the share page, where the player hands out an invite code. Awake sets the fixed labels
 * from the string table, each OnPageShow writes the player's AccountID into the invite-ID label
 * and plays the enter animation, and LeaveFunction plays the exit animation.
 */
using UnityEngine;

public class UISharePageProperty : MonoBehaviour
{
    public NGUIControlLabel m_TitleLabel;
    public NGUIControlLabel m_BackLabel;

    public UILabel m_MyInviteIDLabel;
    public UILabel m_InviteIDLabel;
    public UILabel m_SendWayLabel;
    public UILabel m_DescriptionLabel;
    public NGUIControlLabel m_SendButtonLabel;

    public UIAnimationControler uiAnimControler;

    /// <summary>
    /// Write-only setters; Unity's bool conversion skips the write when the label is missing or
    /// destroyed.
    /// </summary>
    public string InviteID
    {
        set
        {
            if (m_InviteIDLabel)
                m_InviteIDLabel.text = value;
        }
    }

    public string Description
    {
        set
        {
            if (m_DescriptionLabel)
                m_DescriptionLabel.text = value;
        }
    }

    /// <summary>
    /// The ID is set on every show, so it follows the current SelfData.
    /// </summary>
    void OnPageShow()
    {
        // the id friends search this player by
        InviteID = UIPlayerManager.Instance.SelfData.AccountID;
        // play animation
        this.uiAnimControler.PlayUIAnimation(true);
    }

    // Use this for child
    void Awake()
    {

        if (m_TitleLabel != null)
            m_TitleLabel.text = Game.StaticData.Instance.FindString(713);

        if (m_MyInviteIDLabel != null)
            m_MyInviteIDLabel.text = Game.StaticData.Instance.FindString(734); //我的邀請碼

        if (m_SendWayLabel != null)
            m_SendWayLabel.text = string.Empty; //傳送方式

        string strDescription = Game.StaticData.Instance.FindString(735);
         if (m_DescriptionLabel != null)
            m_DescriptionLabel.text = strDescription.Replace(@"<br>", "\n"); //請把我的邀請碼給給予你的朋友

        if (m_SendButtonLabel != null)
            m_SendButtonLabel.text = Game.StaticData.Instance.FindString(408); //送出
    }

    void OnDestroy()
    {
        MRelease.ClearAllObjectPoint(this);
    }


    public void LeaveFunction()
    {
        uiAnimControler.PlayUIAnimation(false);
    }
}
