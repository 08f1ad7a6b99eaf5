/*
 * Drives a card rank-up preview page: it shows the card's stats before and after rank-up, the
 * material cards each slot needs against how many the player owns, and the silver cost. It then
 * guards the rank-up request with coin, level and valuable-card checks. Data comes either from a
 * RankUpManager on `manager` or from the parameterised ShowRankUpInfomation, and ShowRankUpInfo
 * then fills every panel. ShowMaterialPanel decides whether the rank-up button is usable and
 * collects missing materials into a buy list for the purchase flow. The rank-up itself is handed
 * to OnRankUpFunction. ShowRankUpHeadAnima chains coroutines that play the consumption effects,
 * raise OnRankUpFinish and destroy the page.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Game;

/// <summary>
/// Page component: it keeps the card being ranked up, its post-rank-up info, the material slots and
/// the cost, and it destroys its own GameObject when leaving, when disabled or after the rank-up
/// animation.
/// </summary>
public class RankUpInfo : MonoBehaviour {
    public delegate void BackFunction();
    public delegate void RankUpFunction();
    /// <summary>
    /// Used to wrap OnBackFunction so PageLeaveFunction can run it after the exit animation.
    /// </summary>
    public delegate void CallBackDelegate();
    
    #region UI objects
    public GameObject manager;
    public GameObject BuyConfirmPageRef;
    public GameObject cardSprite;
    public GameObject spendMoney;
    public GameObject LV_before, SkillLV_before, HP_before, Attack_before, Heal_before;
    public GameObject activeSkill_before;
    public GameObject pastiveSkill_before;
    public SPHeadIcon rankUpCardHead_before;
    public GameObject LV, SkillLV, HP, Attack, Heal;
    public GameObject activeSkill;
    public GameObject pastiveSkill;
    /// <summary>
    /// Parallel to materialLabels and m_MaterialIDs by index: slot i shows m_MaterialIDs[i], and
    /// slots past the ID count are blanked.
    /// </summary>
    public List<SPHeadIcon> materialHeads;
    public List<GameObject> materialLabels;
    public List<GameObject> materialEmpty;
    public SPHeadIcon rankUpCardHead;
    public GameObject rankUpButton;
    public GameObject uiMsgBoxRef;
    public GameObject cardInforationRef;
    public GameObject tweenPoint;
    public GameObject trainSFX;
    /// <summary>
    /// Effect instances spawned per material slot by ShowRankUpHeadAnima and destroyed by
    /// ResetRankUpHeadAnima; the list is created in Start, so the animation relies on Start having
    /// run.
    /// </summary>
    private List<GameObject> m_TrainSFXObjects;
    public List<GameObject> ranKUpSFXs;
    #endregion
    
    #region data save
    /// <summary>
    /// Invoked by SendRankUpMsg once every check in OnRankUp has passed; the page itself performs
    /// no rank-up.
    /// </summary>
    public RankUpFunction OnRankUpFunction;
    /// <summary>
    /// Raised by ShowRankUpResult after the rank-up effect's lifetime has elapsed, just before the
    /// page destroys itself.
    /// </summary>
    public RankUpFunction OnRankUpFinish;
    public BackFunction OnBackFunction;
    private Card m_RankUpCard;
    private CardInfo m_CardAfterRankUpInfo;
    /// <summary>
    /// One entry per material slot and duplicates are allowed, e.g. [7, 7] needs two owned cards of
    /// ID 7; ShowRankUpHeadAnima treats an ID of 0 as an empty slot.
    /// </summary>
    private List<int> m_MaterialIDs;
    private int m_Charge;
    /// <summary>
    /// Maps a material card ID to the owned cards with that ID; ShowMaterialPanel compares how many
    /// slots want an ID against that list's Count.
    /// </summary>
    private Dictionary<int, List<Card>> m_MaterialOwen;
    /// <summary>
    /// Whether the post-rank-up card is in the player's record, set in ShowIcon; it gates
    /// OnTrainCardHeadClick.
    /// </summary>
    private bool m_RankCardUpRecord = false;
    /// <summary>
    /// One entry per slot that lacks an owned copy, so two short slots of the same ID add that
    /// CardInfo twice, and SendBuyMaterial sends both IDs.
    /// </summary>
    private List<CardInfo> m_BuyList;
    private Color m_labelColor;
    public UIAnimationControler uiAnimControler;
    public ObjectStringManager stringManager;
    /// <summary>
    /// Set by ShowMaterialPanel when a card it would consume has Valuable set; once set it stays
    /// true until GoAnyWay clears it, so OnRankUp asks for confirmation first.
    /// </summary>
    private bool WithImportantMark = false;
    /// <summary>
    /// The buy confirm page created by ShowBuyCardConfirmPage; SendBuyMaterial and BuyResult read
    /// its cost.
    /// </summary>
    private BuyCardinfoManager saleCardInfo;
    /// <summary>
    /// Local z of the page before ShowIconPic moves it out of view; ShowIcon uses it to restore the
    /// page.
    /// </summary>
    private float tmpZ;
    /// <summary>
    /// Cleared by ShowMaterialPanel when any slot cannot be covered by owned cards; ShowRankUpInfo
    /// turns it into the button state.
    /// </summary>
    private bool m_IsMaterialOK = true;
    #endregion

    void Start()
    {
        m_TrainSFXObjects = new List<GameObject>();
    }

    void OnDestroy()
    {
        MRelease.ClearAllObjectPoint(this);
    }

    private void OnPageShow()
    {

    }
    
    #region data set function
    private void SetMaterialOwen(Dictionary<int, List<Card>> materialOwen)
    {
        m_MaterialOwen = materialOwen;
    }
    
    private void SetMaterialIDs(List<int> materialIDs)
    {
        m_MaterialIDs = materialIDs;
    }
    
    private void SetCardAfterRankUpInfo( CardInfo cardAfterRankUpInfo )
    {
        m_CardAfterRankUpInfo = cardAfterRankUpInfo;
    }

    private void SetCharge( int charge)
    {
        m_Charge = charge;
        Debug.Log("Charge : " + m_Charge.ToString());
    }
    #endregion

    /// <summary>
    /// Reloads all data from the RankUpManager on `manager` and redraws it. Unlike the overload
    /// below, it does not play the entry animation, disable the page collider or register the back
    /// handler, so it suits an already-open page.
    /// </summary>
    public void ShowRankUpInfomation()
    {
        m_labelColor = HP.GetComponent<UILabel>().color ;
        stringManager.ShowStringContent();
        RankUpManager rankUpManager = manager.GetComponent<RankUpManager>();
        m_RankUpCard = rankUpManager.GetRankUpCard();
        m_CardAfterRankUpInfo = rankUpManager.GetAfterRankUpCardInfo();
        m_MaterialIDs = rankUpManager.GetMaterialIDs();
        m_MaterialOwen = rankUpManager.GetMaterialOwen();
        m_Charge = rankUpManager.GetRankUpCharge();

        ShowRankUpInfo();
    }

    // show the rank up Information
    public void ShowRankUpInfomation(Card rankUpCard, CardInfo cardAfterRankUp, List<int> materialIDs, Dictionary<int, List<Card>> materialOwen, int charge)
    {
        stringManager.ShowStringContent();
        uiAnimControler.PlayUIAnimation(true);
        m_RankUpCard = rankUpCard;
        m_CardAfterRankUpInfo = cardAfterRankUp;
        m_MaterialIDs = materialIDs;
        m_MaterialOwen = materialOwen;
        m_Charge = charge;
        ShowRankUpInfo();
        // The page's own collider stays off while it is open; OnBackClick turns it back on before
        // leaving.
        gameObject.GetComponent<BoxCollider>().enabled = false;
        UISceneManager.Instance.SetBackPage(gameObject, "OnBackClick");
    }

    /// <summary>
    /// Redraws every panel. m_IsMaterialOK has to be reset before ShowMaterialPanel runs and read
    /// only after it, or a previous shortage would keep the button disabled.
    /// </summary>
    private void ShowRankUpInfo()
    {
        m_IsMaterialOK = true;
        ShowIconPic();
        ShowLV();
        ShowSkillLV();
        ShowHP();
        ShowAttack();
        ShowHeal();
        ShowSkill();
        ShowMaterialPanel();
        ShowSpendMoney();

        if (m_IsMaterialOK)
        {
            EnableRankUpButton(true);
        }
        else
        {
            EnableRankUpButton(false);
        }
    }

    /// <summary>
    /// Fills each material slot. A per-ID counter tracks how many owned copies earlier slots have
    /// already claimed. Example: IDs [5, 5, 5] with two owned cards of ID 5 gives slots 0 and 1 a
    /// normal icon (counter 1, then 2); slot 2 finds counter 2 not below 2, so it is shown
    /// disabled, the button is blocked and one CardInfo goes to m_BuyList.
    /// </summary>
    private void ShowMaterialPanel()
    {
        m_BuyList = new List<CardInfo>();
        Dictionary<int, int> MaterialCount = new Dictionary<int, int>();
        // Seeds a zero counter per distinct ID; the TryGetValue guard keeps Add from throwing on a
        // repeated ID.
        foreach (int MaterialID in m_MaterialIDs)
        {
            int count;
            if (!MaterialCount.TryGetValue(MaterialID, out count))
            {
                MaterialCount.Remove(MaterialID);
                MaterialCount.Add(MaterialID, 0);
            }
        }
        List<Card> cardlist;
        for (int i = 0; i < materialHeads.Count; i++)
        {

            if (i < m_MaterialIDs.Count)
            {
                string materialString = string.Empty;
                // m_MaterialOwen must hold an entry for every material ID, because cardlist.Count
                // is read below without a null check.
                m_MaterialOwen.TryGetValue(m_MaterialIDs[i], out cardlist);

                CardInfo materialcard = StaticData.Instance.FindCardInfo(m_MaterialIDs[i]);
                if (materialcard != null)
                {
                    if (MaterialCount[m_MaterialIDs[i]] < cardlist.Count)
                    {
                        materialHeads[i].ShowCardHeadIcon(materialcard);
                        int resetCount = MaterialCount[m_MaterialIDs[i]] + 1;
                        MaterialCount.Remove(m_MaterialIDs[i]);
                        MaterialCount.Add(m_MaterialIDs[i], resetCount);
                    }
                    else
                    {
                        materialHeads[i].ShowCardHeadIcon(materialcard, CardEnable.Disable);
                        m_IsMaterialOK = false;
                        // A slot that cannot be covered gets string 1005 with leading spaces
                        // instead of the owned count.
                        materialString = "     " + StaticData.Instance.FindString(1005);
                        m_BuyList.Add(materialcard);
                    }
                    // Index of the owned card this slot claimed. For a short slot the counter did
                    // not advance, so this rechecks the last claimed card; the range test skips
                    // the case where nothing was claimed.
                    int usedIndex = MaterialCount[m_MaterialIDs[i]] - 1;
                    if(usedIndex >= 0 && usedIndex < cardlist.Count)
                        if (cardlist[usedIndex].Valuable != false)
                        {
                            WithImportantMark = true;
                        }
                    materialLabels[i].GetComponent<UILabel>().enabled = true;
                }
                else
                {
                    // An ID with no static card info shows a blank icon and hides its label; the
                    // owned-count text is still written below.
                    materialHeads[i].ShowCardHeadIcon();
                    materialLabels[i].GetComponent<UILabel>().enabled = false;
                }




                if (materialString == string.Empty)
                {
                    // String 466 carries a "<$t>" placeholder that is replaced by a space and the
                    // owned count, e.g. three owned cards gives " 3".
                    string ownedString = " " + cardlist.Count.ToString();
                    materialString = StaticData.Instance.FindString(466);
                    materialString = materialString.Replace("<$t>", ownedString);
                }
                materialLabels[i].GetComponent<UILabel>().text = materialString;
            }
            else
            {
                materialHeads[i].ShowCardHeadIcon();
                materialLabels[i].GetComponent<UILabel>().text = string.Empty;
            }
        }
    }
    /// <summary>
    /// Moves the page far out of view while the head asset loads asynchronously; ShowIcon, the load
    /// callback, brings it back. The asset key is the current card's head ID plus one, as text.
    /// </summary>
    private void ShowIconPic()
    {
        
        tmpZ = transform.localPosition.z;
        transform.localPosition = new Vector3(1000f, 1000f, -100f);
        StartCoroutine(AssetModel.Instance.GetAsset((m_RankUpCard.Info.m_DisplayData.m_HeadID + 1).ToString(), ShowIcon));
    }

    /// <summary>
    /// Callback of the asset load in ShowIconPic. If there is no post-rank-up info, the page is
    /// left at its out-of-view position.
    /// </summary>
    public void ShowIcon(UnityEngine.Object asset)
    {
        if (m_CardAfterRankUpInfo != null)
        {
            // Restores the page with z 100 below the saved value.
            transform.localPosition = new Vector3(0, 0f, tmpZ-100f);

            bool IsRecorded = UIPlayerManager.Instance.SelfData.CheckCardRecord(m_CardAfterRankUpInfo.ID);
            if (IsRecorded)
            {
                // An unrecorded result card is drawn disabled, and m_RankCardUpRecord below then
                // blocks opening its detail view.
                rankUpCardHead.ShowCardHeadDefaultInfo(m_CardAfterRankUpInfo, CardEnable.Normal);
            }
            else
            {
                rankUpCardHead.ShowCardHeadDefaultInfo(m_CardAfterRankUpInfo, CardEnable.Disable);
            }
            rankUpCardHead_before.ShowCardHeadIcon(m_RankUpCard);
            m_RankCardUpRecord = IsRecorded;

            // Pops the card in by tweening its scale from zero to its current scale; Reset before
            // Play restarts the tween if it already ran.
            TweenScale component = cardSprite.GetComponent<TweenScale>();
            if (component == null)
            {
                component = cardSprite.AddComponent<TweenScale>();
            }
            component.method = UITweener.Method.EaseIn;
            component.duration = 0.2f;
            component.from = new Vector3(0f, 0f, 0f);
            component.to = cardSprite.transform.localScale;
            component.Reset();
            component.Play(true);
        }
    }

    #region UI label functions
    /// <summary>
    /// The post-rank-up level label always reads string 201 plus 1. The colour compares the current
    /// level with 1: above it pulses green, below it red, and otherwise from the label colour to
    /// itself, which shows no change.
    /// </summary>
    private void ShowLV()
    {
        if (LV != null)
        {
            string LVString = StaticData.Instance.FindString(201);
            int Level = 1;
            TweenColor tweencolor = LV.GetComponent<TweenColor>();
            if (tweencolor == null)
            {
                tweencolor = LV.AddComponent<TweenColor>(); 
            }
            tweencolor.style = UITweener.Style.PingPong;
            tweencolor.method = UITweener.Method.EaseInOut;

            UILabel lvLabel = LV.GetComponent<UILabel>();
            lvLabel.text = LVString + Level.ToString();
            if (m_RankUpCard.Level > Level)
            {
                tweencolor.from = lvLabel.color;
                tweencolor.to = Color.green;
                tweencolor.Play(true);
            }
            else if (m_RankUpCard.Level < Level)
            {
                tweencolor.from = lvLabel.color;
                tweencolor.to = Color.red;
                tweencolor.Play(true);
            }
            else
            {
                tweencolor.from = lvLabel.color;
                tweencolor.to = lvLabel.color;
                tweencolor.Play(true);
            }
        }
    }

    private void ShowSkillLV()
    {
        if (SkillLV != null)
        {
            string SkillLVString = StaticData.Instance.FindString(429);
            // The skill level carries over only when the active skill ID stays the same; a new
            // skill starts at 1. Example: skill level 4 with the same skill shows 4 on both
            // labels, while a changed skill shows 1.
            int SkillLvl = m_RankUpCard.Info.GetActiveSkill().m_ID == m_CardAfterRankUpInfo.GetActiveSkill().m_ID ? m_RankUpCard.SkillLevel : 1;

            // A kept skill level of 0 shows string 320 on both labels instead of a number.
            if ( SkillLvl != 0 )
            {
                UILabel SkillLVLabel = SkillLV.GetComponent<UILabel>();
                SkillLVLabel.text = SkillLVString + SkillLvl.ToString();
                UILabel SkillLVLabel_before = SkillLV_before.GetComponent<UILabel>();
                SkillLVLabel_before.text = SkillLVString + SkillLvl.ToString();

                TweenColor tweencolor = SkillLV.GetComponent<TweenColor>();
                if (tweencolor == null)
                {
                    tweencolor = SkillLV.AddComponent<TweenColor>();
                }
                tweencolor.style = UITweener.Style.PingPong;
                tweencolor.method = UITweener.Method.EaseInOut;
                // Green when the current skill level is above the displayed one, which can only
                // happen when the skill changes and the level resets to 1.
                if (m_RankUpCard.SkillLevel > SkillLvl)
                {
                    tweencolor.from = SkillLVLabel.color;
                    tweencolor.to = Color.green;
                    tweencolor.Play(true);
                }
                else if (m_RankUpCard.SkillLevel < SkillLvl)
                {
                    tweencolor.from = SkillLVLabel.color;
                    tweencolor.to = Color.red;
                    tweencolor.Play(true);
                }
                else
                {
                    tweencolor.from = SkillLVLabel.color;
                    tweencolor.to = SkillLVLabel.color;
                    tweencolor.Play(true);
                }

            }
            else
            {
                UILabel SkillLVLabel = SkillLV.GetComponent<UILabel>();
                SkillLVLabel.text = StaticData.Instance.FindString(320);

                UILabel SkillLVLabel_before = SkillLV_before.GetComponent<UILabel>();
                SkillLVLabel_before.text = StaticData.Instance.FindString(320);
            }

        }
    }

    /// <summary>
    /// Compares the post-rank-up base HP from the card info with the card's current HP: green if it
    /// rises, red if it falls, a static colour if equal. HP_before is filled only when HP is
    /// assigned.
    /// </summary>
    private void ShowHP()
    {
        int HPvalue = m_CardAfterRankUpInfo.m_HealthPoint;
        int previousHP = m_RankUpCard.GetHealthPoint();
        if (HP != null)
        {
            UILabel HPLabel = HP.GetComponent<UILabel>();
            HPLabel.text = HPvalue.ToString();
            UILabel HPLabel_before = HP_before.GetComponent<UILabel>();
            HPLabel_before.text = previousHP.ToString();

            TweenColor tweencolor = HP.GetComponent<TweenColor>();
            if (tweencolor == null)
            {
                tweencolor = HP.AddComponent<TweenColor>();
            }
            tweencolor.style = UITweener.Style.PingPong;
            tweencolor.method = UITweener.Method.EaseInOut;
            if (HPvalue > m_RankUpCard.GetHealthPoint())
            {
                tweencolor.from = HPLabel.color;
                tweencolor.to = Color.green;
                tweencolor.Play(true);
            }
            else if (HPvalue < m_RankUpCard.GetHealthPoint())
            {
                tweencolor.from = HPLabel.color;
                tweencolor.to = Color.red;
                tweencolor.Play(true);
            }
            else
            {
                tweencolor.from = HPLabel.color;
                tweencolor.to = HPLabel.color;
                tweencolor.Play(true);
            }
        }
    }

    /// <summary>
    /// Same comparison as ShowHP for attack; Attack_before is filled only when Attack is assigned.
    /// </summary>
    private void ShowAttack()
    {
        int AttackValue = m_CardAfterRankUpInfo.m_AttackValue;
        if (Attack != null)
        {
            UILabel AttackLabel = Attack.GetComponent<UILabel>();
            AttackLabel.text = AttackValue.ToString();

            UILabel AttackLabel_before = Attack_before.GetComponent<UILabel>();
            AttackLabel_before.text = m_RankUpCard.GetAttackValue().ToString();

            TweenColor tweencolor = Attack.GetComponent<TweenColor>();
            if (tweencolor == null)
            {
                tweencolor = Attack.AddComponent<TweenColor>();
            }
            tweencolor.style = UITweener.Style.PingPong;
            tweencolor.method = UITweener.Method.EaseInOut;
            if (AttackValue > m_RankUpCard.GetAttackValue())
            {
                tweencolor.from = AttackLabel.color;
                tweencolor.to = Color.green;
                tweencolor.Play(true);
            }
            else if (AttackValue < m_RankUpCard.GetAttackValue())
            {
                tweencolor.from = AttackLabel.color;
                tweencolor.to = Color.red;
                tweencolor.Play(true);
            }
            else
            {
                tweencolor.from = AttackLabel.color;
                tweencolor.to = AttackLabel.color;
                tweencolor.Play(true);
            }
        }
    }

    /// <summary>
    /// Same comparison for recovery, but Heal_before is written before the null check on Heal, so
    /// it must always be assigned.
    /// </summary>
    private void ShowHeal()
    {
        int HealValue = m_CardAfterRankUpInfo.m_HPRecovery;

        UILabel HealLabel_before = Heal_before.GetComponent<UILabel>();
        HealLabel_before.text = m_RankUpCard.GetHPRecovery().ToString();

        if (Heal != null)
        {
            UILabel HealLabel = Heal.GetComponent<UILabel>();
            HealLabel.text = HealValue.ToString();

            TweenColor tweencolor = Heal.GetComponent<TweenColor>();
            if (tweencolor == null)
            {
                tweencolor = Heal.AddComponent<TweenColor>();
            }
            tweencolor.style = UITweener.Style.PingPong;
            tweencolor.method = UITweener.Method.EaseInOut;
            if (HealValue > m_RankUpCard.GetHPRecovery())
            {
                tweencolor.from = HealLabel.color;
                tweencolor.to = Color.green;
                tweencolor.Play(true);
            }
            else if (HealValue < m_RankUpCard.GetHPRecovery())
            {
                tweencolor.from = HealLabel.color;
                tweencolor.to = Color.red;
                tweencolor.Play(true);
            }
            else
            {
                tweencolor.from = HealLabel.color;
                tweencolor.to = HealLabel.color;
                tweencolor.Play(true);
            }
        }
    }

    /// <summary>
    /// Writes the active and passive skill names before and after rank-up; a skill ID without
    /// static skill info shows string 320. All four skill labels are used without null checks.
    /// </summary>
    private void ShowSkill()
    {
        Game.SkillInfo aSkillInfo = StaticData.Instance.FindSkillInfo(m_CardAfterRankUpInfo.GetActiveSkill().m_ID);
        UILabel activeSkillLabel = activeSkill.GetComponent<UILabel>();
        Game.SkillInfo aSkillInfo_before = StaticData.Instance.FindSkillInfo(m_RankUpCard.Info.GetActiveSkill().m_ID);
        UILabel activeSkillLabel_before = activeSkill_before.GetComponent<UILabel>();
        if (aSkillInfo != null)
        {
            activeSkillLabel.text = StaticData.Instance.FindString(aSkillInfo.m_NameID);
        }
        else
        {
            activeSkillLabel.text = StaticData.Instance.FindString(320);
        }

        if (aSkillInfo_before != null)
        {
            activeSkillLabel_before.text = StaticData.Instance.FindString(aSkillInfo_before.m_NameID);
        }
        else
        {
            activeSkillLabel_before.text = StaticData.Instance.FindString(320);
        }

        aSkillInfo = StaticData.Instance.FindSkillInfo(m_CardAfterRankUpInfo.GetPassiveSkill().m_ID);
        UILabel pastiveSkillLabel = pastiveSkill.GetComponent<UILabel>();
        aSkillInfo_before = StaticData.Instance.FindSkillInfo(m_RankUpCard.Info.GetPassiveSkill().m_ID);
        UILabel pastiveSkillLabel_before = pastiveSkill_before.GetComponent<UILabel>();
        if (aSkillInfo != null)
        {
            pastiveSkillLabel.text = StaticData.Instance.FindString(aSkillInfo.m_NameID);
        }
        else
        {
            pastiveSkillLabel.text = StaticData.Instance.FindString(320);
        }
        if (aSkillInfo_before != null)
        {
            pastiveSkillLabel_before.text = StaticData.Instance.FindString(aSkillInfo_before.m_NameID);
        }
        else
        {
            pastiveSkillLabel_before.text = StaticData.Instance.FindString(320);
        }
    }

    /// <summary>
    /// Shows the silver cost and, only when it exceeds the player's silver, pulses the label toward
    /// red once per second; an affordable cost leaves any existing tween untouched.
    /// </summary>
    private void ShowSpendMoney()
    {
        UILabel SpendMoneyLabel = spendMoney.GetComponent<UILabel>();
        SpendMoneyLabel.text = m_Charge.ToString();
        if( m_Charge > UIPlayerManager.Instance.SelfData.SilverCoin)
        {
            TweenColor tweencolor = spendMoney.GetComponent<TweenColor>();
            if (tweencolor == null)
            {
                tweencolor = spendMoney.AddComponent<TweenColor>();
            }
            tweencolor.style = UITweener.Style.PingPong;
            tweencolor.method = UITweener.Method.EaseInOut;
            tweencolor.duration = 1.0f;
            tweencolor.from = SpendMoneyLabel.color;
            tweencolor.to = Color.red;
            tweencolor.Reset();
            tweencolor.Play(true);
        }
    }
    #endregion

    #region functions of Important mark asking
    /// <summary>
    /// Two-button confirmation about valuable materials. Only OK is bound, to GoAnyWay; cancelling
    /// leaves WithImportantMark set, so the next attempt asks again.
    /// </summary>
    void ShowImportantMark()
    {
        UIMessageBoxInfo importantMarkInfo = new UIMessageBoxInfo();
        importantMarkInfo.isSingle = false;
        importantMarkInfo.title = StaticData.Instance.FindString(1003);
        importantMarkInfo.inforation = StaticData.Instance.FindString(1004);
        importantMarkInfo.okBthstring = StaticData.Instance.FindString(101);
        importantMarkInfo.cancelBtnstring = StaticData.Instance.FindString(108);
        GameObject ImportantMarkMessageBox = NGUITools.AddChild(this.gameObject, uiMsgBoxRef);
        ImportantMarkMessageBox.transform.localPosition = new Vector3(0.0f, 0.0f, -500.0f);
        UIMessageBox importantMarkBox = ImportantMarkMessageBox.GetComponent<UIMessageBox>();
        importantMarkBox.OKFunction = GoAnyWay;
        importantMarkBox.ShowMesageBox(importantMarkInfo);
    }
    /// <summary>
    /// Clears the mark and re-runs OnRankUp, so the silver and level checks are repeated and only
    /// the valuable-card question is skipped.
    /// </summary>
    private void GoAnyWay()
    {
        WithImportantMark = false;
        OnRankUp();
    }
    #endregion
    
    #region Buy confirm function
    /// <summary>
    /// Has no caller in this class, so it is reached by name through Unity/NGUI messaging; it opens
    /// the purchase page for m_BuyList.
    /// </summary>
    private void OnBuy()
    {
        ShowBuyCardConfirmPage();
    }
    #endregion

    #region Rank Up Function
    /// <summary>
    /// Checks run in a fixed order: silver first, then whether the card is at max level, then the
    /// valuable-card confirmation. Materials are not rechecked here; a shortage already keeps the
    /// button's collider disabled.
    /// </summary>
    void OnRankUp()
    { 
        if(UIPlayerManager.Instance.SelfData.SilverCoin < m_Charge)
        {
            ShowSilverCoinNotEnough(); 
        }
        else if (!m_RankUpCard.IsMaxLevel)
        {
            ShowLVNotEnough();
        }
        else if (WithImportantMark)
        {
            ShowImportantMark();
        }
        else
        {
            SendRankUpMsg();
            // The button is disabled after sending, so one press sends one request.
            EnableRankUpButton(false);
        }

    }

    private void SendRankUpMsg()
    {
        if (OnRankUpFunction != null)
        {
            OnRankUpFunction();
        }
    }

    #region Leveling Confirmation Functions
    /// <summary>
    /// One-button notice: the message is string 433 followed by the cost, and the check line is
    /// string 434 followed by the player's current silver.
    /// </summary>
    private void ShowSilverCoinNotEnough()
    {
        UIMessageBoxInfo importantMarkInfo = new UIMessageBoxInfo();
        importantMarkInfo.title = StaticData.Instance.FindString(404);
        string inforation = StaticData.Instance.FindString(433);
        inforation += m_Charge.ToString();
        importantMarkInfo.inforation = inforation;
        inforation = StaticData.Instance.FindString(434);
        inforation += UIPlayerManager.Instance.SelfData.SilverCoin.ToString();
        importantMarkInfo.chechInfo = inforation;
        importantMarkInfo.warningInfo = StaticData.Instance.FindString(435);
        importantMarkInfo.isSingle = true;
        importantMarkInfo.singleBthstring = StaticData.Instance.FindString(101);
        GameObject ImportantMarkMessageBox = NGUITools.AddChild(this.gameObject, uiMsgBoxRef);
        ImportantMarkMessageBox.transform.localPosition = new Vector3(0.0f, 0.0f, -300.0f);
        UIMessageBox importantMarkBox = ImportantMarkMessageBox.GetComponent<UIMessageBox>();
        importantMarkBox.ShowMesageBox(importantMarkInfo);
    }

    /// <summary>
    /// Gold counterpart of ShowSilverCoinNotEnough, used by the material purchase; needcoins is
    /// appended directly to string 482.
    /// </summary>
    private void ShowGoldCoinNotEnough(int needcoins)
    {
        UIMessageBoxInfo importantMarkInfo = new UIMessageBoxInfo();
        importantMarkInfo.title = StaticData.Instance.FindString(480);
        string inforation = StaticData.Instance.FindString(482);
        inforation += needcoins;
        importantMarkInfo.inforation = inforation;
        inforation = StaticData.Instance.FindString(483);
        inforation += UIPlayerManager.Instance.SelfData.GoldCoin.ToString();
        importantMarkInfo.chechInfo = inforation;
        importantMarkInfo.warningInfo = StaticData.Instance.FindString(481);
        importantMarkInfo.isSingle = true;
        importantMarkInfo.singleBthstring = StaticData.Instance.FindString(101);
        GameObject ImportantMarkMessageBox = NGUITools.AddChild(this.gameObject, uiMsgBoxRef);
        ImportantMarkMessageBox.transform.localPosition = new Vector3(0.0f, 0.0f, -300.0f);
        UIMessageBox importantMarkBox = ImportantMarkMessageBox.GetComponent<UIMessageBox>();
        importantMarkBox.ShowMesageBox(importantMarkInfo);
    }

    /// <summary>
    /// Notice for a card that has not reached max level; it has an empty check line.
    /// </summary>
    private void ShowLVNotEnough()
    {
        UIMessageBoxInfo importantMarkInfo = new UIMessageBoxInfo();
        importantMarkInfo.title = StaticData.Instance.FindString(441);
        string inforation = StaticData.Instance.FindString(442);
        importantMarkInfo.inforation = inforation;
        inforation = string.Empty;
        importantMarkInfo.chechInfo = inforation;
        importantMarkInfo.isSingle = true;
        importantMarkInfo.singleBthstring = StaticData.Instance.FindString(101);
        GameObject ImportantMarkMessageBox = NGUITools.AddChild(this.gameObject, uiMsgBoxRef);
        ImportantMarkMessageBox.transform.localPosition = new Vector3(0.0f, 0.0f, -300.0f);
        UIMessageBox importantMarkBox = ImportantMarkMessageBox.GetComponent<UIMessageBox>();
        importantMarkBox.ShowMesageBox(importantMarkInfo);
    }
    #endregion

    /// <summary>
    /// The collider controls whether the button can be clicked; the first UISprite found on it or
    /// its children is tinted white or gray only as a visual cue.
    /// </summary>
    public void EnableRankUpButton(bool enable)
    {
        BoxCollider buttonCollider = rankUpButton.GetComponent<BoxCollider>();
        buttonCollider.enabled = enable;
        if (rankUpButton.GetComponentInChildren<UISprite>() != null)
        {
            UISprite butttonSprite = rankUpButton.GetComponentInChildren<UISprite>();
            if (enable)
            {
                butttonSprite.color = Color.white;
            }
            else
            {
                butttonSprite.color = Color.gray;
            }
        }
    }
    #endregion

    #region Rank up Animation
    /// <summary>
    /// For each slot with a non-zero ID, it scales the slot's parent to 1.2, fades its alpha from 1
    /// to 0, spawns a trainSFX child and plays a sound. All slots animate at once, so the wait is
    /// one tween duration (the last slot's), not a sum; with no non-zero slot the wait is 0.
    /// </summary>
    public void ShowRankUpHeadAnima()
    {
        float waitSec = 0;
        for(int i = 0; i < m_MaterialIDs.Count; i++)
        {
            if (m_MaterialIDs[i] != 0)
            {
                // The tweens act on the head icon's parent, so the whole slot, label included if
                // it shares that parent, scales and fades.
                GameObject target = materialHeads[i].transform.parent.gameObject;
                TweenScale tweenScale = target.GetComponent<TweenScale>();
                if (tweenScale == null)
                {
                    tweenScale = target.AddComponent<TweenScale>();
                }
                tweenScale.from = target.transform.localScale;
                tweenScale.to = new Vector3(1.2f, 1.2f, 0);
                tweenScale.Reset();
                tweenScale.Play(true);

                TweenColor tweenColor = target.GetComponent<TweenColor>();
                if (tweenColor == null)
                {
                    tweenColor = target.AddComponent<TweenColor>();
                }
                tweenColor.from = new Color(1, 1, 1, 1);
                tweenColor.to = new Color(1, 1, 1, 0);
                tweenColor.Reset();
                tweenColor.Play(true);
                m_TrainSFXObjects.Add(NGUITools.AddChild(target, trainSFX));
                CGameAudioManager.PlaySound("plus_sin"); 
                waitSec = tweenColor.duration;
            }
         }
        StartCoroutine(ShowRankUpAnima(waitSec)); 
    }


    /// <summary>
    /// Undoes ShowRankUpHeadAnima. It expects that method to have added the tweens, since they are
    /// read here without null checks, and it destroys every spawned effect.
    /// </summary>
    private void ResetRankUpHeadAnima()
    {
        for (int i = 0; i < m_MaterialIDs.Count; i++)
        {
            if (m_MaterialIDs[i] != 0)
            {
                GameObject target = materialHeads[i].transform.parent.gameObject;
                TweenScale tweenScale = target.GetComponent<TweenScale>();
                tweenScale.Reset();
                TweenColor tweenColor = target.GetComponent<TweenColor>();
                tweenColor.Reset();
            }
        }
        for (int i = 0; i < m_TrainSFXObjects.Count; i++)
        {
            Destroy(m_TrainSFXObjects[i]); 
        }
        m_TrainSFXObjects.Clear();
    }

    /// <summary>
    /// Plays the rank-up effect matching the new rank: the index is rank minus 3, floored at 0, so
    /// rank 5 uses ranKUpSFXs[2] and ranks 1 to 3 use [0]. The list needs an entry for every rank
    /// this can reach.
    /// </summary>
    IEnumerator ShowRankUpAnima(float waitSec)
    {
        yield return new WaitForSeconds(waitSec);
        CGameAudioManager.PlaySound("s002_1");
        int sfxID = m_CardAfterRankUpInfo.m_Rank >= 3 ? m_CardAfterRankUpInfo.m_Rank - 3 : 0;
        GameObject rankUpSFX = NGUITools.AddChild(cardSprite.transform.parent.gameObject, ranKUpSFXs[sfxID]);
        // The effect is placed at the card sprite's x and y with z -100, under the sprite's
        // parent, and its bone attachment is cleared.
        rankUpSFX.GetComponent<AttachBonePosition>().target = null;
        rankUpSFX.transform.localPosition = new Vector3(cardSprite.transform.localPosition.x, cardSprite.transform.localPosition.y, -100f);
        // Waits out the effect's own self-destroy time before showing the result.
        StartCoroutine(ShowRankUpResult(rankUpSFX.GetComponent<SelfDestroy>().timeToDestroy));
    }
    /// <summary>
    /// Last step of the animation chain: it raises OnRankUpFinish and then destroys the page.
    /// </summary>
    IEnumerator ShowRankUpResult(float waitSec)
    {
        yield return new WaitForSeconds(waitSec);
        CGameAudioManager.PlaySound("fant_effect_up_09");
        if (OnRankUpFinish != null)
        {
            OnRankUpFinish();
        }
        SelfDestroyFunction();
    }
    #endregion

    /// <summary>
    /// Has no caller in this class, so it is reached by name; it opens the detail view of the
    /// post-rank-up card only when that card is recorded and a detail prefab is set.
    /// </summary>
    void OnTrainCardHeadClick()
    {
        if (m_RankCardUpRecord && cardInforationRef != null)
        {
            GameObject cardInfoDisplay = NGUITools.AddChild(this.gameObject, cardInforationRef);
            cardInfoDisplay.transform.localPosition = new Vector3(0.0f, 0.0f, -200f);
            CardInformation cardInformation = cardInfoDisplay.GetComponent<CardInformation>();
            cardInformation.ShowCardInfomation(m_CardAfterRankUpInfo);
        }
    }

    #region Back click functions
    /// <summary>
    /// Plays the exit animation and reverses the card's pop-in scale, waits waitSec, runs the
    /// callback if one was given, then destroys the page.
    /// </summary>
    IEnumerator PageLeaveFunction(float waitSec, CallBackDelegate leaveFunction)
    {
        uiAnimControler.PlayUIAnimation(false);

        if (cardSprite != null && cardSprite.GetComponent<TweenScale>() != null)
        { 
            cardSprite.GetComponent<TweenScale>().Play(false);
        }
        yield return new WaitForSeconds(waitSec);
        if (leaveFunction != null)
        {
            leaveFunction();
        }
        SelfDestroyFunction();
    }

    IEnumerator PageLeaveFunction(float waitSec)
    {
        uiAnimControler.PlayUIAnimation(false);
        if (cardSprite != null && cardSprite.GetComponent<TweenScale>() != null)
        { 
            cardSprite.GetComponent<TweenScale>().Play(false);
        }
        yield return new WaitForSeconds(waitSec);
        SelfDestroyFunction();
    }

    private void SelfDestroyFunction()
    {
        Destroy(this.gameObject);
    }
    public void OnBackClick()
    {
        gameObject.GetComponent<BoxCollider>().enabled = true;
        // Wrapping builds a new delegate from OnBackFunction's current value, so a later change to
        // the field does not affect this exit.
        CallBackDelegate cbDeleate = OnBackFunction != null ? new CallBackDelegate(OnBackFunction) : null;
        // The wait matches the title slide time, so the callback runs after the exit animation.
        StartCoroutine(PageLeaveFunction(UIAnimationControler.TitleLeftMoveTime, cbDeleate));
    }

    /// <summary>
    /// Disabling the page, for example by deactivating a parent, destroys it.
    /// </summary>
    void OnDisable()
    {
        SelfDestroyFunction();
    }

    #endregion

    #region functions for inherite
    /// <summary>
    /// Exit without a back callback and without re-enabling the page collider.
    /// </summary>
    public void LeaveFunction()
    {
        StartCoroutine(PageLeaveFunction(UIAnimationControler.TitleLeftMoveTime));
    }
    #endregion

    #region function for showing card infomation  
    /// <summary>
    /// Reached by name; the clicked item must carry an SPHeadIcon. Blank slots have no CardInfo and
    /// are ignored.
    /// </summary>
    private void OnMaterialClick(GameObject item)
    {
        CardInfo aCardInfo = item.GetComponent<SPHeadIcon>().CardInfo;
        if (aCardInfo != null)
        {
            ShowCardInfo(aCardInfo);
        }
    }

    private void ShowCardInfo(CardInfo cardInfo)
    {
        if (cardInforationRef != null)
        {
            GameObject cardInfoDisplay = NGUITools.AddChild(this.gameObject, cardInforationRef);
            cardInfoDisplay.transform.localPosition = new Vector3(0.0f, 0.0f, -200f);
            CardInformation cardInformation = cardInfoDisplay.GetComponent<CardInformation>();
            cardInformation.ShowCardInfomation(cardInfo);
        }
    }
    #endregion

    /// <summary>
    /// Confirm handler of the buy page. It compares the player's gold with the page's cost and, if
    /// enough, sends the IDs of m_BuyList with duplicates kept, registering BuyResult as the reply
    /// handler before sending.
    /// </summary>
    private void SendBuyMaterial()
    {
        if (saleCardInfo != null)
        {
            if (UIPlayerManager.Instance.SelfData.GoldCoin < saleCardInfo.Getcost())
            {
                ShowGoldCoinNotEnough(saleCardInfo.Getcost());
            }
            else
            {
                List<int> BuyCardIDs = new List<int>();
                for (int i = 0; i < m_BuyList.Count; i++)
                {
                    BuyCardIDs.Add(m_BuyList[i].ID);
                }
                ServerMsgReciver.Instance.OnPurchaseCard = BuyResult;
                ServerAssist.Instance.SendPurchaseCardMsg(BuyCardIDs);
                ServerMsgReciver.Instance.ShowWaitingPage();
            }
        }
    }

    #region Buy result function
    /// <summary>
    /// Reply to the purchase request. Success asks the RankUpManager to refresh materials; a lack
    /// of coins shows the gold notice again; every other result only hides the waiting page.
    /// </summary>
    private void BuyResult(Game.ePurchaseProduct _PurchaseProduct)
    {
        ServerMsgReciver.Instance.HideWaitingPage();
        if (_PurchaseProduct == Game.ePurchaseProduct.OK)
        {
            manager.GetComponent<RankUpManager>().RefreshMat();
        }
        else if (_PurchaseProduct == Game.ePurchaseProduct.MaxCapacity)
        { 
                    
        }
        else if (_PurchaseProduct == Game.ePurchaseProduct.NotEnoughtCoin)
        {
            ShowGoldCoinNotEnough(saleCardInfo.Getcost());
        }
        else
        { 
        
        }
    }
    #endregion

    #region showing confirm page
    /// <summary>
    /// Creates the purchase page in front of this page (z -20) and keeps it in saleCardInfo,
    /// because SendBuyMaterial and BuyResult read its cost later.
    /// </summary>
    void ShowBuyCardConfirmPage()
    {
        GameObject refObj = NGUITools.AddChild(this.gameObject, BuyConfirmPageRef);
        refObj.transform.localPosition = new Vector3(0.0f, 0.0f, -20f);
        saleCardInfo = refObj.GetComponent<BuyCardinfoManager>();
        saleCardInfo.OnConfirmSale = SendBuyMaterial;
        saleCardInfo.ShowBuyItem(m_BuyList);
    }
    #endregion
}
