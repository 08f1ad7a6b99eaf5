/*
 * Packs numbers, strings and raw byte runs into a byte array at bit granularity and reads them
 * back in the same order, filling each byte from its lowest bit upward. Every typed Write and Read
 * overload passes its value to an encoder for its kind (integer, long, float, string, raw bytes),
 * and those encoders call _WriteBit or _ReadBit, the only code that touches individual bits. Reads
 * and writes share one bit cursor, m_nPosInBit, which is bounded by the allocation size in bits,
 * while m_iSizeInBit records the furthest bit written. When the inherited m_bEnableGuardByte flag
 * is set, each value is framed by a 3-bit type tag, a 7-bit width for numbers, and a 3-bit end
 * mark. The reader must therefore use the same flag and call the matching Read, with the same
 * width, as each Write. Buffers come from the shared _GUtMemoryBlock pool, and Dispose returns
 * only those the stream allocated itself.
 */
using System;

namespace GLib
{
    //---------------------------------- Steam-Buffer ---------------------------------
    public class GUtMemoryStream : GUtStream , IDisposable
    {
        # region IDispose 
        /// <summary>
        /// Returns the buffer to the shared pool only when this stream owns it (m_bReleaseBuffer,
        /// set by _AllocateMemory and cleared by AttachBuffer), then drops the reference. Because
        /// m_pcBuf is nulled, a later call, such as the one from the finalizer, does nothing.
        /// </summary>
        public void Dispose()
        {
            if (this.m_pcBuf != null)
            {
                if (m_bReleaseBuffer == true)
                {
                    _GUtMemoryBlock.Inst.ReleaseBlock(this.m_pcBuf);
                }
                this.m_pcBuf = null;
            }
        }
        #endregion
        /// <summary>
        /// Backing store for every read and write. It is either a pooled block owned by this stream
        /// or an array supplied through AttachBuffer.
        /// </summary>
        protected byte[] m_pcBuf;
        /// <summary>
        /// Capacity in bits (byte count times 8). _ReadBit and _WriteBit refuse any access that
        /// would pass it.
        /// </summary>
        uint m_iAllocSizeInBit;
        /// <summary>
        /// Furthest bit written so far. Each write raises it, GetBitSize and GetByteSize report it,
        /// and reads never change it.
        /// </summary>
        uint m_iSizeInBit;
        /// <summary>
        /// Single cursor shared by reading and writing. Data just written must be rewound, for
        /// example with Seek(0, false), before it can be read back.
        /// </summary>
        uint m_nPosInBit;
        /// <summary>
        /// True only when the buffer came from _AllocateMemory, meaning Dispose and reallocation
        /// must hand it back to the pool.
        /// </summary>
        bool m_bReleaseBuffer;
        /// <summary>
        /// Value written as the last 3 bits of every guarded value and checked by _CheckEndMark.
        /// </summary>
        const uint GUTSTREAM_TYPE_ENDMARK = (uint)GUtStreamDataType.GUTSTREAM_TYPE_ENDMARK;

        #region Constructor/Deconstructor
        /// <summary>
        /// Allocates a pooled buffer of iSize bytes. With zero or a negative size no buffer exists
        /// and the allocation size stays zero, so any read or write of at least one bit fails the
        /// capacity check.
        /// </summary>
        public GUtMemoryStream(int iSize)
        {
            m_iStreamType = 1;

            if (iSize > 0)
            {
                this._AllocateMemory(iSize);
            }
        }
        
        /// <summary>
        /// Wraps a caller's array without taking ownership. Cursor and data size start at zero, and
        /// Dispose will not release the array.
        /// </summary>
        public GUtMemoryStream(byte[] Buf, int iSize)
        {
            m_iStreamType = 1;
            AttachBuffer(Buf, iSize, 0, 0);
        }
        /// <summary>
        /// Finalizer path. Dispose nulls the buffer, so running it after an explicit Dispose has no
        /// further effect.
        /// </summary>
        ~GUtMemoryStream()
        {
            this.Dispose();
        }
        #endregion

        #region Static Buffer Operation
        /// <summary>
        /// Static pass-through to the shared pool, for buffers later handed to AttachBuffer or
        /// returned through ReleaseBuffer.
        /// </summary>
        public static byte[] AllocateBuffer(int iBytes)
        {
            return _GUtMemoryBlock.Inst.GetBlock(iBytes);
        }
        public static void ReleaseBuffer(byte[] p)
        {
            _GUtMemoryBlock.Inst.ReleaseBlock(p);
        }
        #endregion

        #region Write operation

        /// <summary>
        /// WRITE
        /// </summary>
        /// <param name="f"></param>
        /// <param name="iBitCnt"></param>
        /// <returns></returns>
        public override bool Write(float f, int iBitCnt)
        {
            // Only a width of 32 bits succeeds; narrower floats are rejected by WriteFloat.
            return this.WriteFloat(f, iBitCnt);
        }
        /// <summary>
        /// WRITE
        /// </summary>
        /// <param name="i"></param>
        /// <param name="iBitCnt"></param>
        /// <returns></returns>
        public override bool Write(int i, int iBitCnt)
        {
            // Signed: the value is stored with an offset of 2^(iBitCnt-1), so the field holds a
            // non-negative number.
            return this.WriteInteger(i, iBitCnt, true);
        }
        /// <summary>
        /// WRITE
        /// </summary>
        /// <param name="i"></param>
        /// <param name="iBitCnt"></param>
        /// <returns></returns>
        public override bool Write(uint i, int iBitCnt)
        {
            // The cast keeps the bits unchanged, and the value is then range-checked and written
            // as unsigned.
            return this.WriteInteger((int)i, iBitCnt, false);
        }
        /// <summary>
        /// WRITE
        /// </summary>
        /// <param name="s"></param>
        /// <param name="iBitCnt"></param>
        /// <param name="bUnicode"></param>
        /// <returns></returns>
        public override bool Write(String s, int iBitCnt, bool bUnicode)
        {
            // iBitCnt is not used here; both string formats carry their own 14-bit byte length.
            if (bUnicode == true)
            {
                return this.WriteStringW(s);
            }
            return this.WriteString(s);
        }
        /// <summary>
        /// WRITE
        /// </summary>
        /// <param name="b"></param>
        /// <returns></returns>
        public override bool Write(Boolean b)
        {
            // A bool takes exactly one payload bit, 1 for true and 0 for false, and is decoded by
            // Read(ref bool).
            if (b == true)
            {
                return this.WriteInteger(1, 1, false);
            }
            else
            {
                return this.WriteInteger(0, 1, false);
            }
        }

