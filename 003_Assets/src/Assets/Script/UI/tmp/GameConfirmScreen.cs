/*
 * A confirmation dialog for casting a skill. It fills its labels from the static string table,
 * with the cooldown put into string 319. Confirm runs OnConfirm; cancel runs OnCancel and asks
 * CatHeadControl's CharHeadController to cancel the cast. Either way the dialog then destroys
 * itself.
 */
using UnityEngine;

public class GameConfirmScreen : MonoBehaviour 
{
	public GameObject titleLabel;
	public GameObject skillName;
	public GameObject skillInfo;
	public GameObject skillCoolDown;
	public GameObject confirmLabel;
	public GameObject cancelLabel;
	
	public GameObject CatHeadControl;
	
	public delegate void ConfirmFunction();
	public ConfirmFunction OnConfirm;
	
	public delegate void CancelFunction();
	public CancelFunction OnCancel;
	
	// Use this for initialization
	void Start () {
		
	}
	
	void OnDestroy()
	{
		MRelease.ClearAllObjectPoint(this);
	}
	
	public void ShowConfirmSkillScreen(Game.SkillInfo info, int skillCD)
	{
		titleLabel.GetComponent<UILabel>().text = Game.StaticData.Instance.FindString(353);
		
		skillName.GetComponent<UILabel>().text = Game.StaticData.Instance.FindString(info.m_NameID);
		skillInfo.GetComponent<UILabel>().text = Game.StaticData.Instance.FindString(info.m_TipID);
		
		string tip = Game.StaticData.Instance.FindString(319);
		// The "<$t>" marker takes the cooldown, so skillCD 3 puts "3" in its place.
		tip = tip.Replace("<$t>", skillCD.ToString());
		skillCoolDown.GetComponent<UILabel>().text = tip;
		
		confirmLabel.GetComponent<UILabel>().text = Game.StaticData.Instance.FindString(101);
		cancelLabel.GetComponent<UILabel>().text = Game.StaticData.Instance.FindString(108);
	}
	
	private void OnConfirmClick()
	{
		if(OnConfirm != null)
			OnConfirm();
		// The callback runs before the dialog is destroyed.
		LeaveFunction();
	}
	private void OnCancelClick()
	{
		if(OnCancel != null)
			OnCancel();
		
		// CatHeadControl is optional, and the cancel still closes the dialog without it.
		if(CatHeadControl != null)
		{
			CatHeadControl.GetComponent<CharHeadController>().CancelCastSkill();
		}
		
		LeaveFunction();
	}
	
	private void LeaveFunction()
	{
		Destroy(gameObject);
	}
}
