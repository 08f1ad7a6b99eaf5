using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using Raldalor.Utility;
using UnityEngine;

/*==============================================================================
 * File - OtherMenu.cs (v 2.0.0)
 * 主選單按鈕功能。
 * 
 * Function Name					Comment
 * -----------------------------	------------------------------------
 * Start()							env ini.(private)
 * OnDestroy()                      object release.(private)
 * ShowOtherMenu()					顯示主選單。
 * PlayerLeaveFunction()			玩家離開所作的動態數值函式。
 * LeaveFunctionCoroutine()			離開動畫協程。(Delegate)
 * SelfDestroyFunction()			自我毀滅。
 * OnDisable()						MonoBehaviour's function.
 * LeaveFunction()					玩家離開所作的函式。(public)
 * OnIllustrationClick()			圖鑑按鈕點擊函式。(event)
 * OnFriendClick()					玩家按鈕點擊函式。(event)
 * OnMailClick()					信件按鈕點擊函式。(event)
 * OnGRConnectClick()				gamersrule搭建。(event)
 * OnHelperListClick()				adbuddy按鈕點擊函式。(event)
 * OnSettingClick()
 * OnOpenLikeURLClick()				打開FB粉絲團網頁。(event)
 * 
 * ==============================================================================
 * Version 2.0.0
 * 1. Re-editor the MonoBehaviour rule.
 * 2. WebView plugin is added in OnBindAccountClick() method.
 * -----------------------------------
 * Revision 4.3.8
 * 1. Add bind account to the previous version of FastNew 
 * -----------------------------------
 * Revision 4.2.2                   
 * 1. Remove OnAdBuddyClick function.
 * ==============================================================================
 * Version: 1.7.6
 * 1. Create the first version for professional version.
 *============================================================================*/
public class OtherMenu : MonoBehaviour
{
	/// <summary>
	/// GRConnect按鈕
	/// </summary>
	public GameObject grBtn;
	/// <summary>
	/// 菜单的栅格布局
	/// </summary>
	public GameObject uiGrid;
	/// <summary>
	/// 邀请码提示条
	/// </summary>
	public GameObject InvitationBarRef;
	/// <summary>
	/// 儲存用戶UID
	/// </summary>
	public GameObject SNbtn;
	/// <summary>
	/// 綁定帳號按鈕
	/// </summary>
	public GameObject Bindbtn;

	#region Define of delegate function.
	public delegate void ButtonClickDelegate ();
	public delegate void CallBackDelegate ();
	#endregion

	#region Define of delegate function value.
	/// <summary>
	/// Assigned by OtherMenuController.ShowCardMenu. The Illustration, Friend, Mail, GRConnect,
	/// HelperList and Setting handlers use these without a null check, so these delegates must be
	/// set before those buttons can be clicked.
	/// </summary>
	public ButtonClickDelegate OnIllustration;
	public ButtonClickDelegate OnFriend;
	public ButtonClickDelegate OnMail;
	public ButtonClickDelegate OnGRConnect;
	public ButtonClickDelegate OnHelperList;
	public ButtonClickDelegate OnSetting;
	public ButtonClickDelegate OnOpenLikeURL;
	public ButtonClickDelegate OnEnterNumber;
	public ButtonClickDelegate OnInvitationCode;
	public ButtonClickDelegate OnOpenISURL;
	#endregion

	public UIAnimationControler uiAnimControler;
	public ObjectStringManager stringManager;
	#region MonoBehaviour functions
	private void Start ()
	{
		// The GR button is removed for players without GR, and the grid is repositioned so the
		// remaining buttons close the gap.
		if (!UIPlayerManager.Instance.IsWithGR)
		{
			if (grBtn != null)
			{
				Destroy(grBtn);
			}

			if (uiGrid != null && uiGrid.GetComponent<UIGrid>() != null)
			{
				uiGrid.GetComponent<UIGrid>().repositionNow = true;
				uiGrid.GetComponent<UIGrid>().Reposition();
			}
		}

		// The bind button is kept only for the PelvoNoFastNew account type, and the grid is
		// repositioned the same way.
		if (CAccount.type != CAccount.eType.PelvoNoFastNew)
		{
			if (Bindbtn != null)
			{
				Destroy(Bindbtn);
			}

			if (uiGrid != null && uiGrid.GetComponent<UIGrid>() != null)
			{
				uiGrid.GetComponent<UIGrid>().repositionNow = true;
				uiGrid.GetComponent<UIGrid>().Reposition();
			}
		}


	}

	private void OnDestroy ()
	{
		MRelease.ClearAllObjectPoint(this);
	}

	#endregion