        /// <summary>
        /// WRITE
        /// </summary>
        /// <param name="i"></param>
        /// <param name="iBitCnt"></param>
        /// <returns></returns>
        public override bool Write(ulong i, int iBitCnt)
        {
            // The value is reinterpreted as long without changing its bits and written through the
            // unsigned path.
            return this.WriteLongLong((long)i, iBitCnt, false);
        }
        /// <summary>
        /// WRITE
        /// </summary>
        /// <param name="i"></param>
        /// <param name="iBitCnt"></param>
        /// <returns></returns>
        public override bool Write(long i, int iBitCnt)
        {
            return this.WriteLongLong(i, iBitCnt, true);
        }
        /// <summary>
        /// WRITE
        /// </summary>
        /// <param name="i"></param>
        /// <param name="iBitCnt"></param>
        /// <returns></returns>
        public bool Write(short i, int iBitCnt)
        {
            // Widened to int and written through the signed offset encoding, so it must be read
            // back with a signed Read of the same width.
            return this.WriteInteger(i, iBitCnt, true);
        }
        /// <summary>
        /// WRITE
        /// </summary>
        /// <param name="i"></param>
        /// <param name="iBitCnt"></param>
        /// <returns></returns>
        public bool Write(ushort i, int iBitCnt)
        {
            return this.WriteInteger(i, iBitCnt, false);
        }
        /// <summary>
        /// WRITE
        /// </summary>
        /// <param name="i"></param>
        /// <param name="iBitCnt"></param>
        /// <returns></returns>
        public bool Write(char i, int iBitCnt)
        {
            // char goes through the signed path here, and Read(ref char) also decodes it as
            // signed, so the two stay paired.
            return this.WriteInteger(i, iBitCnt, true);
        }
        /// <summary>
        /// WRITE
        /// </summary>
        /// <param name="i"></param>
        /// <param name="iBitCnt"></param>
        /// <returns></returns>
        public bool Write(byte i, int iBitCnt)
        {
            // byte is widened to int and written unsigned.
            return this.WriteInteger(i, iBitCnt, false);
        }
        /// <summary>
        /// WRITE
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="iWriteBitSize"></param>
        /// <param name="bWritedStreamBitSize"></param>
        /// <returns></returns>
        public bool Write(GUtMemoryStream stream, int iWriteBitSize, bool bWritedStreamBitSize)
        {
            // Appends the other stream's written bits at a byte boundary in this stream; see
            // WriteStream.
            return this.WriteStream(stream, iWriteBitSize, bWritedStreamBitSize);
        }

        #endregion

        #region Read operation

        /// <summary>
        /// READ
        /// </summary>
        /// <param name="f"></param>
        /// <param name="iBitCnt"></param>
        /// <returns></returns>
        public override bool Read(ref float f, int iBitCnt)
        {
            // Mirrors Write(float): only a width of 32 can succeed.
            return this.ReadFloat(ref f, iBitCnt);
        }
        /// <summary>
        /// READ
        /// </summary>
        /// <param name="i"></param>
        /// <param name="iBitCnt"></param>
        /// <returns></returns>
        public override bool Read(ref int i, int iBitCnt)
        {
            return this.ReadInteger(ref i, iBitCnt, true);
        }
        /// <summary>
        /// READ
        /// </summary>
        /// <param name="i"></param>
        /// <param name="iBitCnt"></param>
        /// <returns></returns>
        public override bool Read(ref uint i, int iBitCnt)
        {
            // Reads through the int path as unsigned and reinterprets the bits, so a 32-bit field
            // above int.MaxValue comes back intact.
            int t = 0;
            bool ret = this.ReadInteger(ref t, iBitCnt, false);
            i = (uint)t;
            return ret;
        }

        /// <summary>
        /// READ String
        /// </summary>
        /// <param name="s"></param>
        /// <param name="iBitCnt"></param>
        /// <param name="bUnicode"></param>
        /// <returns></returns>
        public override bool Read(ref string s, int iBitCnt, bool bUnicode)
        {
            // Must match the bUnicode flag used when writing, because the two formats differ in
            // character encoding, byte order and terminator length.
            if (bUnicode == true)
            {
                return this.ReadStringW(ref s);
            }
            else
            {
                return this.ReadString(ref s);
            }
        }
        /// <summary>
        /// READ Bool
        /// </summary>
        /// <param name="b"></param>
        /// <returns></returns>
        public override bool Read(ref Boolean b)
        {                
                int i = 0;
                bool ret = this.ReadInteger(ref i, 1, false);
                // Any value other than 1 yields false, including the 0 left in i when the read
                // stops early.
                b = (i == 1);
                return ret;
        }
        /// <summary>
        /// Read Long
        /// </summary>
        /// <param name="i"></param>
        /// <param name="iBitCnt"></param>
        /// <returns></returns>
        public override bool Read(ref ulong i, int iBitCnt)
        {
            // Reads unsigned through the long path and reinterprets the 64 bits as ulong.
            long nLong = 0;
            bool ret = this.ReadLongLong(ref nLong, iBitCnt, false);
            i = (ulong)(nLong);
            return ret;
        }
        /// <summary>
        /// Read Long
        /// </summary>
        /// <param name="i"></param>
        /// <param name="iBitCnt"></param>
        /// <returns></returns>
        public override bool Read(ref long i, int iBitCnt)
        {
            return this.ReadLongLong(ref i, iBitCnt, true);
        }
        /// <summary>
        /// Read Short
        /// </summary>
        /// <param name="i"></param>
        /// <param name="iBitCnt"></param>
        /// <returns></returns>
        public bool Read(ref short i, int iBitCnt)
        {
            // A decoded value outside short's range is truncated by the cast, while the returned
            // flag still reports success.
            int k = 0;
            bool ret = this.ReadInteger(ref k, iBitCnt, true);
            i = (short)k;
            return ret;
        }
         /// <summary>
        /// Read Short
        /// </summary>
        /// <param name="i"></param>
        /// <param name="iBitCnt"></param>
        /// <returns></returns>
        public bool Read(ref ushort i, int iBitCnt)
        {
            // Unsigned read; the cast keeps only the low 16 bits.
            int k = 0;
            bool ret = this.ReadInteger(ref k, iBitCnt, false);
            i = (ushort)k;
            return ret;
        }
        /// <summary>
        /// Read char
        /// </summary>
        /// <param name="i"></param>
        /// <param name="iBitCnt"></param>
        /// <returns></returns>
        public bool Read(ref char i, int iBitCnt)
        {
            // Signed read, matching Write(char); the cast keeps the low 16 bits.
            int k = 0;
            bool ret = this.ReadInteger(ref k, iBitCnt, true);
            i = (char)k;
            return ret;
        }
         /// <summary>
        /// Read byte
        /// </summary>
        /// <param name="i"></param>
        /// <param name="iBitCnt"></param>
        /// <returns></returns>
        public bool Read(ref byte i, int iBitCnt)
        {
            // Unsigned read; the cast keeps only the low 8 bits.
            int k = 0;
            bool ret = this.ReadInteger(ref k, iBitCnt, false);
            i = (byte)k;
            return ret;
        }
        /// <summary>
        /// Read stream
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="iReadBitSize"></param>
        /// <param name="bAdjustReadBitSize"></param>
        /// <returns></returns>
        public bool Read(ref GUtMemoryStream stream, int iReadBitSize, bool bAdjustReadBitSize)
        {
            return this.ReadStream(ref stream, iReadBitSize, bAdjustReadBitSize);
        }

