/*
 * Shows the result screen after a mission as a timed sequence that a tap can skip. ShowRewargePage
 * stores the result, fills the labels and card icons, hides everything and starts
 * ShowRewardInfoStep. That coroutine reveals the title, money, exp, bar and next-level label, and
 * starts counting animations. Each animation sets a finish flag, and once all four are set
 * ShowAfterInfoFinish runs the chain ShowLvUp → ShowLevelGroupClear → ShowRewardIcon →
 * PlayRewardPanelAnim. m_ClickStep records which stage (0–3) OnScreenClick should skip to, and
 * m_ClickState, while true, makes taps do nothing. Card icons are then revealed one at a time
 * through ShowRewadIconAnimation until the OK button appears.
 */
using UnityEngine;
using System;

using System.Collections;
using System.Collections.Generic;
using Game;

public class RewardPage : MonoBehaviour {
	public delegate void RewardClosed();
	
	public GameObject		point_light;
	public GameObject 		drag_sfx;
	
	public GameObject 		levelNameLabel;
	public GameObject 		clearObject;
			
	public GameObject 		rankSprite;
	
	public GameObject 		ruleObject;
	public GameObject 		ruleLabel;
	
	public GameObject 		moneyObject;
	public GameObject 		moneyLabel;
	
	public GameObject 		expObject;
	public GameObject 		expLabel;
	public GameObject 		spliter;
	public GameObject 		nextLVExpLabel;
	
	public RewardIcon		expItemReward;
		
	public GameObject 		rewardPanel;
	public List<RewardIcon> cardItemRewards;
	
	// For LV Up
	public GameObject 		completeMsgBox;
	public GameObject		completeTitle;
	public GameObject 		completeLevelName;
	public GameObject 		completeInfo;
	
	public GameObject		okBtn;
	
	public GameObject 		cardInforationRef;
	
	public GameObject 		newCardSFX;
	public GameObject 		lvUpInfo;
	public GameObject 		lvUpInfoTitle;
	public GameObject 		lvUpInfoLabel;
	
	public GameObject		catHeadBlocker;
	
	public RewardClosed OnRewardClosed;
	public RewardClosed OnOKBtnShow;
	
	/// <summary>
	/// The mission being shown; the card drops are read from it again at several stages, so it must
	/// stay set for the page's lifetime.
	/// </summary>
	private Level			m_MissionResult;
	private int 			m_RewardExp;
	private int 			m_RewardMoney;
	private int				m_lvUpExp;
	/// <summary>
	/// Index of the next card icon for ShowRewadIconAnimation to reveal; each call moves it forward
	/// by one.
	/// </summary>
	private	int				m_RewardItemIndex;
	/// <summary>
	/// While true, OnScreenClick ignores taps; coroutines set it during tweens and clear it when a
	/// step may be skipped.
	/// </summary>
	private bool			m_ClickState;
	
	private bool			m_OnTeaching;
	private bool			teachingShow;
	private GameObject		m_TeachingObject;

	private bool			m_IsLVUp;
	private bool			m_IsLevelGroupClear;
	/// <summary>
	/// Stage reached in the sequence: 0 result values, 1 level-up panel, 2 group-clear panel, 3
	/// card icons.
	/// </summary>
	private int 			m_ClickStep;
	
	/// <summary>
	/// Delay between ticks of the money and exp counters; each tick adds 2% of the target.
	/// </summary>
	public float 			labelSec = 0.01f;
	
	// Add Before
	private int 			m_BeforeExp;
	private int				m_BeforeLV;
	
	// SFX
	private GameObject		rewardsfx;
	private GameObject		newitemsfx;
	
	#region UnityMethod
	
	void Start () {
	}
	void OnDestroy ()
	{
		MRelease.ClearAllObjectPoint(this);
    }

    void OnDisable ()
    {
        LeaveFunction();
    }
	
	#endregion
	
	#region ShowFunction
	
	///////////////////////////// Show 
	public void ShowRewargePage (Level levelResult, bool isLVUp, bool isLevelGroupClear, int beforeExp, int beforeLV) 
	{
		// SetRewardInfo needs m_MissionResult, so the result must be stored before it runs.
		m_MissionResult = levelResult;
		SetRewardInfo ();
		HideAll();
		base.gameObject.transform.parent.gameObject.SetActive(true);
		
		// The coroutine reads m_BeforeLV and m_BeforeExp only after its first waits, so the
		// assignments below are in place by then.
		this.StartCoroutine(ShowRewardInfoStep(.5f));
		m_IsLVUp = isLVUp;
		m_IsLevelGroupClear = isLevelGroupClear;
		m_BeforeLV = beforeLV;
		m_BeforeExp = beforeExp;
	}
	
	public void SetTechingObject (GameObject item) {
		m_TeachingObject = item;
		m_OnTeaching = true;
	}
	
