/*
 * Switches the main menu between its list and secondary pages (card illustrations, settings,
 * numbers, invitation codes, helpers, friends, mail) and opens two web pages. Six of the openers
 * copy a template under this object and keep the copy in m_CurrentPage. They give it ShowList as
 * its back callback, then ask the components on this object, by SendMessage, to hide the rest. The
 * friend, inviter and mail pages are raised through UIPageManager or a ShowPage message and get
 * ShowList as their controller's OnPageClose. ShowList asks this object's components to show the
 * default page again.
 */
using UnityEngine;

/*==============================================================================
 * File - OtherListManager.cs (v 2.0.0)
 * 其他介面類別的管理腳本，用以切換其他介面。
 * 
 * Function Name                    Comment
 * -----------------------------    ------------------------------------
 * Start()                          env ini.(private)
 * OnDestroy()                      object release.(private)
 * ShowListMenu                     切換畫至其他功能介面。(public)
 * ShowIllustrations()              顯示圖鑑介面。
 * ShowGRConnect()                  顯示gamersrule介面。
 * ShowHelperPage()                 顯示adbuddy介面。
 * ShowSettingPage()                顯示Setting介面。
 * OpenLikeURL()                    打開like FB粉絲團網頁介面。
 * OnGRConnectClick()               gamersrule功能按鈕點擊函式。
 * 
 * ==============================================================================
 * Version 2.0.0
 * 1. Re-editor the MonoBehaviour rule.
 * 2. WebView plugin is added.
 * -----------------------------------
 * Revision 4.2.2                   
 * 1.Rename class name in order to make it more logical.
 * 2.Remove OnAdBuddyClick function.
 * ==============================================================================
 * Version 1.9.1
 * 1. Some bugs fixed.
 * ==============================================================================
 * Version 1.8.3
 * 1. New animation finished. 
 * ==============================================================================
 * Version 1.8.0
 * 1. Re-editor the animation.
 * 2. Re-editor the proccessing function.
 * ==============================================================================
 * Version 1.7.5
 * 1. make the module component, which is independent complete, to use.
 * ==============================================================================
 * Version 1.7.1
 * 1. edit coding style to Google C++ coding style.
 *============================================================================*/
public class OtherListManager : MonoBehaviour
{
	#region UI物件參照區

	/// <summary>
	/// listMenu is an existing object that ShowListMenu activates, while the Ref fields passed to
	/// NGUITools.AddChild below serve as templates that each opener copies under this object.
	/// </summary>
	public GameObject listMenu;
	public GameObject illustrationsRef;
	public GameObject friendListRef;
	public GameObject GRConnectRef;
	public GameObject HelperPageRef;
	public GameObject settingPageRef;
	public GameObject numberPageRef;
	public GameObject invitationCodeRef;
	public GameObject buttonGRConnect;
	#endregion

	/// <summary>
	/// 目前頁面
	/// </summary>
	private GameObject m_CurrentPage;


	#region MonoBehaviour functions
	private void Start ()
	{
	}

	private void OnDestroy ()
	{
		MRelease.ClearAllObjectPoint(this);
	}
	#endregion


	#region Programmer Defined Functions

	/// <summary>
	/// 再用戶回上層時判斷要顯示那一頁
	/// </summary>
	public void ShowListMenu ()
	{
		// The list object is activated before it gets OnPageShow, and RequireReceiver makes Unity
		// log an error if nothing on listMenu handles that message.
		NGUITools.SetActive(listMenu, true);
		listMenu.SendMessage("OnPageShow", SendMessageOptions.RequireReceiver);
		// Marks the UIPageManager's default page as current after the list is shown.
		this.gameObject.GetComponent<UIPageManager>().SetCurrentPageToDefault();
	}

	/// <summary>
	/// 再用戶回上層時判斷要顯示那一頁
	/// </summary>
	public void OtherListStart ()
	{
		// Without a UIPageManager the current page is always closed and the list shown. With one,
		// this happens only when the manager reports a page other than the default, so a call
		// while the default page is up changes nothing.
		if (this.gameObject.GetComponent<UIPageManager>() != null)
		{
			if (!this.gameObject.GetComponent<UIPageManager>().CheckCurrentPageIsDefault())
			{
				if (m_CurrentPage != null)
				{
					// The previous page is only deactivated, not destroyed, and m_CurrentPage
					// keeps pointing at it until the next opener overwrites it.
					NGUITools.SetActive(m_CurrentPage, false);
				}
				ShowList();
			}
		}
		else
		{
			if (m_CurrentPage != null)
			{
				NGUITools.SetActive(m_CurrentPage, false);
			}
			ShowList();
		}
	}