        #endregion

        #region Entry for buffer overflow

        /// <summary>
        /// WriteInteger
        /// </summary>
        /// <param name="nInt"></param>
        /// <param name="nTotalBitCnt"></param>
        /// <param name="bSign"></param>
        /// <returns></returns>
        public bool WriteInteger(int nInt, int nTotalBitCnt, bool bSign)
        {
            // Widths of 32 or more skip both the signed offset and the range check, so a 32-bit
            // write stores the raw bits of nInt.
            if (nTotalBitCnt < 32)
            {
                if (bSign == true)
                {
                    // Signed values are shifted up by 2 << (n - 2), which is 2^(n-1). With n = 8
                    // the offset is 128, so -5 becomes 123, -128 becomes 0, and 127 becomes 255.
                    nInt += (2 << ((nTotalBitCnt - 2) & 31));
                }

                // A value that is still negative after the offset, or above BitHelper.BitMaskN[n],
                // cannot fit in n bits. The write is refused with error 5 before any bits are
                // written.
                if ((uint)nInt > BitHelper.BitMaskN[nTotalBitCnt] || (bSign == true && nInt < 0))
                {
                    uint nBitLen = CountBitLen((uint)nInt);
                    if (bSign == true)
                    {
                        nInt -= (2 << ((nTotalBitCnt - 2) & 31));
                    }

                    GUtDebug.Print("GUtStream Integer writing error");
                    this.SetLastError(5);
                    return false;
                }
            }
            bool ret;
            // Guarded framing for an integer is tag 0 (3 bits), then the width (7 bits), the
            // payload, and the end mark. ReadInteger checks each part in this same order.
            if (m_bEnableGuardByte == true)
            {
                uint uiMarker = 0;
                this._WriteBit(uiMarker, 3);
            }
            if (m_bEnableGuardByte == true)
            {
                this._WriteBit((uint)nTotalBitCnt, 7);
            }
            // Only the payload write decides the result; the outcomes of the guard writes are not
            // returned.
            ret = _WriteBit((uint)nInt, nTotalBitCnt);
            if (m_bEnableGuardByte == true)
            {
                this._WriteBit(GUTSTREAM_TYPE_ENDMARK, 3);
            }
            return ret;
        }

        /// <summary>
        /// Read integer
        /// </summary>
        /// <param name="nInt"></param>
        /// <param name="nTotalBitCnt"></param>
        /// <param name="bSign"></param>
        /// <returns></returns>
        public bool ReadInteger(ref int nInt, int nTotalBitCnt, bool bSign)
        {
            bool ret = false;

            // With guards on, a tag other than 0 means the next value was not written by
            // WriteInteger. The call fails after consuming just the 3 tag bits.
            if (m_bEnableGuardByte == true)
            {
                uint data = 0;
                _ReadBit(ref data, 3);
                if (data != 0)
                {
                    GUtDebug.Print("GUtStream Read Error! Unmatched data type! Received data format is not of integer.");
                    return false;
                }
            }
            if (m_bEnableGuardByte == true)
            {
                uint iBitCntTotalVerify = 0;
                // The stored width must equal the width requested here, so reader and writer have
                // to agree on every field's size.
                if (nTotalBitCnt > 32)
                {
                    GUtDebug.Print("GUtStream Read Error! The Total bitcnt is large then 32");
                    return false;
                }
                _ReadBit(ref iBitCntTotalVerify, 7);
                if (iBitCntTotalVerify != nTotalBitCnt)
                {
                    GUtDebug.Print("GUtStream Read Error!, The iBitCnt is not equal to nTotalBitCnt");
                    return false;
                }
            }
            uint nIntGot = 0;
            ret = this._ReadBit(ref nIntGot, nTotalBitCnt);
            nInt = (int)nIntGot;
            // Undoes the writer's 2^(n-1) offset: a stored 123 with n = 8 gives -5. A 32-bit field
            // is kept as raw bits.
            if (nTotalBitCnt != 32 && bSign == true)
            {
                nInt = (int)nInt - (int)(2 << ((nTotalBitCnt - 2) & 31));
            }

            // The end mark is consumed after the payload. A mismatch makes the call fail even
            // though nInt has already been assigned.
            if (m_bEnableGuardByte && !_CheckEndMark())
            {
                return false;
            }
            return ret;
        }

        /// <summary>
        /// Read integer
        /// </summary>
        /// <param name="nInt"></param>
        /// <param name="nTotalBitCnt"></param>
        /// <returns></returns>
        public bool ReadUInteger(ref uint nInt, int nTotalBitCnt)
        {
            // Thin unsigned wrapper; the bits are reinterpreted rather than range-checked on the
            // way out.
            int i = 0;
            bool b = this.ReadInteger(ref i, nTotalBitCnt, false);
            nInt = (uint)i;
            return b;
        }

        /// <summary>
        /// Write integer
        /// </summary>
        /// <param name="nInt"></param>
        /// <param name="nTotalBitCnt"></param>
        /// <returns></returns>
        public bool WriteUInteger(uint nInt, int nTotalBitCnt)
        {
            // Reinterprets the bits as int and writes them unsigned, so the range check uses the
            // unsigned mask for the width.
            return this.WriteInteger((int)nInt, nTotalBitCnt, false);
        }

        public bool WriteFloat(float f, int nTotalBitCnt)
        {
            // Widths outside 10..32 are logged, flagged with error 5, and clamped to 10 or 32. Any
            // width other than 32 is then rejected below, so only 32-bit floats are ever written.
            if (nTotalBitCnt < 10 || nTotalBitCnt > 32)
            {
                GUtDebug.Print(string.Format("GUtStream Float writing error! Incorrect number of bits for storing Float! Value: {0} Bits: {1}.", f, nTotalBitCnt));
                nTotalBitCnt = (nTotalBitCnt < 10 ? 10 : 32);
                this.SetLastError(5);
            }


            bool ret = false;
            if (nTotalBitCnt == 32)
            {
                // Reinterprets the float's four bytes as an int, so its exact bit pattern passes
                // through _WriteBit unchanged.
                byte[] bytesTemp = BitConverter.GetBytes(f);
                int k = BitConverter.ToInt32(bytesTemp, 0);
                bytesTemp = null;
                if (m_bEnableGuardByte == true)
                {
                    // Guard tag 2 marks a float; ReadFloat expects this value.
                    _WriteBit(2, 3);
                }
                if (m_bEnableGuardByte == true)
                {
                    _WriteBit((uint)nTotalBitCnt, 7);
                }
                ret = _WriteBit((uint)k, nTotalBitCnt);            
                if (m_bEnableGuardByte == true)
                {
                    this._WriteBit(GUTSTREAM_TYPE_ENDMARK, 3);
                }
                return ret;
            }
            else
            {
                GUtDebug.Print("GUtStream Float writing error! couldn't write float less than 32 bits");
                return false;
            }
        }

