/*
 * A message whose body is a whole memory stream. The sender fills the stream from GetSendStream
 * and SerializeTo appends it to the outgoing stream; SerializeFrom copies the incoming body into a
 * receive stream, rewound to its start, that GetRecvStream exposes. Both streams are created on
 * first use with the default byte size, 4000 unless a constructor gives one. Optional bit sizes
 * control how much is written or read.
 */
namespace GLib.Network
{
    //----------------------------------------------------------------------------
    // Stream Msg
    //----------------------------------------------------------------------------
    public abstract class GDsStreamMsg : GDsMsg
    {
        private GUtMemoryStream m_SendStream;
        private GUtMemoryStream m_RecvStream;
        /// <summary>
        /// Both specified sizes start at -1 and are passed unchanged to Write and ReadStream.
        /// </summary>
        private int m_iSpecifySerializeToBitSize;
        private int m_iSpecifySerializeFromBitSize;
        private bool m_bSpecifyWriteStreamBitSize;
        private int m_iMaxBufferBit;
        private int m_iDefaultBufferBytes;

        public GDsStreamMsg()
        {
            m_RecvStream = null;
            m_SendStream = null;
            m_iSpecifySerializeToBitSize = -1;
            m_bSpecifyWriteStreamBitSize = true;
            m_iSpecifySerializeFromBitSize = -1;
            m_iDefaultBufferBytes = 4000;
        }

        public GDsStreamMsg(int iBytes)
        {
            m_RecvStream = null;
            m_SendStream = null;
            m_iSpecifySerializeToBitSize = -1;
            m_bSpecifyWriteStreamBitSize = true;
            m_iSpecifySerializeFromBitSize = -1;
            m_iDefaultBufferBytes = iBytes;
        }

        public GDsStreamMsg(int iBytes, int iMsgType, int iMsgID)
            : base(iMsgType, iMsgID)
        {
            m_RecvStream = null;
            m_SendStream = null;
            m_iSpecifySerializeToBitSize = -1;
            m_bSpecifyWriteStreamBitSize = true;
            m_iSpecifySerializeFromBitSize = -1;

            m_iDefaultBufferBytes = iBytes;
        }

        public void SpecifySerializeToBitSize(int iBitSize)
        {
            m_iSpecifySerializeToBitSize = iBitSize;
        }

        public int SpecifySerializeToBitSize()
        {
            return m_iSpecifySerializeToBitSize;
        }

        public void SpecifyWriteStreamBitSize(bool bSpec)
        {
            m_bSpecifyWriteStreamBitSize = bSpec;
        }

        public bool SpecifyWriteStreamBitSize()
        {
            return m_bSpecifyWriteStreamBitSize;
        }

        public void SpecifySerializeFromBitSize(int iBitSize)
        {
            m_iSpecifySerializeFromBitSize = iBitSize;
        }

        public int SpecifySerializeFromBitSize()
        {
            return m_iSpecifySerializeFromBitSize;
        }

        // Msg hook
        public override void SerializeTo(GUtStream stream)
        {
            if (m_SendStream == null)
            {
                m_SendStream = new GUtMemoryStream(m_iDefaultBufferBytes);
            }

            // Turns off the guard byte that GDsMsg.Serialize enabled before calling this hook.
            stream.EnableGuardByte(false);
            // The cast throws InvalidCastException if the stream is not a GUtMemoryStream.
            GUtMemoryStream outputMemStream = (GUtMemoryStream)stream;
            // A stream that already has an error gets nothing appended; the problem is only
            // logged.
            if (outputMemStream.GetLastError(false) != (int)GUtSerializeError.SERIALIZE_ERROR_NONE)
            {
                GUtDebug.Print(
                    string.Format("GDsStreamMsgT<BufferSize>::SerializeTo fail, Stream Write Error, MsgName:{0}", MsgName())
                    );
                return;
            }

            // Appends the send stream using the chosen bit size and the write-size flag, which is
            // true by default.
            outputMemStream.Write(m_SendStream, m_iSpecifySerializeToBitSize, m_bSpecifyWriteStreamBitSize);
        }

        // Msg hook
        public override void SerializeFrom(GUtStream stream)
        {
            stream.EnableGuardByte(false);
            GUtMemoryStream inputMemStream = (GUtMemoryStream)stream;

            // The size is read from the input only when no receive stream exists yet. Once one
            // exists, including one made earlier by GetRecvStream, the stored
            // m_iSpecifySerializeFromBitSize (-1 by default) is used instead.
            if(m_RecvStream == null)
            {
                int iBits = (int)inputMemStream.ReadStreamSize(false);
                // Converts bits to bytes with room to spare: 1000 bits gives (1000+127)>>3 = 140
                // bytes.
                int iDestByteSize = (iBits + 127) >> 3;

                // A negative size or one above 314572800 returns without creating a stream, so the
                // body stays unread.
                if (iDestByteSize < 0)
                {
                    return;
                }

                if (iDestByteSize > 314572800)
                {
                    //too large
                    return;
                }

                int iInitSize = iDestByteSize;
                if(iInitSize == 0) iInitSize = 8;

                m_RecvStream = new GUtMemoryStream(iInitSize);
                // Stores the bit count so ReadStream below reads exactly that many bits.
                m_iSpecifySerializeFromBitSize = iBits;
            }

            inputMemStream.ReadStream(ref m_RecvStream, m_iSpecifySerializeFromBitSize, false);
            // Rewinds so the consumer reads the body from its start.
            m_RecvStream.Seek(0, false);
        }

        public override void ReleaseAllocatedResource()
        {
        }

        // Msg hook
        public GUtMemoryStream GetSendStream()
        {
            // Derived classes write their payload into this stream before the message is
            // serialized.
            if (m_SendStream == null)
            {
                m_SendStream = new GUtMemoryStream(m_iDefaultBufferBytes);
            }

            return m_SendStream;
        }

        // Msg hook
        public GUtMemoryStream GetRecvStream()
        {
            // If this runs before SerializeFrom, the stream created here is the one SerializeFrom
            // fills, and the size-reading branch is skipped.
            if (m_RecvStream == null)
            {
                m_RecvStream = new GUtMemoryStream(m_iDefaultBufferBytes);
            }

            return m_RecvStream;
        }
    };
}