	private void SetRewardInfo () 
	{
		LevelInfo mLevelInfo = StaticData.Instance.FindLevelInfo (m_MissionResult.m_InfoID);
		
		// Set Title
		levelNameLabel.GetComponent<UILabel> ().text = StaticData.Instance.FindString (mLevelInfo.m_NameStringID);
		// Set Rank
		rankSprite.GetComponent<UISprite> ().enabled = false;
		
		// Set money
		m_RewardMoney = m_MissionResult.GetTotalEnemyReward ().m_SilverCoin;
		moneyLabel.GetComponent<UILabel> ().text = "0";
		
		// Set Exp
		m_RewardExp = m_MissionResult.GetTotalEnemyReward ().m_Exp;
		
		expLabel.GetComponent<UILabel> ().text = "0";
		
		m_lvUpExp = UIPlayerManager.Instance.SelfData.NextLvExp - m_BeforeExp;
		m_lvUpExp += m_RewardExp;
		
		nextLVExpLabel.GetComponent<UILabel> ().text = StaticData.Instance.FindString (303) + m_lvUpExp.ToString ();
		
		List<CardDropSetting> cardItemDrops = m_MissionResult.GetTotalEnemyReward ().m_CardDrops;
		
		for (int i = 0; i < cardItemRewards.Count; ++i) 
		{
			if (i < cardItemDrops.Count) 
			{
				int expOrFeed = 0;
				
				// Feed-exp and rank-up drops use one image base and every other type uses the
				// other. The rank then raises the id by 10 per rank above 3.
				if(cardItemDrops[i].GetDropCardType() == eCardFunction.FeedExp||cardItemDrops[i].GetDropCardType() == eCardFunction.Rankup)
				{
					expOrFeed = 900611;
				}
				else
				{
					expOrFeed = 900511;
				}
				
				// Ranks below 3 add nothing. For example, a rank 5 feed card gives (5-3)*10 = 20,
				// so the image id is 900631.
				int rank = (cardItemDrops[i].GetDropCardInfo().m_Rank<3)?0:(cardItemDrops[i].GetDropCardInfo().m_Rank-3)*10;
				
				int imageId = rank + expOrFeed;
				
				string cardPictImgName = imageId.ToString();
				string cardTypeImgName = ElementRelatedData.First_secondIconName [0];
				
				string headId = cardItemDrops[i].GetDropCardInfo ().m_DisplayData.m_HeadID.ToString ();
				string elementImgName = ElementRelatedData.First_secondIconName [(int)cardItemDrops[i].GetDropCardInfo ().m_ElementTypes [0]];
				
				cardItemRewards [i].ShowRewardIcon (cardPictImgName, 
													headId, 
													cardTypeImgName, 
													elementImgName);
													
				// The light effect is created only once and placed under the first icon, no matter
				// how many drops there are.
				if(newitemsfx==null)
				{
					newitemsfx = new GameObject();
					newitemsfx = NGUITools.AddChild(cardItemRewards[0].gameObject, point_light);
					newitemsfx.transform.localPosition = new Vector3(0,0,-100);
				}
				
				// Drop icons start hidden; PlayRewardPanelAnim or a tap at step 3 turns them on
				// later.
				NGUITools.SetActive(cardItemRewards[i].gameObject, false);
			} 
			else 
			{
				// Icon slots beyond the number of drops are hidden. The other loops over drops
				// index cardItemRewards directly, so there must be at least as many slots as
				// drops.
				cardItemRewards [i].HideRewardIcon ();
			}
		}
		
		ShowLVUpInfo();
		ShowLevelGroupClearInfo();
	}
	
	/// <summary>
	/// Jumps the first stage to its end state when the player taps. The bar and the remaining-exp
	/// label use the player's current Exp and NextLvExp, not the animated values.
	/// </summary>
	private void ShowAllResultValue ()
	{
		NGUITools.SetActive(levelNameLabel, true);
		NGUITools.SetActive(clearObject, true);
		NGUITools.SetActive(moneyObject, true);
		NGUITools.SetActive(expObject, true);
		NGUITools.SetActive(spliter, true);
		NGUITools.SetActive(nextLVExpLabel, true);
				
		moneyLabel.GetComponent<UILabel> ().text = m_RewardMoney.ToString();		
		expLabel.GetComponent<UILabel> ().text = m_RewardExp.ToString();
		
		spliter.GetComponent<UISlider> ().sliderValue = (float)UIPlayerManager.Instance.SelfData.Exp / (float)UIPlayerManager.Instance.SelfData.NextLvExp;

		m_lvUpExp = UIPlayerManager.Instance.SelfData.NextLvExp - UIPlayerManager.Instance.SelfData.Exp;
				
		nextLVExpLabel.GetComponent<UILabel> ().text = StaticData.Instance.FindString (303) + m_lvUpExp.ToString ();		
	}
	