        public bool ReadFloat(ref float f, int nTotalBitCnt)
        {                    
            // Same clamping as WriteFloat, but no error code is set. Only a width of 32 can
            // succeed.
            if (nTotalBitCnt < 10 || nTotalBitCnt > 32)
            {
                GUtDebug.Print(string.Format("Float reading error! Incorrect number of bits for reading Float! Value: {0} Bits: {1}.", f, nTotalBitCnt));
                nTotalBitCnt = (nTotalBitCnt < 10 ? 10 : 32);
            }

             if (nTotalBitCnt == 32)
            {             
                uint k = 0;
                bool ret;
                if (m_bEnableGuardByte == true)
                {
                    uint data = 0;
                    _ReadBit(ref data, 3);
                    if (data != 2)
                    {
                        GUtDebug.Print("Float reading error! Unmatched data type! Received data format is not of float.");
                        return false;
                    }
                }
                if (m_bEnableGuardByte == true)
                {
                    uint iBitCntTotalVerify = 0;
                    if (nTotalBitCnt != 32)
                    {
                        GUtDebug.Print("Float reading error! nTotalBitCnt != 32");
                        return false;
                    }
                    _ReadBit(ref iBitCntTotalVerify, 7);
                    if (iBitCntTotalVerify != nTotalBitCnt)
                    {
                        GUtDebug.Print("Float reading error! iBitCnt != nTotalBitCnt");
                        return false;
                    }
                }

                // Reads the raw 32 bits and checks the end mark, then BitConverter rebuilds the
                // float from those bits, reversing WriteFloat.
                ret = this._ReadBit(ref k, nTotalBitCnt);
                if (m_bEnableGuardByte && !_CheckEndMark())
                {
                    return false;
                }
                byte[] bytesTemp = BitConverter.GetBytes(k);

                f = BitConverter.ToSingle(bytesTemp, 0);
                bytesTemp = null;
                return ret;
            }
            else
            {
                GUtDebug.Print("GUtStream Float read error! couldn't write float less than 32 bits");
                return false;
            }
        }

        public bool ReadString(ref string s)
        {
            // Both string formats use tag 3, so the guard cannot tell a WriteString value from a
            // WriteStringW one.
            if (m_bEnableGuardByte == true)
            {
                uint data = 0;
                _ReadBit(ref data, 3);
                if (data != 3)
                {
                    GUtDebug.Print("GUtStream Unmatched data type! Received data format is not of string.");
                    return false;
                }
            }

            // The 14-bit length counts the string bytes plus one. After it, the characters start
            // at the next byte boundary, which is why the position is rounded up.
            int nBits = 14;
            uint uiSizeInByte = 0;
            _ReadBit(ref uiSizeInByte, nBits);
            uint nPosByte = ((this.m_nPosInBit + 7) >> 3);

            // The extra counted slot is left out of decoding: a stored length of 4 decodes 3
            // bytes.
            uint decodedSize = uiSizeInByte - 1;
            // The bytes are copied into a pooled scratch block and decoded with Encoding.Default,
            // and the block then goes back to the pool.
            byte[] tempStr = _GUtMemoryBlock.Inst.GetBlock((int)decodedSize);
            for (int i = 0; i < decodedSize; ++i)
            {
                tempStr[i] = this.m_pcBuf[nPosByte + i];
            }
            s = System.Text.Encoding.Default.GetString(tempStr, 0, (int)decodedSize);
            _GUtMemoryBlock.Inst.ReleaseBlock(tempStr);
            tempStr = null;

            // Skips the full stored length from the aligned start and puts the cursor on that byte
            // boundary, which is where WriteString stopped before its end mark.
            nPosByte += uiSizeInByte;
            this.m_nPosInBit = nPosByte << 3;
            if (m_bEnableGuardByte && !_CheckEndMark())
            {
                return false;
            }
            return true;
        }

         public bool ReadStringW(ref string s)
        {
            if (m_bEnableGuardByte == true)
            {
                uint data = 0;
                _ReadBit(ref data, 3);
                if (data != 3)
                {
                    GUtDebug.Print("GUtStream Unmatched data type! Received data format is not of string.");
                    return false;
                }
            }

            // Same layout as ReadString, except that the length counts the UTF-16 bytes plus a
            // 2-byte terminator, and the terminator is left out of decoding.
            int nBits = 14;
            uint uiSizeInByte = 0;
            _ReadBit(ref uiSizeInByte, nBits);
            uint nPosByte = ((this.m_nPosInBit + 7) >> 3);
            //decodedSize length need to be deducted.
            uint decodedSize = uiSizeInByte - 2;

            byte[] tempStr = _GUtMemoryBlock.Inst.GetBlock((int)decodedSize);
            bool bIsLittleBige = BitConverter.IsLittleEndian;
            if(bIsLittleBige==false)
            {
                for (int i = 0; i < decodedSize; ++i)
                {
                    tempStr[i+1] = this.m_pcBuf[nPosByte ];
                }
            }
            else
            {
                // On little-endian hosts each byte pair is swapped back. This turns the swapped
                // pairs stored by WriteStringW into the order Encoding.Unicode decodes.
                bool bOdd = true;
                for (int i = 0; i < decodedSize; ++i)
                {
                    if(bOdd == true)
                        tempStr[i + 1] = this.m_pcBuf[nPosByte + i];
                    else
                        tempStr[i - 1] = this.m_pcBuf[nPosByte + i];
                     bOdd = !bOdd;
                }
            }
            s = System.Text.Encoding.Unicode.GetString(tempStr, 0, (int)decodedSize);
            _GUtMemoryBlock.Inst.ReleaseBlock(tempStr);
            tempStr = null;

            // Moves past the characters and the terminator to a byte boundary before checking the
            // end mark.
            nPosByte += uiSizeInByte;
            this.m_nPosInBit = nPosByte << 3;

            if (m_bEnableGuardByte && !_CheckEndMark())
            {
                return false;
            }
            return true;
        }
  
