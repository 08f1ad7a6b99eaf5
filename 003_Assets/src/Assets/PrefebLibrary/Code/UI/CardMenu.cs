/*
 * Runs the card submenu: it plays the enter animation, starts the new-player tutorials for team
 * selection and training, and turns each button click into a leave sequence. A click plays the
 * exit animation, waits the title move time, calls the handler the owner assigned for that button,
 * then destroys the menu object. Tutorial progress lives in NewPlayerTeaching records keyed by two
 * numbers, and two flags stop each tutorial from starting twice per instance.
 */
using UnityEngine;
using System.Collections;
using Definition;

public class CardMenu : MonoBehaviour {
	
	#region Button Click Event Handle
    public ObjectStringManager stringManager = null;
	public delegate void ButtonClickDelegate();
	public delegate void CallBackDelegate();
	
	/// <summary>
	/// Handlers set by whoever opens the menu; each runs only after the leave animation's wait.
	/// </summary>
	public ButtonClickDelegate OnCardGroup;
	
	public ButtonClickDelegate OnCardTraining;
	
	public ButtonClickDelegate OnCardRankUp;
	
	public ButtonClickDelegate OnCardSale;
	
	public ButtonClickDelegate OnCardSpace;
	
	private bool m_OnTeachingTeam = false;
	private bool m_OnTeachingTraining = false;
	
	#endregion
	
	#region Move Function

    public UIAnimationControler uiAnimControler = null;
	
	#endregion
	// Use this for initialization
	void Start () {
	
	}
	
	void OnDestroy()
	{
		MRelease.ClearAllObjectPoint(this);
	}
	
	void OnEnable(){
	}
	
	public void ShowCardMenu(){
		ShowStringContent();
		uiAnimControler.PlayUIAnimation(true);
		
		if (UIPlayerManager.Instance.NewPlayer){
			if (!m_OnTeachingTeam){
				ShowTeamSelectTeaching();
				m_OnTeachingTeam = true;
			}
		}
		
		// Training waits for record (1,1), the step the team tutorial opens, so a new player meets
		// team selection before training.
		if (UIPlayerManager.Instance.NewPlayer){
			if(NewPlayerTeaching.Instance.CheckTeachingRecord(1,1)){
				if (!m_OnTeachingTraining){
					ShowTrainingTeaching();
					m_OnTeachingTraining = true;
				}
			}
			
		}
		
	}
	
	
	void ShowStringContent(){
		stringManager.ShowStringContent();
	}
	
	void ShowTeamSelectTeaching(){
		
		if (UIPlayerManager.Instance.NewPlayer){
			// Marks step (1,0) done and removes the tutorial screen still open, then opens step
			// (1,1) unless it is already recorded.
			if (!NewPlayerTeaching.Instance.CheckTeachingRecord(1,0)){
				NewPlayerTeaching.Instance.RecordTeachingPart(1,0);
				NewPlayerTeaching.Instance.DestoryCurrentTeaching();
			}
		}
		if (UIPlayerManager.Instance.NewPlayer){
			if (!NewPlayerTeaching.Instance.CheckTeachingRecord(1,1)){
				GameObject	teaching = NewPlayerTeaching.Instance.CreatTeachingScreen(UIManager.Instance.teachingScreenPanel, 1, 1);
				teaching.GetComponent<CardMenuTeam>().StartTeaching();
			}	
		}
	}
	
	void ShowTrainingTeaching(){
		
		if (UIPlayerManager.Instance.NewPlayer){
			// Same pattern for the training tutorial: close out (2,0), then open (2,1) with its
			// CardMenuTraning component.
			if (!NewPlayerTeaching.Instance.CheckTeachingRecord(2,0)){
				NewPlayerTeaching.Instance.RecordTeachingPart(2,0);
				NewPlayerTeaching.Instance.DestoryCurrentTeaching();
			}
		}
		if (UIPlayerManager.Instance.NewPlayer){
			if (!NewPlayerTeaching.Instance.CheckTeachingRecord(2,1)){
				GameObject	teachingTwo = NewPlayerTeaching.Instance.CreatTeachingScreen(UIManager.Instance.teachingScreenPanel, 2, 1);
				teachingTwo.GetComponent<CardMenuTraning>().StartTeaching();
			}	
		}
	}
	