	/// <summary>
	/// 開啟圖鑑介面。
	/// </summary>
	public void ShowIllustrations ()
	{
		m_CurrentPage = NGUITools.AddChild(this.gameObject, illustrationsRef);
		m_CurrentPage.transform.localPosition = new Vector3(0.0f, 0.0f, -10.0f);
		IllustrationCardPage tempUISC = m_CurrentPage.GetComponent<IllustrationCardPage>();
		// The page's back action returns to the list through ShowList, so the callback is set
		// before the page is shown.
		tempUISC.BackFunction = ShowList;
		tempUISC.ShowIllustrationCardPage();
		// Hiding is requested after the new page is shown, and RequireReceiver logs an error if no
		// component on this object handles HideALLCompoent.
		this.gameObject.SendMessage("HideALLCompoent", this.gameObject, SendMessageOptions.RequireReceiver);
	}

	/// <summary>
	/// 開啟GRConnect介面。
	/// </summary>
	public void ShowGRConnect ()
	{
		// When the page manager is on its default page, every page outside it is hidden first. On
		// any other page, or with no manager, the copy is added straight away.
		if (this.gameObject.GetComponent<UIPageManager>() != null && this.gameObject.GetComponent<UIPageManager>().CheckCurrentPageIsDefault())
		{
			this.gameObject.GetComponent<UIPageManager>().HideAllPageOutSide();
		}
		m_CurrentPage = NGUITools.AddChild(this.gameObject, GRConnectRef);
		m_CurrentPage.transform.localPosition = new Vector3(0.0f, 0.0f, -10.0f);
		GRConnectPageController tempUIGRC = m_CurrentPage.GetComponent<GRConnectPageController>();
		tempUIGRC.OnBackFunction = ShowList;
		tempUIGRC.ShowGRConnectPage();
		this.gameObject.SendMessage("HideALLCompoent", this.gameObject, SendMessageOptions.RequireReceiver);
	}

	/// <summary>
	/// 開啟adbuddy介面。
	/// </summary>
	public void ShowHelperPage ()
	{
		m_CurrentPage = NGUITools.AddChild(this.gameObject, HelperPageRef);
		m_CurrentPage.transform.localPosition = new Vector3(0.0f, 0.0f, -10.0f);
		HelperPageManager tempUIHC = m_CurrentPage.GetComponent<HelperPageManager>();
		tempUIHC.OnBackFunction = ShowList;
		tempUIHC.StartHelperMenu();
		this.gameObject.SendMessage("HideALLCompoent", this.gameObject, SendMessageOptions.RequireReceiver);
	}

	/// <summary>
	/// 開啟NumberPage介面。
	/// </summary>
	public void ShowNumberPage ()
	{
		// Same steps as the other openers: copy the template, place it, set OnBackFunction to
		// ShowList, show it, then hide the other components.
		m_CurrentPage = NGUITools.AddChild(this.gameObject, numberPageRef);
		m_CurrentPage.transform.localPosition = new Vector3(0.0f, 0.0f, -10.0f);
		NumberPage tempUINP = m_CurrentPage.GetComponent<NumberPage>();
		tempUINP.OnBackFunction = ShowList;
		tempUINP.ShowNumberPage();
		this.gameObject.SendMessage("HideALLCompoent", this.gameObject, SendMessageOptions.RequireReceiver);
	}
	/// <summary>
	/// 邀請碼界面
	/// </summary>
	public void ShowInvitationCode ()
	{
		m_CurrentPage = NGUITools.AddChild(this.gameObject, invitationCodeRef);
		m_CurrentPage.transform.localPosition = new Vector3(0.0f, 0.0f, -10.0f);
		InvitationCodeManager tempUINP = m_CurrentPage.GetComponent<InvitationCodeManager>();
		tempUINP.OnBackFunction = ShowList;
		tempUINP.ShowInvitationCode();
		this.gameObject.SendMessage("HideALLCompoent", this.gameObject, SendMessageOptions.RequireReceiver);
	}