        public bool WriteString(string s)
        {
            // Tag 3 marks a string for ReadString and ReadStringW.
            if (m_bEnableGuardByte == true)
            {
                _WriteBit(3, 3);
            }
            // Characters are encoded as ASCII, one byte each, and the length counts them plus one
            // extra slot. For example, "abc" gives 3 bytes and a stored length of 4.
            byte[] strByte = System.Text.Encoding.ASCII.GetBytes(s);
            int nLength = strByte.Length + 1;
            int nBits = 14;

            // The 14-bit length field caps the value at 16383. Longer strings are cut to that
            // length, error 3 is set, and the write continues.
            if (nLength > (1 << nBits) - 1)
            {
                GUtDebug.Print("String write warning! String too long");
                this.SetLastError(3);
                GUtDebug.Print("cut the String to");
                nLength = (1 << nBits) - 1;
            }
            // The capacity check covers the length field plus nLength bytes. If they would reach
            // the end of the allocation, the call returns false with error 1 before the length is
            // written.
            if (m_nPosInBit + (nLength * 8) + nBits >= m_iAllocSizeInBit)
            {
                GUtDebug.Print("String write warning! WriteString overflow");
                this.SetLastError(1);
                return false;
            }

            _WriteBit((uint)nLength, nBits);
            // After the length field, the characters start at the next whole byte, skipping up to
            // 7 padding bits.
            uint nPosByte = ((this.m_nPosInBit + 7) >> 3);

            int len = nLength - 1;
            // nLength - 1 bytes are copied, then the cursor moves past all nLength, so the final
            // counted byte is not written here.
            for (int i = 0; i < len; ++i)
            {
                this.m_pcBuf[nPosByte + i] = strByte[i];
            }

            nPosByte += (uint)nLength;
            this.m_nPosInBit = nPosByte << 3;
            // The character bytes bypass _WriteBit, so the recorded data size is raised here
            // explicitly.
            this.m_iSizeInBit = this.m_nPosInBit > this.m_iSizeInBit ? this.m_nPosInBit : this.m_iSizeInBit;
            if (m_bEnableGuardByte == true)
            {
                this._WriteBit(GUTSTREAM_TYPE_ENDMARK, 3);
            }
            return true;
        }
    
        public bool WriteStringW(string s)
        {
            if (m_bEnableGuardByte == true)
            {
                _WriteBit(3, 3);
            }
            // UTF-16 bytes from Encoding.Unicode plus a 2-byte terminator. A one-character string
            // gives 2 bytes and a stored length of 4.
            byte[] strByte = System.Text.Encoding.Unicode.GetBytes(s);
            int nLength = strByte.Length;
            nLength = nLength + 2;
            int nBits = 14;

            // Lengths above 16382 are cut to that value, error 3 is set, and the write continues.
            if (nLength > (1 << nBits) - 2)
            {
                GUtDebug.Print("String write warning! String too long");
                this.SetLastError(3);
                GUtDebug.Print("cut the String to");
                nLength = (1 << nBits) - 2;
            }
            if (m_nPosInBit + (nLength * 8) + nBits >= m_iAllocSizeInBit)
            {
                GUtDebug.Print("String write warning! WriteString overflow");
                this.SetLastError(1);
                return false;
            }
            int len = nLength - 2;
            _WriteBit((uint)nLength, nBits);
            uint nPosByte = ((this.m_nPosInBit + 7) >> 3);

            // On little-endian hosts each byte pair is swapped while copying, so 'A', encoded as
            // 41 00, is stored as 00 41. On other hosts the bytes are copied in order.
            bool bIsLittleBige = BitConverter.IsLittleEndian;
            if (bIsLittleBige == false)
            {
                for (int i = 0; i < len; ++i) {
                    this.m_pcBuf[nPosByte + i] = strByte[i];
                }
            }
            else
            {
                bool bOdd = true;
                for (int i = 0; i < len; ++i)
                {
                    if(bOdd == true)
                    {
                        this.m_pcBuf[nPosByte + i] = strByte[i + 1];
                    }
                    else
                    { 
                        this.m_pcBuf[nPosByte + i] = strByte[i - 1];
                    }
                    bOdd = !bOdd;
                }
            }
            // Two zero bytes end the characters. They are the terminator counted in nLength, which
            // ReadStringW skips when decoding.
            this.m_pcBuf[nPosByte + len] = 0;
            this.m_pcBuf[nPosByte + len + 1] = 0;

            nPosByte += (uint)nLength;
            this.m_nPosInBit = nPosByte << 3;
            this.m_iSizeInBit = this.m_nPosInBit > this.m_iSizeInBit ? this.m_nPosInBit : this.m_iSizeInBit;
            if (m_bEnableGuardByte == true)
            {
                this._WriteBit(GUTSTREAM_TYPE_ENDMARK, 3);
            }
            return true;
        }
        public bool WriteCharPtr(byte[] buff, int iWriteBitSize, bool bWriteStreamBitSize, bool bAdjHeader)
        {
            // Copies from the start of buff.
            return this.WriteCharPtr(buff, 0, iWriteBitSize, bWriteStreamBitSize, bAdjHeader);
        }

        public bool WriteCharPtr(byte[] buff, int iStart, int iWriteBitSize, bool bWriteStreamBitSize, bool bAdjHeader)
        {
            // Guard tag 4 marks raw bytes; ReadCharPtr and ReadStream both expect it.
            if (m_bEnableGuardByte == true)
            {
                _WriteBit(4, 3);
            }
            // Despite its name, this holds the capacity in bits, capped at int.MaxValue.
            uint nByteAvailable = m_iAllocSizeInBit;
            if (nByteAvailable > 2147483647)
            {
                nByteAvailable = 2147483647;

            }
            // Reserves room for the payload bits plus 31 bits of size field and 8 bits of
            // alignment slack, whether or not those are actually written.
            if (m_nPosInBit + iWriteBitSize + 31 + 8 > nByteAvailable)
            {
                GUtDebug.Print(string.Format("GUtMemoryStream write warning GUtMemoryStream WriteStream overflow"));
                this.SetLastError(1);
                return false;
            }
            if (bWriteStreamBitSize == true)
            {
                // Optional 31-bit count of payload bits. ReadStream reads it when called with -1,
                // and ReadStreamSize can return it.
                _WriteBit((uint)iWriteBitSize, 31);
            }
            // The copy starts at the byte that contains the cursor. With bAdjHeader, the cursor
            // first moves up to the next byte boundary.
            uint nPosByte = this.GetPosBit() >> 3;
            if (bAdjHeader)
                nPosByte = (uint)this.AdvanceToNearestByteBoundary();

            // Whole bytes are copied, rounded up: 13 bits copy 2 bytes. The cursor still advances
            // by exactly 13 bits, so the next value starts inside the last copied byte.
            int bytelen = (iWriteBitSize + 7) >> 3;
            Array.Copy(buff, iStart, this.m_pcBuf, nPosByte, bytelen);
            this.m_nPosInBit += (uint)iWriteBitSize;
            this.m_iSizeInBit = this.m_nPosInBit > this.m_iSizeInBit ? this.m_nPosInBit : this.m_iSizeInBit;

            if (m_bEnableGuardByte == true)
            {
                this._WriteBit(GUTSTREAM_TYPE_ENDMARK, 3);
            }
            return true;
        }


