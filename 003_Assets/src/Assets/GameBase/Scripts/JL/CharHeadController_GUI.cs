/*
 * Drives one character portrait in the battle UI: it counts rounds down until the character's
 * active skill can be cast, shows a skill info panel while pressed, and asks for confirmation
 * before casting. The static JewelBoard JB and GameChar2DHead controller are shared by every head;
 * the countdown, the cast, input blocking and the effect prefabs all go through them.
 * SetSkillScreen has to run before presses or round updates, because it supplies the skill screen,
 * the UI panel and the cooldown the other methods read. Damage shown on the head adds up on a
 * child damage board until HideDamage clears it.
 */
using UnityEngine;
using Game;
using System.Collections;
using System.Linq;

/// <summary>
/// Values copied into a head by the SetSkillScreen overload that takes this type; skillCD stays -1
/// until set.
/// </summary>
public class CharHeadInfo
{
    public int level;
    public int cardID;
    public int skillID;
    public Element element = Element.Fire;
    public int headID;
    public int attackValue;
    public int skillCD = -1;
}

public class CharHeadController : MonoBehaviour
{
    public GameObject head;
    public GameObject icon;

    public int UIIdx;

    static public JewelBoard JB;
    static public GameChar2DHead controller;

    public GameObject damageBoardTemplate;
    public UILabel plusNumberLabel;
    public UILabel lockCDLabel;

    public bool AnimationPlaying;

    private DamageBoardH damageBoard;
    public GameObject skillConfirmScreenRef;

    private int m_PlusNumber;
    private int m_skillID;
    private int m_skillCD;
    private int m_AttackValue;
    private GameObject m_GameUIPanel;
    private GameObject m_SkillScreen;

    private int skillRoundLeft = -1;

    /// <summary>
    /// Zero hides the label, 1 to 9 show as "+n" and 10 or more show "MAX"; for example 3 shows
    /// "+3" and 12 shows "MAX".
    /// </summary>
    public int PlusNumber
    {
        get
        {
            return m_PlusNumber;
        }
        set
        {
            m_PlusNumber = value;
            if (m_PlusNumber == 0)
            {
                plusNumberLabel.gameObject.SetActiveRecursively(false);
            }
            else
            {
                plusNumberLabel.gameObject.SetActiveRecursively(true);
                if (m_PlusNumber < 10)
                {
                    plusNumberLabel.text = "+" + m_PlusNumber.ToString();
                }
                else
                {
                    plusNumberLabel.text = "MAX";
                }  
            }
        }
    }

	private int _m_JewelCount;
	
	public int JewelCount
    {
        get
        {
            return _m_JewelCount;
        }
        set
        {

            _m_JewelCount = value;
            
        }
    }

	void OnDestroy(){
		MRelease.ClearAllObjectPoint(this);
	}
	
	/// <summary>
	/// Stores the lock state that OnPress checks before allowing a cast, and shows the remaining
	/// lock time on the label while locked.
	/// </summary>
	public void LockHead(bool _locked,int lockedTime)
    {
        if (_locked)
        {
            LockIcon.SetActive(true);
            lockCDLabel.text = lockedTime.ToString();
        }
        else
        {
            LockIcon.SetActive(false);
            lockCDLabel.text = string.Empty;
        }
        locked = _locked;
        lockedCD = lockedTime;

    }

    private int atkBonusLv;	

    public void ResetAtkBonus()
    {
    }

    /// <summary>
    /// Returns the skill cooldown of this head's general entity, chosen by UIIdx, when it has any
    /// active skill; it returns 0 when it has none or when JB is unset.
    /// </summary>
    public int GetActiveSkillRequirement() {

        if (JB !=null) {
            if(JB.roundInfo.myGeneralEntities[UIIdx].activeSkills.Count!=0){
                return JB.roundInfo.myGeneralEntities[UIIdx].general.skillCD;
            }else{
                return 0;
            }
        }
        else {
            print("NO JB");
            return 0;
        }
    }	

    private System.Collections.IEnumerator _ShowDamage(int damage, float WaitDuration)
    {
        yield return new WaitForSeconds(WaitDuration);
        ShowDamage(damage);
    }


    public void ShowDamage(int damage, float WaitDuration)
    {
        StartCoroutine(_ShowDamage(damage, WaitDuration));
    }

