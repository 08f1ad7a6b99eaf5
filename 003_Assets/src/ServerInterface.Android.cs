/*
 * Android side of a static platform interface with no instances or stored state. Store pages,
 * purchases, app version, language and SIM operator queries go through Unity's
 * AndroidJavaClass/AndroidJavaObject bridge or helper classes such as GooglePlayDownloader and
 * AndroidStoreManger. The achievement, leaderboard, cloud-save, social and notification entry
 * points are empty or return 0. Purchase routing reads flags on CommonData to choose a payment
 * method before calling CallPurchase. The other route caches the product ID on the scene's
 * AppStore component and asks the current activity to open a billing chooser.
 */
using System;
using UnityEngine;

public class ServerInterface
{			
	private ServerInterface() { }
	public static void Start()
	{	  

	}
	/// <summary>
	/// With UseCustomAppURL off, the app market page opens; otherwise only the OPERATOR_TW_CHT
	/// operator has a URL, and any other operator does nothing.
	/// </summary>
	public static void RateApp()
	{
		if( false == CommonData.UseCustomAppURL )
		{
			GooglePlayDownloader.OpenAppMarket();
		}
		else
		{
			switch( CommonData.Operator )
			{
				case CommonData.OPERATOR.OPERATOR_TW_CHT:
					OpenURL(CommonData.HamiAppURL);
					break;
			}
		}
	}

	/// <summary>
	/// The four text arguments are ignored; the routing is the same as RateApp.
	/// </summary>
	public static void RateOpenDialog(string sTitle, string sText, string sOK, string sLater){

		if( false == CommonData.UseCustomAppURL )
		{
			GooglePlayDownloader.OpenAppMarket();
		}
		else
		{
			switch( CommonData.Operator )
			{
				case CommonData.OPERATOR.OPERATOR_TW_CHT:
					OpenURL(CommonData.HamiAppURL);
					break;
			}
		}
	}

	public static void OpenURL(string strURL){
        Debug.Log( "+++++++++++++++++open URL" + strURL );
        GooglePlayDownloader.OpenAppURL( strURL );
	}
	
	public static void PostScore(int iScore)
	{
		
	}

	/// <summary>
	/// Returns a constant 0 on this platform, like the other int-returning stubs below.
	/// </summary>
	public static int PelvoNoCenterAPIAvailable()
	{
		return 0;
	}
	
	public static int AuthenticateLocalPlayer()
	{
		return 0;
	}

	public static int AuthenticateLocalPlayerWithFriends()
	{
		return 0;
	}
	
	public static void InviteFriends()
	{
		
	}
							 
	public static void ReportAchievementProgress(string strIdentifier, float percent)
	{
		
	}

	public static void ReportLeaderboardScore(string category, int score)
	{
		
	}

	public static void ScheduleNotificationNoLogin( string msg_3day, string msg_week)
	{
		
	}
	
	public static void iCloudSaveGame(string keylist)
	{
		
	}

	public static void iCloudLoadGame()
	{
		
	}
		
	public static void FacebookLogin()
	{
		
	}
	
	public static void FacebookPostAchievementToWall(string message)
	{
		
	}
	
	public static int TestPlugin()
	{
		return 0;
	}

	/// <summary>
	/// Starts from "1.00" and keeps it if the Java getVersionName call returns null; the using
	/// block disposes the Java class reference. VersionChecker.NeedUpdate compares this value with
	/// the online version.
	/// </summary>
	public static string Version()
	{			
		string strVersion = "1.00";

		using( AndroidJavaClass jc = new AndroidJavaClass("com.QualeZa.AndroidPlugin.CommonMethod") )
		{
			strVersion = jc.CallStatic<string>( "getVersionName" ) ?? strVersion;
            Debug.Log( "getVersionName android ++++++" + strVersion );
		}
			
		return strVersion;
	}

	public static void ShowAchievements()
	{
		
	}