        /// <summary>
        /// Reads iLengthByte bytes, starting at the next byte boundary, into the front of buff.
        /// Unlike ReadStream it reads no 31-bit size field, so it pairs with writes made without
        /// one.
        /// </summary>
        public bool ReadCharPtr(byte[] buff, int iLengthByte)
        {
            if (m_bEnableGuardByte == true)
            {
                uint data = 0;
                _ReadBit(ref data, 3);
                if (data != 4)
                {
                    GUtDebug.Print(string.Format("Unmatched data type! Received data format is not of memory stream."));
                    return false;
                }
            }
            // buff must hold at least iLengthByte bytes; otherwise error 1 is set and nothing is
            // read past the tag.
            if (buff.Length < iLengthByte)
            {
                GUtDebug.Print(string.Format("MemoryStream Read warning GUtMemoryStream ReadCharPtr size error"));
                this.SetLastError(1);
                return false;
            }
            uint savePos = this.m_nPosInBit;
            int nPosByte = this.AdvanceToNearestByteBoundary();
            int num = (iLengthByte);

            // Bounds check in whole bytes against the allocation.
            if (nPosByte + num > (m_iAllocSizeInBit >> 3))
            {
                GUtDebug.Print(string.Format("GUtMemoryStream", "Read out of range"));
                return false;
            }
            for (int i = 0; i < num; ++i)
            {
                Array.Copy((this.m_pcBuf), nPosByte, buff, 0, num);
            }
            // Advances by iLengthByte * 8 bits from the aligned position.
            this.m_nPosInBit += (uint)(iLengthByte << 3);
            if (m_bEnableGuardByte && !_CheckEndMark())
            {
                return false;
            }
            return true;
        }

        public bool WriteStream(GUtMemoryStream stream, int iWriteBitSize, bool bWritedStreamBitSize)
        {
            // A negative width, or one larger than the source's written size, is replaced by the
            // full written size.
            if (iWriteBitSize < 0 || iWriteBitSize > stream.GetBitSize())
            {
                iWriteBitSize = (int)stream.GetBitSize();
            }
            // Copies from the source buffer's first byte regardless of the source's cursor, and
            // always aligns this stream to a byte boundary first.
            return WriteCharPtr(stream.GetBuffer(), iWriteBitSize, bWritedStreamBitSize, true);
        }

        public bool ReadStream(ref GUtMemoryStream stream, int iReadBitSize, bool bAdjustReadBitSize)
        {
            if (m_bEnableGuardByte == true)
            {
                uint data = 0;
                _ReadBit(ref data, 3);
                if (data != 4)
                {
                    GUtDebug.Print(string.Format("Unmatched data type! Received data format is not of memory stream."));
                    return false;
                }
            }
            // -1 means the width comes from the 31-bit field the writer stored right after the
            // tag.
            if (iReadBitSize == -1)
            {
                uint uiSize = 0;
                _ReadBit(ref uiSize, 31);
                iReadBitSize  = (int)uiSize;
            }
            // The destination's capacity in bits must hold the data; otherwise error 1 is set and
            // nothing is copied.
            if (stream.AllocSize() < (uint)iReadBitSize)
            {
                GUtDebug.Print(string.Format("MemoryStream Read warning GUtMemoryStream ReadStream overflow"));
                this.SetLastError(1);
                return false;
            }
            uint savePos = this.m_nPosInBit;
            // Aligns to the next byte. With bAdjustReadBitSize, the skipped padding bits are
            // subtracted from the width: a cursor at bit 29 moves to 32, taking 3 bits off
            // iReadBitSize.
            int nPosByte = this.AdvanceToNearestByteBoundary();
            if (bAdjustReadBitSize == true)
            {
                iReadBitSize -= (int)(this.m_nPosInBit - savePos);
            }

            // Byte count rounded up: 13 bits copy 2 bytes.
            int nNum = (iReadBitSize + 7) >> 3;

            if (nPosByte + nNum > (m_iAllocSizeInBit >> 3))
            {
                GUtDebug.Print(string.Format("GUtMemoryStream", "Read out of range"));
                return false;
            }

            // Bytes land at the start of the destination buffer, overwriting it from index 0.
            for (int i = 0; i < nNum; ++i)
            {
                stream.GetBuffer()[i] = this.m_pcBuf[i + nPosByte];
            }
            this.m_nPosInBit += (uint)iReadBitSize;
            // The destination ends with both its cursor and its data size at the width read. It
            // must be rewound with Seek before its contents are read.
            stream.m_nPosInBit = (uint)iReadBitSize;
            stream.m_iSizeInBit = stream.m_nPosInBit;

            if (m_bEnableGuardByte && !_CheckEndMark())
            {
                return false;
            }
            return true;
        }

        public bool ReadLongLong(ref long nInt, int nTotalBitCnt, bool bSign)
        {
            // Guard tag 1 marks a long, as written by WriteLongLong.
            if (m_bEnableGuardByte == true)
            {
                uint data = 0;
                _ReadBit(ref data, 3);
                if (data != 1)
                {
                    GUtDebug.Print("Read Error! Unmatched data type! Received data format is not of integer.");
                    return false;
                }
            }
            if (m_bEnableGuardByte == true)
            {
                uint iBitCntTotalVerify = 64;
                // Widths up to 64 are accepted here, and the stored 7-bit width must match.
                if (nTotalBitCnt > 64)
                {
                    GUtDebug.Print("Read Error! The Total bitcnt is large then 32");
                    return false;
                }
                _ReadBit(ref iBitCntTotalVerify, 7);
                if (iBitCntTotalVerify != nTotalBitCnt)
                {
                    GUtDebug.Print("Read Error! The iBitCnt is not equal to nTotalBitCnt");
                    return false;
                }
            }

            uint y = 0;
            uint x = 0;
            bool ret = false;
            // Fields wider than 32 bits are read high part first: for n = 40, 8 high bits and then
            // 32 low bits, matching WriteLongLong's order.
            int iHighBit = nTotalBitCnt - 32;
            if (iHighBit > 0)
            {
                ret = this._ReadBit(ref y, iHighBit);
            }
            if (nTotalBitCnt > 32)
            {
                ret = this._ReadBit(ref x, 32);
            }
            else
            {
                ret = this._ReadBit(ref x, nTotalBitCnt);
            }
            // Recombines the halves; for n of 32 or less the high part stays 0.
            nInt = ((long)y << 32) + x;
            if (nTotalBitCnt != 64 && bSign == true)
            {
                // Removes the signed offset 2^(n-1) for widths below 64.
                nInt = nInt - (long)(2L << ((nTotalBitCnt - 2) & 63));
            }

            if (m_bEnableGuardByte && !_CheckEndMark())
            {
                return false;
            }
            return ret;
        }
        public bool WriteLongLong(long nInt, int nTotalBitCnt, bool bSign)
        {

            // Same offset scheme as WriteInteger, using 64-bit arithmetic: n = 40 adds 2^39.
            if (nTotalBitCnt < 64)
            {
                if (bSign == true)
                {
                    nInt += (2L << ((nTotalBitCnt - 2) & 63));
                }

                // Values that do not fit in n bits after the offset are refused with error 5
                // before any bits are written.
                if ((ulong)nInt > BitHelper.BitMaskN64[nTotalBitCnt] || nInt < 0)
                {
                    uint nBitLen = CountBitLen64((ulong)nInt);
                    if (bSign == true)
                    {
                        nInt -= (2L << ((nTotalBitCnt - 2) & 63));
                    }

                    GUtDebug.Print("LONGLONG writing error  couldn't wirte with  bit length() \n");
                    this.SetLastError(5);
                    return false;
                }
            }
            if ((ulong)nInt > BitHelper.BitMaskN64[nTotalBitCnt] || (nInt < 0 && nTotalBitCnt != 64))
            {
                GUtDebug.Print(string.Format("LONGLONG writing error {0} bits is insufficient for writing a longlong {1} \n",
                    nTotalBitCnt, nInt));
                this.SetLastError(5);
                return false;
            }
            if (m_bEnableGuardByte == true)
            {
                // Guarded framing is tag 1, then the 7-bit width, the payload halves, and the end
                // mark.
                this._WriteBit(1, 3);
            }
            if (m_bEnableGuardByte == true)
            {
                this._WriteBit((uint)nTotalBitCnt, 7);

            }
            bool ret ;
            // Splits the value into 32-bit halves. The high half is stored in n - 32 bits and the
            // low half in 32, or only the low half in n bits when n is 32 or less.
            int HighDec=(int)((nInt>>32)&(long)0X0FFFFFFFF);
            int LowDec = (int)(nInt & (long)0X0FFFFFFFF);
            int iHighBit = nTotalBitCnt-32;
            if(iHighBit>0)
            {
                ret = _WriteBit((uint)HighDec, iHighBit);
            }
            if (nTotalBitCnt > 32)
            {
                ret = _WriteBit((uint)LowDec, 32);
            }
            else
            {
                ret = _WriteBit((uint)LowDec, nTotalBitCnt);
            }
            if (m_bEnableGuardByte == true)
            {
                this._WriteBit(GUTSTREAM_TYPE_ENDMARK, 3);
            }
            return ret;
        }