	#region ProgrammerDefinedFunctions
	/// <summary>
	/// Shows the other menu.顯示其他菜單
	/// </summary>
	public void ShowOtherMenu ()
	{

		// Any value other than the empty string hides the bar, including null.
		if (UIPlayerManager.Instance.SelfData.InvitationCodeUsed != string.Empty)
		{
			InvitationBarRef.SetActive(false);
		}

		stringManager.ShowStringContent();
		uiAnimControler.PlayUIAnimation(true);
	}
	//MD5 Hash
	private string Md5 (string input)
	{
		// Encoding.Default depends on the platform. Only ASCII input gives the same bytes, and so
		// the same hash, everywhere.
		MD5 md5Hash = System.Security.Cryptography.MD5.Create();

		// Convert the input string to a byte array and compute the hash.
		byte[] data = md5Hash.ComputeHash(Encoding.Default.GetBytes(input));

		// Create a new Stringbuilder to collect the bytes
		// and create a string.
		StringBuilder sBuilder = new StringBuilder();

		// Loop through each byte of the hashed data 
		// and format each one as a hexadecimal string.
		for (int i = 0; i < data.Length; i++)
		{
			// Lowercase hex, zero-padded per byte: 0x0A becomes "0a". 16 MD5 bytes give 32
			// characters.
			sBuilder.Append(data[i].ToString("x2"));
		}

		// Return the hexadecimal string.
		return sBuilder.ToString();
	}

	// http://stackoverflow.com/questions/829080/how-to-build-a-query-string-for-a-url-in-c/829907#829907    
	// Dictionary<string, string> To Query String in C#
	private string QueryString (Dictionary<string, string> get)
	{
		// An empty dictionary returns an empty string, so the URL would end with a bare "?".
		if (get.Count == 0)
		{
			return string.Empty;
		}

		StringBuilder sb = new StringBuilder();
		int i = 0;
		bool isNotFirst = false;

		foreach (string key in get.Keys)
		{
			// True only on the last key, which is written without a trailing '&'. Example: {a:1,
			// b:2} gives "a=1&b=2".
			if (i == get.Count - 1)
			{
				isNotFirst = true;
			}

			if (isNotFirst)
			{
				sb.AppendFormat("{0}={1}", key, get[key]);
			}
			else
			{
				sb.AppendFormat("{0}={1}&", key, get[key]);
			}

			i++;
		}

		return sb.ToString();
	}

	public void OnBindAccountClick ()
	{
		if (webView != null)
		{
			// Debug,多次點觸會 ++index，而無法clear;
			_OnCloseWebView();
		}

		string md5_value = "YOUR_HASH_SALT";

		Dictionary<string, string> parms = new Dictionary<string, string>();
		parms.Add("client_id", "YOUR_CLIENT_ID");
		parms.Add("redirect_uri", "/welcome_sp.html");
		parms.Add("uid", PlayerPrefs.GetString("is520FastUid"));
		parms.Add("access_token", PlayerPrefs.GetString("is520FastAccessToken"));
		// Reads the values back from parms, so the hash covers exactly what is sent: client_id +
		// uid + access_token + md5_value.
		parms.Add("hash", Md5(parms["client_id"] + parms["uid"] + parms["access_token"] + md5_value));

		var u = "https://oauth.gameportal.example/gamebinding.html";
		var wp = u + "?" + QueryString(parms );
		Debug.Log(u);
		Vector2 webSize = new Vector2(Screen.width, Screen.height);
		// The rect is centred: because webSize equals the screen size, both offsets are 0.
		// Example: 1080x1920 gives (0, 0, 1080, 1920).
		Rect rect = new Rect((Screen.width - webSize.x) / 2, (Screen.height - webSize.y) / 2, webSize.x, webSize.y);

		webView = WebViewObject.OpenWebView(rect, // ==> full screen
		                                    wp,
		                                    msg =>
		{
			if (msg == "close")
			{
				_OnCloseWebView();
			}
		});

		// Routes the scene's back action to _OnCloseWebView by name. With the close button
		// disabled, the view closes only through back or the page's "close" message.
		UISceneManager.Instance.SetBackPage(this.gameObject, "_OnCloseWebView");
		webView.EnableCloseButton(false);
	}