    /// <summary>
    /// Only positive damage counts, and it adds to the running total, so ShowDamage(100) then
    /// ShowDamage(50) shows 150 until stopthis resets it.
    /// </summary>
    public void ShowDamage(int damage)
    {
        if (damage > 0)
        {
            accumulateDamage += damage;
            damageBoard.gameObject.SetActiveRecursively(true);
            damageBoard.Damage = accumulateDamage;
        }
    }

    /// <summary>
    /// Clearing is delayed through Invoke, so the board keeps showing the total for ftime seconds.
    /// </summary>
    public void HideDamage(float ftime)
    {
        Invoke("stopthis", ftime);
    }

    private void stopthis()
    {
        accumulateDamage = 0;
        damageBoard.Reset();
        damageBoard.gameObject.SetActiveRecursively(false);
    }

    public float DamageBoardAnimDuration = 0.5f;
    public float longPressTime = 1f;

    float m_waitTime;
    bool m_PressState;
    bool m_IsLongPress;
    public int accumulateDamage;
	
	/// <summary>
	/// Rounds left before the skill is ready; zero means ready, as long as SkillAvalible is also
	/// true.
	/// </summary>
	int skillJewelLeft;

    bool locked;
    int lockedCD;

    public GameObject LockIcon;

    /// <summary>
    /// Marks the skill ready right away, whatever the countdown was, and spawns the ready effect.
    /// </summary>
    public void ForceSkillReady()
    {
        skillJewelLeft = 0;
		ShowSkillReadyFire();
		SkillAvalible = true;
    }
	
	void Start () {
		
		print("start charheadcontroller");
		
		HideSkillScreen();
		// If JB is set but UIIdx is past the end of mineGenerals, general is left unassigned.
		if(JB!=null){
			if(UIIdx <JB.stageInfo.mineGenerals.Length)
				general = JB.stageInfo.mineGenerals[UIIdx];
		}else{
			general = new General();
		}
	
		skillJewelLeft = GetActiveSkillRequirement();
		
		// A requirement of 0 means the general has no active skill, so the head starts unable to
		// cast.
		if(skillJewelLeft == 0){
			SkillAvalible = false;
		}
		
		SetupDamageBoard();
		ResetAtkBonus();
        LockIcon.SetActive(false);
        lockCDLabel.text = string.Empty;
    }

    private void SetupDamageBoard()
    {
        // The board is a child of this head, placed at z -11, and stays hidden until the first
        // positive damage.
        GameObject dBoard = NGUITools.AddChild(gameObject, damageBoardTemplate);
        damageBoard = dBoard.GetComponent<DamageBoardH>();
        damageBoard.element = general.Main_Elements;
        damageBoard.AnimationTime = 0.33f;
        damageBoard.DigitDistance = 30;
        damageBoard.Initialize();
        dBoard.transform.localPosition = new Vector3(0, 0, -11f);
        dBoard.SetActiveRecursively(false);
    }

    /// <summary>
    /// On press-down, a ready, unlocked skill opens the confirm screen and blocks board input;
    /// anything else shows the skill info screen. Release always hides the info screen, and while
    /// AnimationPlaying is set a press also only hides it.
    /// </summary>
    private void OnPress(bool isPress)
    {
        if (isPress&&!AnimationPlaying)
        {
            if (skillJewelLeft == 0 && SkillAvalible && !locked)
            {
                // With the first enemy at zero health, a ready skill does nothing on press.
                if (JB.roundInfo.enemyEntities[0].health != 0)
                {
                    ShowSkillConfirmScreen();
                    JB.BlockInput();   
                }
            }
            else
            {
                ShowSkillScreen();
            }
        }
        else
        {
            HideSkillScreen();
        }
    }

    /// <summary>
    /// Called through the confirm screen's OnConfirm; it casts, lowers the raised head and shows
    /// the full cooldown again on the skill screen.
    /// </summary>
    public void SkillActiveWork()
    {
		CastActiveSkill();
        
        OnSkillUnReadyTween();
        skillRoundLeft = m_skillCD;
        UpdateSkillRoundLeft(skillRoundLeft);
    }

    public void CastActiveSkill()
    {
		// Casting needs the countdown at zero and the skill available; after a cast the countdown
		// restarts from the general's cooldown.
		if (skillJewelLeft == 0 && SkillAvalible) {
            JB.cbDelegate.CastActiveSkill(UIIdx);

            DestroySkillReadyFire();
        	
			skillJewelLeft = GetActiveSkillRequirement();
			SetSkillProgess(skillJewelLeft, skillJewelLeft);
		}
    }