        /// <summary>
        /// Rounds the cursor up to a multiple of 8 and returns the byte index: bit 13 moves to bit
        /// 16 and returns 2, while an aligned cursor stays put. Returns -1 without moving if
        /// rounding would pass the allocation.
        /// </summary>
        public int  AdvanceToNearestByteBoundary()
        {
            uint nPosByte = (uint)(this.m_nPosInBit + 7) >> 3;
            uint nPosBit = nPosByte << 3;

            if (nPosBit > this.m_iAllocSizeInBit)
            {
                return -1;
            }
            this.m_nPosInBit = nPosBit;
            return (int)nPosByte;
        }

        public uint AllocSize()
        {
            return this.m_iAllocSizeInBit;
        }

        /// <summary>
        /// Reports 0 when the cursor lies past the allocation.
        /// </summary>
        public uint GetPosBit()
        {
            if (this.m_nPosInBit > m_iAllocSizeInBit)
            {
                return 0;
            }
            return this.m_nPosInBit;
        }

        /// <summary>
        /// Truncates, so a cursor inside a byte reports that byte's index.
        /// </summary>
        public uint  GetPosByte()
        {
            return (this.m_nPosInBit >> 3);
        }
        public uint GetBitSize()
        {
            return this.m_iSizeInBit;
        }
        public byte[] GetBuffer()
        {
            return this.m_pcBuf;
        }
        /// <summary>
        /// Positions must be below the allocation. bReset also truncates the recorded data size to
        /// the new position, dropping anything after it from GetBitSize.
        /// </summary>
        public bool Seek(int iPosBit, bool bReset)
        {
            if (iPosBit >= m_iAllocSizeInBit)
            {
                return false;
            }
            this.m_nPosInBit = (uint)iPosBit;
            if (bReset == true)
            {
                this.m_iSizeInBit = this.m_nPosInBit;
            }
            return true;
        }


        /// <summary>
        /// Reads the 31-bit size field written by WriteCharPtr; no guard tag is read first. With
        /// bRestorePos the cursor is put back, so the value is only peeked.
        /// </summary>
        public uint ReadStreamSize(bool bRestorePos)
        {
            if (bRestorePos == true)
            {
                uint rememberPos = this.GetPosBit();
                uint ret = 0;
                _ReadBit(ref ret, 31);
                this.Seek((int)rememberPos, false);
                return ret;
            }
            else
            {
                uint ret = 0;
                _ReadBit(ref ret, 31);
                return ret;
            }
        }
        /// <summary>
        /// Replaces the buffer through _AllocateMemory; the cursor and data size are left as they
        /// were.
        /// </summary>
        public void CreateBuffer(int iSizeByte)
        {
            _AllocateMemory(iSizeByte);
        }

        /// <summary>
        /// Points the stream at a caller's array without taking ownership; any current buffer is
        /// dropped without being returned to the pool. Capacity is iByteSize * 8 bits, and the
        /// position and size arguments are in bits.
        /// </summary>
        public void AttachBuffer(byte[] pcBuf, int iByteSize, int iPosInBit, int iSizeInBit)
        {
            string str = string.Empty;
            if (this.m_pcBuf != null)
            {
                str += "GUtMemoryStream: warning, attach buffer with current buffer non-null";
                GUtDebug.Print(str);
                this.m_pcBuf = null;
            }
            this.m_iAllocSizeInBit = (uint)(iByteSize << 3);
            this.m_nPosInBit = (uint)iPosInBit;
            this.m_iSizeInBit = (uint)iSizeInBit;
            if (this.m_iSizeInBit < 0)
            {
                this.m_iSizeInBit = (this.m_iSizeInBit << 3);
            }
            this.m_pcBuf = pcBuf;
            this.m_bReleaseBuffer = false;
        }

        /// <summary>
        /// Marks the whole allocation as data. With bFromStart the allocation is first extended by
        /// the cursor: a cursor at 16 and an allocation of 64 give 80 for both.
        /// </summary>
        public void FixDataSizeFromAlloc(bool bFromStart)
        {
            if (bFromStart == true)
            {
                this.m_iAllocSizeInBit += this.m_nPosInBit;
            }
            this.m_iSizeInBit = this.m_iAllocSizeInBit;
        }

        /// <summary>
        /// Treats every allocated bit as written data.
        /// </summary>
        public void SetDataSizeToAllocSize()
        {
            this.m_iSizeInBit = this.m_iAllocSizeInBit;
        }

        /// <summary>
        /// Hands the array to the caller and zeroes all counters. With m_pcBuf null, Dispose no
        /// longer releases it, so the caller takes over returning it to the pool if it came from
        /// there.
        /// </summary>
        public byte[] DetachBuffer()
        {
            byte[] ptmp = this.m_pcBuf;
            this.m_pcBuf = null;
            this.m_nPosInBit = this.m_iSizeInBit = this.m_iAllocSizeInBit = 0;
            return ptmp;
        }

        /// <summary>
        /// Rounds the data size up to whole bytes: 13 bits gives 2.
        /// </summary>
        public int GetByteSize()
        {
            uint byteSize = (uint)(this.m_iSizeInBit + 7) >> 3;
            return (int)byteSize;
        }