	/// <summary>
	/// 圖鑑按鈕點擊函式
	/// </summary>
	private void OnIllustrationClick ()
	{
		// Binds to the delegate held at click time; a later reassignment does not affect a leave
		// already in progress. Creating this from a null OnIllustration throws.
		CallBackDelegate leaveFunction = OnIllustration.Invoke;
		StartCoroutine(PageLeaveFunction(UIAnimationControler.TitleLeftMoveTime, leaveFunction));
	}
	/// <summary>
	/// Friend list button call back
	/// </summary>
	private void OnFriendClick ()
	{
		CallBackDelegate leaveFunction = OnFriend.Invoke;
		StartCoroutine(PageLeaveFunction(UIAnimationControler.TitleLeftMoveTime, leaveFunction));
	}
	/// <summary>
	/// 郵箱按鈕點擊函式
	/// </summary>
	private void OnMailClick ()
	{
		CallBackDelegate leaveFunction = OnMail.Invoke;
		StartCoroutine(PageLeaveFunction(UIAnimationControler.TitleLeftMoveTime, leaveFunction));
	}
	/// <summary>
	/// GRConnect按鈕點擊函式
	/// </summary>
	private void OnGRConnectClick ()
	{
		CallBackDelegate leaveFunction = OnGRConnect.Invoke;
		StartCoroutine(PageLeaveFunction(UIAnimationControler.TitleLeftMoveTime, leaveFunction));
	}
	/// <summary>
	/// adbuddy按钮点击回调
	/// </summary>
	private void OnHelperListClick ()
	{
		CallBackDelegate leaveFunction = OnHelperList.Invoke;
		StartCoroutine(PageLeaveFunction(UIAnimationControler.TitleLeftMoveTime, leaveFunction));
	}
	/// <summary>
	/// 系统设置按钮点击回调
	/// </summary>
	private void OnSettingClick ()
	{
		CallBackDelegate leaveFunction = OnSetting.Invoke;
		StartCoroutine(PageLeaveFunction(UIAnimationControler.TitleLeftMoveTime, leaveFunction));
	}
	/// <summary>
	/// 玩家編號按鈕點擊函式
	/// </summary>
	private void OnEnterNumberClick ()
	{
		if (OnEnterNumber != null)
		{
			OnEnterNumber();
		}
	}
	/// <summary>
	/// 邀请码按钮点击回调
	/// </summary>
	private void OnInvitationCodeClick ()
	{
		if (OnInvitationCode != null)
		{
			OnInvitationCode();
		}
	}
	/// <summary>
	/// 登入IS報表點擊函式
	/// </summary>
	private void OnOpenISURLClick ()
	{
		if (OnOpenISURL != null)
		{
			OnOpenISURL();
		}
	}
	/// <summary>
	/// Facebook點擊函式
	/// </summary>
	private void OnOpenLikeURLClick ()
	{
		if (OnOpenLikeURL != null)
		{
			OnOpenLikeURL();
		}
	}
	/// <summary>
	/// Page leave function.
	/// </summary>
	/// <param name='waitSec'>
	/// Animation time.
	/// </param>
	/// <param name='leaveFunction'>
	/// Leave function.
	/// </param>
	private IEnumerator PageLeaveFunction (float waitSec, CallBackDelegate leaveFunction)
	{
		// Order: play the reverse animation, wait out its time, run the target page, then destroy
		// this menu.
		uiAnimControler.PlayUIAnimation(false);
		yield return new WaitForSeconds(waitSec);
		if (leaveFunction != null)
		{
			leaveFunction();
		}
		SelfDestroyFunction();
	}
	/// <summary>
	/// Page leave function.
	/// </summary>
	/// <param name='waitSec'>
	/// Time.
	/// </param>
	private IEnumerator PageLeaveFunction (float waitSec)
	{
		uiAnimControler.PlayUIAnimation(false);
		yield return new WaitForSeconds(waitSec);
		SelfDestroyFunction();
	}
	/// <summary>
	/// Self destroy function.
	/// </summary>
	private void SelfDestroyFunction ()
	{
		Destroy(this.gameObject);
	}
	/// <summary>
	/// MonoBehaviour's function.
	/// </summary>
	private void OnDisable ()
	{
		// Any disable, including deactivating a parent, destroys the menu. It is never reshown;
		// ShowCardMenu builds a new one.
		SelfDestroyFunction();
	}

	/// <summary>
	/// Leave the page.
	/// </summary>
	public void LeaveFunction ()
	{
		// Same leave sequence as the button handlers, but with no target page.
		StartCoroutine(PageLeaveFunction(UIAnimationControler.TitleLeftMoveTime));
	}

	/// <summary>
	/// CallBack funtion for WebView
	/// </summary>
	private void _OnCloseWebView ()
	{
		// Destroy() object = null
		Destroy(webView.gameObject);
		// Set to null so OnBindAccountClick treats the view as closed and does not close it twice.
		webView = null;
		UISceneManager.Instance.SetBackPage(null, string.Empty);
	}

	private WebViewObject webView;
	#endregion
}
