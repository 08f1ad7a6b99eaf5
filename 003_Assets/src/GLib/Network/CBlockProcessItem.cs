/*
 * Tracks the sending of one named block: its size, a speed value, two byte counters, a send count,
 * a start time and a state. Each value is read and written through an overloaded getter and setter
 * pair. Only the BlockSize setter does more than store a value: it pulls Speed down to the block
 * size.
 */
namespace GLib.Network
{
    class CBlockProcessItem
    {
        /// <summary>
        /// These are the values State(int) expects, and a new item starts in STATE_WAIT.
        /// </summary>
        public const int STATE_WAIT = 0;
        public const int STATE_SENDING = 1;
        public const int STATE_FAIL = 2;

        private string m_sSourceName;
        private int m_iProcessSerial;
        private int m_iBlockSize;
        private int m_iSpeed;
        /// <summary>
        /// Counts bytes for the current round only; ResetSentBytes clears it while m_ByteTotalSent
        /// keeps growing.
        /// </summary>
        private int m_iByteSent;
        private int m_iState;
        public GDsStub TheStub;
        public GDsBlockSystem.FnOnBlockSent OnBlockSent;
        private int m_ByteTotalSent;
        private int m_ByteNeedSend;
        /// <summary>
        /// Taken from GUtTime.GetTimeStamp at construction and replaceable later through
        /// TimeStart(long).
        /// </summary>
        private long m_tStartSend;
        private int m_iSendCount;
        public CBlockProcessItem()
        {
            TheStub = null;
            m_iProcessSerial = 0;
            m_iBlockSize = 0;
            m_iSpeed = 500;
            m_iByteSent = 0;
            m_iState = STATE_WAIT;
            m_ByteTotalSent = 0;
            m_ByteNeedSend = 0;
            m_iSendCount = 0;
            m_tStartSend = GUtTime.GetTimeStamp();
        }

        public string SourceName()
        {
            return m_sSourceName;
        }
        public int ProcessSerial()
        {
            return m_iProcessSerial;
        }
        public int BlockSize()
        {
            return m_iBlockSize;
        }
        public void SourceName(string sSourceName)
        {
            m_sSourceName = sSourceName;
        }

        public void IncProcessSerial()
        {
            m_iProcessSerial++;
        }
        public void BlockSize(int iVal)
        {
            m_iBlockSize = iVal;
            // This only ever lowers speed. BlockSize(300) with the default speed of 500 gives a
            // speed of 300, while BlockSize(1000) leaves it at 500. A later Speed(int) call can
            // still set any value, including one above the block size.
            if (m_iBlockSize < m_iSpeed)
            {
                m_iSpeed = m_iBlockSize;
            }
        }
        public int SendCount()
        {
            return m_iSendCount;
        }
        public void IncSendCount()
        {
            m_iSendCount++;
        }
        public void IncBytesSent(int iVal)
        {
            // Both counters grow together, but only one is reset. Two calls of 200, then
            // ResetSentBytes, then a call of 100 leave ByteSent at 100 and ByteTotalSent at 500.
            m_iByteSent += iVal;
            m_ByteTotalSent += iVal;
        }

        public int ByteSent()
        {
            return m_iByteSent;
        }
        public int ByteTotalSent()
        {
            return m_ByteTotalSent;
        }
        public int ByteNeedSend()
        {
            return m_ByteNeedSend;
        }
        public void ByteNeedSend(int ival)
        {
            m_ByteNeedSend = ival;
        }

        public void Speed(int ival)
        {
            m_iSpeed = ival;
        }

        public int Speed()
        {
            return m_iSpeed;
        }
        public void ResetSentBytes()
        {
            m_iByteSent = 0;
        }
        public long TimeStart()
        {
            return m_tStartSend;
        }
        public void TimeStart(long t)
        {
            m_tStartSend = t;
        }
        public int State()
        {
            return m_iState;
        }
        public void State(int ival)
        {
            m_iState = ival;
        }
    }
}