	/// <summary>
	/// First stage. It shows each result element waitSec apart and then starts the three counter
	/// animations; their finish flags drive the move to the next stage.
	/// </summary>
	private IEnumerator ShowRewardInfoStep(float waitSec)
	{
		// Step 0 lets a tap during this stage jump straight to ShowAllResultValue.
		m_ClickStep = 0;
		
		NGUITools.SetActive(levelNameLabel, true);
		
		yield return new WaitForSeconds(waitSec);
		
		NGUITools.SetActive(clearObject, true);
		
		yield return new WaitForSeconds(waitSec);
		
		NGUITools.SetActive(moneyObject, true);
		this.StartCoroutine(ActiveLabelAnumation (moneyLabel.GetComponent<UILabel> (), string.Empty, 0, m_RewardMoney, labelSec, 1));
				
		yield return new WaitForSeconds(waitSec);
		
		NGUITools.SetActive(expObject, true);
		this.StartCoroutine(ActiveLabelAnumation (expLabel.GetComponent<UILabel> (), string.Empty, 0, m_RewardExp, labelSec, 0));
			
		yield return new WaitForSeconds(waitSec);
		
		NGUITools.SetActive(spliter, true);
		
		// Use Mission Result
		int levelbefore = m_BeforeLV;
		int expbefore = m_BeforeExp;
		
		int afterExp = m_BeforeExp + UIPlayerManager.Instance.MissionResult.GetTotalEnemyReward().m_Exp;
		int levelafter = m_BeforeLV;
		
		// Works out the level and leftover exp after the reward by subtracting each level's
		// requirement while enough exp remains. For example, level 3 needing 100 with 80 before
		// and 50 gained: 130 ≥ 100 leaves 30 at level 4, and the loop stops if level 4 needs more
		// than 30.
		while (afterExp >= StaticData.Instance.GetPlayerLevelData (levelafter).m_RequiredExp) 
		{
			afterExp -= StaticData.Instance.GetPlayerLevelData (levelafter).m_RequiredExp;
			++levelafter;
		}
		
		// Without a level change the bar scales against NextLvExp. With one, it starts against the
		// requirement of the starting level, and the animations then move on level by level.
		int maxExp = (levelbefore == levelafter) ? UIPlayerManager.Instance.SelfData.NextLvExp : StaticData.Instance.GetPlayerLevelData (levelbefore).m_RequiredExp;
		
		this.StartCoroutine(ActiveSliderAnumation(spliter.GetComponent<UISlider> (), 
													expbefore, 
													maxExp,
													levelbefore, 
													.01f,
													levelafter, 
													afterExp));
		yield return new WaitForSeconds(waitSec);
		
		NGUITools.SetActive(nextLVExpLabel, true);
		
		this.StartCoroutine(ActiveLVUpExpAnumation (nextLVExpLabel.GetComponent<UILabel> (), 
													StaticData.Instance.FindString (303), 
													expbefore, 
													maxExp,
													levelbefore, 
													.01f,
													levelafter, 
													afterExp));
			
		// In a tutorial, the teaching object's first part plays now and its finish callback
		// continues the sequence. teachingShow stops ShowAfterInfoFinish from also continuing it.
		if(m_OnTeaching)
		{
			if(m_TeachingObject.GetComponent<RewardStart>()!=null)
			{
				m_TeachingObject.GetComponent<RewardStart>().OnFirstFinish =  new RewardStart.FirstStepFinish(ShowRewardInfo);
				m_TeachingObject.GetComponent<RewardStart>().ShowFirstPart();
				teachingShow  = true;
			}
			else if(m_TeachingObject.GetComponent<RewardGold>()!=null)
			{
			}
		}
	}
	
	private void ShowRewardInfo () 
	{
		this.StartCoroutine (ShowLvUp(.5f)); 
	}
	
	private void PlayLvUpShow ()
	{
		this.StartCoroutine (ShowLvUp(0)); 
	}
	