        /// <summary>
        /// Copies everything from the byte that holds the cursor to the end of the allocation into
        /// a new pooled block. The caller owns that block and can return it with ReleaseBuffer.
        /// </summary>
        public byte[] GetHeaderBuffer()
        {
            uint nPosByte = this.m_nPosInBit >> 3;
            uint allocByte = this.m_iAllocSizeInBit >> 3;
            byte[] pBuf = _GUtMemoryBlock.Inst.GetBlock((int)(allocByte - nPosByte));
            Array.Copy(this.m_pcBuf, nPosByte, pBuf, 0, allocByte - nPosByte);
            return pBuf;
        }
        public void ResetSize()
        {
            this.m_iSizeInBit = 0;
        }
        /// <summary>
        /// Clears the cursor and data size but keeps the buffer and its bytes, so the stream can be
        /// written again from the start.
        /// </summary>
        public void Reset()
        {
            this.m_nPosInBit = 0;
            this.m_iSizeInBit = 0;
        }
        /// <summary>
        /// Returns the current buffer to the pool only if it is owned, then takes a fresh pooled
        /// block and marks it owned. The cursor and data size are not reset.
        /// </summary>
        protected void _AllocateMemory(int iSizeBytes)
        {
            if (this.m_pcBuf != null && this.m_bReleaseBuffer == true)
            {
                _GUtMemoryBlock.Inst.ReleaseBlock(this.m_pcBuf);
            }
            this.m_pcBuf = null;
            this.m_pcBuf = _GUtMemoryBlock.Inst.GetBlock(iSizeBytes);
            this.m_iAllocSizeInBit = (uint)(iSizeBytes << 3);
            this.m_bReleaseBuffer = true;
        }

        /// <summary>
        /// Extracts nTotalBitCnt bits starting at the cursor, least significant first, into nInt.
        /// If the read would pass the allocation, it returns false with error 1 and leaves the
        /// cursor unchanged.
        /// </summary>
        protected bool _ReadBit(ref uint nInt, int nTotalBitCnt)
        {
            if (nTotalBitCnt + this.m_nPosInBit > this.m_iAllocSizeInBit)
            {
                GUtDebug.Print("GUtStream _ReadInt() overflow");
                this.SetLastError(1);
                return false;
            }
            int iBitCntRemain = nTotalBitCnt;

            uint nPosBit = this.m_nPosInBit & 7u;
            int nByteContent;
            uint nPos = 0;

            uint nThisRead;
            uint nPosByte = (this.m_nPosInBit >> 3);
            nInt = 0;

            // When the cursor sits inside a byte, that byte's remaining bits are taken first and
            // shifted down to bit 0. For example, with the cursor at bit 5, reading 10 bits takes
            // 3 bits here, then 7 from the next byte shifted left by 3.
            if (nPosBit > 0)
            {
                nByteContent = (this.m_pcBuf[nPosByte] & BitHelper.BitMaskRN8[nPosBit]);
                // When the whole read fits in this byte, the bits above it are masked off too.
                // iBitCntRemain then drops to zero or below, so the loop is skipped.
                if (nPosBit + nTotalBitCnt < 8)
                {
                    nByteContent &= ~BitHelper.BitMaskRN8[nPosBit + nTotalBitCnt];
                }
                nInt = (uint)(nByteContent >> (int)nPosBit);
                nPos += 8 - nPosBit;
                iBitCntRemain -= (int)nPos;
                nPosBit = 0;
                nPosByte++;
            }

            // Each following byte contributes up to 8 low bits, placed above the bits already
            // collected by shifting left by nPos.
            while (iBitCntRemain > 0)
            {
                nByteContent = 0;
                nThisRead = (uint)((iBitCntRemain > 8) ? 8 : iBitCntRemain);
                nByteContent = this.m_pcBuf[nPosByte] & BitHelper.BitBitMaskNPlus1[nThisRead - 1];
                nByteContent <<= (int)nPos;
                nInt |= (uint)nByteContent;
                nPos += nThisRead;
                nPosByte++;
                iBitCntRemain -= (int)nThisRead;
            }
            this.m_nPosInBit += (uint)nTotalBitCnt;
            return true;
        }

        /// <summary>
        /// Stores the low nTotalBitCnt bits of nInt at the cursor, least significant first. If the
        /// write would pass the allocation, it returns false with error 1 and writes nothing.
        /// </summary>
        protected bool _WriteBit(uint nInt, int nTotalBitCnt)
        {
            if (nTotalBitCnt + this.m_nPosInBit > this.m_iAllocSizeInBit)
            {
                GUtDebug.Print("GUtStream _WriteInt() warning overflow");
                this.SetLastError(1);
                return false;
            }
            int iBitCntRemain = nTotalBitCnt;

            uint bitPos = this.m_nPosInBit & 7;
            int bitTemp = 0;
            uint posByte = (this.m_nPosInBit >> 3);

            while (iBitCntRemain > 0)
            {
                // Bits this byte can take: the smaller of the free bits above bitPos and the bits
                // still to write.
                int iBitLeftThisByte = ((8 - bitPos) > iBitCntRemain) ? iBitCntRemain : 8 - (int)bitPos;
                // The mask keeps the byte's bits outside the field being written, so data before
                // the cursor and after the field is preserved.
                byte byteWriteMask = (byte)(BitHelper.BitMastAN[bitPos]
                    | BitHelper.BitMaskRAN[iBitLeftThisByte + bitPos - 1]);

                bitTemp += iBitLeftThisByte;

                // Takes the next slice of nInt. With the cursor at bit 5 and 10 bits to write, the
                // first byte gets bits 0..2 of nInt at positions 5..7, and the next byte gets bits
                // 3..9 at positions 0..6.
                uint nIntLocal = ((nInt & BitHelper.BitMaskN[bitTemp]) >> (bitTemp - iBitLeftThisByte)) << (int)bitPos;
                m_pcBuf[posByte] = (byte)((m_pcBuf[posByte] & byteWriteMask) | (int)nIntLocal);
                posByte++;
                iBitCntRemain -= iBitLeftThisByte;
                bitPos = 0;
            }
            this.m_nPosInBit += (uint)nTotalBitCnt;

            // Keeps the data size at the furthest bit written, so rewriting earlier bits never
            // shrinks it.
            this.m_iSizeInBit = this.m_nPosInBit > this.m_iSizeInBit ? this.m_nPosInBit : this.m_iSizeInBit;
            return true;
        }
        /// <summary>
        /// Consumes 3 bits and fails if they are not the end mark. Every guarded read calls it
        /// after its payload.
        /// </summary>
        protected bool _CheckEndMark()
        {
            uint data = 0;
            _ReadBit(ref data, 3);
            if (data != GUTSTREAM_TYPE_ENDMARK)
            {
                GUtDebug.Print(" GUtStream Read Error!, The iEndMark is not equal to GUTSTREAM_TYPE_ENDMARK");
                return false;
            }
            return true;
        }
        #endregion
    }
    //---------------------------------- Steam-Buffer ---------------------------------
}
