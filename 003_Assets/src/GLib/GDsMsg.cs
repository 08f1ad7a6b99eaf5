/*
 * Base class for network messages. Each message carries a type and an ID packed into one type ID,
 * a destination virtual address, a compression flag and a recorded size in bits. Serialize
 * byte-aligns the stream, writes the 16-bit type ID and then the body; a derived class fills the
 * body through DoSerialize or, when that returns false, through SerializeTo, and the body can be
 * compressed through GUtCompress behind a size header. The static UnSerialize reads the type ID
 * and asks a factory for the matching message, and UnSerializeEx reads the body back with the same
 * DoSerialize-then-SerializeFrom fallback. A static table shared by all instances tracks the
 * largest size seen for each type ID.
 */
using System;
using System.Collections.Generic;

namespace GLib.Network
{
    //----------------------------------------------------------------------------
    //GDsMsg
    //----------------------------------------------------------------------------
    public abstract class GDsMsg : GDsSerializable
    {
        public const int GDS_MSG_PACKET_MSG_COUNT_BITS = GDsBase.GDS_MAX_MSGS_PER_PACKET_LEN;
        public const int GDS_MSG_PACKET_NEXT_MSG_ADDR_BITS = GDsBase.GDS_TRANSPORT_STREAM_SIZE_LEN;

        //Msg Size
        private int m_iMsgSize;
        private int m_iMsgType;
        private int m_iMsgID;
        private bool m_bCompress;
        private GDsVirAddress m_VirAddrDest;

        public GDsMsg()
        {
            m_bCompress = false;
            m_iMsgType = 0;
            m_VirAddrDest = new GDsVirAddress();
            m_iMsgType = 0;
            m_iMsgID = 0;
        }

        public GDsMsg(int iMsgType, int iMsgID)
        {
            m_bCompress = false;
            m_iMsgType = 0;
            m_VirAddrDest = new GDsVirAddress();
            m_iMsgType = iMsgType;
            m_iMsgID = iMsgID;
        }

        /// <summary>
        /// Packs the type above a 9-bit ID. For example, type 3 with ID 5 gives 3*512+5 = 1541, and
        /// UnSerialize and ReadMsgTypeID split it back with &gt;&gt;9 and &amp;0x1ff. An ID above
        /// 511 would spill into the type bits, and with the 16-bit field this leaves 7 bits for the
        /// type.
        /// </summary>
        public static int MakeMsgTypeID(int iType, int iID)
        {
            return (iType<<9) + iID;
        }

        /// <summary>
        /// Goes through the virtual GetSerializeType, so a derived override changes what
        /// GetMsgType, GetTypeID and handler dispatch all see.
        /// </summary>
        public int GetMsgType()
        {
            return GetSerializeType();
        }

        public int GetMsgID()
        {
            return GetSerializeID();
        }

        //interface ISerializable
        public override int GetSerializeID()
        {
            //default
            return m_iMsgID;
        }

        //interface ISerializable
        public override int GetSerializeType()
        {
            //default
            return m_iMsgType;
        }

        //interface ISerializable
        public override int GetTypeID()
        {
            //default
            return MakeMsgTypeID(GetSerializeType(), GetSerializeID());
        }

        public override String ExtraDebugString()
        {
            return "<no-desc>";
        }

        public override String MsgName()
        {
            return ToString();
        }

        public override String CmdLine()
        {
            return "NULL";
        }

        public GDsVirAddress GetVirAddrDest()
        {
            return m_VirAddrDest;
        }

        public void ClearDestStub()
        {
            m_VirAddrDest.ClearDestStub();
        }

        public void ResetDestStub()
        {
            m_VirAddrDest.Reset();
        }

        /// <summary>
        /// The size is held in bits; _StoreMsgSize shifts it right by 3 for its byte warning.
        /// </summary>
        public int MsgSize()
        {
            return m_iMsgSize;
        }

        public void MsgSize(int iSizeBit)
        {
            m_iMsgSize = iSizeBit;
        }

        public bool Compress()
        {
            return m_bCompress;
        }

        public void Compress(bool b)
        {
            m_bCompress = b;
        }

        /// <summary>
        /// This empty fallback runs only when DoSerialize returns false, so a derived class must
        /// override this or DoSerialize, or the body is empty.
        /// </summary>
        public override void SerializeTo(GUtStream refStream)
        {
            //derived class should _OVERRIDE_ this function
        }

        public override void SerializeFrom(GUtStream refStream)
        {
            //derived class should _OVERRIDE_ this function
        }

        /// <summary>
        /// Returning false makes Serialize and UnSerializeEx fall back to SerializeTo and
        /// SerializeFrom; an override returns true once it has done the work through the given
        /// stream wrapper.
        /// </summary>
        public override bool DoSerialize(GDsSerializeStream pStream)
        {
            //derived class should _OVERRIDE_ this function
            return false;
        }