	/// <summary>
	/// Second stage. It shows the level-up panel only when the player levelled up; otherwise it
	/// goes straight to the group-clear stage with no delay.
	/// </summary>
	private IEnumerator ShowLvUp (float waitSec) 
	{
		if(m_IsLVUp)
		{
			yield return new WaitForSeconds(waitSec);
		
			m_ClickState = true;
			m_ClickStep = 1;
			
			// The darkening overlay may already be showing from an earlier stage, so it is faded
			// in only when it is off.
			if(catHeadBlocker.active == false)
				ShowCatHeadBlocker();
				
			ShowLVUpInfo ();
			
			// Play SFX 
			NGUITools.SetActive (lvUpInfo, true);
			
			rewardsfx = Instantiate(AssetModel.Instance.GetAsset("ui_cathand01")) as GameObject;
			rewardsfx.transform.position = new Vector3(0,-0.1f ,-0.17f );
			CGameAudioManager.PlaySound("SP_PlayerLevelUp");
			
			// The hand effect removes itself after 4 seconds. ShowLevelGroupClear is also
			// scheduled 4 seconds later, so the panel stays up for that long unless the player
			// taps.
			rewardsfx.AddComponent<SelfDestroy>().timeToDestroy = 4;
			TweenPosition tween = lvUpInfo.GetComponent<TweenPosition>();
			if (tween == null) {
				tween = lvUpInfo.AddComponent<TweenPosition>();
			}	
			// The panel slides up 350 units, from y = -840 to y = -490, over 0.4 s.
			Vector3 pos = new Vector3(326,-840,-300);
			tween.from = pos;
			tween.to = new Vector3(pos.x,pos.y+350,pos.z);
			tween.duration = 0.4f;
			tween.method = UITweener.Method.EaseInOut;
			tween.Reset();
			tween.Play(true);
			
			this.StartCoroutine (ShowLevelGroupClear(4));
			
			// Taps stay blocked for the 0.4 s slide and are then allowed, so a tap at step 1 skips
			// to the group-clear stage.
			this.StartCoroutine (DelayClickState (.4f, false));
		}
		else
		{
			m_ClickStep = 1;
	    	this.StartCoroutine (ShowLevelGroupClear(0));
		}
	}
	
	private void PlayLevelGroupClearShow ()
	{
		this.StartCoroutine (ShowLevelGroupClear(0)); 
	}
	
	/// <summary>
	/// Third stage. It shows the group-clear box only when a level group was finished, and removes
	/// the level-up effect first so the two hand effects don't overlap.
	/// </summary>
	private IEnumerator ShowLevelGroupClear (float waitSec) 
	{
		if(m_IsLevelGroupClear)
		{
			yield return new WaitForSeconds(waitSec);
			if(rewardsfx!=null)
			{
				Destroy(rewardsfx);
			}
			
			m_ClickState = true;
			m_ClickStep = 2;
			if(catHeadBlocker.active == false)
				ShowCatHeadBlocker();
				
			NGUITools.SetActive (lvUpInfo, false);
			
			NGUITools.SetActive (completeMsgBox, true);
			
			CGameAudioManager.PlaySound("SP_PlayerLevelUp");
			rewardsfx = Instantiate(AssetModel.Instance.GetAsset("ui_cathand02")) as GameObject;
			rewardsfx.transform.position = new Vector3(0,-0.1f ,-0.17f );
			
			TweenPosition tween = completeMsgBox.GetComponent<TweenPosition>();
			if (tween == null) {
				tween = completeMsgBox.AddComponent<TweenPosition>();
			}	
			Vector3 pos = new Vector3(-0.0788269f,-738.932f,-300f);
			tween.from = pos;
			tween.to = new Vector3(pos.x,pos.y+350,pos.z);
			tween.duration = 0.4f;
			tween.method = UITweener.Method.EaseInOut;
			tween.Reset();
			tween.Play(true);
			
			rewardsfx.AddComponent<SelfDestroy>().timeToDestroy = 4;
			this.StartCoroutine (DelayClickState (.4f, false));
			this.StartCoroutine (ShowRewardIcon (4f));
		}
		else
		{
			// Without a group clear, a level-up panel still needs its 4 seconds on screen before
			// the icons; without either, the icons follow at once.
			m_ClickStep = 2;
			if(m_IsLVUp)
			{
				this.StartCoroutine (ShowRewardIcon (4f));
			}
			else
			{
				this.StartCoroutine (ShowRewardIcon (0f));
			}
		}
	}
	
	// using in click
	private void PlayRewardIconShow ()
	{
		this.StartCoroutine (ShowRewardIcon (1f)); 
	}
	
	/// <summary>
	/// Fourth stage. It blocks taps while waiting, closes both panels and the overlay, then after
	/// half a second starts the icon reveal.
	/// </summary>
	private IEnumerator ShowRewardIcon (float waitSec) 
	{
		m_ClickState = true;
		
		yield return new WaitForSeconds(waitSec);
		
		if(rewardsfx!=null)
		{
			Destroy(rewardsfx);
		}
		
		m_ClickStep = 3;
		NGUITools.SetActive (lvUpInfo, false);
		NGUITools.SetActive (completeMsgBox, false);
		
		HideCatHeadBlocker();
		
		yield return new WaitForSeconds(0.5f);
		
		PlayRewardPanelAnim();
	}
	
