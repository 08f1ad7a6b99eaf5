/*
 * Builds the message factory for the network library. The constructor passes one fresh instance of
 * each built-in message type to the inherited InsertFactoryEntry, covering stub connect and
 * disconnect, ping, error, routing, clock, encryptor setting and the wrap messages.
 */
namespace GLib.Network
{
    // 기본 Message를 Factory에 Insert한다.
    public class GDsAppMsgFactory : GDsSerializableFactory
    {
        /// <summary>
        /// The base constructor runs first, so the base factory is initialized before any entry is
        /// inserted, and entries go in the order listed.
        /// </summary>
        public GDsAppMsgFactory():base() 
        {
            InsertFactoryEntry(new GDsMsgStubConnected());
            InsertFactoryEntry(new GDsMsgStubDisconnected());
            InsertFactoryEntry(new GDsMsgStubDisconnect());

            InsertFactoryEntry(new GDsMsgPingMsg());  
            InsertFactoryEntry(new GDsMsgNetErrorMsg());
            InsertFactoryEntry(new GDsMsgRouteMsg());

            InsertFactoryEntry(new GDsMsgStubConnectChecking());
            InsertFactoryEntry(new GDsMsgStubConnectSetting());
            InsertFactoryEntry(new GDsMsgVirStubConnect());
            InsertFactoryEntry(new GDsMsgVirStubAcceptConnect());

            InsertFactoryEntry(new GDsMsgSendClockMsg());

            InsertFactoryEntry(new GDsMsgVirResetPeerAddr());
            InsertFactoryEntry(new GDsMsgWrap());

            InsertFactoryEntry(new GDsMsgWrapSender()); 

            InsertFactoryEntry(new GDsMsgEncryptorSetting());

            InsertFactoryEntry(new GDsMsgPingResponseMsg());    

            InsertFactoryEntry(new GDsMsgWrapEx());
        }
    };
}