        public void Serialize(GUtMemoryStream stream)
        {
            // Aligning here puts the 16-bit type ID on a byte boundary, matching UnSerialize and
            // ReadMsgTypeID, which align before they read it.
            stream.AdvanceToNearestByteBoundary();
            //write type id
            stream.Write((uint)this.GetTypeID(), 16);

            //no compress
            if (m_bCompress == false)
            {
                stream.EnableGuardByte(true);
                GDsSerializeStreamWrite writeStream = new GDsSerializeStreamWrite(stream);
                if ( false == this.DoSerialize(writeStream) )
                {
                    this.SerializeTo(stream);
                    writeStream = null;
                }
                stream.EnableGuardByte(false);
            }
            // compress
            else
            {
                // The body is first written into a 128000-byte scratch stream so its length is
                // known before compression.
                int iSerializeToSize = 128000;

                GUtMemoryStreamEx Uncompressstream = new GUtMemoryStreamEx(iSerializeToSize);
                GDsSerializeStreamWrite uncompresswriteStream = new GDsSerializeStreamWrite(Uncompressstream);
                if (false == this.DoSerialize(uncompresswriteStream))
                {
                    this.SerializeTo(Uncompressstream);
                }
                // Rounds bits up to whole bytes: 1001 bits gives (1001+7)>>3 = 126 bytes.
                int iUncompressBytes = (int)((Uncompressstream.GetPosBit() + 7) >> 3);

                // The output buffer is sized from CompressBound plus 4 bytes; iActualCompressBytes
                // goes in as that capacity and comes back as the compressed length.
                int iCompressBounds = (int)GUtCompress.CompressBound((uint)iUncompressBytes) + 4;
                GUtMemoryStreamEx compressstream = new GUtMemoryStreamEx(iCompressBounds);
                uint iActualCompressBytes = (uint)iCompressBounds;

                //compress
                GUtCompress.Compress(compressstream.GetBuffer(), ref iActualCompressBytes, Uncompressstream.GetBuffer(), (uint)iUncompressBytes);

                stream.EnableGuardByte(true);

                GUtMemoryStream outputStream = stream;

                // Free space is computed as (AllocSize - PosBit) >> 3 bytes. If the compressed
                // bytes do not fit, the stream gets SERIALIZE_ERROR_BUFFER_NOT_ENOUGH and nothing
                // is written after the type ID.
                uint dwRet = (outputStream.AllocSize() - outputStream.GetPosBit()) >> 3;
                if (dwRet < iActualCompressBytes)
                {
                    GUtDebug.Print("GDsMsg::SerializeTo", "fail buffer size not enough");
                    outputStream.SetLastError((int)GUtSerializeError.SERIALIZE_ERROR_BUFFER_NOT_ENOUGH);
                    return;
                }

                // The header is the 32-bit uncompressed byte count followed by the 32-bit
                // compressed byte count, and UnSerializeEx reads them in this same order.
                outputStream.Write((uint)iUncompressBytes, 32);
                outputStream.Write(iActualCompressBytes, 32);

                outputStream.AdvanceToNearestByteBoundary();
                // The compressed bytes are copied straight into the output buffer at the byte
                // position, bypassing Write, so the position has to be moved by hand afterwards.
                Array.Copy(compressstream.GetBuffer(), 0, outputStream.GetBuffer(), outputStream.GetPosByte(), iActualCompressBytes);
                // Rounds the bit position up to a byte and adds the payload: at bit 104 with 50
                // bytes, (104+7)&~7 = 104, plus 400 bits gives 504.
                int iSeekMoveBit = (((int)outputStream.GetPosBit() + 7) & ~(8 - 1)) + ((int)iActualCompressBytes << 3);
                outputStream.Seek(iSeekMoveBit, true);

                stream.EnableGuardByte(false);
            }
        }

        /// <summary>
        /// Expects the stream to be past the type ID that Serialize writes first. The branch comes
        /// from this object's own m_bCompress, because the stream carries no compression flag, so
        /// the receiver must set Compress to match the sender.
        /// </summary>
        public override void UnSerializeEx(GUtMemoryStream stream)
        {
            //no compress
            if (m_bCompress == false)
            {
                GDsSerializeStreamRead readStream = new GDsSerializeStreamRead(stream);
                if ( false == this.DoSerialize(readStream) )
                {
                    this.SerializeFrom(stream);
                }
            }
            // compress
            else
            {
                uint iUncompressBytes = 0;
                uint iCompressBytes = 0;
                stream.Read(ref iUncompressBytes, 32);
                stream.Read(ref iCompressBytes, 32);
                // A zero size, an uncompressed size above 314572800, or a compressed size larger
                // than the bytes left all end the read silently. The two headers have been
                // consumed and the message fields stay unchanged.
                if (iUncompressBytes <= 0) return;
                if (iCompressBytes <= 0) return;
                if (iUncompressBytes > 314572800)
                {
                    //too large
                    return;
                }
                if (iCompressBytes > ((stream.AllocSize() - stream.GetPosBit()) >> 3))
                {
                    //beyond stream
                    return;
                }

                // A fresh buffer of exactly the announced uncompressed size becomes the source for
                // the body read.
                GUtMemoryStream Uncompressstream = new GUtMemoryStream(0);
                Byte[] pBuffer = (Byte[])new Byte[iUncompressBytes];
                Uncompressstream.AttachBuffer(pBuffer, (int)iUncompressBytes, 0 * 8, 0);

                stream.AdvanceToNearestByteBoundary();

                uint iActualBytes = iUncompressBytes;
                // Decompresses from the input's current byte position; iActualBytes starts as the
                // buffer capacity.
                GUtCompress.UnCompress(Uncompressstream.GetBuffer(), 0, ref iActualBytes, stream.GetBuffer(), (int)stream.GetPosByte(), iCompressBytes);
                // Moves the input past the compressed bytes so that whatever follows in the stream
                // starts after them.
                stream.Seek((int)stream.GetPosBit() + ((int)iCompressBytes << 3), false);

                GDsSerializeStreamRead uncompressreadStream = new GDsSerializeStreamRead(Uncompressstream);
                if ( false == this.DoSerialize(uncompressreadStream) )
                {
                    this.SerializeFrom(Uncompressstream);
                }
            }
        }