	void OnCardGroupClick() {
		// The wrapper takes the handler's value at click time; unlike the other four clicks, this
		// one leaves the card buttons enabled.
		CallBackDelegate leaveFunc = new CallBackDelegate(OnCardGroup);
		StartCoroutine(PageLeaveFunction(UIAnimationControler.TitleLeftMoveTime, leaveFunc));
	}
	
	void OnCardTrainingClick() {

		// Climbs exactly four parents to reach the object holding SubWindowManager; changing the
		// prefab nesting breaks this lookup.
		GameObject popMenu = this.gameObject.transform.parent.gameObject.transform.parent.gameObject.transform.parent.gameObject.transform.parent.gameObject;
		
        // Turns off the card buttons there while this menu leaves.
        popMenu.GetComponent<SubWindowManager>().CardBtnEnable = false;
		CallBackDelegate leaveFunc = new CallBackDelegate(OnCardTraining);
		StartCoroutine(PageLeaveFunction(UIAnimationControler.TitleLeftMoveTime, leaveFunc));
	}
	
	void OnCardRankUpClick() {
		
		GameObject popMenu = this.gameObject.transform.parent.gameObject.transform.parent.gameObject.transform.parent.gameObject.transform.parent.gameObject;
		
        popMenu.GetComponent<SubWindowManager>().CardBtnEnable = false;
		
		CallBackDelegate leaveFunc = new CallBackDelegate(OnCardRankUp);
		StartCoroutine(PageLeaveFunction(UIAnimationControler.TitleLeftMoveTime, leaveFunc));
	}
	
	void OnCardSaleClick() {
		
		GameObject popMenu = this.gameObject.transform.parent.gameObject.transform.parent.gameObject.transform.parent.gameObject.transform.parent.gameObject;
		
        popMenu.GetComponent<SubWindowManager>().CardBtnEnable = false;
        
		CallBackDelegate leaveFunc = new CallBackDelegate(OnCardSale);
		StartCoroutine(PageLeaveFunction(UIAnimationControler.TitleLeftMoveTime, leaveFunc));
	}
	
	void OnCardSpaceClick() {
		
		GameObject popMenu = this.gameObject.transform.parent.gameObject.transform.parent.gameObject.transform.parent.gameObject.transform.parent.gameObject;
		
        popMenu.GetComponent<SubWindowManager>().CardBtnEnable = false;
        
		CallBackDelegate leaveFunc = new CallBackDelegate(OnCardSpace);
		StartCoroutine(PageLeaveFunction(UIAnimationControler.TitleLeftMoveTime, leaveFunc));
	}
	
	/// <summary>
	/// The wait matches the exit animation, so the handler opens the next page after the menu has
	/// moved away; the null check lets a caller pass no handler and just close.
	/// </summary>
	IEnumerator PageLeaveFunction(float waitSec, CallBackDelegate leaveFunction) {
		uiAnimControler.PlayUIAnimation(false);
		yield return new WaitForSeconds(waitSec);
		if (leaveFunction != null) {
			leaveFunction();
		}
		SelfDestroyFunction();
	}
	
	
	/// <summary>
	/// Exit without a handler, used by LeaveFunction when the owner closes the menu.
	/// </summary>
	IEnumerator PageLeaveFunction(float waitSec) {
		uiAnimControler.PlayUIAnimation(false);
		yield return new WaitForSeconds(waitSec);
		SelfDestroyFunction();
	}
	
	void SelfDestroyFunction() {
		Destroy(this.gameObject);
	}
	
	/// <summary>
	/// Disabling the menu also destroys it, so it cannot be hidden and reused and has to be created
	/// again.
	/// </summary>
	void OnDisable() {
		SelfDestroyFunction();
	}
	
	public void LeaveFunction() {
		StartCoroutine(PageLeaveFunction(UIAnimationControler.TitleLeftMoveTime));
	}
}