	/// <summary>
	/// 開啟Setting介面。
	/// </summary>
	public void ShowSettingPage ()
	{
		m_CurrentPage = NGUITools.AddChild(this.gameObject, settingPageRef);
		m_CurrentPage.transform.localPosition = new Vector3(0.0f, 0.0f, -10.0f);
		SettingPage tempUISP = m_CurrentPage.GetComponent<SettingPage>();
		tempUISP.OnBackFunction = ShowList;
		tempUISP.ShowSettingPage();
		this.gameObject.SendMessage("HideALLCompoent", this.gameObject, SendMessageOptions.RequireReceiver);
	}

	/// <summary>
	/// 開啟Like FB粉絲頁的網址。
	/// </summary>
	public void OpenLikeURL ()
	{
		const string url = "http://www.facebook.com/ExampleGameFanPage";

		// The reward is tracked per account in PlayerPrefs: for an account string "abc" the key is
		// "abcLikeReward". The key is written right after the request is sent, so the gift is
		// requested once per account on this device, while the page opens on every call.
		if (!PlayerPrefs.HasKey(UIPlayerManager.Instance.AccountStr + "LikeReward"))
		{
			ServerAssist.Instance.SendPromotionGiftRequest("FacebookLike");
			PlayerPrefs.SetString(UIPlayerManager.Instance.AccountStr + "LikeReward", "true");
		}

		ServerInterface.OpenURL(url);
	}

	/// <summary>
	/// 開啟IS的遊戲報表。
	/// </summary>
	public void OpenISURL ()
	{
		// The hash is the MD5 of client id, uid and secret key joined in that order, and only
		// client id, uid and hash go into the query string.
		string hash = GLib.GUtMd5.GetMD5Hash(CommonData.PelvoNoOAuthID + CAccount.PelvoNo520UID + CommonData.PelvoNoOAuthSecretKey);
		string url = "https://www.gameportal.example/mobile_ServiceReport.html?client_id=" + CommonData.PelvoNoOAuthID + "&uid=" + CAccount.PelvoNo520UID + "&hash=" + hash;
		ServerInterface.OpenURL(url);
	}

	public void ShowFriendList ()
	{
		// Page 0 of the UIPageManager is brought to the top and told it is shown. The close
		// callback is set only when the contact controller singleton exists.
		this.gameObject.GetComponent<UIPageManager>().ShowPageTop(0);
		this.gameObject.GetComponent<UIPageManager>().SendPageShowMsg(0);
		if (UIContactMainControl.Instance)
		{
			UIContactMainControl.Instance.OnPageClose = ShowList;
		}
	}

	public void ShowInviterList ()
	{
		// Unlike ShowFriendList, no page-show message is sent for page 0; the inviter view is
		// opened directly on the contact controller instead.
		this.gameObject.GetComponent<UIPageManager>().ShowPageTop(0);

		if (UIContactMainControl.Instance)
		{
			UIContactMainControl.Instance.ShowInviterPage();
			UIContactMainControl.Instance.OnPageClose = ShowList;
		}
	}

	public void ShowList ()
	{
		// Clears the back page registered with UISceneManager, then asks this object's components
		// to show the default page. This is the back or close callback for every page opened here.
		UISceneManager.Instance.SetBackPage(null, null);
		this.gameObject.SendMessage("ShowDefaultPage", this.gameObject, SendMessageOptions.RequireReceiver);
	}

	/// <summary>
	/// 開啟展示信件的介面
	/// </summary>
	public void ShowMailPage ()
	{
		// The mail page is chosen by eUIPage.Mail cast to int, and a sync request goes out before
		// the mail box controller is told its page is shown.
		this.gameObject.SendMessage("ShowPage", (int)eUIPage.Mail, SendMessageOptions.RequireReceiver);

		if (CGameMailBox.Instance)
		{
			CGameMailBox.Instance.SendSyncRequest();
		}

		if (UIMailBoxMainControl.Instance)
		{
			UIMailBoxMainControl.Instance.OnPageShow();
			UIMailBoxMainControl.Instance.OnPageClose = ShowList;
		}
	}

	private void OnGRConnectClick ()
	{
		// Opens the page only when the player manager reports IsWithGR; otherwise the click does
		// nothing.
		if (UIPlayerManager.Instance.IsWithGR)
		{
			ShowGRConnect();
		}
	}
	#endregion
}