	/// <summary>
	/// Both IDs come from the button's GoldButton component, but only GooglePlayItemID is sent on.
	/// UseIAPItem_TWM is checked first, so it takes precedence over any Operator value.
	/// </summary>
	public static void PurchaseItem( GameObject goldbtn )
	{
		string GameProductID = goldbtn.GetComponent<GoldButton>().IAPItemID;
		string PayProductID = goldbtn.GetComponent<GoldButton>().GooglePlayItemID;

		if( true == CommonData.UseIAPItem_TWM )
		{
            // Under UseIAPItem_TWM, these two IDs go straight to GOOGLEPLAY payment; every other
            // ID goes through the BillingSwitcher chooser.
            if (PayProductID == "cc10208" || PayProductID == "cc10209")
            {
                AndroidStoreManger.SetPaymentMethod(CommonData.EPayment.GOOGLEPLAY);
                AndroidStoreManger.CallPurchase(PayProductID);
            }
            else
            {
                BillingSwitcher(goldbtn.GetComponent<GoldButton>().GooglePlayItemID);
            }
		}
		else if( CommonData.Operator == CommonData.OPERATOR.OPERATOR_TW_CHT )
		{
			AndroidStoreManger.SetPaymentMethod(CommonData.EPayment.CHT);
			AndroidStoreManger.CallPurchase(PayProductID);
		}
		else if( CommonData.Operator == CommonData.OPERATOR.OPERATOR_TW_PLAY168 )
		{
			AndroidStoreManger.SetPaymentMethod(CommonData.EPayment.PLAY168);
			AndroidStoreManger.CallPurchase(PayProductID);
		}
		else
		{
			AndroidStoreManger.SetPaymentMethod(CommonData.EPayment.GOOGLEPLAY);
			AndroidStoreManger.CallPurchase(PayProductID);
		}

	}

	/// <summary>
	/// Needs a scene object named "AppStore" carrying an AppStore component. The product ID is
	/// cached there before the activity's SetBillingSwitcherTitle and BillingSwitcher methods are
	/// called.
	/// </summary>
	public static void BillingSwitcher(string ProductID)
	{
		GameObject appStore = GameObject.Find( "AppStore" );

		AppStore store = appStore.GetComponent<AppStore>();
		store.CacheProductID = ProductID;

		AndroidJavaClass jc = new AndroidJavaClass( "com.unity3d.player.UnityPlayer" );
		AndroidJavaObject activity = jc.GetStatic<AndroidJavaObject>("currentActivity");
		activity.Call( "SetBillingSwitcherTitle", "Combo Cat" );
		activity.Call( "BillingSwitcher" );
	}

	public static void ReleaseManager()
	{
		
	}

	public static void MessageBox(string strTitle, string strMessage)
	{
		UIAndroidDialogBox.Instance.ShowDialogBox(strTitle, strMessage);
	}

	public static void Print( string strMessage )
	{
	}

	/// <summary>
	/// Returns a fixed string; the device is not queried.
	/// </summary>
	public static string GetLocale()
	{
		return "xx_XX";
	}

	/// <summary>
	/// "zh" with locale "CN" gives "zh-Hans"; "zh" with "TW" or "HK" gives "zh-Hant"; "zh" with any
	/// other locale stays "zh". Any other language, or no current activity, gives "en".
	/// </summary>
	public static string GetLanguage()
	{
    	AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject javaObject = jc.GetStatic<AndroidJavaObject>("currentActivity");
		if(javaObject == null) return "en";
		string strlanguage = javaObject.Call<string>("GetLanguage");
		string strlocale = javaObject.Call<string>("GetLocale");
		Debug.Log("language =====  GetLanguage()" + strlanguage);
		if(strlanguage == "zh" || strlanguage == "ZH")
		{
			if(strlocale == "CN" ||
			   strlocale == "cn")
			{
				strlanguage = "zh-Hans";
			}
			else if(strlocale == "TW" || 
					strlocale == "tw" ||
					strlocale == "hk" ||
					strlocale == "HK")
			{
				strlanguage = "zh-Hant";
			}
		}
		else
		{
			return "en";
		}
		
		return strlanguage;
	}

	public static string GetMCC()
	{
    	AndroidJavaClass jc = new AndroidJavaClass("com.QualeZa.tools.AppUtility");
		string s = jc.CallStatic<string>("GetSimOperator");
		Debug.Log("SimOperator = " + s);
		
		// Keeps the first three characters of the SIM operator string, so "12345" becomes "123";
		// an empty string stays empty.
		if( s.Length > 0 ) return s.Substring(0,3);
		return string.Empty;
	}

	/// <summary>
	/// Only checks that both sizes are powers of two: 256x128 returns true and 100x128 returns
	/// false. Nothing is rendered, and the other parameters go unused.
	/// </summary>
	public static bool RenderDynamicFontTexture(int iNativeTextureID, string sText, string sFont, int iFontSize, int iWidth, int iHeight, TextAlignment align)
	{
		if( false == Mathf.IsPowerOfTwo(iWidth) || false == Mathf.IsPowerOfTwo(iHeight) )
			return false;

		return true;
	}
}


class ServerInterfaceTester : MonoBehaviour
{
	int iState = 0;
	void OnDestroy()
	{
		MRelease.ClearAllObjectPoint(this);
	}

	void OnGUI()
	{
		// Draws one blank 50x50 button in the top-left corner; clicking it does nothing.
		if (GUI.Button(new Rect(0, 0, 50, 50), ""))
		{

		}
	}
}
