/*
 * Shows a full-screen detail panel for one card. It takes either an owned Game.Card, with its
 * current level, experience and skill stats, or a catalog Game.CardInfo shown at level 1. Each
 * ShowCardInfomation overload fills the labels, parks the panel off-screen and requests the card
 * texture. OnCardLoadFinished then places the texture, moves the panel back and starts the intro
 * coroutine, which fades in the background, scales the card up and only at the end enables the
 * screen collider. For a card record of rank 3 or higher with a positive extraInformation that
 * CheckNewCardRecord accepts, it offers a Facebook screenshot share whose success requests a
 * reward from the server. OnBack runs the reverse sequence once, calls BackFunction and destroys
 * the panel.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using Game;
public class CardInformation : MonoBehaviour
{
    public GameObject NOName;
    public GameObject NONameShadow;
    public GameObject cardSprite;
    public GameObject HP;
    public GameObject AttackValue;
    public GameObject Heal;
    public GameObject LV;
    public GameObject MaxLV;

    public GameObject LeadingValue;
    public GameObject LVUPExp;
    public UISlider EXPBar;

    public GameObject skillName;
    public GameObject skillInfo;

    public GameObject pasaiveName;
    public GameObject passiveInfo;

    public SPHeadIcon headIcon;
    public GameObject background;

    public GameObject skillLV;
    public GameObject skillCoolDown;
    public GameObject cardType;


    public UIScreenMotion screenMotion;
	public ObjectStringManager stringManager;

    /// <summary>
    /// Per-element lists of level-up effect prefabs. AddCardLevelUpSFX arranges them into cardSFXs,
    /// and the card's level-up effect value, cast to int, is the index into the chosen list.
    /// </summary>
    public List<GameObject>iceCardSFX;
    public List<GameObject>fireCardSFX;
    public List<GameObject>woodCardSFX;
    public List<GameObject>lightCardSFX;
    public List<GameObject>darkCardSFX;

    /// <summary>
    /// Invoked by the exit coroutine after all reverse animations, just before this panel's object
    /// is destroyed.
    /// </summary>
    public OnBackFunction BackFunction;

    public GameObject DropLocationlable;
    
    #region GameObject reference

    /// <summary>
    /// Message box prefab, instantiated as a child both for the drop-location popup and for the
    /// share prompt.
    /// </summary>
    public GameObject uiMsgBoxRef;
    #endregion
    #region Public Attribute
    #endregion

    #region Private Attribute
    /// <summary>
    /// Set by OnBack so that repeated back requests start the exit coroutine only once.
    /// </summary>
    bool m_BackState = false;
    /// <summary>
    /// Built by AddCardLevelUpSFX. The outer index is the element value and the inner index is the
    /// level-up effect value; slot 0 is null.
    /// </summary>
    List<List<GameObject>>cardSFXs;
    /// <summary>
    /// Each ShowCardInfomation overload sets one of these two records. AddCardSpriteSFX checks
    /// both, while the share prompt in the intro looks only at cardRecord.
    /// </summary>
    Game.Card cardRecord = null;
    Game.CardInfo cardInfoRecord = null;
	/// <summary>
	/// Doubles as a string-table ID. When positive, it gates the share prompt, and its string,
	/// formatted with the card name, becomes the share description.
	/// </summary>
	int extraInformation = 0;
    /// <summary>
    /// Card ID passed to FindDroplocation. The owned-card path parses card.ID and falls back to
    /// card.InfoID when parsing fails or yields 0.
    /// </summary>
    private int now_ID = 0;
    #endregion

    #region Const Attribute
    /// <summary>
    /// Local position and scale given to an instantiated effect prefab when it replaces cardSprite
    /// in AddCardSpriteSFX.
    /// </summary>
    Vector3 sfxPos = new Vector3(0,0f,-630f);
    Vector3 sfxScale = new Vector3(568f,568f, 1f);
    #endregion
    #region Private Function
    void Start()
    {
        // The collider stays off until the intro coroutine finishes, and EndCardInforationMotion
        // turns it off again as its first step.
        EnableScreenCollider(false);
    }

    void OnDestroy()
    {
        MRelease.ClearAllObjectPoint(this);
    }
    /// <summary>
    /// Opens a single-button message box listing where the card in now_ID drops. "&lt;br&gt;" tags
    /// become line breaks and "&lt;$t&gt;" tags become underscores before the text is shown.
    /// </summary>
    public void Droplocation()
    {
        UIMessageBoxInfo info = new UIMessageBoxInfo();
        info.title = StaticData.Instance.FindString(828);
        string loacation= StaticData.Instance.FindDroplocation(now_ID);
        loacation = loacation.Replace("<br>", "\n");
        loacation = loacation.Replace("<$t>", "_");
        string[] str = loacation.Split('_');
        info.inforation =loacation;
        info.isSingle = true;
        info.singleBthstring = StaticData.Instance.FindString(101);
        // The popup is parented to this panel at z -800, so it is destroyed together with the
        // panel.
        GameObject uimsgBoxObj = NGUITools.AddChild(gameObject, uiMsgBoxRef);
        uimsgBoxObj.transform.localPosition = new Vector3(0,0,-800f);
        UIMessageBox uiMsgBox =uimsgBoxObj.GetComponent<UIMessageBox>();
        uiMsgBox.ShowMesageBox(info);
    }
    public void ShowCardInfomation(Game.Card card, int extraInformation = 0)
    {
        // Hands the scene manager this object and the method name "OnBack" for its back page;
        // OnBack is the entry point of the exit sequence.
        UISceneManager.Instance.SetBackPage(gameObject, "OnBack");
        cardRecord = card;
		stringManager.ShowStringContent();
        // This must run before the texture arrives, because OnCardLoadFinished indexes cardSFXs
        // through AddCardSpriteSFX.
        AddCardLevelUpSFX();
        this.extraInformation = extraInformation;
        headIcon.ShowCardHeadIcon(card);
        // TryParse leaves now_ID at 0 on failure, which triggers the InfoID fallback below.
        int.TryParse(card.ID, out now_ID);
        if (now_ID == 0)
        {
            now_ID = card.InfoID;
        }
        UILabel lable = NOName.GetComponent<UILabel>();
        lable.text = StaticData.Instance.FindString(card.Info.m_NameStringID);
        lable = NONameShadow.GetComponent<UILabel>();
        lable.text = StaticData.Instance.FindString(card.Info.m_NameStringID);

        // The current z is saved and the panel is parked far off-screen while the texture loads;
        // OnCardLoadFinished restores the saved z. The asset key is the head ID plus one, so
        // m_HeadID 41 requests asset "42".
        m_Tmp = transform.localPosition.z;
        transform.localPosition = new Vector3(1000,1000,-150);
        StartCoroutine(AssetModel.Instance.GetAsset((card.Info.m_DisplayData.m_HeadID + 1).ToString(), OnCardLoadFinished));

        lable = HP.GetComponent<UILabel>();
        lable.text = card.GetHealthPoint().ToString();

        lable = AttackValue.GetComponent<UILabel>();
        lable.text = card.GetAttackValue().ToString();

        lable = Heal.GetComponent<UILabel>();
        lable.text = card.GetHPRecovery().ToString();

        lable = LV.GetComponent<UILabel>();
        lable.text = StaticData.Instance.FindString(201)+ card.Level.ToString();

        lable = DropLocationlable.GetComponent<UILabel>();
        lable.text = StaticData.Instance.FindString(828);

        lable = MaxLV.GetComponent<UILabel>();
        lable.text = StaticData.Instance.FindString(453)+ card.Info.m_MaxLevel.ToString();

        lable = LeadingValue.GetComponent<UILabel>();
        lable.text = StaticData.Instance.FindString(412)+ card.Info.m_LeadingValue.ToString();

        lable = LVUPExp.GetComponent<UILabel>();
        // Shows the experience still needed for the next level; for example, RequiredExp 120 and
        // Exp 30 show 90. At max level the label shows 0.
        if (!card.IsMaxLevel)
        	lable.text = StaticData.Instance.FindString(303) + (card.RequiredExp - card.Exp).ToString();
        else
            lable.text = StaticData.Instance.FindString(303) + "0";

		ShowExpBar(card.Exp, card.RequiredExp, card.IsMaxLevel);
		
		// When the skill lookup returns null, string 320 is shown as the name and the description,
		// level and cooldown labels are cleared.
		Game.SkillInfo skill = StaticData.Instance.FindSkillInfo(card.Info.GetActiveSkill().m_ID);
        if (skill != null)
		{
	        lable = skillName.GetComponent<UILabel>();
	        lable.text = StaticData.Instance.FindString(skill.m_NameID);

	        lable = skillInfo.GetComponent<UILabel>();
            lable.text = StaticData.Instance.FindString(skill.m_TipID);

            lable = skillLV.GetComponent<UILabel>();
            lable.text = StaticData.Instance.FindString(201) + card.SkillLevel.ToString();

            lable = skillCoolDown.GetComponent<UILabel>();
            lable.text = card.SkillCD.ToString() + StaticData.Instance.FindString(456);
            
        }
		else
		{
	        lable = skillName.GetComponent<UILabel>();
	        lable.text = StaticData.Instance.FindString(320);

	        lable = skillInfo.GetComponent<UILabel>();
            lable.text = string.Empty;

            lable = skillLV.GetComponent<UILabel>();
            lable.text = string.Empty;

            lable = skillCoolDown.GetComponent<UILabel>();
            lable.text = string.Empty;
		}
        skill = StaticData.Instance.FindSkillInfo(card.Info.GetPassiveSkill().m_ID);
        if(skill != null)
        {
            lable = pasaiveName.GetComponent<UILabel>();
            lable.text = StaticData.Instance.FindString(skill.m_NameID);

            lable = passiveInfo.GetComponent<UILabel>();
            lable.text = StaticData.Instance.FindString(skill.m_TipID);
        }
		else
		{
			lable = pasaiveName.GetComponent<UILabel>();
			lable.text = StaticData.Instance.FindString(320);
			
			lable = passiveInfo.GetComponent<UILabel>();
            lable.text = string.Empty;
		}

        // Only the FeedExp and Rankup functions get a type label; every other function leaves it
        // empty.
        lable = cardType.GetComponent<UILabel>();
        if(card.Info.m_Function == eCardFunction.FeedExp)
        {
            lable.text = StaticData.Instance.FindString(451);
        }
        else if(card.Info.m_Function == eCardFunction.Rankup)
        {
            lable.text = StaticData.Instance.FindString(452);
        }
        else
        {
            lable.text = string.Empty;
        }
    }
    /// <summary>
    /// Z position saved before the panel is parked off-screen. OnCardLoadFinished swaps a saved 0
    /// for -190, so a panel that started at z 0 ends at -190, while one at -50 returns to -50.
    /// </summary>
    float m_Tmp = 0;
    /// <summary>
    /// Callback for the texture request. The sprite, or the effect prefab that replaces it, gets
    /// the texture first, so the intro tween scales the final cardSprite object.
    /// </summary>
    public void OnCardLoadFinished(Object asset)
    {
        AddCardSpriteSFX(asset as Texture);
        if (m_Tmp == 0)
            m_Tmp = -190f;
        transform.localPosition = new Vector3(0,0,m_Tmp);
        StartCoroutine(StartCardInforationMotion(0.2f));
    }
    /// <summary>
    /// Catalog version of the panel. Stats come straight from the CardInfo, and level-dependent
    /// values are shown for level 1. This overload sets neither cardRecord nor extraInformation.
    /// </summary>
    public void ShowCardInfomation(Game.CardInfo cardInfo)
    {
        UISceneManager.Instance.SetBackPage(gameObject, "OnBack");
        cardInfoRecord = cardInfo;
		stringManager.ShowStringContent();
        AddCardLevelUpSFX();
        now_ID = cardInfo.m_ID;
        headIcon.ShowCardHeadDefaultInfo(cardInfo, CardEnable.Normal);
        UILabel lable = NOName.GetComponent<UILabel>();
        lable.text = StaticData.Instance.FindString(cardInfo.m_NameStringID);
        lable = NONameShadow.GetComponent<UILabel>();
        lable.text = StaticData.Instance.FindString(cardInfo.m_NameStringID);

        m_Tmp = transform.localPosition.z;
        transform.localPosition = new Vector3(1000,1000,-150);
        StartCoroutine(AssetModel.Instance.GetAsset((cardInfo.m_DisplayData.m_HeadID + 1).ToString(), OnCardLoadFinished));

        lable = HP.GetComponent<UILabel>();
        lable.text = cardInfo.m_HealthPoint.ToString();

        lable = AttackValue.GetComponent<UILabel>();
        lable.text = cardInfo.m_AttackValue.ToString();

        lable =DropLocationlable.GetComponent<UILabel>();
        lable.text = StaticData.Instance.FindString(828);

        lable = Heal.GetComponent<UILabel>();
        lable.text = cardInfo.m_HPRecovery.ToString();

        lable = LV.GetComponent<UILabel>();
        lable.text = StaticData.Instance.FindString(201)+"1";

        lable = MaxLV.GetComponent<UILabel>();
        lable.text = StaticData.Instance.FindString(453)+cardInfo.m_MaxLevel.ToString();

        lable = LeadingValue.GetComponent<UILabel>();
        lable.text = StaticData.Instance.FindString(412)+cardInfo.m_LeadingValue.ToString();

        lable = LVUPExp.GetComponent<UILabel>();
        // Experience needed at level 1 for this card's exp type; the bar below starts empty
        // against that same amount.
        lable.text = StaticData.Instance.FindString(303)+ StaticData.Instance.GetCadRequiredExp(1,cardInfo.m_ExpType).ToString();

        ShowExpBar(0, StaticData.Instance.GetCadRequiredExp(1, cardInfo.m_ExpType));

        Game.SkillInfo skill = StaticData.Instance.FindSkillInfo(cardInfo.GetActiveSkill().m_ID);
        if(skill != null)
        {
            lable = skillName.GetComponent<UILabel>();
            lable.text = StaticData.Instance.FindString(skill.m_NameID);

            lable = skillInfo.GetComponent<UILabel>();
            lable.text = StaticData.Instance.FindString(skill.m_TipID);

            lable = skillLV.GetComponent<UILabel>();
            lable.text =StaticData.Instance.FindString(201)+"1";

            lable = skillCoolDown.GetComponent<UILabel>();
            // With no owned card, the cooldown shows the skill's maximum CD instead of a card's
            // current SkillCD.
            lable.text = skill.m_MaxCD.ToString()+ StaticData.Instance.FindString(456);
        }
        else
        {
            lable = skillName.GetComponent<UILabel>();
            lable.text =StaticData.Instance.FindString(320);

            lable = skillInfo.GetComponent<UILabel>();
            lable.text = string.Empty;

            lable = skillLV.GetComponent<UILabel>();
            lable.text = string.Empty;

            lable = skillCoolDown.GetComponent<UILabel>();
            lable.text = string.Empty;
        }
        skill = StaticData.Instance.FindSkillInfo(cardInfo.GetPassiveSkill().m_ID);
        if(skill != null)
        {
            lable = pasaiveName.GetComponent<UILabel>();
            lable.text = StaticData.Instance.FindString(skill.m_NameID);

            lable = passiveInfo.GetComponent<UILabel>();
            lable.text = StaticData.Instance.FindString(skill.m_TipID);
        }
        else
        {
            lable = pasaiveName.GetComponent<UILabel>();
            lable.text =StaticData.Instance.FindString(320);

            lable = passiveInfo.GetComponent<UILabel>();
            lable.text = string.Empty;
        }

        lable = cardType.GetComponent<UILabel>();
        if(cardInfo.m_Function == eCardFunction.FeedExp)
        {
            lable.text =  StaticData.Instance.FindString(451);
        }
        else if(cardInfo.m_Function == eCardFunction.Rankup)
        {
            lable.text =  StaticData.Instance.FindString(452);
        }
        else
        {
            lable.text =string.Empty;
        }
    }
    /// <summary>
    /// waitSec sets the scale-up duration. The steps run 0.1s apart: background fade, card scale-up
    /// from zero, screen motion, and then the collider.
    /// </summary>
    IEnumerator StartCardInforationMotion(float waitSec)
    {
        PlayBackgroundMotion(true);
        TweenScale tween = cardSprite.GetComponent<TweenScale>();
        if (tween != null)
        {
            // Any older TweenScale is replaced, so the new one runs from zero to the sprite's
            // present scale; the exit coroutine plays this same tween in reverse.
            Destroy(tween);
        }
        tween = cardSprite.AddComponent<TweenScale>();
        tween.duration = waitSec;
        tween.method = UITweener.Method.EaseIn;
        tween.from = new Vector3(0,0,0);
        tween.to = cardSprite.transform.localScale;
        tween.Reset();
        tween.enabled = false;
        NGUITools.SetActive(cardSprite, false);
        yield return new WaitForSeconds(0.1f);
        NGUITools.SetActive(cardSprite, true);

        tween.Play(true);
        yield return new WaitForSeconds(0.1f);
        screenMotion.PlayScreenMotion(true);
        yield return new WaitForSeconds(0.1f);
        EnableScreenCollider(true);

        // reveal new card to facebook page if it's card rare enough
        if (cardRecord != null && cardRecord.Info.m_Rank >= 3 && extraInformation > 0)
        {
            // Only a card that CheckNewCardRecord accepts continues to the share prompt, 0.5s
            // after the intro; otherwise the coroutine ends here.
            if (!UIPlayerManager.Instance.SelfData.CheckNewCardRecord(cardRecord.Info.ID))
                yield break;

            yield return new WaitForSeconds(0.5f);

            RevealScreenshotToFacebook(cardRecord.Info.ID, OnFinishShareWithScreenshot);
        }
    }

    /// <summary>
    /// Mirrors the intro. The collider goes off first, then the card, screen and background run in
    /// reverse 0.1 to 0.2s apart. BackFunction fires before the object is destroyed.
    /// </summary>
    IEnumerator EndCardInforationMotion(float waitSec)
    {
        EnableScreenCollider(false);
        TweenScale tween = cardSprite.GetComponent<TweenScale>();
        if (tween != null)
        {
            tween.Play(false);
        }
        yield return new WaitForSeconds(0.1f);
        screenMotion.PlayScreenMotion(false);
        yield return new WaitForSeconds(0.1f);
        PlayBackgroundMotion(false);
        yield return new WaitForSeconds(0.2f);
        if(BackFunction != null)
        {
            BackFunction();
        }
        Destroy(gameObject);
        
    }

    /// <summary>
    /// Expects a BoxCollider on this object; Start and both motion coroutines toggle it.
    /// </summary>
    void EnableScreenCollider(bool enable)
    {
        BoxCollider collider = gameObject.GetComponent<BoxCollider>();
        collider.enabled = enable;
    }
    
	/// <summary>
	/// Fill ratio of the experience bar; for example, 30 of 120 gives 0.25.
	/// </summary>
	void ShowExpBar(int exp, int lvUpExp)
	{
		EXPBar.sliderValue = exp / (float)lvUpExp;
	}

    /// <summary>
    /// Owned-card version: at max level the bar is shown full whatever the exp.
    /// </summary>
    void ShowExpBar(int exp, int lvUpExp, bool isMaxLV)
    { 
        if (!isMaxLV)
            EXPBar.sliderValue = exp / (float)lvUpExp;
        else
            EXPBar.sliderValue = 1f;
    }

    /// <summary>
    /// Forward builds fresh 0.2s alpha tweens on the children "background" (to alpha 1) and
    /// "gradient1" and "gradient2" (to alpha 0.7). Backward reverses every TweenColor found under
    /// background, including the ones built here.
    /// </summary>
    void PlayBackgroundMotion(bool foward)
    {
        if(foward)
        {
            GameObject panelBoj = background.transform.FindChild("background").gameObject;
            TweenColor tw = panelBoj.GetComponent<TweenColor>();
            if (tw != null)
            {
                Destroy(tw);
            }
            tw = panelBoj.AddComponent<TweenColor>();
            tw.duration = 0.2f;
            tw.method = UITweener.Method.EaseIn;
            tw.from = new Color(1,1,1,0);
            tw.to = new Color(1,1,1,1);
            tw.Reset();
            tw.Play(true);
            GameObject gradient1BoId = background.transform.FindChild("gradient1").gameObject;
            tw = gradient1BoId.GetComponent<TweenColor>();
            if (tw != null)
            {
                Destroy(tw);
            }
            tw = gradient1BoId.AddComponent<TweenColor>();
            tw.duration = 0.2f;
            tw.method = UITweener.Method.EaseIn;
            tw.from = new Color(1,1,1,0);
            tw.to = new Color(1,1,1,0.7f);
            tw.Reset();
            tw.Play(true);
            GameObject gradient2BoId = background.transform.FindChild("gradient2").gameObject;
            tw = gradient2BoId.GetComponent<TweenColor>();
            if (tw != null)
            {
                Destroy(tw);
            }
            tw = gradient2BoId.AddComponent<TweenColor>();
            tw.duration = 0.2f;
            tw.method = UITweener.Method.EaseIn;
            tw.from = new Color(1,1,1,0);
            tw.to = new Color(1,1,1,0.7f);
            tw.Reset();
            tw.Play(true);
        }
        else
        {
            TweenColor[] tweenColorList = background.GetComponentsInChildren<TweenColor>();
            if( tweenColorList!= null)
            {
                for(int i = 0; i < tweenColorList.Length; ++ i)
                {
                    tweenColorList[i].Play(false);
                }
            }
        }
    }
    void LeaveFunction()
    {
        StartCoroutine(EndCardInforationMotion(0.5f));
    }

    void OnBack()
    {
        if (!m_BackState)
        {
            LeaveFunction();
            m_BackState = true;
        }
    }
    
    /// <summary>
    /// cardSFXs is filled with slot 0 null, then light, ice, fire, wood and dark at 1 to 5.
    /// AddCardSpriteSFX casts the element to int to index this list, so the order has to match
    /// eElementType's values.
    /// </summary>
    void AddCardLevelUpSFX()
    {
        cardSFXs = new List<List<GameObject>>();
        cardSFXs.Add(null);
        cardSFXs.Add(lightCardSFX);
        cardSFXs.Add(iceCardSFX);
        cardSFXs.Add(fireCardSFX);
        cardSFXs.Add(woodCardSFX);
        cardSFXs.Add(darkCardSFX);
    }
    
    /// <summary>
    /// With both an element and a level-up effect, the effect prefab is instantiated, given the
    /// texture, and takes over as cardSprite while the old sprite is destroyed; otherwise the
    /// texture goes onto the existing sprite. For example, element value 3 and effect value 1 pick
    /// fireCardSFX[1].
    /// </summary>
    void AddCardSpriteSFX(Texture asset)
    {
        if (cardRecord != null)
        {
            if (cardRecord.Info.GetLevelUpSFX() != eCardLevelUpSFX.None&&
                cardRecord.Info.GetFistElement() != eElementType.None) 
            {
                GameObject sfx = cardSFXs[(int)cardRecord.Info.GetFistElement()][(int)cardRecord.Info.GetLevelUpSFX()];
                GameObject instanseSFX = NGUITools.AddChild(gameObject, sfx);
                instanseSFX.GetComponentInChildren<UITexture>().mainTexture = asset;
                instanseSFX.GetComponentInChildren<UITexture>().MakePixelPerfect();
                instanseSFX.transform.localPosition = sfxPos;
                instanseSFX.transform.localScale = sfxScale;
                if(cardSprite != null)
                {
                    GameObject.Destroy(cardSprite);
                }
                cardSprite = instanseSFX;
            }
            else
            {
                cardSprite.GetComponentInChildren<UITexture>().mainTexture = asset;
                cardSprite.GetComponentInChildren<UITexture>().MakePixelPerfect();
            }
        }
        if (cardInfoRecord != null)
        {
            if (cardInfoRecord.GetLevelUpSFX() != eCardLevelUpSFX.None&&
                cardInfoRecord.GetFistElement() != eElementType.None) 
            {
                GameObject sfx = cardSFXs[(int)cardInfoRecord.GetFistElement()][(int)cardInfoRecord.GetLevelUpSFX()];
                GameObject instanseSFX = NGUITools.AddChild(gameObject, sfx);
                instanseSFX.GetComponentInChildren<UITexture>().mainTexture = asset;
                instanseSFX.GetComponentInChildren<UITexture>().MakePixelPerfect();
                instanseSFX.transform.localPosition = sfxPos;
                instanseSFX.transform.localScale = sfxScale;
                if(cardSprite != null)
                {
                    GameObject.Destroy(cardSprite);
                }
                cardSprite = instanseSFX;
            }
            else
            {
                cardSprite.GetComponentInChildren<UITexture>().mainTexture = asset;
                cardSprite.GetComponentInChildren<UITexture>().MakePixelPerfect();
            }
        }
    }

    /// <summary>
    /// Shows a two-button prompt naming the card, and reads cardRecord, so it is only reached from
    /// the owned-card path. Only the OK handler shares a screenshot, and only an empty error from
    /// the share leads to onFinish with the card ID. Exceptions from onFinish are logged instead of
    /// propagating into the share callback.
    /// </summary>
    void RevealScreenshotToFacebook(int iCardID, System.Action<int> onFinish)
    {
        GameObject alertModalObj = NGUITools.AddChild(gameObject, uiMsgBoxRef);
        alertModalObj.transform.localPosition = Vector3.back * 800f;
        UIMessageBox alertModal = alertModalObj.GetComponent<UIMessageBox>();
        if (alertModal)
        {
            string cardName = StaticData.Instance.FindString(cardRecord.Info.m_NameStringID);
			UIMessageBoxInfo box = new UIMessageBoxInfo() 
            { 
                title = StaticData.Instance.FindString(7102), 
				inforation = string.Format(StaticData.Instance.FindString(7103), cardName), 
                okBthstring = StaticData.Instance.FindString(7104),
                cancelBtnstring = StaticData.Instance.FindString(7105)
                    
            };
            
            #pragma warning disable
            alertModal.OKFunction += () => 
            {
				string description = extraInformation <= 0 ? string.Empty : string.Format(StaticData.Instance.FindString(extraInformation), cardName);
                FacebookInterface.ShareWithScreenshot(description,error=>
                    {
                        if (string.IsNullOrEmpty(error))
							Debug.Log("Facebook share screenshot success");
                        else
                            return;

						try 
						{
                            if (onFinish != null)
                                onFinish(iCardID);
						}
						catch(System.Exception e)
						{
							Debug.LogException(e);
						}
                    });
            };
            alertModal.ShowMesageBox(box);
        }
    }

    /// <summary>
    /// Requests the Facebook screenshot-share reward from the server, identifying the card by its
    /// ID as a string.
    /// </summary>
    void OnFinishShareWithScreenshot(int iCardID)
    {
        ServerAssist.Instance.SendGetSocialNetworkRewardMsg(Game.Player.GetSocialNetworkRewardMsg.SocialNetworkType.Facebook,
            Game.Player.GetSocialNetworkRewardMsg.SocialNetworkRewardType.ShareWithScreenshot,
            iCardID.ToString());
    }
    public delegate void OnBackFunction();
    #endregion
}
