/*
 * Fills a connection page with a localized text, the player's account ID and the bound name. If a
 * value is missing, it shows an empty ID or a fallback string instead. On back, it runs the
 * optional callback and destroys the page.
 */
using UnityEngine;

public class GRConnect : MonoBehaviour
{
	
	public delegate void BackFunction();
	
	public GameObject grConnectNum;
	public GameObject grConnectName;
	public GameObject grConnectInfo;
	public ObjectStringManager stringManager;
	public BackFunction OnBackFunction;
	
	// Use this for initialization
	void Start ()
	{
	
	}
	
	void OnDestroy ()
	{
		MRelease.ClearAllObjectPoint (this);
	}
	
	public void ShowGRConnect ()
	{
		stringManager.ShowStringContent ();
		
		string connectInfoLabel = Game.StaticData.Instance.FindString (751);
		// Stored strings mark line breaks with "<br>", and these are turned into newlines for the
		// UILabel.
		connectInfoLabel = connectInfoLabel.Replace ("<br>", "\n");
		grConnectInfo.GetComponent<UILabel> ().text = connectInfoLabel;
	
		// If there is no UIPlayerManager instance or the AccountID is empty, the ID label is left
		// blank.
		if (UIPlayerManager.Instance != null && UIPlayerManager.Instance.SelfData.AccountID != string.Empty) {
			grConnectNum.GetComponent<UILabel> ().text = UIPlayerManager.Instance.SelfData.AccountID;
		} else {
			grConnectNum.GetComponent<UILabel> ().text = string.Empty;
		}
		
		// Without a bound name, the label shows string 755 from the static data.
		if (UIPlayerManager.Instance != null && UIPlayerManager.Instance.SelfData.BindName != string.Empty) {
			grConnectName.GetComponent<UILabel> ().text = UIPlayerManager.Instance.SelfData.BindName;
		} else {
			grConnectName.GetComponent<UILabel> ().text = Game.StaticData.Instance.FindString (755);
		}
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
