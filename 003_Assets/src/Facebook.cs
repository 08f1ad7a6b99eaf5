/*
 * Shares a screenshot to the logged-in user's Facebook photos. The static constructor starts
 * FB.Init on the first use of the class. On success it publishes the install, but only while the
 * PlayerPrefs flag is still 0. ShareWithScreenshot logs in if needed, then runs the TakeScreenshot
 * coroutine on Daemon and passes the PNG to MobileShareWithScreenshot, which posts it. Calls to
 * that method are compiled out unless UNITY_ANDROID or UNITY_IPHONE is defined.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Diagnostics;
using System.Collections.Generic;
using GLib;
public static class FacebookInterface {
	
	static FacebookInterface()
	{
		FB.Init( delegate() {
			UnityEngine.Debug.Log("Facebook initialize success");
			if( PlayerPrefs.GetInt("FBPublishInstalled", 0) == 0 )
			{
				PlayerPrefs.SetInt("FBPublishInstalled", 1);
				PlayerPrefs.Save();
				FB.PublishInstall(null);
			}});
	}
	
	/// <summary>
	/// Empty. Calling it forces the static constructor to run, which starts FB.Init.
	/// </summary>
	public static void Initialize()
	{}
	
	public static void ShareWithScreenshot()
	{
		ShareWithScreenshot( string.Empty, null );
	}
	
	public static void ShareWithScreenshot( string message )
	{
		ShareWithScreenshot( message, null );
	}
	
	public static void ShareWithScreenshot( string message, Action<string> onFinish )
	{
		// In the editor the login step is skipped. On success, onFinish is passed on as the upload
		// error callback, so it is never called when the share succeeds.
		if( FB.IsLoggedIn || Application.isEditor)
		{
			Daemon.Instance.StartCoroutine( TakeScreenshot( delegate(byte[] screenshot) {
				MobileShareWithScreenshot(message, screenshot, onFinish);
			}));
		}
		else
		{
			// Wraps the caller's callback so its exceptions are logged instead of escaping into
			// the SDK's login callback.
			Action<string> OnFinish = delegate( string error ){
				try
				{
					if( onFinish != null )
					{
						onFinish(error);
					}
				}
				catch( Exception e)
				{
					UnityEngine.Debug.LogException(e);
				}
			};
			// An error text counts as failure. A result with no error but still not logged in is
			// treated as a cancel and reported as "Cancel".
			FB.Login("email,publish_actions", delegate(FBResult result){
				if( !string.IsNullOrEmpty(result.Error) )
				{
					UnityEngine.Debug.LogError("Facebook login failed\n"+result.Error);
					OnFinish(result.Error);
				}
				else if( !FB.IsLoggedIn )
				{
					UnityEngine.Debug.LogWarning("Facebook login canceled");
					OnFinish("Cancel");
				}
				else
				{
					Daemon.Instance.StartCoroutine( TakeScreenshot( delegate(byte[] screenshot) {
						MobileShareWithScreenshot(message, screenshot, onFinish);
					}));
				}
			});
		}
	}
	
	/// <summary>
	/// Calls are removed unless UNITY_EDITOR is defined. Writes the PNG to a screenshot folder
	/// beside the Assets folder, named with a Unix timestamp, and creates the folder if needed.
	/// </summary>
	[Conditional("UNITY_EDITOR")]
	static void EditorShareWithScreenshot( string message, byte[] screenshot, Action<string> onError )
	{
		string dir = Application.dataPath + "/../screenshot/";
		string path = dir + "screenshot_" + GUtTime.DataTimeToUnixTime(System.DateTime.Now) + ".png";
		UnityEngine.Debug.Log("message: "+ message + "\ntook a screen shot\n" + path);
		if (!Directory.Exists(dir))
		{
			Directory.CreateDirectory(dir);
		}
		File.WriteAllBytes(path, screenshot);
	}

	/// <summary>
	/// Posts a form with the image and message to me/photos. Only errors trigger a callback. With
	/// no onError set, the error is logged instead.
	/// </summary>
	[Conditional("UNITY_ANDROID")]
	[Conditional("UNITY_IPHONE")]
	static void MobileShareWithScreenshot( string message, byte[] screenshot, Action<string> onError )
	{
		WWWForm wwwForm = new WWWForm();
		string name = "combocat_"+ GUtTime.DataTimeToUnixTime(System.DateTime.Now) + ".png";
		wwwForm.AddBinaryData("image", screenshot, name);
		wwwForm.AddField("message", message);
		FB.API("me/photos", Facebook.HttpMethod.POST, delegate(FBResult result){
			if( !string.IsNullOrEmpty(result.Error) )
			{
				try
				{
					if( onError != null )
					{
						onError(result.Error);
					}
					else
					{
						UnityEngine.Debug.LogError(result.Error);
					}
				}
				catch( Exception e)
				{
					UnityEngine.Debug.LogException(e);
				}
			}
		}, wwwForm);
	}
	
	/// <summary>
	/// Waits for the end of the frame so the rendered frame is complete before ReadPixels. RGB24
	/// drops alpha. Exceptions from the callback are logged.
	/// </summary>
	static IEnumerator TakeScreenshot(Action<byte[]> onFinish)
	{
		yield return new WaitForEndOfFrame();
		var width = Screen.width;
		var height = Screen.height;
		var texture = new Texture2D(width, height, TextureFormat.RGB24, false);
		// Read screen contents into the texture
		texture.ReadPixels(new Rect(0, 0, width, height), 0, 0);
		texture.Apply();
		try
		{
			if( onFinish != null)
			{
				onFinish(texture.EncodeToPNG());
			}
		}
		catch(Exception e)
		{
			UnityEngine.Debug.LogException(e);
		}
	}
	
	/// <summary>
	/// Makes the same call as the static constructor, but logs the response and leaves the
	/// PlayerPrefs flag alone.
	/// </summary>
	public static void PublishInstall()
	{
		FB.PublishInstall(delegate(FBResult result){
			UnityEngine.Debug.Log("publish response: "+result.Text);
		});
	}
}