	/// <summary>
	/// Reveals the drop icons 0.5 s apart, so three drops appear at 0, 0.5 and 1.0 s. Only the last
	/// reveal allows taps again, and that tap starts the per-card animation. With no drops, the OK
	/// button appears at once and taps stay blocked.
	/// </summary>
	private void PlayRewardPanelAnim()
	{
		List<CardDropSetting> cardItemDrops = m_MissionResult.GetTotalEnemyReward ().m_CardDrops;
		
		if(cardItemDrops.Count!=0)
		{
			m_ClickState = true;
			float adddelay = 0.5f;
			for (int i = 0; i < cardItemDrops.Count; i++) 
			{
				StartCoroutine(ShowIconDelay(cardItemRewards[i].gameObject ,i*adddelay ,(i==cardItemDrops.Count-1)?true:false));
			}
		}
		else
		{
			NGUITools.SetActive(okBtn, true);
			m_ClickState = true;
			if (OnOKBtnShow != null) 
			{
				OnOKBtnShow.Invoke ();
			}
		}
	}
	
	private IEnumerator ShowIconDelay(GameObject  go ,float delayTime , bool isLast)
	{
		yield return new WaitForSeconds(delayTime);
		NGUITools.SetActive(go, true);
		if(isLast)
		{
			m_ClickState = false;
		}
	}
	
	/// <summary>
	/// Advances the per-card reveal by one card per call. It is called from a tap at step 3, from
	/// ActiveRewardIconAnimation for cards that are not new, and from the card information panel's
	/// back button. After the last card it runs the tutorial hooks and shows the OK button.
	/// </summary>
	private void ShowRewadIconAnimation ()
	{
		List<CardDropSetting> cardItemDrops = m_MissionResult.GetTotalEnemyReward ().m_CardDrops;
		
		if (m_RewardItemIndex < cardItemDrops.Count) 
		{
			StartCoroutine (ActiveRewardIconAnimation (cardItemRewards [m_RewardItemIndex], 1f, m_RewardItemIndex));
				
			++m_RewardItemIndex;
		} 
		else
		{
			if(m_OnTeaching)
			{
				if(m_TeachingObject.GetComponent<RewardStart>()!=null)
				{
					m_TeachingObject.GetComponent<RewardStart>().ShowSecondPart();
				}
				else if(m_TeachingObject.GetComponent<RewardGold>()!=null)
				{
					m_TeachingObject.GetComponent<RewardGold>().ShowConfirmTouch();
				}
			}
			NGUITools.SetActive(okBtn, true);
			if (OnOKBtnShow != null) 
			{
				OnOKBtnShow.Invoke ();
			}
		}
	}
	
	/// <summary>
	/// Plays one icon's reveal. A clone of the icon is made up front and stays inactive, and it is
	/// destroyed at the end on both paths.
	/// </summary>
	private IEnumerator ActiveRewardIconAnimation (RewardIcon rewardIcon, float waitSec, int index) 
	{
		GameObject teff = NGUITools.AddChild(rewardIcon.gameObject, newCardSFX);
		GameObject tbox = Instantiate(cardItemRewards[index].icon) as GameObject;
		tbox.active = false;
		teff.transform.localPosition = new Vector3(0,0,0);
		rewardIcon.StartRewardAnnimationFirst();
		
		yield return new WaitForSeconds(waitSec);
		
		List<CardDropSetting> cardItemDrops = m_MissionResult.GetTotalEnemyReward ().m_CardDrops;
		if (index < cardItemDrops.Count) 
		{
			// Check New Card First Gotten ... 
			bool firstGot = false;
			
			Card cardFirst = null;
			
			// A card counts as newly obtained when its info id matches an entry in the player's
			// FirstGotCards. Only the first match is used.
			foreach(var item in UIPlayerManager.Instance.SelfData.FirstGotCards)
			{
				if(item.Value.InfoID == cardItemDrops[index].m_CardInfoID)
				{
					firstGot = true;
					cardFirst = item.Value;
					break;
				}
			}
			
			if (firstGot == true) 
			{
				rewardIcon.HideFirst();
				
				tbox.active = true;
				tbox.transform.localPosition = new Vector3(0,0,-1);
				tbox.transform.parent = gameObject.transform;
				tbox.transform.position = cardItemRewards[index].transform.position;
				tbox.transform.localScale = cardItemRewards[index].icon.transform.localScale;
				
				// Play lens SFX
				CGameAudioManager.PlaySound("Ring_001");
			
				GameObject moveSFX = new GameObject();;
				moveSFX = NGUITools.AddChild(tbox.gameObject, drag_sfx);
				moveSFX.transform.localPosition = new Vector3(0,0,-100);
				
				// The clone slides to the parent's origin in 0.4 s. Then, over 1 s, it grows to 5
				// times its scale and fades to transparent; the 1.4 s wait below covers both.
				TweenPosition tp = tbox.AddComponent<TweenPosition>();
				Vector3 v3 = tbox.transform.localPosition;
				Vector3 v3z = tbox.transform.localPosition;
				v3.x = v3.x + 150;
				v3.y = v3.y + 250;
				tp.from = tbox.transform.localPosition;
				tp.to = new Vector3(0,0,0);
				tp.duration = 0.4f;
				tp.method = UITweener.Method.EaseIn;
					
				TweenScale ts = tbox.AddComponent<TweenScale>();
				ts.delay=0.4f;
				Vector3 vs = tbox.transform.localScale;
				ts.from = vs;
				vs.x = vs.x * 5;
				vs.y = vs.y * 5;
				vs.z = vs.z * 5;
				ts.to = vs;
				ts.duration = 1f;
				ts.method = UITweener.Method.EaseIn;
				
				TweenColor tc= tbox.AddComponent<TweenColor>();
				tc.delay=0.4f;
				tc.to = new Color(1,1,1,0);
				tc.duration=1f;
				tc.method = UITweener.Method.EaseIn;
				
				yield return new WaitForSeconds(1.4f);
				
				if(moveSFX!=null)
				{
					Destroy(moveSFX);
				}
				if(cardFirst!=null)
				{
					// The information panel's back button calls ShowRewadIconAnimation, so the
					// next card waits until the player closes this panel.
					ShowCardInfo(cardFirst);
				}
				
				// Remove From List
				if(UIPlayerManager.Instance.SelfData.FirstGotCards.ContainsKey(cardFirst.ID))
				{
					UIPlayerManager.Instance.SelfData.FirstGotCards.Remove(cardFirst.ID);
				}
				
				rewardIcon.ShowSecond();
			} 
			else
			{
				// Cards that are not new go straight on to the next one after the 1 second wait.
				ShowRewadIconAnimation();
			}
			
			Destroy(tbox);
		}
	}
	
