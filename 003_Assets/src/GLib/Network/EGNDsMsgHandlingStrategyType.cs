namespace GLib.Network
{
	// Messages of type 0 (the GDsAppMsgID ids) are the stub's own; the others go to the stub manager.
	public enum EGNDsMsgHandlingStrategyType
	{
		GDS_STUB_MANAGER_MSG_TYPE_STUB_INNER	= 0,
	}
}
