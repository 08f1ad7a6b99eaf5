/*
 * Shows the reward text for connecting an account, with the coin amount filled into the localized
 * string. On back, it runs the callback and destroys itself.
 */
using UnityEngine;

public class GRConnectReward : MonoBehaviour
{
	
	public delegate void CallBackDelegate();

	public GameObject rewardCoin;
	public ObjectStringManager stringManager;
	public CallBackDelegate OnBackFunction;
	
	// Use this for initialization
	void Start ()
	{
	
	}
	
	void OnDestroy ()
	{
		MRelease.ClearAllObjectPoint (this);
	}
	
	public void ShowGRConnectReward ()
	{
		stringManager.ShowStringContent ();
		
		int coinNum = 100;
		string grRewardString = Game.StaticData.Instance.FindString (777);
		// The "<$t>" placeholder is replaced by coinNum. For example, "<$t>" becomes "100" because
		// coinNum is fixed at 100.
		grRewardString = grRewardString.Replace ("<$t>", coinNum.ToString ());
		
		rewardCoin.GetComponent<UILabel> ().text = grRewardString;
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
