using System.Collections.Generic;

// Build and operator configuration: which operator the build is for, its payments, OAuth keys and shared asset names
public static class CommonData
{
	public enum OPERATOR
	{
		OPERATOR_TW,			// Google Play build
		OPERATOR_TW_CHT,
		OPERATOR_TW_PLAY168,
	}

	public enum EPayment
	{
		GOOGLEPLAY,
		TWM,
		CHT,
		PLAY168,
		TSTORE,
	}

	public static OPERATOR Operator = OPERATOR.OPERATOR_TW;

	// the operator's own store page instead of the Google Play market
	public static bool UseCustomAppURL = false;
	public static string HamiAppURL = string.Empty;

	// Taiwan Mobile billing for the in-app items (Google Play for the rest)
	public static bool UseIAPItem_TWM = false;

	public static Dictionary<EPayment, bool> PaymentMethod = new Dictionary<EPayment, bool>();

	public static string PelvoNoOAuthID = string.Empty;
	public static string PelvoNoOAuthSecretKey = string.Empty;

	// asset bundle names of the game font and the cat head atlas texture
	public static string GameFontAssetName = "msjhbd";
	public static string GameCatHeadAssetName = "catHead";

	// Gets the payments of the operator ready before the store starts
	public static void ReadyForKey()
	{
		PaymentMethod.Clear();
		switch( Operator )
		{
			case OPERATOR.OPERATOR_TW_CHT:
				PaymentMethod[EPayment.CHT] = true;
				break;
			case OPERATOR.OPERATOR_TW_PLAY168:
				PaymentMethod[EPayment.PLAY168] = true;
				break;
			default:
				PaymentMethod[EPayment.GOOGLEPLAY] = true;
				if( UseIAPItem_TWM )
				{
					PaymentMethod[EPayment.TWM] = true;
				}
				break;
		}
	}
}
