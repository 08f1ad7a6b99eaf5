/*
 * Shows the account connection status in one of two layouts, chosen by whether the player has a
 * non-empty bound name. The bound layout hides the register button, while the unbound layout hides
 * the other button. Each layout uses its own pair of info texts and sprite animation prefixes.
 * Register and back each run their optional callback and then destroy the page. ShowGRConnectInfo
 * also registers OnBackClick as the scene's back handler.
 */
using UnityEngine;

public class GRConnectInfo : MonoBehaviour
{
	
	public delegate void BackFunction();
	
	public delegate void CallBackDelegate();
	
	public GameObject grConnectNum;
	public GameObject grConnectName;
	public GameObject grConnectInfo1;
	public GameObject grConnectInfo2;
	public GameObject sprite1;
	public GameObject sprite2;
	public GameObject button;
	public GameObject buttonSprite;
	public GameObject buttonLabel;
	public GameObject registerButton;
	public GameObject registerBtnSprite;
	public GameObject registerBtnLabel;
	public ObjectStringManager stringManager;
	public BackFunction OnBackFunction;
	public CallBackDelegate OnRegisterFunction;
	
	// Use this for initialization
	void Start ()
	{
		
	}
	
	void OnDestroy ()
	{
		MRelease.ClearAllObjectPoint (this);
	}
	
	public void ShowGRConnectInfo ()
	{
		stringManager.ShowStringContent ();
		
		UISceneManager.Instance.SetBackPage (gameObject, "OnBackClick");
		
		// If the manager is missing or the AccountID is empty, the number label is left blank.
		if (UIPlayerManager.Instance != null && UIPlayerManager.Instance.SelfData.AccountID != string.Empty) {
			grConnectNum.GetComponent<UILabel> ().text = UIPlayerManager.Instance.SelfData.AccountID;
		} else {
			grConnectNum.GetComponent<UILabel> ().text = string.Empty;
		}
		
		// The layout depends only on BindName being non-empty. A null UIPlayerManager.Instance
		// leads to the unbound layout.
		if (UIPlayerManager.Instance != null && UIPlayerManager.Instance.SelfData.BindName != string.Empty) {
			grConnectName.GetComponent<UILabel> ().text = UIPlayerManager.Instance.SelfData.BindName;
			
			NGUITools.SetActive (registerButton, false);
			
			string connectInfoLabel1 = Game.StaticData.Instance.FindString (764);
			// "<br>" markers in the stored text become newlines for the label.
			connectInfoLabel1 = connectInfoLabel1.Replace ("<br>", "\n");
			grConnectInfo1.GetComponent<UILabel> ().text = connectInfoLabel1;
			
			string connectInfoLabel2 = Game.StaticData.Instance.FindString (765);
			connectInfoLabel2 = connectInfoLabel2.Replace ("<br>", "\n");
			grConnectInfo2.GetComponent<UILabel> ().text = connectInfoLabel2;
			
			// Only the name prefix changes, so each animation plays the atlas sprites whose names
			// start with that prefix.
			sprite1.GetComponent<UISpriteAnimation> ().namePrefix = "18_p10";
			sprite2.GetComponent<UISpriteAnimation> ().namePrefix = "18_p11";
		}
		else
		{
			grConnectName.GetComponent<UILabel> ().text = Game.StaticData.Instance.FindString (755);
			
			// In the unbound layout the register button stays visible and the other button is
			// hidden.
			NGUITools.SetActive (button, false);
			
			string connectInfoLabel1 = Game.StaticData.Instance.FindString (760);
			connectInfoLabel1 = connectInfoLabel1.Replace ("<br>", "\n");
			grConnectInfo1.GetComponent<UILabel> ().text = connectInfoLabel1;
			
			string connectInfoLabel2 = Game.StaticData.Instance.FindString (761);
			connectInfoLabel2 = connectInfoLabel2.Replace ("<br>", "\n");
			grConnectInfo2.GetComponent<UILabel> ().text = connectInfoLabel2;
			
			sprite1.GetComponent<UISpriteAnimation> ().namePrefix = "18_p20";
			sprite2.GetComponent<UISpriteAnimation> ().namePrefix = "18_p21";
		}
	}
	
	/// <summary>
	/// The callback runs before this page is destroyed, so the controller can add the creation page
	/// as a sibling first.
	/// </summary>
	void OnRegisterClick ()
	{
		if (OnRegisterFunction != null) {
			OnRegisterFunction ();
		}
		
		LeaveFunction ();
	}
	
	void OnBackClick ()
	{
		if (OnBackFunction != null) {
			OnBackFunction ();
		}
		
		LeaveFunction ();
	}
	
	void OnDisable ()
	{
		LeaveFunction ();
	}
	
	void LeaveFunction ()
	{
		// 場面切替え
		Destroy (gameObject);
	}
}