    /// <summary>
    /// Counts one round down when the skill is not ready. On the round that reaches zero, a
    /// shrinking copy of the head, the raise tween, the fire effect and the sound start in
    /// sequence; on other rounds the head is lowered.
    /// </summary>
    public void OnRoundPass() {

        if (skillJewelLeft != 0)
        {
            skillJewelLeft--;
            skillRoundLeft = skillJewelLeft;
            UpdateSkillRoundLeft(skillRoundLeft);
            SetSkillProgess(skillJewelLeft, GetActiveSkillRequirement());
            if (skillJewelLeft == 0)
            {

                // The copy starts at scale 2000 and shrinks to zero over one second; its collider
                // is removed so presses do not land on it, and iTween is asked to call DestroySelf
                // when the shrink ends.
                GameObject headLight = (GameObject)Instantiate(head);
                headLight.transform.parent = transform;
                headLight.transform.localPosition = Vector3.zero;
                headLight.transform.localScale = new Vector3(2000, 2000, 2000);
                Destroy(headLight.GetComponent<BoxCollider>());
                iTween.ScaleTo(headLight, iTween.Hash("scale", Vector3.zero, "time", 1.0f, "onComplete", "DestroySelf"));
                // The delays stagger the effects: the head rises at 0.6 s, and the fire and sound
                // start at 0.8 s.
                Invoke("ShowSkillReadyFire", 0.8f);
                Invoke("OnSkillReadyTween", 0.6f);
                Invoke("PlaySkillReadySound", 0.8f);
            }
            else
            {
                OnSkillUnReadyTween();
            }
        }
    }
	
	private void OnEnegyCharged(){

        if (general != null) {

            // Picks the collect effect by the general's element value, places it 0.1 in front of
            // the head, lets SelfDestroy remove it after 0.6 s, and counts one jewel.
            var jewelCollectGO = (GameObject)Instantiate(JB.JewelsinaccSFX[(int)general.Main_Elements]);
            SelfDestroy selfDestructCompo = jewelCollectGO.AddComponent<SelfDestroy>();
            selfDestructCompo.timeToDestroy = 0.6f;
            
            jewelCollectGO.transform.position = gameObject.transform.position + new Vector3(0, 0, -0.1f);
            JewelCount++;
        }
	}
	
	public void DestroySelf(){
		Destroy(gameObject);
	}
    public void ShowCharHead(string headName, string iconName, string PowerIconName, string AtkBonusPosName) {
        ShowHead(headName);
        ShowIcon(iconName);
        ShowPowerIcon(PowerIconName);
        ShowAtkBonusPos(AtkBonusPosName);
    }

	private void ShowHead(string spriteName)
    {
        UISprite _head = head.GetComponent<UISprite>();
        _head.spriteName = spriteName;
    }

	private void ShowIcon(string spriteName)
    {
        UISprite _sprite = icon.GetComponent<UISprite>();
        _sprite.spriteName = spriteName;
    }

	void ShowPowerIcon(string spriteName){
    }

	void ShowAtkBonusPos(string spriteName)
    {
    }

    /// <summary>
    /// This overload does not set m_AttackValue, so the screen shows whatever value was stored
    /// before.
    /// </summary>
    public void SetSkillScreen(GameObject screen, int cardID, int skillID,int level,int skillCD)
    {
        
		// The screen's parent becomes the panel that later hosts the confirm screen.
		m_GameUIPanel = screen.transform.parent.gameObject;
        m_skillID = skillID;
        m_skillCD = skillCD;
        m_SkillScreen = screen;

        GameSkillScreen gss = m_SkillScreen.GetComponent<GameSkillScreen>();
        if (gss == null)
        {
            gss = m_SkillScreen.AddComponent<GameSkillScreen>();
        }
        gss.ShowSkillInfo(cardID,skillID,level,skillCD,m_AttackValue);
    }
	
	public void SetSkillScreen(GameObject screen, CharHeadInfo info)
    {
        
		m_GameUIPanel = screen.transform.parent.gameObject;
        m_skillID = info.skillID;
        m_skillCD = info.skillCD;
        m_SkillScreen = screen;
        m_AttackValue = info.attackValue;

        GameSkillScreen gss = m_SkillScreen.GetComponent<GameSkillScreen>();
        if (gss == null)
        {
            gss = m_SkillScreen.AddComponent<GameSkillScreen>();
        }
        gss.ShowSkillInfo(info.cardID, info.skillID,info.level,info.skillCD,m_AttackValue);
    }

