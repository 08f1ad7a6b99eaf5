/*
 * Routes Android in-app purchases to whichever payment backends are enabled in
 * CommonData.PaymentMethod. Initialize probes GOOGLEPLAY, TWM, CHT and PLAY168 in that order
 * through _TestPayment, and each enabled one runs SetPaymentMethod, which rebinds the static
 * delegates and sets PayWith and ProductPrefix. As a result, the last enabled backend decides
 * PurchaseItem and PayWith. Initialize then builds ProductMapping from game IDs to store IDs if it
 * is empty. CallPurchase sends game IDs forward through that mapping, and GetGameProductID maps
 * store IDs back.
 */
using UnityEngine;
using System.Collections.Generic;
public class AndroidStoreManger	{ 
	public delegate void FnSetup(Dictionary<string,object> sParam);
	public delegate void FnPurcharseItem(string ProductID);
	public delegate void FnSearchItem(string ProductID);
	public delegate void FnSearchItemByList(List<string> lstProductID);
	
	/// <summary>
	/// Maps game product ID to store product ID. CallPurchase reads it by key, and GetGameProductID
	/// searches it by value.
	/// </summary>
	public static Dictionary<string, string> ProductMapping = new Dictionary<string, string>(); 
	public static CommonData.EPayment PayWith = CommonData.EPayment.GOOGLEPLAY;
	/// <summary>
	/// Set by SetPaymentMethod. GetGameProductID reverse-maps only the IDs that start with it.
	/// </summary>
	public static string ProductPrefix = string.Empty;
	
	public static FnSetup			Setup = null;
	public static FnPurcharseItem		PurchaseItem = null;
	public static FnSearchItem			SearchItem = null;
	public static FnSearchItemByList	SearhcItemByList = null;
	
	/// <summary>
	/// A payment missing from CommonData.PaymentMethod counts as disabled. Only an entry set to
	/// true applies the method and returns true.
	/// </summary>
	private static bool _TestPayment( CommonData.EPayment payment )
	{
		if( CommonData.PaymentMethod.ContainsKey( payment ) &&
		    CommonData.PaymentMethod[payment] == true )
		{
			SetPaymentMethod( payment );
			return true;
		}
		return false;
	}
	
	public static void Initialize(System.Action act)
	{
		Dictionary<string,object> sParam = new Dictionary<string, object>();
		
		if( _TestPayment(CommonData.EPayment.GOOGLEPLAY) )
		{
			// The callback is stored before Initialize runs, so it is in place even if setup
			// finishes during that call. act is handed only to the Google Play backend.
			Daemon<GooglePlayIAB>.Instance.onEventSetupFinished = act;
			Daemon<GooglePlayIAB>.Instance.Initialize();
		}
		
		if( _TestPayment(CommonData.EPayment.TWM) )
		{
		}
		
		if( _TestPayment(CommonData.EPayment.CHT) )
		{
		}
		
		if( _TestPayment(CommonData.EPayment.PLAY168) )
		{
		}
		
		
		
		// A mapping that is already filled is kept. PayWith here is the value left by the last
		// successful _TestPayment, or GOOGLEPLAY by default, which gets no table.
		if( null == ProductMapping || ProductMapping.Count == 0 )
		{
			if( PayWith == CommonData.EPayment.TWM )
			{
				//TWM
				ProductMapping = new Dictionary<string, string>(){
					{"cc10210","INT08910000030"},
					{"cc10201","INT08910000150"},
					{"cc10202","INT08910000390"},
					{"cc10203","INT08910000990"},
					{"cc10204","INT08910001350"},
					{"cc10205","INT08910001790"},
				};
			}
			else if( PayWith == CommonData.EPayment.CHT )
			{
				//CHT
				ProductMapping = new Dictionary<string, string>(){
					{"cc10201","com.CHT.ComboCat.01"},
					{"cc10202","com.CHT.ComboCat.02"},
					{"cc10203","com.CHT.ComboCat.03"},
					{"cc10204","com.CHT.ComboCat.04"},
					{"cc10205","com.CHT.ComboCat.05"},
					{"cc10208","com.CHT.ComboCat.06"}, 
					{"cc10209","com.CHT.ComboCat.07"},
					{"cc10210","com.CHT.ComboCat.08"},
				};
			}
			else if( PayWith == CommonData.EPayment.PLAY168 )
			{
			}
		}
		
	}
	
