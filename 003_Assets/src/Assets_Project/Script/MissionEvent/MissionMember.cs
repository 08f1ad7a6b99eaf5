/*
 * Shows the mission team page and leaves it once through one of two callbacks. ShowTeamInfo plays
 * the page animation, fills each team slot by index from the card list, shows or hides the support
 * card, and sets the support label from the contact type. The start button, the back button and
 * LeaveFunction all share m_IsPageOut and end in PageLeaveFunction. That coroutine plays the leave
 * animation, waits, calls the chosen callback and destroys the page.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Game;
using Game.Contact;

// 出擊隊伍頁：顯示隊伍卡片與助戰卡片，開始任務或返回助戰列表
public class MissionMember : MonoBehaviour
{
    #region Delegate
    public delegate void BackToSupportList();
    public delegate void StartMissionEvent();
    public delegate void CallBackDelegate();

    /// <summary>
    /// Both callbacks are optional, and StartMission and BackToList skip a null one. Either one
    /// runs only after the leave wait, just before this object is destroyed.
    /// </summary>
    public BackToSupportList OnBackToListFunction;
    public StartMissionEvent OnStartMissionFunction;
    #endregion

    public GameObject[] teamHeadIcons;     // 隊伍各欄位的 SPHeadIcon
    public GameObject supportHeadIcon;     // 助戰卡片的 SPHeadIcon
    public GameObject supportTypeLabel;    // 好友 / 路人
    public UIAnimationControler uiAnimControler;

    /// <summary>
    /// Set by the first of OnStartMissionClick, OnBackClick or LeaveFunction and never cleared, so
    /// every later call returns at once and the page leaves only once.
    /// </summary>
    private bool m_IsPageOut = false;

    void Start()
    {
    }

    void OnDestroy()
    {
        MRelease.ClearAllObjectPoint(this);
    }

    public void ShowTeamInfo(List<Card> teamCards, CContactCardInfo supportCard)
    {
        // With no type given, the switch takes its default case and the label is emptied.
        ShowTeamInfo(teamCards, supportCard, CContactSystem.EContactType.undefined);
    }

    public void ShowTeamInfo(List<Card> teamCards, CContactCardInfo supportCard, CContactSystem.EContactType supportType)
    {
        // The true argument is the counterpart of the false played in PageLeaveFunction before
        // leaving.
        uiAnimControler.PlayUIAnimation(true);

        // Slots follow teamHeadIcons, not teamCards. With 5 icons and 3 cards, slots 0 to 2 show
        // cards and slots 3 and 4 get the index-only call. Cards past the icon count are ignored,
        // and a null list or a null entry also gives the index-only call.
        for (int i = 0; i < teamHeadIcons.Length; i++)
        {
            SPHeadIcon headIcon = teamHeadIcons[i].GetComponent<SPHeadIcon>();
            if (teamCards != null && i < teamCards.Count && teamCards[i] != null)
            {
                headIcon.ShowCardHeadIcon(teamCards[i], i);
            }
            else
            {
                headIcon.ShowCardHeadIcon(i);
            }
        }

        // supportHeadIcon and supportTypeLabel are optional, and a null field skips its step.
        // Every entry of teamHeadIcons, by contrast, must carry an SPHeadIcon.
        if (supportHeadIcon != null)
        {
            SPHeadIcon headIcon = supportHeadIcon.GetComponent<SPHeadIcon>();
            if (supportCard != null)
            {
                headIcon.ShowCardHeadIcon(supportCard);
            }
            else
            {
                headIcon.HideCardHeadIcon();
            }
        }

        if (supportTypeLabel != null)
        {
            UILabel label = supportTypeLabel.GetComponent<UILabel>();
            switch (supportType)
            {
                case CContactSystem.EContactType.Friend:
                    label.text = StaticData.Instance.FindString(523);    //friend
                    break;
                case CContactSystem.EContactType.Stranger:
                    label.text = StaticData.Instance.FindString(522);    //stranger
                    break;
                default:
                    label.text = string.Empty;
                    break;
            }
        }
    }

    #region Button Click Event Handle
    void OnStartMissionClick()
    {
        if (m_IsPageOut)
            return;
        m_IsPageOut = true;
        // The flag is set before the coroutine starts, so a second click during the wait does
        // nothing.
        StartCoroutine(PageLeaveFunction(UIAnimationControler.TitleLeftMoveTime, new CallBackDelegate(StartMission)));
    }

    void OnBackClick()
    {
        if (m_IsPageOut)
            return;
        m_IsPageOut = true;
        StartCoroutine(PageLeaveFunction(UIAnimationControler.TitleLeftMoveTime, new CallBackDelegate(BackToList)));
    }

    void StartMission()
    {
        if (OnStartMissionFunction != null)
        {
            OnStartMissionFunction();
        }
    }

    void BackToList()
    {
        if (OnBackToListFunction != null)
        {
            OnBackToListFunction();
        }
    }
    #endregion

    public void LeaveFunction()
    {
        if (m_IsPageOut)
            return;
        m_IsPageOut = true;
        // Leaves without a callback, so neither OnStartMissionFunction nor OnBackToListFunction is
        // called.
        StartCoroutine(PageLeaveFunction(UIAnimationControler.TitleLeftMoveTime, null));
    }

    IEnumerator PageLeaveFunction(float waitSec, CallBackDelegate leaveFunction)
    {
        uiAnimControler.PlayUIAnimation(false);
        yield return new WaitForSeconds(waitSec);
        if (leaveFunction != null)
        {
            leaveFunction();
        }
        // Destroy comes after the callback, so the callback runs while the page still exists.
        Destroy(this.gameObject);
    }
}
