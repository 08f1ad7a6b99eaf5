namespace GLib.Network
{
    /*
     This is the GDsMsg object derived from the Handshaking system for the 
     * virtual connection of log on the network
     */
    public class GDsMsgStubConnected : GDsMsg
    {
        public GDsMsgStubConnected()
        {
        }
        /*
         Returns the unique serialisation ID. All inherited classes should return
         * specified ID.
         */
        public override int GetSerializeID()
        {
            // No payload: only the message ID goes on the wire.
            return (int)GDS_MESSAGES.GSMI_STUB_CONNECTED;
        }

        /*
         Derived classes should preform actual serialization here.
         */
        public override bool DoSerialize(GDsSerializeStream stream)
        {
            return true;
        }

        /*
         * Releases appropriate resources such as, pointers, allocatable objects
         */
        public override void ReleaseAllocatedResource()
        {

        }

        public override GDsSerializable MakeNew()
        {
            return new GDsMsgStubConnected();
        }
    };

    public class GDsMsgStubDisconnected : GDsMsg
    {
        /// <summary>
        /// Written with 8 bits, so only 256 distinct reasons can be carried.
        /// </summary>
        public int m_iReason;
        public GDsMsgStubDisconnected()
        {
            m_iReason = 0;
        }
        /*
         Returns the unique serialisation ID. All inherited classes should return
         * specified ID.
         */
        public override int GetSerializeID()
        {
            return (int)GDS_MESSAGES.GSMI_STUB_DISCONNECTED;
        }

        /*
         Derived classes should preform actual serialization here.
         */
        public override bool DoSerialize(GDsSerializeStream stream)
        {
            // Unlike the other messages here, this one does not call EnableGuardByte, so the
            // stream's current guard setting applies.
            stream.Serialize(ref m_iReason, 8);
            return true;
        }

        /*
         * Releases appropriate resources such as, pointers, allocatable objects
         */
        public override void ReleaseAllocatedResource()
        {
        }

        public override GDsSerializable MakeNew()
        {
            return new GDsMsgStubDisconnected();
        }
    };

    public class GDsMsgStubDisconnect : GDsMsg
    {
        public GDsMsgStubDisconnect()
        {
        }
        /*
         Returns the unique serialisation ID. All inherited classes should return
         * specified ID.
         */
        public override int GetSerializeID()
        {
            return (int)GDS_MESSAGES.GSMI_STUB_DISCONNECT;
        }

        /*
         Derived classes should preform actual serialization here.
         */
        public override bool DoSerialize(GDsSerializeStream stream)
        {
            // No payload; the guard byte is turned off for this message.
            stream.EnableGuardByte(false);
            return true;
        }

        /*
         * Releases appropriate resources such as, pointers, allocatable objects
         */
        public override void ReleaseAllocatedResource()
        {
        }

        public override GDsSerializable MakeNew()
        {
            return new GDsMsgStubDisconnect();
        }
    };

    /*
    This is the GDsMsg object derived from the Ping system for a message system
    */
    public class GDsMsgPingMsg : GDsMsg
    {
        public GDsMsgPingMsg()
        {
        }
        /*
        Returns the unique serialisation ID. All inherited classes should return
        * specified ID.
        */
        public override int GetSerializeID()
        {
            return (int)GDS_MESSAGES.GSMI_PING_MSG;
        }

        /*
        Derived classes should preform actual serialization here.
        */
        public override bool DoSerialize(GDsSerializeStream stream)
        {
            // No payload: only the message ID goes on the wire.
            return true;
        }

        /*
        * Releases appropriate resources such as, pointers, allocatable objects
        */
        public override void ReleaseAllocatedResource()
        {
        }

        public override GDsSerializable MakeNew()
        {
            return new GDsMsgPingMsg();
        }
    };//GDsMsgPingMsg

    /*
    This is the GDsMsg object derived from the Ping system for a ping message
    */
    public class GDsMsgNetErrorMsg : GDsMsg
    {
        public int m_iErrorCode;

        public GDsMsgNetErrorMsg()
        {
            m_iErrorCode = (int)GDsNetErrorCode.GNE_OK;
        }
        /*
        Returns the unique serialisation ID. All inherited classes should return
        * specified ID.
        */
        public override int GetSerializeID()
        {
            return (int)GDS_MESSAGES.GSMI_NET_ERROR_MSG;
        }

        /*
        Derived classes should preform actual serialization here.
        */
        public override bool DoSerialize(GDsSerializeStream stream)
        {
            stream.EnableGuardByte(false);
            // The error code takes the full 32 bits of an int.
            stream.Serialize(ref m_iErrorCode, 32);

            return true;
        }

        /*
        * Releases appropriate resources such as, pointers, allocatable objects
        */
        public override void ReleaseAllocatedResource()
        {
        }

        public override GDsSerializable MakeNew()
        {
            return new GDsMsgNetErrorMsg();
        }
    };//GDsMsgNetErrorMsg

    /*
    The virtual message with two connection variables, also derived from 
    * GDsMsg and the network system for external calls...
    */
    public class GDsMsgRouteMsg : GDsStreamMsg
    {
        public bool m_bGuaranteed;

        public GDsMsgRouteMsg()
        {
            // Defaults to true and is not written by this class's serialization.
            m_bGuaranteed = (bool)true;
        }
        /*
        Returns the unique serialisation ID. All inherited classes should return
        * specified ID.
        */
        public override int GetSerializeID()
        {
            return (int)GDS_MESSAGES.GSMI_ROUTE_MSG;
        }
        public override void SerializeFrom(GUtStream stream)
        {
            // The receive buffer is sized before the base class reads, rounding the bit count up
            // to whole bytes. For example, 13 bits gives (13 + 7) >> 3 = 2 bytes, and 16 bits also
            // gives 2.
            GetRecvStream().CreateBuffer((SpecifySerializeFromBitSize() + 7) >> 3);
            base.SerializeFrom(stream);
        }

        public override void SerializeTo(GUtStream stream)
        {
            base.SerializeTo(stream);
        }

        /*
        * Releases appropriate resources such as, pointers, allocatable objects
        */
        public override void ReleaseAllocatedResource()
        {
        }

        public override GDsSerializable MakeNew()
        {
            return new GDsMsgRouteMsg();
        }
    };//GDsMsgRouteMsg

    public class GDsMsgStubConnectChecking : GDsMsg
    {
        public uint m_iConnectorStubType;
        public uint m_iConnectionType;
        public uint m_iStubRegID;

        public GDsMsgStubConnectChecking()
        {
            m_iConnectorStubType = (uint)0;
            m_iConnectionType = (uint)0;
            m_iStubRegID = (uint)0;
        }

        /*
        Returns the unique serialisation ID. All inherited classes should return
        * specified ID.
        */
        public override int GetSerializeID()
        {
            return (int)GDS_MESSAGES.GSMI_STUB_CONNECT_CHECKING;
        }

        /*
        Derived classes should preform actual serialization here.
        */
        public override bool DoSerialize(GDsSerializeStream stream)
        {
            stream.EnableGuardByte(false);
            // The stub type and connection type each get 8 bits (0 to 255). The registration ID
            // gets 16 bits, which covers the manager's ID range of 1 to 65535.
            stream.Serialize(ref m_iConnectorStubType, 8);
            stream.Serialize(ref m_iConnectionType, 8);
            stream.Serialize(ref m_iStubRegID, 16);

            return true;
        }

        /*
        * Releases appropriate resources such as, pointers, allocatable objects
        */
        public override void ReleaseAllocatedResource()
        {
        }

        public override GDsSerializable MakeNew()
        {
            return new GDsMsgStubConnectChecking();
        }
    }; //GDsMsgStubConnectChecking

    public class GDsMsgStubConnectSetting : GDsMsg
    {
        public uint m_iAcceptorStubType;
        public GDsStubInnerID m_AcceptorStubInnerID;

        public GDsMsgStubConnectSetting()
        {
            m_iAcceptorStubType = (uint)0;
            m_AcceptorStubInnerID = new GDsStubInnerID();
        }

        /*
        Returns the unique serialisation ID. All inherited classes should return
        * specified ID.
        */
        public override int GetSerializeID()
        {
            return (int)GDS_MESSAGES.GSMI_STUB_CONNECT_SETTING;
        }

        /// <summary>
        /// Bypasses DoSerialize. SerializeFrom must read the same fields in the same order and
        /// widths: 8 + 32 + 32 = 72 bits.
        /// </summary>
        public override void SerializeTo(GUtStream stream)
        {
            stream.Write(m_iAcceptorStubType, 8);
            stream.Write((uint)m_AcceptorStubInnerID.GetStubType(), 32);
            stream.Write((uint)m_AcceptorStubInnerID.GetInnerID(), 32);
        }

        /*
        Derived classes should preform actual serialization here.
        */
        public override void SerializeFrom(GUtStream stream)
        {
            stream.Read(ref m_iAcceptorStubType, 8);
            uint dwStubType = 0;
            uint dwInnerID = 0;
            stream.Read(ref dwStubType, 32);
            stream.Read(ref dwInnerID, 32);
            // The ints go out as uint and come back through an unchecked cast, so negative values
            // keep their bit pattern.
            m_AcceptorStubInnerID.SetStubType((int)dwStubType);
            m_AcceptorStubInnerID.SetInnerID((int)dwInnerID);
        }

        /*
        * Releases appropriate resources such as, pointers, allocatable objects
        */
        public override void ReleaseAllocatedResource()
        {
        }

        public override GDsSerializable MakeNew()
        {
            return new GDsMsgStubConnectSetting();
        }
    }; //GDsMsgStubConnectSetting

    public class GDsMsgVirStubConnect : GDsMsg
    {
        public GDsVirAddress m_VirAddrSrc;

        public GDsMsgVirStubConnect()
        {
            m_VirAddrSrc = new GDsVirAddress();
        }

        /*
        Returns the unique serialisation ID. All inherited classes should return
        * specified ID.
        */
        public override int GetSerializeID()
        {
            return (int)GDS_MESSAGES.GSMI_STUB_VIR_STUB_CONNECT;
        }

        /*
        Derived classes should preform actual serialization here.
        */
        public override bool DoSerialize(GDsSerializeStream stream)
        {
            stream.EnableGuardByte(false);
            m_VirAddrSrc.Serialize(stream);
            return true;
        }

        /*
        * Releases appropriate resources such as, pointers, allocatable objects
        */
        public override void ReleaseAllocatedResource()
        {
            // After release, DoSerialize would dereference a null address, so a released message
            // must not be serialized.
            m_VirAddrSrc = null;
        }

        public override GDsSerializable MakeNew()
        {
            return new GDsMsgVirStubConnect();
        }
    }; //GDsMsgVirStubConnect

    /// <summary>
    /// Same wire layout as GDsMsgVirStubConnect; only the serialize ID differs.
    /// </summary>
    public class GDsMsgVirStubAcceptConnect : GDsMsgVirStubConnect
    {
        public GDsMsgVirStubAcceptConnect()
        {
        }

        /*
        Returns the unique serialisation ID. All inherited classes should return
        * specified ID.
        */
        public override int GetSerializeID()
        {
            return (int)GDS_MESSAGES.GSMI_STUB_VIR_STUB_ACCEPT_CONNECT;
        }
        /*
        Derived classes should preform actual serialization here.
        */
        public override bool DoSerialize(GDsSerializeStream stream)
        {
            return base.DoSerialize(stream);
        }
        /*
        * Releases appropriate resources such as, pointers, allocatable objects
        */
        public override void ReleaseAllocatedResource()
        {
            base.ReleaseAllocatedResource();
        }

        public override GDsSerializable MakeNew()
        {
            return new GDsMsgVirStubAcceptConnect();
        }
    }; //GDsMsgVirStubAcceptConnect
    public class GDsMsgSendClockMsg : GDsMsg
    {
        public float m_fIntervalTime;
        public GDsMsgSendClockMsg()
        {
            m_fIntervalTime = 0;
        }

        /*
        Returns the unique serialisation ID. All inherited classes should return
        * specified ID.
        */
        public override int GetSerializeID()
        {
            return (int)GDS_MESSAGES.GSMI_SEND_CLOCK_MSG;
        }
        /*
        Derived classes should preform actual serialization here.
        */
        public override bool DoSerialize(GDsSerializeStream stream)
        {
            stream.EnableGuardByte(false);
            // The interval uses the full 32 bits of a float.
            stream.Serialize(ref m_fIntervalTime, 32);

            return true;
        }
        /*
        * Releases appropriate resources such as, pointers, allocatable objects
        */
        public override void ReleaseAllocatedResource()
        {
        }

        public override GDsSerializable MakeNew()
        {
            return new GDsMsgSendClockMsg();
        }
    }; //GDsMsgSendClockMsg
}
