/*
 * Hosts the account connection flow. It adds each page as a child of itself and wires the
 * callbacks so the pages lead to one another. The info page leads to account creation. Account
 * creation either returns to info or, after a successful server reply, goes on to the reward page.
 * The reward page returns to info.
 */
using UnityEngine;

public class GRConnectPageController : MonoBehaviour
{
	public delegate void CallBackDelegate ();
	public GameObject grConnectInfoRef;
	public GameObject grAccountCreatRef;
	public GameObject grAccountRewardRef;
	public CallBackDelegate OnBackFunction;
	/// <summary>
	/// Set in Start, so Instance() returns null until a controller has started.
	/// </summary>
	static GRConnectPageController m_inst;
	
	public static GRConnectPageController Instance ()
	{
		return m_inst;
	}
	
	// Use this for initialization
	void Start ()
	{
		m_inst = this;
	}
	
	void OnDestroy ()
	{
		MRelease.ClearAllObjectPoint (this);
	}
	
	public void ShowGRConnectPage ()
	{
		ShowGRConnectInfo ();
	}
	
	void ShowGRConnectInfo ()
	{
		GameObject obj = NGUITools.AddChild (gameObject, grConnectInfoRef);
		obj.transform.localPosition = new Vector3 (0, 0, -10f);
		GRConnectInfo grConnectInfo = obj.GetComponent<GRConnectInfo> ();
		grConnectInfo.OnBackFunction = OnBackToList;
		// Register on the info page opens the creation page. Back leaves the whole flow through
		// OnBackToList.
		grConnectInfo.OnRegisterFunction = ShowGRAccountCreat;
		grConnectInfo.ShowGRConnectInfo ();
	}
	
	public void ShowGRAccountCreat ()
	{
		GameObject obj = NGUITools.AddChild (gameObject, grAccountCreatRef);
		obj.transform.localPosition = new Vector3 (0, 0, -10f);
		GRAccountCreat grAccountCreat = obj.GetComponent<GRAccountCreat> ();
		grAccountCreat.OnBackFunction = ShowGRConnectInfo;
		// Handed on to ServerMsgReciver by the creation page, so the reward page opens only when
		// the server replies.
		grAccountCreat.OnRegisterFunction = ShowGRAccountReward;
		grAccountCreat.ShowGRAccountCreat ();
		// Registered here so that a server error during account creation reopens the info page.
		ServerMsgReciver.Instance.OnCreateGRAccountError = ShowGRConnectInfo;
	}
	
	public void ShowGRAccountReward ()
	{
		GameObject obj = NGUITools.AddChild (gameObject, grAccountRewardRef);
		obj.transform.localPosition = new Vector3 (0, 0, -10f);
		GRConnectReward grConnectReward = obj.GetComponent<GRConnectReward> ();
		grConnectReward.OnBackFunction = ShowGRConnectInfo;
		grConnectReward.ShowGRConnectReward ();
	}
	
	/// <summary>
	/// Runs the outer callback and then destroys the controller, and Unity destroys its child pages
	/// along with it.
	/// </summary>
	void OnBackToList ()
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
