/*
 * Internal account interface whose auth, deauth and register calls report a flag and strings
 * through callbacks rather than return values.
 */
using System;
using System.Xml.Serialization;
using System.Security.Cryptography;
using UnityEngine;


internal interface IAccount{
	void Auth(string acct,string pw,System.Action<Boolean,String,String> fnCallback);
	void Deauth(string acct,System.Action<Boolean,String> fnCallback);
	void Register(System.Action<Boolean,String> fnCallback,params String[] sParams);
}