    public void UpdateSkillRoundLeft(int roundLeft) {
        GameSkillScreen gss = m_SkillScreen.GetComponent<GameSkillScreen>();
        if (gss != null)
        {
            gss.UpdateSkillRoundLeft(m_skillID, roundLeft);
        }
    }

    public void ShowSkillConfirmScreen()
    {
        Game.SkillInfo _sInfo = StaticData.Instance.FindSkillInfo((int)m_skillID);
        GameObject csScreen = NGUITools.AddChild(m_GameUIPanel, skillConfirmScreenRef);
        // Setting x to the negative of the panel's x cancels the panel's horizontal offset; z -500
        // puts the dialog in front.
        csScreen.transform.localPosition = new Vector3(m_GameUIPanel.transform.localPosition.x * -1, 0, -500);
        csScreen.GetComponent<GameConfirmScreen>().OnConfirm = SkillActiveWork;
        csScreen.GetComponent<GameConfirmScreen>().ShowConfirmSkillScreen(_sInfo, m_skillCD);

        csScreen.GetComponent<GameConfirmScreen>().CatHeadControl = gameObject;
    }

    public void CancelCastSkill() {
        JB.ReleaseInput();
    }
    
    public void HideSkillScreen()
    {
        if (m_SkillScreen != null)
        {
            NGUITools.SetActive(m_SkillScreen, false);
        }
    }

    private void ShowSkillScreen()
    {
        // The boosted value adds the five-link bonus for this head's link count to the base
        // attack, and both numbers go to the screen.
        int bplus = m_AttackValue;
        bplus += BattleCalculator.FiveLinkDamage(bplus, JB.FiveLinkNum[UIIdx]);
        
		m_SkillScreen.GetComponent<GameSkillScreen>().UpdateAttackValue(m_AttackValue, bplus);

        if (m_SkillScreen!=null)
        {
            NGUITools.SetActive(m_SkillScreen,true);
        }
    }

    public void ShowSkillReadyFire()
    {
        // Indexes SkillReadySFX by element value minus one, unlike the jewel effect, which uses
        // the element value itself.
        skillreadySFX = (GameObject)Instantiate(controller.SkillReadySFX[(int)general.Main_Elements - 1]);
        skillreadySFX.transform.position = transform.position;
    }

    public void DestroySkillReadyFire()
    {
        Destroy(skillreadySFX);
        skillreadySFX = null;
    }

    /// <summary>
    /// Hides or shows the ready effect without destroying it; it does nothing when no effect
    /// exists.
    /// </summary>
    public void MakeSFXQuiet(bool quiet)
    {
        if (skillreadySFX != null)
        {
            skillreadySFX.SetActiveRecursively(!quiet);
        }
    }


    General general;
    GameObject skillreadySFX;
	private void SetSkillProgess(int remains,int total){
	}
	
    bool SkillAvalible = true;

    /// <summary>
    /// Test coroutine that shows 16384 damage and records Ok, or Error with the exception thrown.
    /// </summary>
    public IEnumerator DamageTest(TestSystem.Result r) { 
        try {
            ShowDamage(16384);
            r.result = TestSystem.ResultType.Ok;
        }
        catch (System.Exception e) {
            r.result = TestSystem.ResultType.Error;
            r.e = e;
        }
        
        yield break;
    }

    /// <summary>
    /// Reuses one TweenPosition, starting from the current position and rising 10 units over 0.2 s,
    /// so OnSkillUnReadyTween can play it back down.
    /// </summary>
    public void OnSkillReadyTween() {

        TweenPosition tPos = this.gameObject.GetComponent<TweenPosition>();
        if (tPos == null)
        {
            tPos = this.gameObject.AddComponent<TweenPosition>();
        }

        tPos.method = UITweener.Method.EaseInOut;
        tPos.duration = 0.2f;
        tPos.from = this.transform.localPosition;
        tPos.to = new Vector3(this.transform.localPosition.x, this.transform.localPosition.y + 10, this.transform.localPosition.z);
        tPos.Reset();

        tPos.Play(true);
    }

    /// <summary>
    /// Plays the tween backward to its start; it does nothing if the head was never raised.
    /// </summary>
    public void OnSkillUnReadyTween() {
        TweenPosition tPos =  this.gameObject.GetComponent<TweenPosition>();
        if (tPos != null)
        {
            tPos.Play(false);
        }
    }

    public void PlaySkillReadySound() {
        CGameAudioManager.PlaySound("SP_DamageBoard_Sound");
    }
}
