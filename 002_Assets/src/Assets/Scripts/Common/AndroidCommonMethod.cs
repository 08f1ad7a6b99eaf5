/*
 * Exposes static methods of one Android Java class to Unity C# code: reading the app's package
 * name, version name, version code and device language, opening a URL or store page, and clearing
 * cookies. Each method builds its own AndroidJavaClass for a single static call and disposes it
 * through using, so no Java object outlives a call.
 */
using UnityEngine;

public class AndroidCommonMethod 
{
	/// <summary>
	/// Fully qualified Java class name that every method loads.
	/// </summary>
	static string pluginName = "com.QualeZa.AndroidPlugin.CommonMethod";

	public static string GetPackageName()
	{
		string value = string.Empty;
		using(AndroidJavaClass pluginClass = new AndroidJavaClass(pluginName))
		{
			value = pluginClass.CallStatic<string>("getPackageName");
		}
		return value;
	}
	
	public static string GetVersionName()
	{
		string value = string.Empty;
		using(AndroidJavaClass pluginClass = new AndroidJavaClass(pluginName))
		{
			value = pluginClass.CallStatic<string>("getVersionName");
		}
		return value;
	}
	
	public static int GetVersionCode()
	{
		int value = -1;
		using(AndroidJavaClass pluginClass = new AndroidJavaClass(pluginName))
		{
			value = pluginClass.CallStatic<int>("getVersionCode");
		}
		return value;
	}
	
	public static string GetDeviceLanguage()
	{
		string value = string.Empty;
		using(AndroidJavaClass pluginClass = new AndroidJavaClass(pluginName))
		{
			value = pluginClass.CallStatic<string>("getDeviceLanguage");
		}
		return value;
	}

	public static void OpenURL(string url)
	{
		using(AndroidJavaClass pluginClass = new AndroidJavaClass(pluginName))
		{
			pluginClass.CallStatic("openURL", url);
		}
	}

	public static void OpenMarket(string appName)
	{
		using(AndroidJavaClass pluginClass = new AndroidJavaClass(pluginName))
		{
			pluginClass.CallStatic("openMarket", appName);
		}
	}

	/// <summary>
	/// Passes the app's own package name, so the store page opened is this app's listing.
	/// </summary>
	public static void RateApp()
	{
		string pName = GetPackageName();
		OpenMarket(pName);
	}

	public static void ClearCookie()
	{
		using(AndroidJavaClass pluginClass = new AndroidJavaClass(pluginName))
		{
			pluginClass.CallStatic("clearCookie");
		}
	}
}
