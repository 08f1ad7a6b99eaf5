/*
 * Drives a card-training page: it previews how a card's level, stats, experience and silver cost
 * would change after it is fed material cards, then animates the real result. ShowCardInfo stores
 * the card and materials. CalculateAfterTraining then builds a preview Card and the per-level
 * experience caps in m_StepMaxExp, and the Show* methods write these into NGUI labels, sliders and
 * color tweens. OnTraining checks silver and rare materials before SendTrainingMsg records the
 * before-values and raises OnFedCallBack. StartTraning recalculates with the player's exp ratio
 * and chains effect coroutines into PlayExpBar, which animates from those before-values, so
 * SendTrainingMsg must run first. Leaving plays the exit animation, invokes a callback and
 * destroys the page.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Game;
using Soap;

/// <summary>
/// Inspector-wired page component; each GameObject field is expected to carry the UILabel, UISlider
/// or tween that the code fetches with GetComponent every time it is shown.
/// </summary>
public class TrainingInfo : MonoBehaviour {
	public GameObject Blocker;
	public GameObject Exp;						// 經驗
	public GameObject RankUpExp;				// 升等經驗
	public UISlider SliderBrforeTraining;		// 訓練前Value
	public UISlider SliderAfterTraining;		// 訓練後Value
	public GameObject LV;						// 等級Panel
	public GameObject SkillLV; 			   		// SkillLV
	public GameObject MaxLV;					// 最大等級
	public GameObject LabelLV;					// 等級Icon
	public GameObject LabelSkillLV;				// Skill等級Icon
	public GameObject LabelMaxLV;				// 最大等級Icon
	public GameObject HP;						// 體力
	public GameObject Attack;					// 攻擊力
	public GameObject Heal;						// 栓塞
	public GameObject trainCardSprite;			// 訓練卡片
	public List<SPHeadIcon> materialHeads;		// 被餵卡片
	public GameObject MaterialPanel;
	public GameObject Cahrge;					// 花費價格
	public GameObject ChargeShadow;
	public GameObject RewardExp;				// 餵食卡片之經驗
	public GameObject RewardExpShadow;
	public GameObject trainingSFXRef;			// 單位訓練特效
	public GameObject trainingFinishSFXRef;		// 訓練完成特效
	public GameObject trainingBtn;				// 訓練按鈕本體
	public GameObject trainingBtnSprite;		// 訓練按鈕上圖片
	public GameObject uiMsgBoxRef;				// 訊息提醒
	public GameObject trainingResultRef;		// 結果提示;
	public UIAnimationControler uiAnimControler;// 頁面動畫
	public ObjectStringManager stringManager;	// 訓練字串管理器
	public GameObject LVMaxLabel;

	public delegate void CallBackDelegate();	// DataRefresh callback
	public delegate void FedCallBack(System.Func<bool> de);

	/// <summary>
	/// Callback functions
	/// </summary>
	public CallBackDelegate OnFedCallBack;
	/// <summary>
	/// Raised by RefrashTrainingInfoData, which runs when the result panel is clicked and when the
	/// experience bar animation ends.
	/// </summary>
	public CallBackDelegate OnDataRefreash;
	/// <summary>
	/// 器材功能 callback
	/// </summary>
	public CallBackDelegate OnAddMaterialFunction;
	public CallBackDelegate OnBuyMaterialFunction;
	/// <summary>
	/// Run by OnBackClick once the exit animation has finished.
	/// </summary>
	public CallBackDelegate OnBackFunction;

	/// <summary>
	/// 餵養卡片
	/// </summary>
	Card m_TrainingCard;
	/// <summary>
	/// Null until set; ShowCardInfo, ShowCharge and OnTraining read Count without a null check, so
	/// an empty list must be passed when there are no materials.
	/// </summary>
	List<Card> m_MaterialCards = null;
	/// <summary>
	/// Multiplier on the summed feed experience: 1 for the preview, UIPlayerManager's
	/// FedCardExpRatio once StartTraning runs; StartCalculateAnima maps 1 to type 0, 1.5 to type 1
	/// and anything else to type 2.
	/// </summary>
	float m_ExpRatio = 1.0f;

	/// <summary>
	///　訓練完後之VALUE
	/// </summary>
	int m_AfterTrainingLV;
	int m_AfterTrainingExp;
	/// <summary>
	/// Captured by SendTrainingMsg; PlayExpBar also increments m_BeforTrainingLV each time the bar
	/// fills, so during the animation it holds the level currently shown.
	/// </summary>
	int m_BeforTrainingLV;
	int m_BeforTrainingExp;
	int m_BeforTrainingSkillLV;
	/// <summary>
	/// Holds only Level and Info, so its stat getters give the post-training values that the Show*
	/// methods compare against the real card.
	/// </summary>
	Card m_AfterTrainingCard;
	/// <summary>
	/// Set by ShowCharge; OnTraining compares it with the player's silver, and
	/// ShowSilverCoinNotEnough prints it.
	/// </summary>
	int m_Charge;

	GameObject m_CurrentResult;
	/// <summary>
	/// Required experience for each level from the current one up to the post-training level, one
	/// entry per step; PlayExpBar uses the index as its step and the value as that step's bar
	/// maximum.
	/// </summary>
	List<int> m_StepMaxExp;
	/// <summary>
	/// Flying effects spawned by ShowTrainingSFX and destroyed by ShowTrainingFinshSFX or
	/// RefrashTrainingInfoData.
	/// </summary>
	List<GameObject> m_TrainingSFXs;
	Color m_labelColor;
	bool m_SendMsgState;

	/// <summary>
	/// The intro animation and back-page registration happen only on the first ShowCardInfo, and
	/// the picture's scale-in only on the first texture load.
	/// </summary>
	bool m_OnPageCreat;
	bool m_OnPageCreatSprite;

	/// <summary>
	/// BodyID from the previous ShowTrainingCard call; the id substitution there is skipped when
	/// this already holds the first id.
	/// </summary>
	int m_BodyIDRecord;

	/// <summary>
	/// Z position saved before the page is moved away while the card texture loads.
	/// </summary>
	float tmpZ;

	/// <summary>
	/// Debounce shared by OnTraining and OnAddMaterial; DelayTime restores it after one second, so
	/// further clicks within that second are ignored.
	/// </summary>
	bool AddMaterialBtnEnable = true;

	// Use this for initialization
	void Start () {
		m_TrainingSFXs = new List<GameObject>();
		m_labelColor = LV.GetComponent<UILabel>().color;
		m_StepMaxExp = new List<int>();
		Blocker.SetActive(false);
	}

	void OnDestroy()
	{
		MRelease.ClearAllObjectPoint(this);
	}
	/// <summary>
	/// 設定當前訓練卡片
	/// </summary>
	/// <param name="card"></param>
	public void SetTrainingCard(Card card)
	{
		m_TrainingCard = card;
	}
	/// <summary>
	/// 設定餵食卡片
	/// </summary>
	/// <param name="cards"></param>
	public void SetMaterialCards(List<Card> cards)
	{
		m_MaterialCards = cards;
	}
	/// <summary>
	/// 呈現出卡片訊息
	/// </summary>
	/// <param name="cardFed"></param>
	/// <param name="cardsMaterial"></param>
	public void ShowCardInfo(Card cardFed, List<Card> cardsMaterial)
	{
		// The blocker that OnTraining shows while the fed message is pending is cleared whenever
		// fresh data arrives through this overload.
		Blocker.SetActive(false);
		stringManager.ShowStringContent();
		// UISceneManager is given OnBackClick by name as this page's back handler.
		if (!m_OnPageCreat)
		{
			uiAnimControler.PlayUIAnimation(true);
			m_OnPageCreat = true;
			UISceneManager.Instance.SetBackPage(gameObject, "OnBackClick");
		}
		// The preview always uses the base ratio, discarding any bonus ratio applied by an earlier
		// StartTraning.
		m_ExpRatio = 1.0f;
		m_TrainingCard = cardFed;
		m_MaterialCards = cardsMaterial;
		CalculateAfterTraining();
		ShowCardLV();
		ShowCardSkillLV();
		ShowCardMaxLV();
		ShowCardHP();
		ShowCardAttack();
		ShowCardHeal();
		ShowCardExp();
		ShowTrainingCardPic();
		ShowMaterialPanel();
		ShowCharge();
		// Training needs at least one material, and a card already at max level is trainable only
		// while its SkillCD is nonzero and at least the active skill's m_MinCD; for example,
		// SkillCD 5 with m_MinCD 3 enables the button, while SkillCD 0 disables it.
		if (m_MaterialCards.Count > 0)
		{
			int maxCD = m_TrainingCard.Info.GetActiveSkill().m_MaxCD;
			if (!m_TrainingCard.IsMaxLevel || (m_TrainingCard.SkillCD != 0 && m_TrainingCard.SkillCD >= m_TrainingCard.Info.GetActiveSkill().m_MinCD))
			{
				EnableTrainingButton(true);
			}
			else
			{
				EnableTrainingButton(false);
			}

		}
		else
		{
			EnableTrainingButton(false);
		}
	}
	/// <summary>
	/// 呈現出卡片訊息
	/// </summary>
	public void ShowCardInfo()
	{
		// Re-renders from the stored card and materials without replaying the intro or hiding the
		// blocker; both must already be set through SetTrainingCard and SetMaterialCards or the
		// other overload.
		m_ExpRatio = 1.0f;
		CalculateAfterTraining();
		ShowCardLV();
		ShowCardSkillLV();
		ShowCardMaxLV();
		ShowCardHP();
		ShowCardAttack();
		ShowCardHeal();
		ShowCardExp();
		ShowTrainingCardPic();
		ShowMaterialPanel();
		ShowCharge();
		if (m_MaterialCards.Count > 0)
		{
			if (!m_TrainingCard.IsMaxLevel || (m_TrainingCard.SkillCD != 0 && m_TrainingCard.SkillCD >= m_TrainingCard.Info.GetActiveSkill().m_MinCD))
			{
				EnableTrainingButton(true);
			}
			else
			{
				EnableTrainingButton(false);
			}
		}
		else
		{
			EnableTrainingButton(false);
		}
	}
	/// <summary>
	/// 計算訓練過後的等級和經驗數值
	/// </summary>
	private void CalculateAfterTraining()
	{
		// m_StepMaxExp is rebuilt on every call; with null materials the level stays the card's
		// own, and m_AfterTrainingExp keeps its previous value.
		m_StepMaxExp = new List<int>();
		int level = m_TrainingCard.Level;
		if (m_MaterialCards != null)
		{
			if (!m_TrainingCard.IsMaxLevel)
			{
				int exp = m_TrainingCard.Exp;
				float calcExp = 0;
				if (m_MaterialCards != null)
				{
					for (int i = 0; i < m_MaterialCards.Count; i++)
					{
						calcExp += m_MaterialCards[i].CalculateFeedExp(m_TrainingCard);
					}
					// Material experience is summed as a float, scaled by m_ExpRatio, then
					// converted by Convert.ToInt32, which rounds halves to even.
					exp = Convert.ToInt32(exp + (calcExp * m_ExpRatio));
				}
				m_StepMaxExp.Add(StaticData.Instance.GetCadRequiredExp(level, m_TrainingCard.Info.m_ExpType));
				// Carries the overflow into the following levels. Level 3 with exp 40, a material
				// sum of 250 and requirements of 100 and 150 for levels 3 and 4 gives 290, then
				// 190 at level 4, then 40 at level 5, leaving m_StepMaxExp as 100, 150 and the
				// level 5 requirement. The test is strict, so experience exactly equal to the
				// requirement does not level up.
				while (StaticData.Instance.GetCadRequiredExp(level, m_TrainingCard.Info.m_ExpType) < exp)
				{
					if (level < m_TrainingCard.Info.m_MaxLevel)
					{
						exp -= StaticData.Instance.GetCadRequiredExp(level, m_TrainingCard.Info.m_ExpType);
						level++;
						m_StepMaxExp.Add(StaticData.Instance.GetCadRequiredExp(level, m_TrainingCard.Info.m_ExpType));
					}
					else
					{
						// At m_MaxLevel the leftover is replaced by the previous level's
						// requirement, and the cap entry for the unreachable next level is
						// dropped.
						exp = StaticData.Instance.GetCadRequiredExp(level - 1, m_TrainingCard.Info.m_ExpType);
						m_StepMaxExp.RemoveAt(m_StepMaxExp.Count - 1);
						break;
					}

				}
				m_AfterTrainingExp = exp;
			}
			else
			{
				m_AfterTrainingExp = m_TrainingCard.Exp;
			}
		}
		// 訓練後之等級
		m_AfterTrainingLV = level <= m_TrainingCard.Info.m_MaxLevel ? level : m_TrainingCard.Info.m_MaxLevel;
		// 產生訓練後之卡片
		m_AfterTrainingCard = new Card();
		m_AfterTrainingCard.Level = m_AfterTrainingLV;
		m_AfterTrainingCard.Info = m_TrainingCard.Info;
		return;
	}
	/// <summary>
	/// 設定等級
	/// </summary>
	private void ShowCardLV()
	{
		// Shows the post-training level with a signed delta and a pulsing color. Current 5 with
		// preview 7 gives "7(+2)" pulsing green; a lower preview such as 4 gives "4(-1)" in red,
		// the minus coming from ToString. A preview at max level shows string 470 and pulses red
		// only if the card was not already at max.
		if (LV != null)
		{
			string lvString = StaticData.Instance.FindString(201);
			int lv = m_TrainingCard.Level;
			TweenColor lvcolor = LV.GetComponent<TweenColor>();
			string addString = string.Empty;
			// A card already at max level gets no tween setup and no delta text.
			if (m_TrainingCard.IsMaxLevel)
			{
			}
			else if (m_AfterTrainingLV > lv || m_AfterTrainingLV < lv || m_AfterTrainingCard.IsMaxLevel)
			{
				lvcolor = LV.GetComponent<TweenColor>();
				if (lvcolor == null)
				{
					lvcolor = LV.AddComponent<TweenColor>();
				}
				lvcolor.style = UITweener.Style.PingPong;
				lvcolor.method = UITweener.Method.EaseInOut;
				addString = m_AfterTrainingLV > lv ? "(+" : "(";
				addString = addString + (m_AfterTrainingLV - lv).ToString() + ")";
			}

			UILabel lvlabel = LV.GetComponent<UILabel>();
			UILabel lvLabel = LabelLV.GetComponent<UILabel>();
			string lvs = m_AfterTrainingCard.IsMaxLevel ? StaticData.Instance.FindString(470) : m_AfterTrainingLV.ToString();
			if (!m_AfterTrainingCard.IsMaxLevel)
			{
				lvLabel.text = lvString;
				lvlabel.text = lvs;
				if (m_AfterTrainingLV > lv)
				{
					lvcolor.from = lvlabel.color;
					lvcolor.to = Color.green;
					lvcolor.Play(true);

				}
				else if (m_AfterTrainingLV < lv)
				{
					lvcolor.from = lvlabel.color;
					lvcolor.to = Color.red;
					lvcolor.Play(true);
				}
				NGUITools.SetActive(LVMaxLabel, false);
			}
			else
			{
				lvlabel.text = lvs;
				lvLabel.text = lvString;
				if (!m_TrainingCard.IsMaxLevel)
				{
					lvcolor.from = lvlabel.color;
					lvcolor.to = Color.red;
					lvcolor.Play(true);
				}
				NGUITools.SetActive(LVMaxLabel, false);
			}
			lvlabel.text += addString;


		}
	}





	/// <summary>
	/// 設定等級
	/// </summary>
	private void ShowCardLV(int lv,int maxLV)
	{
		if (LV != null)
		{
			string lvString = StaticData.Instance.FindString(201);
			UILabel lvlabel = LV.GetComponent<UILabel>();
			UILabel lvLabel = LabelLV.GetComponent<UILabel>();
			// Used during the result animation: plain level text with no delta or tween, switching
			// to string 470 once lv reaches maxLV.
			lvlabel.text = lv >= maxLV ? StaticData.Instance.FindString(470) : lv.ToString();
			lvLabel.text = lvString;
		}
	}
	/// <summary>
	/// 技能等級
	/// </summary>
	private void ShowCardSkillLV()
	{
		if (SkillLV != null)
		{
			string strSkillLV = StaticData.Instance.FindString(429);
			// Shows the skill level, or string 320 when it is 0; a nonzero skill level with
			// SkillCD at or below the active skill's m_MinCD shows string 470 instead, with a red
			// pulse that Reset restarts from its beginning.
			int cardSkillLV = (int)m_TrainingCard.SkillLevel;
			UILabel labelSkilllv = SkillLV.GetComponent<UILabel>();
			UILabel labelSkill = LabelSkillLV.GetComponent<UILabel>();
			string showSkillText = cardSkillLV > 0 ? cardSkillLV.ToString() : StaticData.Instance.FindString(320);
			if (cardSkillLV != 0 && m_TrainingCard.SkillCD <= m_TrainingCard.Info.GetActiveSkill().m_MinCD)
			{
				showSkillText = StaticData.Instance.FindString(470);
				TweenColor colorTweenning = SkillLV.GetComponent<TweenColor>();
				if (colorTweenning == null)
				{
					colorTweenning = SkillLV.AddComponent<TweenColor>();
				}
				colorTweenning.style = UITweener.Style.PingPong;
				colorTweenning.method = UITweener.Method.EaseInOut;
				colorTweenning.from = labelSkilllv.color;
				colorTweenning.to = new Color(1, 0f, 0f, 1f);
				colorTweenning.Reset();
				colorTweenning.Play(true);
			}
			labelSkill.text = strSkillLV;
			labelSkilllv.text = showSkillText;
		}
	}
	/// <summary>
	/// 設定最終等級
	/// </summary>
	private void ShowCardMaxLV()
	{
		if (MaxLV != null)
		{
			string maxLVString = StaticData.Instance.FindString(453);
			int maxLV = m_TrainingCard.Info.m_MaxLevel;
			UILabel maxlv = MaxLV.GetComponent<UILabel>();
			UILabel maxLabel = LabelMaxLV.GetComponent<UILabel>();
			maxlv.text = maxLV.ToString();
			maxLabel.text = maxLVString;
		}
	}
	/// <summary>
	/// 設定訓練後體力增加
	/// </summary>
	private void ShowCardHP()
	{
		// Shows the post-training HP with a signed delta; for example, 1200 against a current 1000
		// gives "1200(+200)" pulsing green. The tween first read from LV is replaced by HP's own
		// whenever the values differ, and the color branches run only then, so they never drive
		// LV's tween.
		int hp = m_AfterTrainingCard.GetHealthPoint();
		if (HP != null)
		{
			UILabel hplabel = HP.GetComponent<UILabel>();
			hplabel.text = hp.ToString();

			TweenColor lvcolor = LV.GetComponent<TweenColor>();
			if (hp > m_TrainingCard.GetHealthPoint() || hp < m_TrainingCard.GetHealthPoint())
			{
				lvcolor = HP.GetComponent<TweenColor>();
				if (lvcolor == null)
				{
					lvcolor = HP.AddComponent<TweenColor>();
				}
				lvcolor.style = UITweener.Style.PingPong;
				lvcolor.method = UITweener.Method.EaseInOut;
				string addString = hp > m_TrainingCard.GetHealthPoint() ? "(+" : "(";
				hplabel.text = hplabel.text + addString + (hp - m_TrainingCard.GetHealthPoint()).ToString() + ")";
			}
			if (hp > m_TrainingCard.GetHealthPoint())
			{
				lvcolor.from = hplabel.color;
				lvcolor.to = Color.green;
				lvcolor.Play(true);
			}
			else if (hp < m_TrainingCard.GetHealthPoint())
			{
				lvcolor.from = hplabel.color;
				lvcolor.to = Color.red;
				lvcolor.Play(true);
			}
		}
	}
	/// <summary>
	/// 設定訓練後攻擊力增加
	/// </summary>
	private void ShowCardAttack()
	{
		// Same display as ShowCardHP, applied to GetAttackValue.
		int attack = m_AfterTrainingCard.GetAttackValue();
		if (Attack != null)
		{
			UILabel atklabel = Attack.GetComponent<UILabel>();
			atklabel.text = attack.ToString();
			TweenColor lvcolor = LV.GetComponent<TweenColor>();
			if (attack > m_TrainingCard.GetAttackValue() || attack < m_TrainingCard.GetAttackValue())
			{
				lvcolor = Attack.GetComponent<TweenColor>();
				if (lvcolor == null)
				{
					lvcolor = Attack.AddComponent<TweenColor>();
				}
				lvcolor.style = UITweener.Style.PingPong;
				lvcolor.method = UITweener.Method.EaseInOut;
				string addString = attack > m_TrainingCard.GetAttackValue() ? "(+" : "(";
				atklabel.text = atklabel.text + addString + (attack - m_TrainingCard.GetAttackValue()).ToString() + ")";
			}
			if (attack > m_TrainingCard.GetAttackValue())
			{
				lvcolor.from = atklabel.color;
				lvcolor.to = Color.green;
				lvcolor.Play(true);
			}
			else if (attack < m_TrainingCard.GetAttackValue())
			{
				lvcolor.from = atklabel.color;
				lvcolor.to = Color.red;
				lvcolor.Play(true);
			}
		}
	}
	/// <summary>
	/// 設定訓練後栓塞增加
	/// </summary>
	private void ShowCardHeal()
	{
		// Same display as ShowCardHP, applied to GetHPRecovery.
		int heal = m_AfterTrainingCard.GetHPRecovery();
		if (Heal != null)
		{
			UILabel healLabel = Heal.GetComponent<UILabel>();
			healLabel.text = heal.ToString();
			TweenColor lvcolor = LV.GetComponent<TweenColor>();
			if (heal > m_TrainingCard.GetHPRecovery() || heal < m_TrainingCard.GetHPRecovery())
			{
				lvcolor = Heal.GetComponent<TweenColor>();
				if (lvcolor == null)
				{
					lvcolor = Heal.AddComponent<TweenColor>();
				}
				lvcolor.style = UITweener.Style.PingPong;
				lvcolor.method = UITweener.Method.EaseInOut;
				string addString = heal > m_TrainingCard.GetHPRecovery() ? "(+" : "(";
				healLabel.text = healLabel.text + addString + (heal - m_TrainingCard.GetHPRecovery()).ToString() + ")";
			}
			if (heal > m_TrainingCard.GetHPRecovery())
			{
				lvcolor.from = healLabel.color;
				lvcolor.to = Color.green;
				lvcolor.Play(true);
			}
			else if (heal < m_TrainingCard.GetHPRecovery())
			{
				lvcolor.from = healLabel.color;
				lvcolor.to = Color.red;
				lvcolor.Play(true);
			}
		}
	}
	/// <summary>
	/// 設定訓練後經驗
	/// </summary>
	private void ShowCardExp()
	{
		//卡片經驗
		int cardExp = m_TrainingCard.Exp;
		// 卡片升等后經驗
		int cardExpLv = StaticData.Instance.GetCadRequiredExp(m_TrainingCard.Level, m_TrainingCard.Info.m_ExpType);
		if (Exp != null && RankUpExp != null)
		{
			// Exp shows cumulative experience and RankUpExp the amount left to the next level.
			// With preview level 3, requirements of 10, 20 and 30 for levels 1 to 3, and
			// m_AfterTrainingExp 5, TrainingExp is 10+20+5=35 and LvExp is 60, so RankUpExp shows
			// 25; a negative remainder shows 0.
			int TrainingExp = 0;
			int LvExp = 0;
			for (int i = 1; i < m_AfterTrainingCard.Level; i++)
			{
				TrainingExp += StaticData.Instance.GetCadRequiredExp(i, m_AfterTrainingCard.Info.m_ExpType);
			}
			TrainingExp += m_AfterTrainingExp;
			for (int i = 1; i <= m_AfterTrainingCard.Level; i++)
			{
				LvExp += StaticData.Instance.GetCadRequiredExp(i, m_AfterTrainingCard.Info.m_ExpType);
			}
			UILabel expLabel = Exp.GetComponent<UILabel>();
			expLabel.text = TrainingExp.ToString();
			expLabel = RankUpExp.GetComponent<UILabel>();
			if (m_TrainingCard.IsMaxLevel)
			{
				expLabel.text = "0";
			}
			else
			{
				expLabel.text = (LvExp - TrainingExp) > 0 ? (LvExp - TrainingExp).ToString() : "0";
			}
		}
		// 設定Value
		if (SliderBrforeTraining != null && SliderAfterTraining != null)
		{
			UISlider slider = SliderBrforeTraining.GetComponent<UISlider>();
			if (!m_TrainingCard.IsMaxLevel)
			{
				// At the same level, the before bar shows current exp over the level requirement,
				// and the after bar adds each material's FeedExp, not CalculateFeedExp, without
				// m_ExpRatio. After a level-up, the before bar empties and the after bar shows the
				// leftover over the preview card's RequiredExp.
				if (m_TrainingCard.Level == m_AfterTrainingCard.Level)
				{
					slider.sliderValue = (float)cardExp / (float)cardExpLv;
					int materialExp = cardExp;
					if (m_MaterialCards != null)
					{
						for (int i = 0; i < m_MaterialCards.Count; i++)
						{
							materialExp += m_MaterialCards[i].FeedExp;
						}
					}

					slider = SliderAfterTraining.GetComponent<UISlider>();
					slider.sliderValue = (float)materialExp / (float)cardExpLv;
				}
				else
				{
					slider.sliderValue = 0;
					slider = SliderAfterTraining.GetComponent<UISlider>();
					slider.sliderValue = (float)m_AfterTrainingExp / (float)m_AfterTrainingCard.RequiredExp;
				}
			}
			// 訓練後為滿等時，於滿等的狀況下不顯示，訓練後才呈現
			if (m_AfterTrainingCard.IsMaxLevel && !m_TrainingCard.IsMaxLevel)
			{
				slider = SliderBrforeTraining.GetComponent<UISlider>();
				slider.sliderValue = 0f;
				slider = SliderAfterTraining.GetComponent<UISlider>();
				slider.sliderValue = 1f;
			}
			if (m_TrainingCard.IsMaxLevel)
			{
				slider = SliderBrforeTraining.GetComponent<UISlider>();
				slider.sliderValue = 1f;
				slider = SliderAfterTraining.GetComponent<UISlider>();
				slider.sliderValue = 0f;
			}
			// The after bar gets a white-to-transparent ping-pong tween, which is configured here
			// but not played by this method.
			TweenColor alphaBarTween = SliderAfterTraining.gameObject.GetComponent<TweenColor>();
			if (alphaBarTween == null)
			{
				alphaBarTween = SliderAfterTraining.gameObject.AddComponent<TweenColor>();
			}
			alphaBarTween.style = UITweener.Style.PingPong;
			alphaBarTween.method = UITweener.Method.EaseInOut;
			Color originalColor = SliderAfterTraining.foreground.gameObject.GetComponent<UISprite>().color;
			alphaBarTween.from = new Color(1f, 1f, 1f, 1f);
			alphaBarTween.to = new Color(1f, 1f, 1f, 0f);
		}
	}
	/// <summary>
	/// 設定訓練後經驗
	/// </summary>
	private void ShowCardExp(int expNow, int explvUp)
	{

		//卡片經驗
		if (Exp != null && RankUpExp != null)
		{
			// The remaining exp is explvUp minus expNow, with no clamp at zero.
			UILabel expLabel = Exp.GetComponent<UILabel>();
			expLabel.text = expNow.ToString();
			expLabel = RankUpExp.GetComponent<UILabel>();
			expLabel.text = (explvUp - expNow).ToString();
		}
	}
	/// <summary>
	/// 設定花費
	/// </summary>
	private void ShowCharge()
	{
		int charge = 0;

		int rewardExp = 0;
		// Cost is the training card's FeedCharge per material, so 100 with three materials is 300.
		// The reward sum uses CalculateFeedExp without m_ExpRatio, so it can differ from what
		// StartTraning grants.
		if (m_MaterialCards.Count == 0)
		{
			charge = 0;
			rewardExp = 0;
		}
		else
		{
			charge = m_TrainingCard.FeedCharge * m_MaterialCards.Count;
			foreach (Card card in m_MaterialCards)
			{
				rewardExp += card.CalculateFeedExp(m_TrainingCard);
			}
		}
		m_Charge = charge;
		if (Cahrge != null && RewardExp != null)
		{
			UILabel Label = Cahrge.GetComponent<UILabel>();
			Label.text = charge.ToString();
			Label = ChargeShadow.GetComponent<UILabel>();
			Label.text = charge.ToString();
			Label = RewardExp.GetComponent<UILabel>();
			Label.text = rewardExp.ToString();
			Label = RewardExpShadow.GetComponent<UILabel>();
			Label.text = rewardExp.ToString();

			// The cost pulses red when it exceeds the player's silver; otherwise a white-to-white
			// tween keeps it white. The red tween starts from Label's color, which at this point
			// is RewardExpShadow's label.
			TweenColor chargeColor = Cahrge.GetComponent<TweenColor>();
			if (chargeColor == null)
			{
				chargeColor = Cahrge.AddComponent<TweenColor>();
			}
			if (charge > UIPlayerManager.Instance.SelfData.SilverCoin)
			{
				chargeColor.from = Label.color;
				chargeColor.to = Color.red;
				chargeColor.Play(true);
			}
			else
			{
				chargeColor.from = Color.white;
				chargeColor.to = Color.white;
				chargeColor.Play(true);
			}
		}
	}
	/// <summary>
	/// 訓練卡片圖片呈現
	/// </summary>
	private void ShowTrainingCardPic()
	{
		// The page is moved far away while GetAsset loads the asset named by m_HeadID + 1 in a
		// coroutine; ShowTrainingCard, the load callback, moves it back.
		tmpZ = transform.localPosition.z;
		transform.localPosition = new Vector3(1000, 1000, -100);
		int BodyID = m_TrainingCard.Info.m_DisplayData.m_HeadID + 1;
		StartCoroutine(AssetModel.Instance.GetAsset(BodyID.ToString(), new AssetModel.OnAssetLoaded(ShowTrainingCard)));

	}


	public void ShowTrainingCard(UnityEngine.Object asset)
	{
		// Restored at the saved z minus 100.
		transform.localPosition = new Vector3(0, 0, tmpZ - 100);
		UITexture texture = trainCardSprite.GetComponent<UITexture>();
		// This BodyID, including the substitution, only feeds m_BodyIDRecord; the texture shown is
		// always the loaded asset.
		int BodyID = m_TrainingCard.Info.m_DisplayData.m_HeadID + 1;
		if (m_BodyIDRecord != 105007002)
		{
			if (BodyID == 105007002)
			{
				BodyID = 105007003;
			}
		}

		texture.mainTexture = asset as Texture;
		texture.enabled = false;
		texture.enabled = true;
		texture.MakePixelPerfect();
		m_BodyIDRecord = BodyID;
		// Scales the picture in from zero over 0.2 seconds; PageLeaveFunction later plays the
		// picture's TweenScale backwards on exit.
		if (!m_OnPageCreatSprite)
		{
			TweenScale trainPicScale = trainCardSprite.GetComponent<TweenScale>();
			if (trainPicScale == null)
			{
				trainPicScale = trainCardSprite.AddComponent<TweenScale>();
			}
			trainPicScale.method = UITweener.Method.EaseIn;
			trainPicScale.duration = 0.2f;
			trainPicScale.from = new Vector3(0, 0, 0);
			trainPicScale.to = trainCardSprite.transform.localScale;
			trainPicScale.Reset();
			trainPicScale.Play(true);
			m_OnPageCreatSprite = true;
		}
	
	}




	/// <summary>
	/// 呈現被食卡片圖標
	/// </summary>
	private void ShowMaterialPanel()
	{
		// Slot i shows material i; slots past the material count, or all slots when the list is
		// null, show an empty icon, and materials beyond the slot count are not displayed.
		for (int i = 0; i < materialHeads.Count; i++)
		{
			if (m_MaterialCards == null)
			{
				materialHeads[i].ShowCardHeadIcon();
			}
			else if (i < m_MaterialCards.Count)
			{
				materialHeads[i].ShowCardHeadIcon(m_MaterialCards[i]);
			}
			else
			{
				materialHeads[i].ShowCardHeadIcon();
			}
		}
	}

	/// <summary>
	/// 訓練按鈕
	/// </summary>
	private void OnTraining()
	{
		// Silver shortage is checked before rarity, with rank 3 or above counting as rare. Only
		// the direct path disables the button and shows Blocker; the rare-card dialog calls
		// SendTrainingMsg straight from its OK button.
		if (AddMaterialBtnEnable == true)
		{
			AddMaterialBtnEnable = false;
			StartCoroutine(DelayTime());
			bool isHighRank = false;
			for (int i = 0; i < m_MaterialCards.Count; i++)
			{
				if (m_MaterialCards[i].Info.m_Rank >= 3)
				{
					isHighRank = true;
					break;
				}
			}
			if (UIPlayerManager.Instance.SelfData.SilverCoin < m_Charge)
			{
				ShowSilverCoinNotEnough();
			}
			else if (isHighRank)
			{
				ShowHighRankWarning();
			}
			else
			{
				SendTrainingMsg();
				EnableTrainingButton(false);
				Blocker.SetActive(true);
			}
		}
	}

	IEnumerator DelayTime()
	{
		print("now is delay");
		// Reopens both debounced buttons one second after a click.
		yield return new WaitForSeconds(1f);
		AddMaterialBtnEnable = true;
		print("now is true!!!!");
	}
	/// <summary>
	/// 開始訓練,呈現示意圖
	/// </summary>
	public void StartTraning()
	{
		// The result panel is placed in front at z -300, and its clicks stay off until PlayExpBar
		// reports a level-up or finishes.
		m_CurrentResult = NGUITools.AddChild(gameObject, trainingResultRef);
		m_CurrentResult.transform.localPosition = new Vector3(0, 60, -300);
		m_CurrentResult.GetComponent<TrainingResult>().OnResultClick = RefrashTrainingInfoData;
		m_CurrentResult.GetComponent<TrainingResult>().EnableClick(false);
		// The bars are reset to the pre-training state before the animated fill.
		SliderAfterTraining.GetComponent<UISlider>().sliderValue = 0;
		if (!m_TrainingCard.IsMaxLevel)
		{
			SliderBrforeTraining.sliderValue = (float)m_TrainingCard.Exp / (float)m_TrainingCard.RequiredExp;
		}
		else
		{
			SliderBrforeTraining.sliderValue = 1f;
		}
		ShowCardLV(m_TrainingCard.Level, m_TrainingCard.Info.m_MaxLevel);
		// Recalculating with the player's ratio rebuilds m_StepMaxExp and m_AfterTrainingExp,
		// which PlayExpBar animates toward. With no materials no effects run, so the bar animation
		// is never started.
		m_ExpRatio = UIPlayerManager.Instance.FedCardExpRatio;
        CalculateAfterTraining();
        if (m_MaterialCards.Count != 0)
        {
            ShowTrainingSFX();
        }
		
	}

	private void ShowTrainingSFX()
	{
		float waitSec = 0;
		// One effect per material flies from head slot i to the card picture, so the material
		// count must not exceed materialHeads. waitSec ends as the last tween's duration, and the
		// finish sequence waits that long.
		for (int i = 0; i < m_MaterialCards.Count; i++)
		{
			// 訓練特效動畫
			GameObject TrainingSFX = (GameObject)Instantiate(trainingSFXRef);
			TweenPosition sfxMove = TrainingSFX.AddComponent<TweenPosition>();
			sfxMove.from = materialHeads[i].transform.position;
			sfxMove.to = trainCardSprite.transform.position;
			sfxMove.method = UITweener.Method.EaseInOut;
			sfxMove.Reset();
			sfxMove.Play(true);
			waitSec = sfxMove.duration;
			m_TrainingSFXs.Add(TrainingSFX);
		}
		CGameAudioManager.PlaySound("plus_sin");
		StartCoroutine(ShowTrainingFinshSFX(waitSec));
	}

	private IEnumerator trainCardSpriteAnimation()
	{
		// A new TweenScale is added on each call; it grows the picture to 1.5 times its size over
		// 0.2 seconds and then plays back.
		TweenScale ts = trainCardSprite.AddComponent<TweenScale>();
		Vector3 v3 = trainCardSprite.transform.localScale;
		Vector3 v3scale = v3;
		ts.from = v3;
		v3scale.x = v3.x * 1.5f;
		v3scale.y = v3.y * 1.5f;
		v3scale.z = v3.z * 1.5f;
		ts.to = v3scale;
		ts.duration = 0.2f;
		ts.Reset();
		ts.Play(true);
		yield return new WaitForSeconds(0.2f);
		ts.Play(false);
	}

	IEnumerator ShowTrainingFinshSFX(float waitSec)
	{
		// After the flight time, it pulses the card, destroys the flying effects, spawns the
		// finish effect under this page, then starts the exp animation at once.
		yield return new WaitForSeconds(waitSec);
		StartCoroutine(trainCardSpriteAnimation());
		CGameAudioManager.PlaySound("s002_1");
		for(int i = 0; i < m_TrainingSFXs.Count; ++i)
		{
			Destroy(m_TrainingSFXs[i]);
		}
		
		m_TrainingSFXs.Clear();
		GameObject go = (GameObject)Instantiate(trainingFinishSFXRef);
		go.transform.parent = gameObject.transform;
		go.transform.localPosition = new Vector3(0, 0, 0);
		StartCoroutine(StartCalculateAnima(0));
	}
	/// <summary>
	/// 訊息給Server
	/// </summary>
	private void SendTrainingMsg()
	{
		// The before-values are captured here, ahead of OnFedCallBack, because StartCalculateAnima
		// and PlayExpBar animate from them.
		m_BeforTrainingExp = m_TrainingCard.Exp;
		m_BeforTrainingLV = m_TrainingCard.Level;
		m_BeforTrainingSkillLV = m_TrainingCard.SkillLevel;
		if(OnFedCallBack != null)
			OnFedCallBack();
	}
	/// <summary>
	/// 取消或開啟 訓練按鈕的功能
	/// </summary>
	/// <param name="enable"></param>
	private void EnableTrainingButton(bool enable)
	{
		// Disabling turns off the BoxCollider so the button takes no clicks, and greys its sprite.
		if (enable)
		{
			trainingBtn.GetComponent<BoxCollider>().enabled = true;
			trainingBtnSprite.GetComponent<UISprite>().color = Color.white;
		}
		else
		{
			trainingBtn.GetComponent<BoxCollider>().enabled = false;
			trainingBtnSprite.GetComponent<UISprite>().color = Color.grey;
		}

	}

	/// <summary>
	/// 資源不足提醒
	/// </summary>
	private void ShowSilverCoinNotEnough()
	{
		// Single-button dialog that shows the cost and the player's silver after strings 433 and
		// 434.
		UIMessageBoxInfo info = new UIMessageBoxInfo();
		info.title = StaticData.Instance.FindString(403);
		string str = StaticData.Instance.FindString(433);
		str += m_Charge.ToString();
		info.inforation = str;
		str = StaticData.Instance.FindString(434);
		str += UIPlayerManager.Instance.SelfData.SilverCoin.ToString();
		info.chechInfo = str;
		info.warningInfo = StaticData.Instance.FindString(435);
		info.isSingle = true;
		info.singleBthstring = StaticData.Instance.FindString(101);
		GameObject gameObj = NGUITools.AddChild(gameObject, uiMsgBoxRef);
		gameObj.transform.localPosition = new Vector3(0f, 0f, -300f);
		UIMessageBox msgBox = gameObj.GetComponent<UIMessageBox>();
		msgBox.ShowMesageBox(info);
	}
	/// <summary>
	/// 高等稀有卡片提醒
	/// </summary>
	private void ShowHighRankWarning()
	{
		// Two-button dialog whose OK button calls SendTrainingMsg.
		UIMessageBoxInfo info = new UIMessageBoxInfo();
		info.title = StaticData.Instance.FindString(436);
		string str = StaticData.Instance.FindString(437);
		info.inforation = str;
		info.isSingle = false;
		info.okBthstring = StaticData.Instance.FindString(101);
		info.cancelBtnstring = StaticData.Instance.FindString(108);
		GameObject gameObj = NGUITools.AddChild(gameObject, uiMsgBoxRef);
		gameObj.transform.localPosition = new Vector3(0f, 0f, -300f);
		UIMessageBox msgBox = gameObj.GetComponent<UIMessageBox>();
		msgBox.OKFunction = SendTrainingMsg;
		msgBox.ShowMesageBox(info);
	}
	/// <summary>
	/// 再刷新一次
	/// </summary>
	private void RefrashTrainingInfoData()
	{
		if(OnDataRefreash != null)
			OnDataRefreash();
		// StopAllCoroutines ends the exp bar chain and the effect timers. A coroutine that called
		// this keeps running until its next yield, so PlayExpBar can still start ShowSkillLvUp
		// afterwards.
		StopAllCoroutines();
		if (m_TrainingSFXs.Count != 0)
		{
			for (int i = 0; i < m_TrainingSFXs.Count; i++)
			{
				Destroy(m_TrainingSFXs[i]);
			}
		}
	}
	/// <summary>
	/// 訓練計算動畫
	/// </summary>
	/// <param name="waitSec"></param>
	/// <returns></returns>
	IEnumerator StartCalculateAnima(float waitSec)
	{
		yield return new WaitForSeconds(waitSec);
		int type = 0;
		// Exact float comparisons choose the ratio type that is passed with FedCardExpRatio to
		// ShowExpRatio.
		if (m_ExpRatio == 1)
		{
			type = 0;
		}
		else if (m_ExpRatio == 1.5f)
		{
			type = 1;
		}
		else
		{
			type = 2; 
		}
		if(m_CurrentResult != null)
		{
			m_CurrentResult.GetComponent<TrainingResult>().ShowExpRatio(type, UIPlayerManager.Instance.FedCardExpRatio);
			yield return new WaitForSeconds(0f);
			// Resets the labels to the before-values and starts the bar at m_BeforTrainingExp on
			// step 0, ticking every 0.001 seconds.
			ShowCardLV(m_BeforTrainingLV, m_TrainingCard.Info.m_MaxLevel);
			ShowCardExp(m_BeforTrainingExp, StaticData.Instance.GetCadRequiredExp(m_BeforTrainingLV, m_TrainingCard.Info.m_ExpType));
			StartCoroutine(PlayExpBar(SliderBrforeTraining, m_BeforTrainingExp, 0, 0.001f));
		}
	}
	/// <summary>
	/// 送出經驗
	/// </summary>
	/// <param name="expSlider"></param>
	/// <param name="exp"></param>
	/// <returns></returns>
	IEnumerator PlayExpBar(UISlider expSlider, float exp, int step, float waitSec)
	{
		// For a max-level card there is no bar animation; only the result panel's click is
		// enabled.
		if (!m_TrainingCard.IsMaxLevel)
		{
			yield return new WaitForSeconds(waitSec);
			// Each tick adds 2% of the requirement for m_BeforTrainingLV, so a requirement of 500
			// means 10 per tick.
			float cardExpAdd = StaticData.Instance.GetCadRequiredExp(m_BeforTrainingLV, m_TrainingCard.Info.m_ExpType) * 0.02f;
			/// 最終段
			if (step >= m_StepMaxExp.Count - 1)
			{
				if (exp < m_AfterTrainingExp)
				{
					exp = (exp + cardExpAdd) > m_AfterTrainingExp ? m_AfterTrainingExp : (exp + cardExpAdd);
					float sliderValue = (exp / m_StepMaxExp[step]) > 1 ? 1 : (exp / m_StepMaxExp[step]);
					expSlider.sliderValue = sliderValue;
					ShowCardExp(Convert.ToInt32(exp), StaticData.Instance.GetCadRequiredExp(m_BeforTrainingLV, m_TrainingCard.Info.m_ExpType));
					StartCoroutine(PlayExpBar(expSlider, exp, step, waitSec));
				}
				else
				{
					RefrashTrainingInfoData();
					if (m_TrainingCard.SkillLevel > m_BeforTrainingSkillLV)
					{
						StartCoroutine(ShowSkillLvUp(waitSec));
					}
					else
					{
						m_CurrentResult.GetComponent<TrainingResult>().StartAlphaDisapear();
					}
					m_CurrentResult.GetComponent<TrainingResult>().EnableClick(true);
				}
			}
			///未填滿段
			else if (exp >= m_StepMaxExp[step])
			{
				// When the bar is full, it resets to zero, advances the shown level, flashes
				// level-up and moves to the next step; if m_BeforTrainingLV already equals
				// m_MaxLevel, nothing further is scheduled.
				if (m_BeforTrainingLV < m_TrainingCard.Info.m_MaxLevel)
				{
					exp = 0;
					float sliderValue = (exp / m_StepMaxExp[step]) > 1 ? 1 : (exp / m_StepMaxExp[step]);
					expSlider.sliderValue = sliderValue;
					m_BeforTrainingLV++;
					ShowCardLV(m_BeforTrainingLV, m_TrainingCard.Info.m_MaxLevel);
					ShowCardExp(Convert.ToInt32(exp), StaticData.Instance.GetCadRequiredExp(m_BeforTrainingLV, m_TrainingCard.Info.m_ExpType));
					m_CurrentResult.GetComponent<TrainingResult>().ShowLVUP();
					m_CurrentResult.GetComponent<TrainingResult>().EnableClick(true);
					StartCoroutine(PlayExpBar(expSlider, exp, (step + 1), waitSec));
				}
			}
			else
			{
				// Each tick clamps exp to the step maximum and schedules the next tick as a new
				// coroutine rather than looping.
				exp = (exp + cardExpAdd) > m_StepMaxExp[step] ? m_StepMaxExp[step] : (exp + cardExpAdd);
				float sliderValue = (exp / m_StepMaxExp[step]) > 1 ? 1 : (exp / m_StepMaxExp[step]);
				expSlider.sliderValue = sliderValue;
				ShowCardExp(Convert.ToInt32(exp), StaticData.Instance.GetCadRequiredExp(m_BeforTrainingLV, m_TrainingCard.Info.m_ExpType));
				StartCoroutine(PlayExpBar(expSlider, exp, step, waitSec));
			}
		}
		else
		{
			m_CurrentResult.GetComponent<TrainingResult>().EnableClick(true);
		}
	}
	/// <summary>
	/// 呈現技能升等動畫
	/// </summary>
	/// <param name="waitSec"></param>
	/// <returns></returns>
	IEnumerator ShowSkillLvUp(float waitSec)
	{
		// Shows the skill level-up, then fades the result after half a second; waitSec is not
		// used.
		m_CurrentResult.GetComponent<TrainingResult>().ShowSkillLVUP();
		yield return new WaitForSeconds(0.5f);
		m_CurrentResult.GetComponent<TrainingResult>().StartAlphaDisapear();
	}
	/// <summary>
	/// 購碼功能
	/// </summary>
	private void OnBuyMaterial()
	{
	}
	/// <summary>
	/// 加號功能
	/// </summary>
	private void OnAddMaterial()
	{
		if (AddMaterialBtnEnable == true)
		{
			AddMaterialBtnEnable = false;
			StartCoroutine(DelayTime());
			// OnAddMaterialFunction must be assigned, since the delegate is bound through its
			// Invoke method; it runs after the exit animation, just before the page is destroyed.
			CallBackDelegate leaveFunction = OnAddMaterialFunction.Invoke;
				StartCoroutine(PageLeaveFunction(UIAnimationControler.TitleLeftMoveTime, leaveFunction));
		}
	}
	/// <summary>
	/// 離開當前頁面，子動畫
	/// </summary>
	/// <returns></returns>
	IEnumerator PageLeaveFunction(float waitSec, CallBackDelegate leaveFunction)
	{
		// Exit sequence: reverse the page animation and the picture's TweenScale, wait the given
		// time, run the callback if there is one, then destroy the page.
		uiAnimControler.PlayUIAnimation(false);
		if (trainCardSprite != null && trainCardSprite.GetComponent<TweenScale>() != null)
		{
			trainCardSprite.GetComponent<TweenScale>().Play(false);
		}
		yield return new WaitForSeconds(waitSec);
		if (leaveFunction != null)
		{
			leaveFunction();
		}
		SelfDestroyFunction();
	}
	/// <summary>
	/// 離開當前頁面，無訊息連接
	/// </summary>
	/// <returns></returns>
	IEnumerator PageLeaveFunction(float waitSec)
	{
		// Same exit without a callback, used by LeaveFunction.
		uiAnimControler.PlayUIAnimation(false);
		if (trainCardSprite != null && trainCardSprite.GetComponent<TweenScale>() != null)
		{
			trainCardSprite.GetComponent<TweenScale>().Play(false);
		}
		yield return new WaitForSeconds(waitSec);
		SelfDestroyFunction();
	}
	/// <summary>
	/// 關閉此介面
	/// </summary>
	private void SelfDestroyFunction()
	{
		Destroy(gameObject);
	}
	/// <summary>
	/// 返回功能
	/// </summary>
	public void OnBackClick()
	{
		// OnBackFunction must be assigned before this runs, since it is bound through its Invoke
		// method.
		CallBackDelegate leaveFunction = OnBackFunction.Invoke;
		StartCoroutine(PageLeaveFunction(UIAnimationControler.TitleLeftMoveTime, leaveFunction));
	}

	void OnDisable() 
	{
		// Disabling the page destroys it, so the page does not survive being deactivated.
		SelfDestroyFunction();
	}
	/// <summary>
	///　有訊息連接單純播放動畫功能
	/// </summary>
	public void LeaveFunction()
	{
		StartCoroutine(PageLeaveFunction(UIAnimationControler.TitleLeftMoveTime));
	}
}
