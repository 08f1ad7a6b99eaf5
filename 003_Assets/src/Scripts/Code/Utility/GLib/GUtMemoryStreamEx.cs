/*
 * Wraps the bit stream of GUtMemoryStream so writes do not run out of room. Before each write it
 * checks that at least m_iKeepExtend bytes remain free. If they do not, it swaps the backing array
 * for a larger one from the shared _GUtMemoryBlock pool, copies the old bytes across, returns the
 * old array to the pool, and restores the bit position. Reads pass straight through to the base
 * class, except reading a bool, which runs the same growth check.
 */
using System;
namespace GLib
{
    //------------------------------------------------------------------------
    // public class GUtMemoryStreamEx
    //------------------------------------------------------------------------
    public class GUtMemoryStreamEx : GUtMemoryStream
    {
        /// <summary>
        /// Free-byte margin kept ahead of the write position, and also the amount each growth adds:
        /// 64 * 32 = 2048 bytes, the same as the pool's alignment.
        /// </summary>
        private int m_iKeepExtend;
        public GUtMemoryStreamEx(int iSizeByte) :
            base(iSizeByte)
        {
            m_iKeepExtend = 64 * 32; // 每次Size不够则扩张64*32bytes。
        }
        //------------------------------------------------------------------------
        // public:
        #region 写入
        public override bool Write(bool b) 
        {
            // Grow before delegating, so the base write finds at least 2048 free bytes.
            _CheckAndExtendStream(m_iKeepExtend);
            return base.Write(b); 
        }
        public override bool Write(float f, int iBitCnt = 32)
        {
            _CheckAndExtendStream(m_iKeepExtend);
            return base.Write(f, iBitCnt); 
        }
        public override bool Write(int i, int iBitCnt = 32) 
        {
            _CheckAndExtendStream(m_iKeepExtend);
            return base.Write(i, iBitCnt); 
        }
        public override bool Write(long i, int iBitCnt = 64)
        {
            _CheckAndExtendStream(m_iKeepExtend);
            return base.Write(i, iBitCnt); 
        }
        public override bool Write(string s, int iBitCnt, bool bUnicode = false) 
        {
            _CheckAndExtendStream(m_iKeepExtend);
            return base.Write(s, iBitCnt, bUnicode); 
        }
        public override bool Write(uint i, int iBitCnt = 32) 
        {
            _CheckAndExtendStream(m_iKeepExtend);
            return base.Write(i, iBitCnt); 
        }
        public override bool Write(ulong i, int iBitCnt = 64)
        {
            _CheckAndExtendStream(m_iKeepExtend);
            return base.Write(i, iBitCnt); 
        }
        #endregion

        #region 读取
        
        public override bool Read(ref bool b)
        {
            // Reading a bool runs the growth check as well; this may reallocate the buffer but
            // keeps its contents and position.
            _CheckAndExtendStream(m_iKeepExtend);
            return base.Read(ref b); 
        }
        public override bool Read(ref float f, int iBitCnt = 32)
        {
            return base.Read(ref f, iBitCnt); 
        }
        public override bool Read(ref int i, int iBitCnt = 32)
        {
            return base.Read(ref i, iBitCnt); 
        }
        public override bool Read(ref long i, int iBitCnt = 64)
        {
            return base.Read(ref i, iBitCnt); 
        }
        public override bool Read(ref string s, int iBitCnt, bool bUnicode = false)
        {
            return base.Read(ref s, iBitCnt, bUnicode); 
        }
        public override bool Read(ref uint i, int iBitCnt = 32)
        {
            return base.Read(ref i, iBitCnt);
        }
        public override bool Read(ref ulong i, int iBitCnt = 64)
        {
            return base.Read(ref i, iBitCnt);
        }
        
        #endregion
        //------------------------------------------------------------------------
        // private:
        private void _CheckAndExtendStream(int iKeepByte)
        {
            // AllocSize() counts bits here, so shifting right by 3 gives bytes.
            uint iSize = AllocSize() >> 3;  // <====> convert to bytes
            // Rounds a partial byte up, e.g. a position of 17 bits counts as (17 + 7) >> 3 = 3
            // bytes used.
            uint iCurrentBytes = (GetPosBit() + 7) >> 3;// <====> convert to bytes
            if ((iSize - iCurrentBytes) >= iKeepByte)
            {
                // 空间足够，不需要扩张。
                return;
            }

            // Save the bit position before DetachBuffer, because AttachBuffer needs it to resume
            // at the same bit.
            uint curBit = GetPosBit();
            byte[] pOldBuf = DetachBuffer();
            // Requests the old size plus the margin: a 4096-byte buffer filled to 3000 bytes has
            // 1096 < 2048 free, so 6144 bytes are requested, already a multiple of the pool's 2048
            // alignment.
            byte[] pNewBuf = _GUtMemoryBlock.Inst.GetBlock((int)iSize + iKeepByte);
            // Copies the whole old allocation, not just the bytes in use.
            System.Array.Copy(pOldBuf, 0, pNewBuf, 0, iSize);
            // The pool may queue this array and hand it to another caller, so the stream keeps no
            // reference to it.
            _GUtMemoryBlock.Inst.ReleaseBlock(pOldBuf);
            pOldBuf = null;
            // The capacity passed is the requested size, even when the pool returned a longer
            // array.
            AttachBuffer(pNewBuf, (int)iSize + iKeepByte, (int)curBit, 0);
        }
    }
}
