/*
 * Registration form. On register, matching password entries are sent to the server together with
 * the registration callback, and the page then destroys itself. On back, it runs its callback and
 * destroys itself too.
 */
using UnityEngine;

public class GRAccountCreat : MonoBehaviour
{
	public delegate void CallBackDelegate();
	
	public UILabel account;
	public UILabel password;
	public UILabel passwordConfirm;
	public ObjectStringManager stringManager;
	public CallBackDelegate OnRegisterFunction;
	public CallBackDelegate OnBackFunction;
	
	// Use this for initialization
	void Start ()
	{
	
	}
	
	void OnDestroy ()
	{
		MRelease.ClearAllObjectPoint (this);
	}
	
	public void ShowGRAccountCreat ()
	{
		stringManager.ShowStringContent ();
	}
	
	void OnRegisterClick ()
	{
		// If the two entries differ, the page stays open and nothing is sent.
		if (password.text != passwordConfirm.text) {
			return;
		}
		
		if (OnRegisterFunction != null) {
			// The callback is stored on ServerMsgReciver before sending, so it can still run when
			// the reply comes after this page is gone.
			ServerMsgReciver.Instance.OnGRAccountCreate = OnRegisterFunction;
			ServerAssist.Instance.SendCreateGRAccountMsg (account.text, password.text);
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
