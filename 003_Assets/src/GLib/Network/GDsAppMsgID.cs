using System;
#if ANDROID_PLATFORM || IOS_PLATFORM 
#else
using System.Net.Sockets;
#endif

namespace GLib.Network
{
	public static class GDsAppMsgID
	{
		/// GDsMsg以後是保留給Client端System用的.
		public const Int32 GDsMsgStubConnected		= 492;
		public const Int32 GDsMsgStubDisconnected	= 493;
		public const Int32 GDsMsgStubDisconnect		= 494;	///保留以前的
		public const Int32 GDsMsgPingMsg			= 495;
		public const Int32 GDsMsgNetErrorMsg		= 496;	///底層問題
		public const Int32 GDsMsgRouteMsg			= 497;
		public const Int32 GDsMsgStubConnectChecking = 498;
		public const Int32 GDsMsgStubConnectSetting	= 499;	///重新設定連線
		public const Int32 GDsMsgVirStubConnect		= 500;	///vir connect 的 service重新設定stub
		public const Int32 GDsMsgVirStubAcceptConnect = 501; ///vir connect 的 client重新設定讓真正掛接在上面的stub
		public const Int32 GDsMsgSendClockMsg		= 502;	///對 stub 發一個連線的系統Timing msg
		public const Int32 GDsMsgVirResetPeerAddr	= 503;	///重新設定vir route Object 的 p (Peer ID)
		public const Int32 GDsMsgWrap				= 504;	///保留給AppMsg: Wrapping
		public const Int32 GDsMsgWrapSender			= 505;	///保留給AppMsg: Wrapping 的另外一種模式，通常是配合上面一種的route使用(先換殼再route)
		public const Int32 GDsMsgEncryptorSetting	= 506;	///設定 encryptor
		public const Int32 GDsMsgPingResponseMsg	= 507;  //新的ping
		public const Int32 GDsMsgWrapEx				= 508;	///用於 wrap 型態的 App Msg: Wrapping, 但使用UStream_t加密
	}
}
