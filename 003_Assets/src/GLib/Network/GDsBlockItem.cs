using System;


namespace GLib.Network
{
    // 给  GDsBlockSystem 管理的 Block 资料，如果 bCopy = false 时，GDsBlockItem 只保留
    // pData 的 bytes array 指针（不复制一份）
    public class GDsBlockItem
    {
        // private
        private int             m_iProcesIdx;           // 处理到第几个 Block
        private byte[]          m_pBuff;
        private int             m_iBuffSize;            // 传入 资料，或准备收取 资料前，先检查 Size
        private int             m_iBlockSize;           // 切割 m_pBuff 为几个 Blocks
        private string          m_sName;
        private bool[]          m_Fills;

        public GDsBlockItem()
        {
            m_pBuff = null;
            m_iBuffSize = 0;
            m_iBlockSize = 0;
            m_iProcesIdx = 0;
            m_Fills = null;
            m_sName = string.Empty;
        }

        // For 要送的资料
        public void Setup(string sName, byte[] pBuff, int iSize, int iBlockSize, bool bCopy)
        {
            m_sName = sName;

            // 为此资料备份一份
            if (bCopy == true && pBuff != null)
            {
                // The buffer gets one byte more than iSize, but m_iBuffSize keeps iSize, so pieces
                // never reach that extra byte.
                Array.Resize(ref m_pBuff, iSize + 1);
                Array.Copy(pBuff, 0, m_pBuff, 0, iSize);

                // 初始化
                m_iProcesIdx = 0;
                m_iBuffSize = iSize;
            }

            // 共享外部传入的指针
            else if (pBuff != null)
            {
                // No copy is made, so later writes to the caller's array show up in the pieces.
                m_pBuff = pBuff;
                
                // 初始化
                m_iProcesIdx = 0;
                m_iBuffSize = iSize;
            }

            // For 收到的资料，创建新的空间等待 FillData 填入收到的 Block 资料
            else
            {
                Array.Resize(ref m_pBuff, iSize + 1);

                // 初始化 持有 BLock 的 index
                m_iProcesIdx = 0;
                m_iBuffSize = iSize;
                // Piece count is the ceiling of iSize / iBlockSize, so iBlockSize must be above
                // zero here. For example, 10 bytes in 4-byte blocks gives 3 pieces.
                Array.Resize(ref m_Fills, (iSize + iBlockSize - 1) / iBlockSize);
            }

            m_iBlockSize = iBlockSize;
        }

        public byte[] GetBuff() { return m_pBuff; }

        /// <summary>
        /// The receiver's Fill uses its own m_iBlockSize, so iBlockSize here must match it.
        /// </summary>
        public bool GetPiece(int iBlockSize, int iSerial, ref byte[] pData, ref int iSize)
        {
            iSize = 0;
            // A serial past the data returns false with iSize left at 0.
            if (iSerial < 0 || iBlockSize * iSerial >= m_iBuffSize)
                return false;

            // 取出第 iSerial 个 block
            int iOffset = iBlockSize * iSerial;
            int iSizeToCopy = iBlockSize;
            // The last piece is clipped. With 10 bytes and block 4, serial 2 starts at offset 8
            // and copies 2 bytes.
            if (iOffset + iSizeToCopy >= m_iBuffSize)
                iSizeToCopy = m_iBuffSize - iOffset;

            // 拷贝发送资料的 iSizeToCopy 到 pData
            Array.Resize(ref pData, iSizeToCopy);
            Array.Copy(m_pBuff, iOffset, pData, 0, iSizeToCopy);

            iSize = iSizeToCopy;

            return true;
        }

        // false 表示 Fill 失败(该 Piece 已存在且不可取代，或资料不足)
        public bool Fill(byte[] pData, int iSize, int iSerial, bool bReplace)
        {
            // 初始化失败（没有 BLockSize），或切出的 Piece index 大于应该有得 Piece 数目
            if (m_iBlockSize < 0 || m_Fills == null || iSerial < 0 || iSerial >= m_Fills.Length)
                return false;

            // 同样的 Piece 已经被 Fill 过
            if (m_Fills[iSerial] == true && bReplace == false)
                return false;

            // 应该要有的 buffer 大小
            int iOffset = m_iBlockSize * iSerial;
            // The stored block size is used, so offsets follow the Setup call.
            int iSizeToCopy = m_iBlockSize;


            if (iOffset + iSizeToCopy >= m_iBuffSize)
                iSizeToCopy = m_iBuffSize - iOffset;

            // 传入的 数目 不如预期资料量
            if (iSize < iSizeToCopy || pData == null || pData.Length < iSizeToCopy)
                return false;

            // 存入该 block, NOTE!!!: 通讯层没有保证顺序和不重送的问题
            m_Fills[iSerial] = true;
            Array.Copy(pData, 0, m_pBuff, iOffset, iSizeToCopy);


            return true;
        }

        /// <summary>
        /// m_Fills is only set up on the receive path of Setup. With zero pieces this returns true.
        /// </summary>
        public bool IsCompleted()
        {
            foreach (bool bFille in m_Fills)
            {
                if (bFille == false)
                    return false;
            }

            return true;
        }

        public int BlockSize() { return m_iBlockSize; }
        public int BufferSize() { return m_iBuffSize; }
        public string Name() { return m_sName; }
    }
}