	/// <summary>
	/// Counts a label up toward maxCount, 2% of it per tick. Each tick starts a new coroutine
	/// instead of looping; for example, maxCount 300 adds 6 per tick and finishes in 50 ticks. A
	/// maxCount of 0 or less finishes on the first tick. When done it sets the exp flag (type 0) or
	/// the money flag (any other type).
	/// </summary>
	private IEnumerator ActiveLabelAnumation (UILabel label, string str, float count, int maxCount, float waitSec, int type) 
	{
		yield return new WaitForSeconds(waitSec);
		
		float countAdd =  maxCount*.02f;
		
		if (count < maxCount) 
		{
			// The last step is clamped so the label ends exactly on maxCount.
			count = ((count + countAdd) > maxCount) ? maxCount : (count + countAdd);
			
			label.text = str + System.Convert.ToInt32 (count).ToString ();
			
			this.StartCoroutine (ActiveLabelAnumation (label, str, count, maxCount, waitSec, type));
		}
		else
		{
			if(type == 0)
			{
				m_ExpAniFinsh = true;
			}
			else
			{
				m_MoneyAniFinsh = true;
			}
			
			ShowAfterInfoFinish();
		}
	}
	
	/// <summary>
	/// Counts down the exp still needed for the next level. While level is below afterLevel it
	/// fills the current requirement, then restarts at 0 with the next level's requirement. On the
	/// final level it runs until exp passes afterExp, then clamps to afterExp and finishes.
	/// Continuing the earlier example: 80 rises by 2 per tick past 100, then 0 rises toward 30
	/// against level 4's requirement.
	/// </summary>
	private IEnumerator ActiveLVUpExpAnumation (UILabel label, 
												string str, 
												float exp, 
												int maxExp, 
												int level,
												float waitSec, 
												int afterLevel, 
												int afterExp) 
	{
		yield return new WaitForSeconds(waitSec);
		
		float expAdd =  maxExp*.02f;
		
		if (level < afterLevel) 
		{
			if(exp <= maxExp)
			{
				exp += expAdd;
				
				label.text = str + System.Convert.ToInt32 (maxExp - exp).ToString ();
				
				this.StartCoroutine (ActiveLVUpExpAnumation (label, str, exp, maxExp, level, waitSec, afterLevel, afterExp));
			}
			else
			{
				this.StartCoroutine (ActiveLVUpExpAnumation (label, str, 0,StaticData.Instance.GetPlayerLevelData (level+1).m_RequiredExp, level+1, waitSec, afterLevel, afterExp));
			}
			
			m_LVUpExpAniFinsh = false;
		}
		else if(exp <= afterExp)
		{
			exp += expAdd;
			
			label.text = str + System.Convert.ToInt32 (maxExp - exp).ToString ();
			
			this.StartCoroutine (ActiveLVUpExpAnumation (label, str, exp, maxExp, level, waitSec, afterLevel, afterExp));
			m_LVUpExpAniFinsh = false;
		}
		else
		{
			exp = afterExp;
			label.text = str + System.Convert.ToInt32 (maxExp - exp).ToString ();
			m_LVUpExpAniFinsh = true;
			
			ShowAfterInfoFinish();
		}
	}
	
