using UnityEngine;

/*==============================================================================
 * File - OtherMenuController.cs (v 2.0.0)
 * 菜单相关功能。
 * 
 * Function Name				Comment
 * -----------------------------	------------------------------------
 * Start()						env ini.(private)
 * OnDestroy()                  object release.(private)
 * OnPageShow()                 顯示菜單。
 * ShowCardMenu()				顯示菜单卡。
 * ShowIllustration()			顯示圖鑑介面。
 * ShowFriendList()				顯示玩家好友列表。
 * ShowMailPage()				顯示信件介面。
 * ShowGRConnect()				顯示gamersrule介面。
 * ShowHelperList()				顯示adbuddy介面
 * ShowSetting()                顯示Setting介面。
 * OpenLikeURL()				開啟FaceBook粉絲團網頁。
 * 
 * ==============================================================================
 * Version 2.0.0
 * 1. Re-editor the MonoBehaviour rule.
 * ==============================================================================
 * Version 1.7.6
 * 1. edit coding style to Google C++ coding style.
 * ==============================================================================
 * Version 1.7.0
 * 1. Build a new version.
 *============================================================================*/
public class OtherMenuController : MonoBehaviour
{

	#region Define of delegate function value.
	/// <summary>
	/// manager must carry an OtherListManager. The handlers check only that manager is non-null,
	/// not that the component exists.
	/// </summary>
	public GameObject manager;
	public GameObject otherMenuRef;
	#endregion
	#region MonoBehaviour functions
	private void Start ()
	{
	}

	private void OnDestroy ()
	{
		MRelease.ClearAllObjectPoint(this);
	}
	#endregion
	#region ProgrammerDefinedFunctions
	/// <summary>
	/// Raises the page show event.
	/// </summary>
	private void OnPageShow ()
	{
		// Deactivates every child of manager except this object. This changes no child count, so
		// the loop bound stays valid.
		for (int i = 0; i < manager.transform.GetChildCount(); i++)
		{
			if (manager.transform.GetChild(i).gameObject != this.gameObject)
			{
				NGUITools.SetActive(manager.transform.GetChild(i).gameObject, false);
			}
		}
		ShowCardMenu();
	}
	/// <summary>
	/// Shows the card menu.
	/// </summary>
	private void ShowCardMenu ()
	{
		// Creates a fresh OtherMenu on every show. The previous one destroys itself when it leaves
		// or is disabled.
		GameObject card = NGUITools.AddChild(this.gameObject, otherMenuRef);
		card.transform.localPosition = new Vector3(0.0f, 0.0f, -10.0f);
		OtherMenu tempOM = card.GetComponent<OtherMenu>();
		// All ten callbacks are assigned before ShowOtherMenu, since several menu handlers invoke
		// them without a null check.
		tempOM.OnIllustration = ShowIllustration;
		tempOM.OnFriend = ShowFriendList;
		tempOM.OnMail = ShowMailPage;
		tempOM.OnGRConnect = ShowGRConnect;
		tempOM.OnHelperList = ShowHelperList;
		tempOM.OnSetting = ShowSetting;
		tempOM.OnOpenLikeURL = OpenLikeURL;
		tempOM.OnInvitationCode = InvitationCode;
		tempOM.OnEnterNumber = EnterNumber;
		tempOM.OnOpenISURL = OpenISURL;
		
		tempOM.ShowOtherMenu();
	}
	/// <summary>
	/// 顯示圖鑑介面
	/// </summary>
	private void ShowIllustration ()
	{
		if (manager != null)
		{
			manager.GetComponent<OtherListManager>().ShowIllustrations();
		}
	}
	/// <summary>
	/// 顯示好友列表
	/// </summary>
	private void ShowFriendList ()
	{
		if (manager != null)
		{
			manager.GetComponent<OtherListManager>().ShowFriendList();
		}
	}
	/// <summary>
	/// 顯示信件介面。
	/// </summary>
	private void ShowMailPage ()
	{
		if (manager != null)
		{
			manager.GetComponent<OtherListManager>().ShowMailPage();
		}
	}
	/// <summary>
	/// 子顯示gamersrule介面。
	/// </summary>
	private void ShowGRConnect ()
	{
		if (manager != null)
		{
			manager.GetComponent<OtherListManager>().ShowGRConnect();
		}
	}
	/// <summary>
	/// 顯示adbuddy介面。
	/// </summary>
	private void ShowHelperList ()
	{
		if (manager != null)
		{
			manager.GetComponent<OtherListManager>().ShowHelperPage();
		}
	}
	/// <summary>
	/// 顯示系统设置介面。
	/// </summary>
	private void ShowSetting ()
	{
		if (manager != null)
		{
			manager.GetComponent<OtherListManager>().ShowSettingPage();
		}
	}
	/// <summary>
	/// 顯示玩家編號介面。
	/// </summary>
	private void EnterNumber ()
	{
		if (manager != null)
		{
			manager.GetComponent<OtherListManager>().ShowNumberPage();
		}
	}
	/// <summary>
	/// 顯示玩家填寫邀請碼頁面
	/// </summary>
	private void InvitationCode ()
	{
		if (manager != null)
		{
			manager.GetComponent<OtherListManager>().ShowInvitationCode();
		}
	}
	/// <summary>
	/// 顯示玩家登入信息
	/// </summary>
	private void OpenISURL ()
	{
		if (manager != null)
		{
			manager.GetComponent<OtherListManager>().OpenISURL();
		}
	}
	
	/// <summary>
	/// 打開Like FB粉絲頁的網址。
	/// </summary>
	private void OpenLikeURL ()
	{
		if (manager != null)
		{
			manager.GetComponent<OtherListManager>().OpenLikeURL();
		}
	}
	#endregion
}