	/// <summary>
	/// Every branch except TSTORE rebinds PurchaseItem, but only GOOGLEPLAY sets SearchItem. After
	/// switching to another backend, SearchItem keeps any earlier Google Play binding. TSTORE and
	/// unlisted values leave all state as it was.
	/// </summary>
	public static void SetPaymentMethod(CommonData.EPayment ePayment)
	{
		if( ePayment == CommonData.EPayment.GOOGLEPLAY )
		{
			Debug.Log("AndroidStoreManager: pay with google billing");
			SearchItem = Daemon<GooglePlayIAB>.Instance.queryProduct;
			PurchaseItem = Daemon<GooglePlayIAB>.Instance.PurchaseItem;
			PayWith = CommonData.EPayment.GOOGLEPLAY;
		}
		else if ( ePayment == CommonData.EPayment.TWM )
		{
			Debug.Log("AndroidStoreManager: pay with TWM billing");
			ProductPrefix = "INT08";
			Daemon<TWMStoreIAP>.Instance.Initialize();
			PurchaseItem = Daemon<TWMStoreIAP>.Instance.PurchaseItem;
			PayWith = CommonData.EPayment.TWM;
		}
		else if ( ePayment == CommonData.EPayment.TSTORE )
		{
			
		}
		else if ( ePayment == CommonData.EPayment.CHT )
		{
			Debug.Log("AndroidStoreManager: pay with CHT billing");
			Daemon<HamiMarket>.Instance.Initialize();
			ProductPrefix = "com.CHT.ComboCat.";
			PurchaseItem = Daemon<HamiMarket>.Instance.PurchaseItem;
			PayWith = CommonData.EPayment.CHT;
		}
		else if ( ePayment == CommonData.EPayment.PLAY168 )
		{
			Debug.Log("AndroidStoreManager: pay with UnalisPlay168 billing");
			Daemon<UnalisPlay168>.Instance.Initialize();
			ProductPrefix = "com.play168.ComboCat.";
			PurchaseItem = Daemon<UnalisPlay168>.Instance.PurchaseItem;
			PayWith = CommonData.EPayment.PLAY168;
		}
	}
	
	/// <summary>
	/// For TWM and CHT the game ID goes through ProductMapping; for example, under CHT "cc10201"
	/// becomes "com.CHT.ComboCat.01". An ID with no entry makes the Dictionary indexer throw
	/// KeyNotFoundException. Other backends receive the ID unchanged.
	/// </summary>
	public static void CallPurchase(string sProductID)
	{
		Debug.Log("CallPurchase" + sProductID );
		//notice src=strProductID Mapping to Hamiapp productID(strHamiAppProductID);
		string strHamiAppProductID;
		
		// With no network the purchase is dropped before any mapping lookup or delegate call.
		if( Application.internetReachability == NetworkReachability.NotReachable )
		{
			string strWarning = Game.StaticData.Instance.FindString( 972 );
			return;
		}

		if( PayWith == CommonData.EPayment.TWM )
		{
			strHamiAppProductID = ProductMapping[sProductID];
		}
		else if ( PayWith == CommonData.EPayment.CHT )
		{
			strHamiAppProductID = ProductMapping[sProductID];
		}
		else
			
		{
			strHamiAppProductID = sProductID;
		}

		// PurchaseItem is still null when no backend was applied, and then the purchase is
		// silently skipped.
		if( null != PurchaseItem )
			PurchaseItem(strHamiAppProductID);
	}
	
	/// <summary>
	/// Unlike CallPurchase, this passes the ID on without mapping it and without checking the
	/// network.
	/// </summary>
	public static void CallSearchItem( string sProductID )
	{
		string strHamiAppProductID = sProductID;
		
		if( null != SearchItem )
			SearchItem( strHamiAppProductID );
	}
	
	/// <summary>
	/// Takes the first mapping entry whose value equals the ID, scanning in enumeration order. For
	/// example, with ProductPrefix "com.CHT.ComboCat.", the ID "com.CHT.ComboCat.03" returns
	/// "cc10203". An ID that lacks the prefix or has no matching value comes back unchanged.
	/// </summary>
	public static string GetGameProductID( string sProductID )
	{
		string sGameProductID = sProductID;
		//only IDs with the payment prefix are mapped back
		if( sGameProductID.StartsWith( ProductPrefix ) )
		{
			foreach( KeyValuePair<string, string> kvp in ProductMapping )
			{
				if( sGameProductID == kvp.Value)
				{
					sGameProductID = kvp.Key ;
					break ;
				}
			}
		}
		
		Debug.Log("GetGameProductID = " + sGameProductID);
		return sGameProductID;
	}
	
}