	/// <summary>
	/// Same level-by-level progression as ActiveLVUpExpAnumation, but it fills the slider as exp /
	/// maxExp, and it plays the bar sound on every tick.
	/// </summary>
	private IEnumerator ActiveSliderAnumation (UISlider slider, 
												float exp, 
												int maxExp, 
												int level,
												float waitSec, 
												int afterLevel, 
												int afterExp) 
	{
		yield return new WaitForSeconds(waitSec);
		
		CGameAudioManager.PlaySound("SP_ExpBar");
		
		float expAdd =  maxExp*.02f;
		
		if (level < afterLevel) 
		{
			if(exp <= maxExp)
			{
				exp += expAdd;
				
				slider.sliderValue = exp /(float) maxExp;
				
				this.StartCoroutine (ActiveSliderAnumation (slider, exp, maxExp, level, waitSec, afterLevel, afterExp));
			}
			else
			{
				this.StartCoroutine (ActiveSliderAnumation (slider, 0,StaticData.Instance.GetPlayerLevelData (level+1).m_RequiredExp, level+1, waitSec, afterLevel, afterExp));
			}
			
			m_SliderAniFinsh = false;
		}
		else if(exp <= afterExp)
		{
			exp += expAdd;
			
			slider.sliderValue = exp /(float) maxExp;
			
			this.StartCoroutine (ActiveSliderAnumation (slider, exp, maxExp, level, waitSec, afterLevel, afterExp));
			m_SliderAniFinsh = false;
		}
		else
		{
			exp = afterExp;
			slider.sliderValue = exp /(float) maxExp;
			m_SliderAniFinsh = true;
			
			ShowAfterInfoFinish();
		}
	}

	/// <summary>
	/// One flag per counter animation; ShowAfterInfoFinish moves on only when all four are set.
	/// </summary>
	private bool			m_ExpAniFinsh;
	private bool			m_MoneyAniFinsh;
	private bool			m_SliderAniFinsh;
	private bool			m_LVUpExpAniFinsh;
	
	/// <summary>
	/// Called by each animation as it finishes. Only the last one to finish passes the check. In a
	/// tutorial, the teaching object's callback takes over instead.
	/// </summary>
	private void ShowAfterInfoFinish()
	{
		if(m_LVUpExpAniFinsh && m_ExpAniFinsh && m_MoneyAniFinsh && m_SliderAniFinsh && !teachingShow)
		{
			ShowRewardInfo();
		}
	}
		
	private void ShowCardInfo (Card card)
	{
		if(card != null)
		{
			GameObject goInformation = NGUITools.AddChild(this.gameObject, cardInforationRef);
			goInformation.transform.localPosition = new Vector3(0,0,-200);
			CardInformation cardInfo		= goInformation.GetComponent<CardInformation>();
			cardInfo.BackFunction = new CardInformation.OnBackFunction(ShowRewadIconAnimation);
			
			cardInfo.ShowCardInfomation(card,7101);
		}
	}
	
	private void ShowLVUpInfo ()
	{
		// The level-up text is built from the player's current maximum values, so it reflects the
		// level the player has already reached.
		lvUpInfoTitle.GetComponent<UILabel> ().text = StaticData.Instance.FindString (304);
		
		string str = string.Empty;
		str += StaticData.Instance.FindString (305);
		str += UIPlayerManager.Instance.SelfData.MaxLeadingValue.ToString();
		str += "\n";
		str += StaticData.Instance.FindString (306);
		str += UIPlayerManager.Instance.SelfData.MaxFriendNum.ToString();
		str += "\n";
		str += StaticData.Instance.FindString (307);
		str += UIPlayerManager.Instance.SelfData.MaxStamina.ToString();
		str += "\n";
		str += StaticData.Instance.FindString (308);
		lvUpInfoLabel.GetComponent<UILabel> ().text = str;
	}
	
	private void ShowLevelGroupClearInfo ()
	{
		// Reads the level from UIPlayerManager's mission result, not from m_MissionResult.
		LevelInfo mLevelInfo = StaticData.Instance.FindLevelInfo (UIPlayerManager.Instance.MissionResult.m_InfoID);
		LevelGroupInfo mLevelGroupInfo =StaticData.Instance.FindLevelGroupInfo(mLevelInfo.LevelGroupID);
		
		string str = string.Empty;
		
		// Set Title
		str = StaticData.Instance.FindString (309);
		// The title's placeholder is removed, while the info text's placeholder is replaced with
		// the group's reward amount.
		str = str.Replace ("<$t>", string.Empty);
		completeTitle.GetComponent<UILabel> ().text = str;		
		completeLevelName.GetComponent<UILabel> ().text = StaticData.Instance.FindString (mLevelGroupInfo.m_NameStringID);
		
		// Set Info
		str = string.Empty;
		str += StaticData.Instance.FindString (312);
		
		str = str.Replace ("<$t>", mLevelGroupInfo.m_RewardAmount.ToString ());
		
		completeInfo.GetComponent<UILabel> ().text = str;
	}
	
