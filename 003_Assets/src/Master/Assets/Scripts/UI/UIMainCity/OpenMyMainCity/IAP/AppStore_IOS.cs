/*
 * Receives purchase results and forwards the receipt, or the Android parameter map, to
 * ServerAssist for verification. A failed request only hides the waiting page.
 */
using UnityEngine;
using System.Collections.Generic;
using MsgCommon;

public class AppStore : MonoBehaviour
{
	public string CacheProductID;

	void Start ()
	{
	
	}
	
	void Update ()
	{
	
	}

	private void RequestFailed(  )
	{
        ServerMsgReciver.Instance.HideWaitingPage();
	}

	private void PurchaseSuccessful( string code )
	{
		ServerAssist.Instance.SendIAPVerify( code );

		Debug.LogError( "base4 reciept length is " + ( code != null ? code.Length : 0 ) );
	}

	private void PurchaseSuccessful_android( Dictionary<string,string> mapParam )
	{
		ServerAssist.Instance.SendIAPVerify( mapParam );
	}

	void OnDestroy() 
	{
		MRelease.ClearAllObjectPoint( this );
	}
}