        /// <summary>
        /// Returns the message the factory built, or null with bError set to true. pTypeID always
        /// receives the raw 16-bit value read, even when the lookup fails.
        /// </summary>
        public static GDsMsg UnSerialize(GUtMemoryStream stream, GDsSerializableFactory msgFactory, bool bConstructMsgWithNew, ref bool bError, ref uint pTypeID)
        {
            stream.AdvanceToNearestByteBoundary();
            uint msgTypeID = 0;
            stream.Read(ref msgTypeID, 16);
            pTypeID = msgTypeID;

            GDsMsg msg = (GDsMsg)msgFactory.Construct((int)msgTypeID, stream);
            if (msg == null)
            {
                // Splits the ID for the log message only, undoing MakeMsgTypeID.
                int iSysType = (int)(msgTypeID >> 9);
                int iMsgID = (0x1ff) & (int)msgTypeID;
                GUtDebug.Print(string.Format("GDsMsg::UnSerialize() error ! Msg of system Type:{0}, MsgID:{1} not found", iSysType, iMsgID));
                bError = true;
            }
            else
            {
                bError = false;
            }

            return msg;
        }

        //static
        public static bool ReadMsgTypeID(GUtMemoryStream stream, ref int iType, ref int iID)
        {
            // Peeks at the type ID without consuming it. The position is saved after aligning and
            // restored whether or not the read succeeded, so only the alignment step has a lasting
            // effect.
            stream.AdvanceToNearestByteBoundary();
            bool bSucceed = false;
            uint iOldPosBit = stream.GetPosBit();

            uint iTypeID = 0;
            stream.Read(ref iTypeID, 16);
            if (stream.GetLastError(true) == 0)
            {
                iType = (int)iTypeID >> 9;
                iID = (0x1ff) & (int)iTypeID;
                bSucceed = true;
            }

            stream.Seek((int)iOldPosBit, false);

            return bSucceed;
        }

        /// <summary>
        /// Stores a new GDsVirAddress built from viraddr rather than viraddr itself.
        /// </summary>
        public void SetVirAddrDest(GDsVirAddress viraddr)
        {
            m_VirAddrDest = new GDsVirAddress(viraddr);
        }

        /// <summary>
        /// Records MsgSize into the shared entry for this type ID: first marks that differing
        /// nonzero sizes have been seen, and second keeps the largest. For example, sizes 800 then
        /// 1200 leave first true and second 1200. A new maximum above 16000 bits is logged in
        /// bytes.
        /// </summary>
        private void _StoreMsgSize()
        {
            if (s_mapMsgSize.ContainsKey(GetTypeID()) == false)
            {
                s_mapMsgSize.Add(GetTypeID(), new GUtPair<bool,int>());
            }

            GUtPair<bool, int> pPair = s_mapMsgSize[GetTypeID()];
            int iMsgSize = MsgSize();
            if (pPair.second != 0 && pPair.second != iMsgSize)
            {
                //several msg occupied
                pPair.first = true;
            }

            if (pPair.second < iMsgSize)
            {
                pPair.second = iMsgSize;

                //warn
                if (pPair.second > 16000)
                {
                    GUtDebug.Print(String.Format("Warning Msg: {0} Size: {1} Bytes", MsgName(), iMsgSize>>3));
                }
            }
        }

        /// <summary>
        /// Returns the largest size recorded for this type ID, adding an empty entry and returning
        /// 0 if there is none. It also returns 0 when sizes have varied and the maximum is above
        /// 16000.
        /// </summary>
        public int QueryLastMaxMsgSize()
        {
            GUtPair<bool, int> pPair = null;
            s_mapMsgSize.TryGetValue(GetTypeID(), out pPair);

            if (pPair == null)
            {
                pPair = new GUtPair<bool, int>();
                s_mapMsgSize.Add(GetTypeID(), pPair);
            }

            if (pPair.first == true && pPair.second > 16000)
            {
                return 0;
            }

            return pPair.second;
        }

        /// <summary>
        /// This map is static, so it is shared by every message instance of every type.
        /// </summary>
        private static Dictionary<int, GUtPair<bool,int>> s_mapMsgSize = new Dictionary<int, GUtPair<bool,int>>();
    }
}
