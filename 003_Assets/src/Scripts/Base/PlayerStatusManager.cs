/*
 * Fills a status panel (name, level, experience bar, two currencies, stamina bar, stamina count,
 * stamina countdown and account ID) from the player data held by UIPlayerManager. UpdataAll is the
 * refresh entry point: it re-reads SelfData and, only when that is non-null, pushes each value
 * into whichever display references are assigned, skipping null ones. Stamina goes through
 * ShowStamina, which restarts a one-second StartCountDown chain while stamina is below max. The
 * count and cooldown labels cache their first text containing "<$t>", because later SetValue calls
 * overwrite that text.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// PlayerStatusManager
/// 玩家狀態管理
/// </summary>
public class PlayerStatusManager : MonoBehaviour
{
    /// <summary>
    /// Stays null until UpdataAll finds SelfData; the stamina methods and IsStaminaFull read it
    /// without a null check, so they must only run after a successful refresh.
    /// </summary>
    Game.PlayerData _player = null;                       //玩家

    #region 顯示緩存
    public GameObject ExpBar = null;   //Exp進度條
    public TextValueController Name = null;   //Name
    public TextValueController Rank = null;   //級別
    public TextValueController SilverCoin = null;   //金幣
    public TextValueController Gold = null;    //鑽石    

    public TextValueController NowExp = null;//當前經驗
    public TextValueController NextLvExp = null;//下一級經驗

    public GameObject StaminaBar = null;   //體力進度條
    public TextValueController StaminaCoolDown = null;//體力冷卻時間
    public TextValueController StaminaCount = null;//體力點數

    public UILabel IDstring = null;
    #endregion  顯示緩存

    /// <summary>
    /// Empty until a label text containing "&lt;$t&gt;" has been seen once; if the first text read
    /// lacks the marker, the cached value stays empty.
    /// </summary>
    string m_CDString = string.Empty;//體力冷卻時間文字
    string m_CountString = string.Empty;//體力點數文字
    float m_StaminaCD;             //體力冷卻時間
    bool _cooldownReciprocal;
    float _nextTime;


    // Use this for initialization
    void Start()
    {
        // Clears the reference so nothing is shown from old data before the first refresh.
        _player = null;
    }

    void OnDestroy()
    {
        MRelease.ClearAllObjectPoint(this);
    }

    /// <summary>
    /// 更新顯示
    /// </summary>
    void UpdataAll()
    {
        // Re-read on every refresh so the panel always follows the current SelfData.
        this._player = UIPlayerManager.Instance.SelfData;

        if (_player != null)
        {
            NameUpdate();
            RankUpdata();
            ExpUpdata();
            SilverCoinUpdata();
            GoldUpdata();

            ShowStamina();

            NowExpUpdate();
            NextLvExpUpdate();
            IDUpdate();
        }
    }

    void IDUpdate()
    {
        if (IDstring == null)
            return;

        // The account ID comes from ServerAssist's GameAdaptor rather than from _player, prefixed
        // with localized string 726.
        IDstring.text = Game.StaticData.Instance.FindString(726) + ServerAssist.Instance.GameAdaptor.SelfData.AccountID;
    }

    /// <summary>
    /// 更新名字
    /// </summary>
    void NameUpdate()
    {
        if (Name == null)
            return;

        string m_Name = _player.Name;
        Name.SetValue(m_Name);
    }

    /// <summary>
    /// 更新等級
    /// </summary>
    void RankUpdata()
    {
        if (Rank == null)
            return;

        int m_Level = _player.Level;
        Rank.SetValue(m_Level);
    }

    /// <summary>
    /// 更新經驗條
    /// </summary>
    void ExpUpdata()
    {
        if (ExpBar == null)
            return;

        int now = _player.Exp;
        int next = _player.NextLvExp;
        // Float division: Exp 250 and NextLvExp 1000 give 0.25, where integer division would give
        // 0.
        float rate = (float)now / (float)next;

        UISlider slider = ExpBar.GetComponent<UISlider>();
        slider.sliderValue = rate;

        // The same rate is shown as a whole percent on the level label; 0.257 becomes 25 by
        // truncation.
        if (Rank != null)
            Rank.GetComponent<TextValueController>().SetPercent((int)(100 * rate));
    }

    /// <summary>
    /// 更新金錢1
    /// </summary>
    void SilverCoinUpdata()
    {
        if (SilverCoin == null)
            return;

        int Curreny = _player.SilverCoin;
        SilverCoin.SetValue(Curreny);
    }

    /// <summary>
    /// 更新金錢2
    /// </summary>
    void GoldUpdata()
    {
        if (Gold == null)
            return;

        int Diamond = _player.GoldCoin;
        Gold.SetValue(Diamond);
    }

    /// <summary>
    /// 更新體力
    /// </summary>
    void StaminaUpdata()
    {
        if (StaminaBar == null)
            return;

        int now = _player.Stamina;
        int next = _player.MaxStamina;
        float rate = (float)now / (float)next;

        UISlider slider = StaminaBar.GetComponent<UISlider>();
        slider.sliderValue = rate;

        //更新活動點數與冷卻時間
        ShowStaminaCount();
        ShowStaminaCooldown();
    }

    void ShowStamina()
    {
        // Stops any countdown chain already running, so repeated refreshes do not stack
        // coroutines; this also stops every other coroutine on this component.
        base.StopAllCoroutines();

        StaminaUpdata();

        //顯示冷卻時間
        if (!IsStaminaFull())
        {
            // StaminaCoolDown is dereferenced here without the null check that ShowCooldown uses.
            foreach (UILabel lb in this.StaminaCoolDown.GetComponentsInChildren<UILabel>())
            {
                lb.enabled = true;
            }

            //開始冷卻倒數
            base.StartCoroutine(StartCountDown(this._player.StaminaCooldown));
        }            
        //關閉冷卻時間
        else
        {
            foreach (UILabel lb in this.StaminaCoolDown.GetComponentsInChildren<UILabel>())
            {
                lb.enabled = false;
            }
        }
    }

    /// <summary>
    /// 顯示體力數量
    /// </summary>
    void ShowStaminaCount()
    {
        if (StaminaCount == null)
            return;

        int now = _player.Stamina;
        int next = _player.MaxStamina;

        // Uses the current text as the template if it still holds "<$t>", else the cached one;
        // with template "<$t>/", stamina 30 and max 50, the marker is removed and the result is
        // "30/50".
        string str = StaminaCount.GetCurrentTextValue();

        if (str.Contains("<$t>"))
        {
            m_CountString = str;
        }
        else
        {
            str = m_CountString;
        }
        str = str.Replace("<$t>", string.Empty);
        str = now.ToString() + str + next.ToString();

        StaminaCount.SetValue(str);
    }

    /// <summary>
    /// 顯示冷卻時間
    /// </summary>
    void ShowStaminaCooldown()
    {
        // The countdown chain reads this field, not its own argument, to decide the next value.
        m_StaminaCD = _player.StaminaCooldown;
        this.ShowCooldown(this.m_StaminaCD);
        this.StaminaCoolDown.GetComponentInChildren<UILabel>().enabled = true;
    }

    #region 經驗
    void NowExpUpdate()
    {
        if (NowExp == null)
            return;

        int m_Curreny = _player.Exp;
        NowExp.SetValue(m_Curreny);
    }

    void NextLvExpUpdate()
    {
        if (NextLvExp == null)
            return;

        int m_Diamond = _player.NextLvExp;
        NextLvExp.SetValue(m_Diamond);
    }
    #endregion 經驗


    /// <summary>
    /// 顯示冷卻時間
    /// 冷卻描述<$t>冷卻時間
    /// (00:00)
    /// </summary>
    /// <param name="cooldown"></param>
    void ShowCooldown(float cooldown)
    {
        if (StaminaCoolDown == null)
            return;

        // The value is cast to int before dividing: 125.7 gives 125, so minute 2 and second 5,
        // shown as "02:05".
        int minute = (int)cooldown / 60;
        int second = (int)cooldown % 60;

        string minuteStr = string.Empty;
        string secondStr = string.Empty;

        string timeStr = StaminaCoolDown.GetCurrentTextValue();

        if (timeStr.Contains("<$t>"))
        {
            m_CDString = timeStr;
        }
        else
        {
            timeStr = m_CDString;
        }
        timeStr = timeStr.Replace("<$t>", string.Empty);

        if (minute < 10)
        {
            // A char plus a string concatenates, so 7 becomes "07"; minutes of 100 or more show
            // three digits.
            minuteStr = '0' + minute.ToString();
        }
        else
        {
            minuteStr = minute.ToString();
        }
        if (second < 10)
        {
            secondStr = '0' + second.ToString();
        }
        else
        {
            secondStr = second.ToString();
        }

        // timeStr is rebuilt from the minutes and seconds alone, so the template text read above
        // does not appear in the output; only m_CDString is updated by that step.
        timeStr = minuteStr + ':' + secondStr;

        timeStr = Game.StaticData.Instance.FindString(204) + " " + timeStr;

        StaminaCoolDown.SetValue(timeStr);

        // The countdown labels are visible only while stamina is below max.
        if (!IsStaminaFull())
        {
            foreach (UILabel lb in this.StaminaCoolDown.GetComponentsInChildren<UILabel>())
            {
                lb.enabled = true;
            }
        }
        else
        {
            foreach (UILabel lb in this.StaminaCoolDown.GetComponentsInChildren<UILabel>())
            {
                lb.enabled = false;
            }
        }
    }

    /// <summary>
    /// Each pass waits one second, redraws stamina (which reloads m_StaminaCD), and then starts a
    /// new pass with m_StaminaCD - 1 instead of decrementing its own argument. The argument only
    /// decides when to stop: the chain ends only when it is 0 or less and stamina is full. For
    /// example, StaminaCooldown 0.5 starts the next pass at -0.5.
    /// </summary>
    IEnumerator StartCountDown(float cooldown)
    {
        yield return new WaitForSeconds(1f);        //等待

        this.StaminaUpdata();

        if (cooldown <= 0f)
        {
            if (this.IsStaminaFull())
            {
                this.ShowCooldown(this.m_StaminaCD);
            }
            else
            {
                this.ShowCooldown(this.m_StaminaCD);

                base.StartCoroutine(this.StartCountDown(this.m_StaminaCD - 1f));
            }
        }
        else
        {
            this.ShowCooldown(this.m_StaminaCD);

            base.StartCoroutine(this.StartCountDown(this.m_StaminaCD - 1f));
        }
    }

    bool IsStaminaFull()
    {
        int nowStamina = _player.Stamina;
        int maxStamina = _player.MaxStamina;
        // Stamina above max also counts as full.
        return nowStamina >= maxStamina;
    }
}
