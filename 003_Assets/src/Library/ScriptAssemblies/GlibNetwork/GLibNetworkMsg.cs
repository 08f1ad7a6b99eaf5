/*
 * Defines network messages with serialize IDs 503 to 508. Each one supplies its ID, a MakeNew that
 * returns a fresh instance of its own type, and a ReleaseAllocatedResource. GDsMsgWrap copies a
 * raw bit stream, whose length is read from the input, into its receive stream. GDsMsgWrapEx puts
 * a 64-bit stub type and ID header in front of that same wrap body. The others carry a virtual
 * peer address, the encryptor state words for both directions, or nothing at all for a ping
 * response.
 */
namespace GLib.Network
{
    public class GDsMsgVirResetPeerAddr : GDsMsg
    {
        public GDsVirAddress    m_AddrPeer;

        public GDsMsgVirResetPeerAddr() : base()
        {
            m_AddrPeer = new GDsVirAddress();
        }

        override public int GetSerializeID() { return 503; }

        override public bool DoSerialize(GDsSerializeStream stream)
        {
            m_AddrPeer.Serialize(stream);
            return true;
        }

        override public void ReleaseAllocatedResource() { m_AddrPeer = null; }

        override public GDsSerializable MakeNew() { return new GDsMsgVirResetPeerAddr (); }
    }

    public class GDsMsgWrap: GDsStreamMsg 
    { 
        public GDsMsgWrap(): base()
        {
        }

        override public int GetSerializeID() { return 504; }

        override public void SerializeTo(GUtStream stream) 
        {
            stream.EnableGuardByte(false);

            base.SerializeTo(stream);
        }

        override public void SerializeFrom(GUtStream stream)
        {
            stream.EnableGuardByte(false);

            GUtMemoryStream smrs = (GUtMemoryStream) stream;
            // Reads the body length in bits and rounds it up to whole bytes, so 13 bits give
            // (13+7)>>3 = 2 bytes. The cast requires a GUtMemoryStream and throws otherwise.
            int size32 = (int)smrs.ReadStreamSize(false);
            int szBytes = (size32+7)>>3;
            GUtMemoryStream recvStream = GetRecvStream();
            recvStream.CreateBuffer(szBytes);
            SpecifySerializeFromBitSize(size32);
            // Copies exactly size32 bits into the receive buffer, then rewinds it so readers start
            // at its first bit.
            smrs.Read(ref recvStream, size32, false);
            recvStream.Seek(0, false);
        }

        override public void ReleaseAllocatedResource() { }

        override public GDsSerializable MakeNew() { return new GDsMsgWrap (); }
    }

    public class GDsMsgEncryptorSetting: GDsMsg
    {
        public uint[] m_iStateSend;
        public uint[] m_iStateRecv;

        public GDsMsgEncryptorSetting() : base()
        {
            m_iStateSend = new uint[4];
            m_iStateRecv = new uint[4];
        }

        override public int GetSerializeID() { return 506; }

        override public bool DoSerialize(GDsSerializeStream stream)
        {
            // Writes four 32-bit words per direction, interleaved as send then receive for each
            // index, 256 bits in all; both ends depend on this order.
            stream.EnableGuardByte(false);

            for( int i=0; i<4;++i )
            {
                stream.Serialize(ref m_iStateSend[i], 32);
                stream.Serialize(ref m_iStateRecv[i], 32);
            }
            return true;
        }

        override public void ReleaseAllocatedResource() 
        { 
            m_iStateSend = null;
            m_iStateRecv = null;
        }

        override public GDsSerializable MakeNew() { return new GDsMsgEncryptorSetting (); }
    }

    public class GDsMsgWrapSender : GDsMsg
    {
        private GUtMemoryStream m_RefStream;

        public GDsMsgWrapSender():base()
        { 
            m_RefStream = null;
        }

        override public int GetSerializeID() { return 505; }

        override public void SerializeTo(GUtStream stream) 
        {
            // Without a referenced stream, nothing is written at all.
            if( null == m_RefStream ) return;

            stream.EnableGuardByte(false);

            GUtMemoryStream smws = (GUtMemoryStream) stream;
            
            //GDsMsg의SerializeID가 빠진 상태에서 Msg를 마무리한다.
            uint offset = 16u;

            // Moves the write position back 16 bits, so the next write overwrites the last 16 bits
            // already written; a stream at bit 48 resumes writing at bit 32.
            smws.Seek((int)(smws.GetPosBit()-offset), false);

            //Wrapping할 Body를 Serialize.
            smws.Write(m_RefStream, -1, false);
        }

        override public void ReleaseAllocatedResource() { m_RefStream = null; }
        override public GDsSerializable MakeNew() { return new GDsMsgWrapSender (); }
    }

    //  Network쪽을 담당하는 코드 내에서 클라이언트에게 Ping 응답을 보낸다.
    public class GDsMsgPingResponseMsg : GDsMsg
    {
        public GDsMsgPingResponseMsg():base()
        {            
        }

        override public int GetSerializeID() { return 507; }

        /// <summary>
        /// Carries no payload; only its serialize ID identifies it.
        /// </summary>
        override public bool DoSerialize( GDsSerializeStream pStream )
        {
            return true;
        }

        override public void ReleaseAllocatedResource() { }
        override public GDsSerializable MakeNew() { return new GDsMsgPingResponseMsg(); }
    }

    public class GDsMsgWrapEx : GDsMsgWrap
    {
        /// <summary>
        /// Target stub, written as the header of the wrapped message.
        /// </summary>
        public GDsStubTypeID m_MsgTo = new GDsStubTypeID();

        public GDsMsgWrapEx() : base()
        {
        }

        override public int GetSerializeID() { return 508; }

        override public void SerializeTo(GUtStream stream)
        {
            stream.EnableGuardByte(false);

            // Wrap 이전 헤더 부분을 작성해 둔다.
            stream.Write(m_MsgTo.GetStubType(), 32);
            // Type then ID, 32 bits each, go ahead of the wrap body, so a reader must consume
            // these 64 bits before it reaches the body length.
            stream.Write(m_MsgTo.GetStubID(), 32);

            base.SerializeTo(stream);
        }

        override public void SerializeFrom(GUtStream stream)
        {
            stream.EnableGuardByte(false);

            int stubType = 0;
            int stubID = 0;
            // Reads the header in write order into locals only, which leaves the stream at the
            // body length that the base SerializeFrom expects.
            stream.Read(ref stubType, 32);
            stream.Read(ref stubID, 32);

            base.SerializeFrom(stream);
        }

        override public void ReleaseAllocatedResource() { }
        override public GDsSerializable MakeNew() { return new GDsMsgWrapEx(); }
    }
}
