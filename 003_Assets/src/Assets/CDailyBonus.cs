/*
 * Shows a daily bonus panel that starts hidden, asks the server for gift state on its first Update
 * and waits up to TimeOut seconds for UpdateUI. UpdateUI fills the gift icons and message box from
 * StaticData and fades the panel in. Once the message box closes, its finish callback scale-tweens
 * today's check sprite, and when that tween ends the confirm button fades in and becomes
 * clickable; GetDailyBonus then destroys the panel. Missing editor references, a timeout,
 * mailIndex 0, empty gift data and confirmation all end in Destroy, and OnDestroy raises
 * OnDailyBonusFinish.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Game;

public class CDailyBonus : MonoBehaviour
{
    //instance
    static CDailyBonus m_Inst = null;

    public NGUIControlLabel TitleLabel;

    /// <summary>
    /// Seconds to wait after SendGiftMsg for UpdateUI before the panel gives up.
    /// </summary>
    public float TimeOut = 5.0f;
    private float m_fTimeOutStop;

    /// <summary>
    /// One check sprite per gift day; Awake requires exactly one per StaticData OnlineGifts entry,
    /// and the sprite at m_iCounter is the one animated.
    /// </summary>
    public UISprite[] Nikes;
    private bool m_bEnableTimeOut;

    public SPHeadIcon[] GiftItems;
    public CDailyBonusMessageBox MessageBox;
    public delegate void DailyBonusFinish();
    public DailyBonusFinish OnDailyBonusFinish;
    public delegate void AnimationFinish();
    public AnimationFinish OnAnimationFinish;
    public GameObject ConfirmButton;

    /// <summary>
    /// Indexed by attachment type to choose the string shown in the message box, so types index
    /// slots 0 to 5.
    /// </summary>
    private int[] messageIDs = new int[] {0, 738, 739, 740, 741, 752};
    /// <summary>
    /// Today's step from UpdateUI, -1 before then; days before it are greyed and the day at it is
    /// animated.
    /// </summary>
    private int m_iCounter = -1;
    /// <summary>
    /// Set by UpdateUI and cleared by GetDailyBonus, so confirmation acts only once and only after
    /// data has arrived.
    /// </summary>
    private bool m_bEnableBonus = false;

    /// <summary>
    /// Makes the gift request go out only once, on the first Update.
    /// </summary>
    private bool m_msgSended = false;

    void Awake()
    {
        //init sp, world controller should destroyed it
        if (Nikes == null || Nikes.Length != StaticData.Instance.OnlineGifts.Count)
        {
            Debug.LogWarning("unable to init nike icons, make sure you fit them in editor");
            Destroy(gameObject);
            return;
        }

        if (MessageBox == null)
        {
            Debug.LogWarning("unable to init MessageBox, make sure you fit it in editor");
            Destroy(gameObject);
            return;
        }

        if (ConfirmButton == null)
        {
            Debug.LogWarning("unable to init ConfirmButton, make sure you fit it in editor");
            Destroy(gameObject);
            return;
        }

        DateTime dt;
        if (!_GetLastDate(out dt))
        {
            Destroy(gameObject);
            return;
        }

        SPHeadIcon icon;
        int count = GiftItems.Length;
        for (int i = 0; i < count; i++)
        {
            icon = GiftItems[i];
            if (icon == null)
            {
                continue;
            }
            // Icons stay hidden until _LoadGifts fills them.
            icon.HideCardHeadIcon();
        }
        count = Nikes.Length;
        foreach (UISprite spr in Nikes)
        {
            if (spr == null)
            {
                continue;
            }
            // Zero alpha hides each check sprite until _LoadGifts or _PlayGift recolours it.
            spr.color = new Color(0,0,0,0);
        }

        m_Inst = this;

        // Zero-duration tween sets the panel's alpha to 0 immediately.
        TweenAlpha.Begin(gameObject, 0.00f, 0.00f);

        // The confirm button is invisible, unlabelled and unclickable until _OnAnimationFinish
        // restores it.
        UIWidget[] widgets = ConfirmButton.GetComponentsInChildren<UIWidget>();
        foreach (UIWidget w in widgets)
        {
            w.alpha = 0;
        }
        NGUIControlLabel label = ConfirmButton.GetComponent<NGUIControlLabel>();
        if (label)
        {
            label.text = string.Empty;
        }
        Collider collider = ConfirmButton.GetComponent<Collider>();
        if (collider != null)
        {
            collider.enabled = false;
        }
    }

    private void Start()
    {
        // Parked at local y 1000 until _ShowDailyBonus moves it to (0, 0, -200).
        gameObject.transform.localPosition = new Vector3(0, 1000, 0);
    }

    private void Update()
    {
        if (!m_msgSended)
        {
            m_msgSended = true;

            // UpdateUI clears m_bEnableTimeOut, so the check below fires only when no UpdateUI
            // arrives in time.
            ServerAssist.Instance.SendGiftMsg();
            m_fTimeOutStop = Time.time + TimeOut;
            m_bEnableTimeOut = true;
        }

        // Example: first Update at time 10 with TimeOut 5 destroys the panel on the first frame
        // after time 15.
        if (m_bEnableTimeOut && m_fTimeOutStop < Time.time)
        {
            Debug.LogError("fail to recieve server response, quit waiting");
            Destroy(gameObject);
            return;
        }
    }
    /// <summary>
    /// OnDailyBonusFinish fires on every destroy, including the failure paths, so listeners get the
    /// same signal for success and abort.
    /// </summary>
    private void OnDestroy()
    {
        GiftItems = null;
        Nikes = null;
        MessageBox = null;
        m_Inst = null;
        //close bottom menu and container status
        if (OnDailyBonusFinish != null)
        {
            OnDailyBonusFinish();
        }
        MRelease.ClearAllObjectPoint(this);
    }

    /// <summary>
    /// mailIndex 0 closes the panel at once; otherwise step becomes today's index into the gift
    /// list.
    /// </summary>
    public void UpdateUI(int mailIndex, int step)
    {
        m_bEnableTimeOut = false;
        if (mailIndex == 0)
        {
            Destroy(gameObject);
            return;
        }
        m_iCounter = step;
        m_bEnableBonus = true;
        _ShowDailyBonus();
    }

    public void GetDailyBonus()
    {
        if (!m_bEnableBonus)
        {
            return;
        }
        m_bEnableBonus = false;
        Destroy(gameObject);
    }

    bool _GetLastDate(out DateTime lastDate)
    {
        lastDate = DateTime.Now;
        return true;
    }

    void _ShowDailyBonus()
    {
        // Fades the panel's alpha to 1 over one second.
        TweenAlpha.Begin(gameObject, 1.00f, 1.00f);
        _LoadGifts();
        gameObject.transform.localPosition = new Vector3(0, 0, -200);
        _ShowMessageBox();
    }

    /// <summary>
    /// Fills one icon per gift in order: type 1 attachments are shown as cards looked up by ID,
    /// other types by an icon name taken from AttachmentIconName; only the entry at m_iCounter also
    /// sets the message box icon and text.
    /// </summary>
    void _LoadGifts()
    {
        List<OnlineGift> data = StaticData.Instance.OnlineGifts;
        if (data == null)
        {
            print("unable to read Game.StaticData.Instance.OnlineGifts");
            Destroy(gameObject);
            return;
        }

        if (data.Count == 0)
        {
            Destroy(gameObject);
            return;
        }

        int count = data.Count;
        Mail.Attachment attach = null;
        SPHeadIcon icon = null;
        for (int i = 0; i < count; i++)
        {
            icon = GiftItems[i];
            if (icon == null)
            {
                continue;
            }
            icon.HideCardHeadIcon();
            attach = data[i].GiftInfo;
            if (attach == null)
            {
                continue;
            }
            if(attach.m_Type == 1)
            {
                CardInfo card = StaticData.Instance.FindCardInfo(attach.m_ID);
                icon.ShowAsItem(card);
                if (i == m_iCounter)
                {
                    MessageBox.SetIcon(card);
                }
            }
            else
            {
                string cardID = UIItemRelatedData.AttachmentIconName[attach.m_Type];
                icon.ShowAsItem(cardID);
                if (i == m_iCounter)
                {
                    MessageBox.SetIcon(cardID);
                }
            }
            if (i == m_iCounter)
            {
                string message = StaticData.Instance.FindString(messageIDs[attach.m_Type]);
                // Markers are replaced in the looked-up text, e.g. an amount of 50 turns "<$t>"
                // into "50".
                message = message.Replace("<br>", "\n");
                message = message.Replace("<$t>", attach.m_Amount.ToString());
                MessageBox.Message = message;
            }
        }

        count = Nikes.Length;
        // Days before today turn grey, e.g. m_iCounter 3 greys sprites 0 to 2.
        for (int i = 0; i < m_iCounter; i++)
        {
            Nikes[i].color = Color.gray;
        }
    }

    void _ShowMessageBox()
    {
        // The message box raises this from its OnDestroy, so _PlayGift runs once the box has faded
        // out and removed itself.
        MessageBox.OnMessageBoxFinish = _PlayGift;
        MessageBox.Show();
    }

    void _PlayGift()
    {
        // Today's sprite is made fully visible before its parent is animated.
        Nikes[m_iCounter].color = Color.white;
        _PlayAnimation(Nikes[m_iCounter].gameObject);
    }

    void _PlayAnimation(GameObject spriteObj)
    {
        Transform parent = spriteObj.transform.parent;
        if (parent == null || parent.gameObject == null)
        {
            return;
        }
        // The TweenScale lives on the sprite's parent and is reset so it replays from its start.
        TweenScale ts = parent.gameObject.GetComponent<TweenScale>();
        ts.enabled = true;
        ts.Reset();
        ts.Play(true);
        ts.onFinished = _OnAnimationFinish;
    }

    void _OnAnimationFinish(UITweener tweener)
    {
        if (tweener == null)
        {
            return;
        }

        // Each confirm button widget fades to full alpha over 0.2 seconds, the label gets its text
        // and the collider is enabled so the button can be clicked.
        UIWidget[] widgets = ConfirmButton.GetComponentsInChildren<UIWidget>();
        foreach (UIWidget w in widgets)
        {
            TweenAlpha.Begin(w.gameObject, 0.2f, 1);
        }

        NGUIControlLabel label = ConfirmButton.GetComponent<NGUIControlLabel>();
        if (label)
        {
            label.text = StaticData.Instance.FindString(101);
        }
        Collider collider = ConfirmButton.GetComponent<Collider>();
        if (collider != null)
        {
            collider.enabled = true;
        }

        if (OnAnimationFinish != null)
        {
            OnAnimationFinish();
        }
    }

    CCtGameStage _Stage
    {
        get
        {
            // Null when no client app instance exists.
            if (CCtClientApp.Inst() != null)
            {
                return CCtClientApp.Inst().GetGameStage();
            }
            return null;
        }
    }

    static public CDailyBonus Instance
    {
        get
        {
            return m_Inst;
        }
    }
}
