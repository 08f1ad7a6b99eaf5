/*
 * A panel showing one card and its skill through TextValueController fields. ShowSkillInfo looks
 * the card up by ID, gets the element name through ElementRelatedData, shows the attack value, and
 * shows the skill's name, cooldown and tip, or string 320 when skillID is 0. UpdateSkillRoundLeft
 * and UpdateAttackValue rewrite single fields later. The BoxCollider serves as a click blocker
 * switched by EnablePreventer, and a press on the panel hides it.
 */
using UnityEngine;

public class GameSkillScreen : MonoBehaviour 
{
	public TextValueController cardName;
	public TextValueController cardElement;
	public TextValueController cardAttack;
	
	public TextValueController skillName;
	public TextValueController skillCoolDown;
	public GameObject skillInfo;
	
	public UILabel attackLabel;
	
	private Game.CardInfo m_CardInfo;
	private Game.SkillInfo m_SkillInfo;
	
	
	// Use this for initialization
	void Start () {
		// The attack caption is set once, at Start.
		if(attackLabel != null)
			attackLabel.text = Game.StaticData.Instance.FindString(318);
	}
	
	void OnDestroy()
	{
		MRelease.ClearAllObjectPoint(this);
	}
	
	public void EnablePreventer(bool enable)
	{			
		gameObject.GetComponent<BoxCollider>().enabled = enable;
	}
	
	public void ShowSkillInfo(int cardID, int skillID, int level, int skillCD, int attackValue)
	{
		Game.CardInfo cardData = Game.StaticData.Instance.FindCardInfo(cardID);
		_ShowValue(Game.StaticData.Instance.FindString(cardData.m_NameStringID),cardName);
		
		string elementString = string.Empty;
		int ID = 0;
		// The table is indexed by the card's first element; an entry of 0 leaves the element text
		// empty.
		ID = ElementRelatedData.elementStringID[(int)cardData.GetFistElement()];		
		if(ID != 0)
			elementString = Game.StaticData.Instance.FindString(ID);
		_ShowValue(elementString, cardElement);
		
		// The raw value is shown; GameSkillAnimation passes -1 here.
		_ShowValue(attackValue.ToString(), cardAttack);
		
		// skillID 0 means the card has no skill: a placeholder name, with empty cooldown and tip.
		if(skillID != 0)
		{
			Game.SkillInfo skillData = Game.StaticData.Instance.FindSkillInfo(skillID);
			_ShowValue(Game.StaticData.Instance.FindString(skillData.m_NameID),skillName);
		
			string coolDownString = Game.StaticData.Instance.FindString(319);
			coolDownString = coolDownString.Replace("<$t>", skillCD.ToString());
			_ShowValue(coolDownString, skillCoolDown);
			
			ShowSkillInfo(Game.StaticData.Instance.FindString(skillData.m_TipID));
		}
		else
		{
			_ShowValue(Game.StaticData.Instance.FindString(320), skillName);
			_ShowValue(string.Empty,skillCoolDown);
			ShowSkillInfo(string.Empty);
		}
	}
	
	public void UpdateSkillRoundLeft(int skillID, int roundLeft)
	{
		// With skillID 0 the cooldown text stays as it is.
		if(skillID != 0)
		{
			string tipString = Game.StaticData.Instance.FindString(319);
			tipString = tipString.Replace("<$t>", roundLeft.ToString());
			_ShowValue(tipString, skillCoolDown);
		}
	}
	
	public void UpdateAttackValue(int basic, int attackValue)
	{
		if(basic == attackValue)
		{
			_ShowValue(attackValue.ToString(),cardAttack);
		}
		else
		{
			// A bonus shows as an addition in green, e.g. basic 100 and attack 130 give
			// "130(+30)"; a lower attack clamps the bonus to 0, giving "80(+0)".
			int add = attackValue - basic > 0 ? attackValue-basic : 0;
			string final = attackValue.ToString() + "(+"+add.ToString()+")";
			_ShowValue(final, cardAttack);
			cardAttack.Value.GetComponent<UILabel>().color = Color.green;
		}
	}
	
	private void _ShowValue(string str, TextValueController target)
	{
		// A null target is skipped, so a prefab may leave any of these fields empty.
		if(target != null)
			target.SetValue(str);
	}
	
	private void ActiveClickPreventer()
	{			
		BoxCollider preventierCollider = gameObject.GetComponent<BoxCollider>();
		preventierCollider.enabled = true;
	}
	
	private void InactiveClickPreventer()
	{	
		BoxCollider preventierCollider = gameObject.GetComponent<BoxCollider>();
		preventierCollider.enabled = false;
	}
	
	private void ShowSkillInfo(string str)
	{
		if(skillInfo != null)
			skillInfo.GetComponent<UILabel>().text = str;
	}
	
	void OnPress()
	{
		// NGUI sends OnPress only while the BoxCollider is enabled; EnablePreventer(false) stops
		// this hiding.
		NGUITools.SetActive(gameObject, false);
	}
}
