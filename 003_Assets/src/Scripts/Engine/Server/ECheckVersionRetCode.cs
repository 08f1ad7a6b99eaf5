namespace Zalrivio.Server
{
	// Result of the client version check, as the text id the client shows
	public enum ECheckVersionRetCode
	{
		ECTEXT_STR_OLD_VERSION = 1,
	}
}