	/// <summary>
	/// Resets every staged element so each stage can turn on its own parts.
	/// </summary>
	private void HideAll ()
	{
		NGUITools.SetActive(levelNameLabel, false);
		NGUITools.SetActive(clearObject, false);
		NGUITools.SetActive(moneyObject, false);
		NGUITools.SetActive(expObject, false);
		NGUITools.SetActive(spliter, false);
		NGUITools.SetActive(nextLVExpLabel, false);
		
		NGUITools.SetActive(completeMsgBox, false);
		NGUITools.SetActive(lvUpInfo, false);
		
		NGUITools.SetActive (okBtn, false);
		
		NGUITools.SetActive (catHeadBlocker, false);
	}
	
	/// <summary>
	/// Fades the overlay from transparent to 70% black over 0.5 s. Reset restarts the tween when it
	/// is reused.
	/// </summary>
	private void ShowCatHeadBlocker()
	{
		NGUITools.SetActive (catHeadBlocker, true);
			
		TweenColor tc = catHeadBlocker.GetComponent<TweenColor>();
		if (tc == null)
		{
			tc = catHeadBlocker.AddComponent<TweenColor>();			
		}
		
		tc.method = UITweener.Method.EaseInOut;
		tc.duration = 0.5f;
		tc.from = new Color(0,0,0,0);
		tc.to = new Color(0,0,0,0.7f);
		tc.Reset();
		tc.Play(true);
	}
	
	private void HideCatHeadBlocker()
	{
		NGUITools.SetActive (catHeadBlocker, false);
	}
	
	#endregion
	
	
	
	#region ButtonFunction
	/// <summary>
	/// A tap jumps to the end of the current stage: at step 0 to the final values, at 1 to the
	/// group-clear box, at 2 to the icons, and at 3 to the per-card reveal. StopAllCoroutines also
	/// stops the pending timers, so the skipped stage can't start again later.
	/// </summary>
	private void OnScreenClick()
	{
		if(m_ClickState==false)
		{
			if(m_ClickStep == 0)
			{
				this.StopAllCoroutines();
				ShowAllResultValue();
				
				// In a tutorial the sequence continues only through the teaching object. If its
				// first part already showed, the tap continues directly; otherwise the first part
				// is shown now.
				if(m_OnTeaching)
				{
					if(teachingShow)
					{
						ShowRewardInfo();
					}
					else
					{
						if(m_OnTeaching && m_TeachingObject.GetComponent<RewardStart>()!=null)
						{
							m_TeachingObject.GetComponent<RewardStart>().OnFirstFinish =  new RewardStart.FirstStepFinish(ShowRewardInfo);
							m_TeachingObject.GetComponent<RewardStart>().ShowFirstPart();
							teachingShow  = true;
						}
					}
				}
				else
				{
					ShowRewardInfo();
				}
			}
			else if(m_ClickStep == 1)
			{
				this.StopAllCoroutines();
				PlayLevelGroupClearShow();
			}
			else if(m_ClickStep == 2)
			{
				this.StopAllCoroutines();
				PlayRewardIconShow();
			}
			else if(m_ClickStep == 3)
			{
				// At step 3 the staggered reveals are stopped, so every drop icon is turned on at
				// once before the per-card reveal starts.
				if(newitemsfx!=null)
				{
					newitemsfx.active = false;
					Destroy(newitemsfx);
				}
				
				for(int i =0 ;i<m_MissionResult.GetTotalEnemyReward().m_CardDrops.Count;i++)
				{
					cardItemRewards[i].gameObject.SetActiveRecursively(true);	
				}
				
				this.StopAllCoroutines();
				ShowRewadIconAnimation();
				// Taps stay blocked from here on; from this point only the card panels and the OK
				// button move things forward.
				m_ClickState = true;
			}
		}
	}
	
	private IEnumerator DelayClickState (float waitSec, bool state)
	{
		yield return new WaitForSeconds (waitSec);
		m_ClickState = state;
	}
	
	private void OnOkClick () 
	{
		if (OnRewardClosed != null) 
		{
			OnRewardClosed.Invoke ();
		}
		
		LeaveFunction ();
	}
	
	/// <summary>
	/// Destroying the whole object also runs OnDisable, which calls this method again.
	/// </summary>
	private void LeaveFunction ()
	{
		Destroy(base.gameObject);
	}
	#endregion
}
