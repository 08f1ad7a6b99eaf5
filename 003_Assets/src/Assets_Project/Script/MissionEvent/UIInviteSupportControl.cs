/*
 * Shows a contact on the ask page through OnShow. Confirming sends a friend invite through
 * CGameContactManager, switches to the result page and fires onConfirmCallback. Cancel and OK both
 * go through Finish, which fires onFinishCallback and destroys the object. OnShow has to be called
 * before confirming, because the contact it stores is what gets invited.
 */
using UnityEngine;
using Game.Contact;

// 任務結束後的邀請助戰者頁：顯示本次助戰者，確認後送出好友邀請，結束時回呼
public class UIInviteSupportControl : MonoBehaviour
{
    public delegate void ConfirmCallback();
    public delegate void FinishCallback();

    public ConfirmCallback onConfirmCallback;
    public FinishCallback onFinishCallback;

    public UIContactInfoBarProperty supportInfoBar;    // 助戰者資訊
    public GameObject askPage;                         // 是否邀請為好友
    public GameObject resultPage;                      // 已送出邀請

    private CContactInfo m_SupportInfo = null;

    void OnDestroy()
    {
        MRelease.ClearAllObjectPoint(this);
    }

    public void OnShow(CContactInfo supportInfo)
    {
        m_SupportInfo = supportInfo;
        if (supportInfoBar != null)
        {
            supportInfoBar.AssignContactInfo(supportInfo);
        }
        NGUITools.SetActive(askPage, true);
        NGUITools.SetActive(resultPage, false);
    }

    // 邀請為好友
    void OnConfirmClick()
    {
        // With no stored contact or no manager instance the invite is skipped, yet the page still
        // switches to the result view and the confirm callback still fires.
        if (m_SupportInfo != null && CGameContactManager.Instance != null)
        {
            CGameContactManager.Instance.InviteFriend(m_SupportInfo);
        }
        NGUITools.SetActive(askPage, false);
        NGUITools.SetActive(resultPage, true);

        if (onConfirmCallback != null)
        {
            onConfirmCallback();
        }
    }

    // 不邀請
    void OnCancelClick()
    {
        Finish();
    }

    // 關閉結果
    void OnOKClick()
    {
        Finish();
    }

    void Finish()
    {
        if (onFinishCallback != null)
        {
            onFinishCallback();
        }
        Destroy(this.gameObject);
    }
}
