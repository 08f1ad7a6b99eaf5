/*
 * Sends and receives framed packets over a non-blocking TCP socket. Outgoing packets are queued on
 * a send channel and are compressed, numbered, encrypted and checksummed as they are written.
 * Incoming packets come through a packet buffer, are checked and decrypted, and are then handed to
 * a receive channel. Every instance adds itself to a static list when it is built, and
 * HandleNetwork is meant to be called repeatedly: it steps connecting sockets through DoConnect,
 * pumps DoSend and DoReceive for connected ones, and drops closed or failed sockets once Delete
 * has marked them released. Encryption keys can be rotated by staging a second encryptor pair,
 * which replaces the current pair once a received packet decrypts with it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Sockets;
using FBSocket = GLib.Socket;


namespace GLib.Network
{
    /// <summary>
    /// Overload-warning state for one direction (one instance for send, one for receive): the limit
    /// on queued bytes, and how much time, in GUtTime.GetTimeStamp units, may build up between
    /// repeated warnings before the socket is closed.
    /// </summary>
    internal class _CWarningLog
    {
        /// <summary>
        /// Timestamp of the last warning; 0 means no warning run is in progress, which marks the
        /// next warning as the first of a run so its gap is not counted.
        /// </summary>
        public long m_tlastWarning;
        public int m_Warnning;
        public int m_iMaxBuffer;
        public short m_TimeWarnningDisconnect;
        /// <summary>
        /// Sum of the gaps between successive warnings in the current run; the code casts each gap
        /// to Int16 before adding it, and compares the sum against m_TimeWarnningDisconnect.
        /// </summary>
        public short m_TimepassWarnningDisconnect;
        public _CWarningLog()
        {
            m_tlastWarning = 0;
            m_Warnning = 0;
            // Compared against the bytes queued in the channel (DoReceive) or queued plus the new
            // packet (Send).
            m_iMaxBuffer = 1024000;    //Default 1024KBytes
            m_TimeWarnningDisconnect = 120; //Default 120 seconds
            m_TimepassWarnningDisconnect = 0;
        }
    }
    //*****************************************************************************
    //class GNwTCPSocket
    //*****************************************************************************

    public class GNwTCPSocket
    {
        /// <summary>
        /// Connection states held in m_nSocketState; HandleNetwork acts only on CLOSED,
        /// NETWORK_FAIL, CONNECTED and CONNECTING and passes over the rest.
        /// </summary>
        public const int SOCKET_STATE_CLOSED = 0;
        public const int SOCKET_STATE_CONNECTED = 1;
        public const int SOCKET_STATE_LISTENING = 2;
        public const int SOCKET_STATE_CONNECTING = 3;
        public const int SOCKET_STATE_WAITIN_UDP_PORTNO = 4;
        public const int SOCKET_STATE_WAITING_CONNECT_ACK = 5;
        public const int SOCKET_STATE_NETWORK_FAIL = 6;
        public const int SOCKET_STATE_CONNECTED_WAITING_RETURN = 7;



        public const int SOCKET_NEW_PORT_START = 7800;
        /// <summary>
        /// Besides its name, this value seeds m_nRecvQueueSize, so DoReceive takes at most 9999
        /// packets per call.
        /// </summary>
        public const int MAX_PORT_AVAILIBLE = 9999;
        public const int SOCKET_RANDOM_TABLE_SEED = 615;
        /// <summary>
        /// DoReceive rejects packet types at or above this, and m_bSendBufFull has this many slots,
        /// but all traffic still goes through channel 0.
        /// </summary>
        public const int SOCKET_CHANNEL_SIZE = 3;
        public const int SOCKET_MAX_SEND_QUEUE_SIZE = 64;
        public const int SOCKET_MAX_RECV_QUEUE_SIZE = 20;
        public const int GNWSOCKET_TWINSOCK_SLICE_SIZE = 1024 * 64;
        public const int GNWSOCKET_TCPSOCK_SLICE_SIZE = 1024 * 64;
        /// <summary>
        /// Key-change states returned by ChangeEncryptorKeyState: NONE after construction or a
        /// reset, WAIT_RESPONSE once a new pair is staged, CHANGED once a received packet has
        /// decrypted with the staged pair.
        /// </summary>
        public const int GNW_CHANGE_ENCRYPT_NONE = (0);
        public const int GNW_CHANGE_ENCRYPT_WAIT_RESPONSE = (1);
        public const int GNW_CHANGE_ENCRYPT_CHANGED = (2);
        public const int GNWTCPDF_RETRANSCNT= (5);       //their default retransCount = 5;
        public const int GNWTCPDF_IDLETIMEOUT = (10);    //their default idleTimeOut = 10;
        public const int GNWTCPDF_MINTIMEOUT = (5);      //their default minTimeOut = 5;
        public const int GNWTCPDF_MAXTIMEOUT = (120);     //their default maxTimeOut = 120;
        public const int GNWTCPDF_BUFFERSIZE = (500 * 1000); //their default bufferSize = 500kB;
        public const int GNWPCTDF_WINDOWSIZE = 8;        //their default windowSize = 8;
        /// <summary>
        /// Status values are powers of two; construction sets m_iStatus to SOCK_CLOSE.
        /// </summary>
        public const int SOCK_NEW = 0;
        public const int SOCK_BIND = 1;
        public const int SOCK_CONNECT = 2;
        public const int SOCK_CLOSE = 4;
        public const int SOCK_ERROR = 8;
        public const int SOCK_CONNECTING = 16;

        private bool m_bCompress;
        private bool m_bEncryption;
        private GUtTimer m_timerConnectRetry;
        private GUtTimer m_timerConnecting;
        private GUtTimer m_SendBufFullTimer;
        /// <summary>
        /// Next outgoing serial number; GetAndUpdateTCPSendSNO keeps it in 1..65530, so a serial of
        /// 0 is never handed out and SendPacket can treat 0 as "not yet prepared".
        /// </summary>
        private int m_nTCPSendSNO;
        /// <summary>
        /// Passed by reference to every Decrypt call, including both attempts during a key change.
        /// </summary>
        private int m_nTCPRecvSNO;
        private int m_nUDPSendSNO;
        private int m_nUDPRecvSNO;
        private int m_nMaxPacketSizeSent;
        private int m_nMinPacketSizeSent;
        private int m_nMaxPacketSizeRecv;
        private int m_nMinPacketSizeRecv;
        private int m_nPacketsSent;
        private int m_nPacketsReceived;
        private int m_nPacketsDecryptErrorUDP;
        private int m_nPacketsDecryptErrorTCP;
        private int m_nPacketsReceivedUDP;
        private int m_nPacketsLost;
        private int m_nTotalBytesSent;
        private int m_nTotalBytesReceived;
        private int m_nDataBytesSent;
        private int m_nDataBytesReceived;
        private int m_nErrorCode;
        private int m_iPacketReSendCnt;
        private int m_iPacketSendCnt;
        private int m_nSendQueueSize;
        private int m_nRecvQueueSize;
        private int m_nLastSocketState;
        private int m_nSocketState;
        /// <summary>
        /// Index into TCP_CONNECT_RETRY_INTERVAL; advances after each failed attempt up to the last
        /// entry, and Close puts it back to 0.
        /// </summary>
        private int m_cNextConnetingInterval;
        /// <summary>
        /// Set only by Delete; HandleNetwork removes a socket from the static list only when this
        /// is true.
        /// </summary>
        private bool m_bSocketReleased;
        private GNwSendChannel[] m_pSendChannel;
        private GNwReceiveChannel[] m_pReceiveChannel;
        /// <summary>
        /// Per-channel flag, set when the send channel reports -7 with nothing written; it starts
        /// m_SendBufFullTimer and is cleared once a send goes through.
        /// </summary>
        private bool[] m_bSendBufFull;
        private bool m_bShowConnectErrMsg;
        private bool m_bBlockMode;
        private int m_nBufferSize;
        /// <summary>
        /// Overall connect timeout in seconds; 0 means no deadline, and DoConnect zeroes it after
        /// it fires so the timeout is reported once.
        /// </summary>
        private float m_fConnectingTimeout;
        private GNwPacketBuffer m_packetBuffer;
        private System.Net.IPEndPoint m_localAddr;
        private System.Net.IPEndPoint m_PeerAddr;
        private GNwEncryptor m_TCPSendEncryptor;
        private GNwEncryptor m_TCPRecvEncryptor;
        /// <summary>
        /// Staged encryptors, non-null only between ChangeEncryptorKey or SwitchEncryptorKey and
        /// the first received packet that decrypts with the staged receive key.
        /// </summary>
        private GNwEncryptor m_pTCPSendEncryptorSecond;
        private GNwEncryptor m_pTCPRecvEncryptorSecond;
        /// <summary>
        /// Deadline of a pending key change as a GUtTime timestamp; any nonzero value puts
        /// _DecryptPacket and DecryptPacket into dual-key mode.
        /// </summary>
        private long m_tChangeEncryptorTimeout;
        private int m_iChangeEncryptKeyState;
        private string m_strLastConnectAddr;
        private int m_nLastConnectPort;
        private _CWarningLog m_wrSend;
        private _CWarningLog m_wrRecv;
        private byte[] m_CompressBuffer;
        private int m_iStatus;
        /// <summary>
        /// Seconds a full send buffer may last before DoSend closes the socket; construction sets
        /// 0, which turns the close off.
        /// </summary>
        private int m_iSendBufFullTimeout;
        private FBSocket m_Socket;

        /// <summary>
        /// Builds an unconnected socket with no OS socket yet; ReuseAddress, Bind or Connect create
        /// one when needed. Both directions get their own encryptor built from the same four fixed
        /// values, so they start with identical key state, and the packet buffer is sized from
        /// nBufferSize.
        /// </summary>
        public GNwTCPSocket(bool bReuseAddr, bool bBLock, int nRetransmitCnt, int nIdleTimeout, int nMinTimeout, int nMaxTimeout, int nBufferSize, int nWindowSize)
        {
            _ConstrutObj();
            m_nBufferSize = nBufferSize;
            uint cache12_1 = 0xABCDEF12;
            uint cache3_1 = 0x829E351A;
            m_TCPSendEncryptor = new GNwEncryptor((int)cache12_1, 5001, (int)cache3_1, 17053);
            m_TCPRecvEncryptor = new GNwEncryptor((int)cache12_1, 5001, (int)cache3_1, 17053);
            m_packetBuffer = new GNwPacketBuffer(GNwPacket.QueueSize(nBufferSize));
        }

        // Created for socket accept
        //
        public GNwTCPSocket(GNwTCPSocket tcpSocket, FBSocket s)
        {
            // Wraps a socket returned by Accept: it takes the buffer size, block mode, compression
            // and encryption flags from the listening socket, reads both endpoints and starts
            // straight in CONNECTED, so the next HandleNetwork pass already pumps it.
            _ConstrutObj();
            m_nBufferSize = tcpSocket.m_nBufferSize;

            uint cache12_1 = 0xABCDEF12;
            uint cache3_1 = 0x829E351A;
            m_TCPSendEncryptor = new GNwEncryptor((int)cache12_1, 5001, (int)cache3_1, 17053);

            m_TCPRecvEncryptor = new GNwEncryptor((int)cache12_1, 5001, (int)cache3_1, 17053);
            m_packetBuffer = new GNwPacketBuffer(GNwPacket.QueueSize(m_nBufferSize));

            // Now copy tcpSocket's settings
            //
            m_bBlockMode = tcpSocket.m_bBlockMode;
            SetBufferSize(m_nBufferSize, m_nBufferSize * 2);
            m_bCompress = tcpSocket.m_bCompress;
            m_bEncryption = tcpSocket.m_bEncryption;

            m_Socket = s;
            _GetLocalAddr();
            _GetPeerAddr();
            SocketState(SOCKET_STATE_CONNECTED);
        }


        /// <summary>
        /// Every constructed socket, added in _ConstrutObj and removed only by HandleNetwork after
        /// Delete.
        /// </summary>
        static System.Collections.Generic.List<GNwTCPSocket> sm_vectorAllSockets = new System.Collections.Generic.List<GNwTCPSocket>();
        /// <summary>
        /// Retry delays in seconds. The index advances after each failed attempt and stops at the
        /// last entry, so the first seven waits are 0.1 s and every later wait is 1 s.
        /// </summary>
        static readonly float[] TCP_CONNECT_RETRY_INTERVAL = {0.1f,0.1f,0.1f,0.1f,0.1f,0.1f,0.1f,1.0f};
        /// <summary>
        /// Eight, the length of the table; DoConnect never lets the index pass its last slot.
        /// </summary>
        readonly int COUNT_RETRY_INTERVAL = TCP_CONNECT_RETRY_INTERVAL.Length;

        /// <summary>
        /// One pass over all sockets. Closed or failed sockets stay listed, and keep reporting
        /// their state to their owners, until Delete marks them released; only then are they
        /// dropped.
        /// </summary>
        public static void HandleNetwork(bool bSend, bool bRecv)
        {
            int sockCount = 0;
            // Iterates over a copy, so removing entries here, or adding sockets through Accept
            // during the pass, does not disturb the loop.
            foreach (GNwTCPSocket sock in sm_vectorAllSockets.ToArray() )
            {
                GNwTCPSocket pSocket = sock;
                int state = pSocket.SocketState();
                switch (state)
                {
                    case SOCKET_STATE_CLOSED:   //For passive close
                    case SOCKET_STATE_NETWORK_FAIL: //network failure
                        #region
                        // Logs the endpoints only for released sockets whose Connect call asked
                        // for error messages.
                        if( state == SOCKET_STATE_CLOSED && pSocket.m_bSocketReleased && pSocket.m_bShowConnectErrMsg)
                        {
                            GUtDebug.Print("GNwTCPSocket::HandleNetwork", string.Format("Socket close, local<{0}:{1}>, peer<{2}:{3}>", pSocket.IP(), pSocket.Port(), pSocket.PeerIP(), pSocket.PeerPort()));
                        }
                        if (pSocket.m_bSocketReleased)
                        {
                            sm_vectorAllSockets.Remove(pSocket);
                            pSocket = null;
                        }
                        #endregion
                        break;

                    case SOCKET_STATE_CONNECTED:
                        ++sockCount;
                        if (bSend != false) { pSocket.DoSend(); }
                        // Rechecked because a send error in DoSend calls OnError, which sets the
                        // state to CLOSED and releases the OS socket.
                        if (bRecv != false && pSocket.SocketState() == SOCKET_STATE_CONNECTED) { pSocket.DoReceive(); }
                        break;
                    case SOCKET_STATE_CONNECTING:
                        // Makes at most one connect attempt, subject to the retry interval, and
                        // may move the state to CONNECTED or NETWORK_FAIL.
                        pSocket.DoConnect();

                        break;

                    default:
                        break;
                }
            }
        }
        public static void ReleaseSockets()
        {
        }

        public static void End()
        {
        }

        /// <summary>
        /// Initialization shared by both constructors. Encryptors and the packet buffer are left
        /// null here and filled in by the caller afterwards. Defaults are encryption on,
        /// compression off and send serial 1.
        /// </summary>
        void _ConstrutObj()
        {
            m_nBufferSize = 0;
            m_fConnectingTimeout = 0.0f;
            m_cNextConnetingInterval = 0;
            m_packetBuffer = null;
            m_bSocketReleased = false;
            m_bShowConnectErrMsg = false;
            m_TCPSendEncryptor = null;
            m_TCPRecvEncryptor = null;
            m_pTCPSendEncryptorSecond = null;
            m_pTCPRecvEncryptorSecond = null;
            m_tChangeEncryptorTimeout = 0;
            m_iChangeEncryptKeyState = GNW_CHANGE_ENCRYPT_NONE;
            m_iSendBufFullTimeout = 0;                    
            m_nTCPSendSNO = 1;            
            m_nTCPRecvSNO = 0;            
            _InitChannels();
            // Registration happens during construction, so even sockets that never connect are in
            // the static list until Delete and a later HandleNetwork pass.
            _AddToAllList(this);
            m_bCompress = false;
            m_bEncryption = true;
            m_timerConnecting = new GUtTimer();
            m_timerConnectRetry = new GUtTimer();
            m_SendBufFullTimer = new GUtTimer();
            m_bSendBufFull = new bool[SOCKET_CHANNEL_SIZE];
            m_wrRecv = new _CWarningLog();
            m_wrSend = new _CWarningLog();
            m_PeerAddr = new System.Net.IPEndPoint(new System.Net.IPAddress(0), 0);
            m_localAddr = new System.Net.IPEndPoint(new System.Net.IPAddress(0), 0);

            m_nDataBytesSent = 0;
            m_nPacketsReceivedUDP = 0;
            m_nPacketsDecryptErrorTCP = 0;
            m_nPacketsDecryptErrorUDP = 0;
            m_nMinPacketSizeSent = 0;
            m_nMaxPacketSizeSent = 0;
            m_nRecvQueueSize = MAX_PORT_AVAILIBLE;

            m_iStatus = SOCK_CLOSE;
        }

        //
        // take out a packet from send buffer and send out
        // if networkdown occurs, the new received packets are discarded
        //
        public int DoSend()
        {
            // Writes queued packets of send channel 0, the only channel _InitChannels creates. A
            // return of -9 (queue overload) closes the socket through OnError. A return of -7 with
            // nothing written marks the buffer full on the first occurrence and closes only after
            // m_iSendBufFullTimeout seconds, if that is set. Any other negative clears the flag.
            // Success after a full period clears the flag and clears error code -7 if it is still
            // the current code. Returns the channel's negative code, or 0.
            int iRet, iChannel;
            int iRealSendSize = 0;

            for (iChannel = 0; iChannel < 1; ++iChannel)
            {
                // Per-call byte budget is 70% of the buffer size; for example, a 500000-byte
                // buffer allows (int)(500000 * 0.7f) = 350000 bytes.
                iRet = m_pSendChannel[iChannel].SendBySocket((int)(m_nBufferSize * 0.7f), ref iRealSendSize);
                if (iRet < 0)
                {
                    if (iRet == -9) //Send Queue Overload
                    {
                        GUtDebug.Print("GNwTCPSocket::_Send() error !", string.Format("Send Packet List too Large , Max Packet list is {0}, IP: {1}", 200, PeerIP()));
                        OnError(iRet);
                    }

                    // Treated as "socket buffer full" only when nothing at all was written in this
                    // call; a partial write counts as progress.
                    if (iRet == -7 && iRealSendSize <= 0)
                    {
                        if (m_bSendBufFull[iChannel] == false)
                        {
                            m_bSendBufFull[iChannel] = true;
                            m_SendBufFullTimer.Reset(false);
                            ErrorCode(-7);
                        }
                        else if(m_iSendBufFullTimeout>0 && m_SendBufFullTimer.Seconds() > m_iSendBufFullTimeout )
                        {
                            GUtDebug.Print("GNwTCPSocket::_Send",
                                string.Format("Full, close send buffer full sockets.Remote machine maybe in heavy process\nIP: {0}, queue size: {1} bytes",
                                    PeerIP(),
                                    m_pSendChannel[iChannel].CalcPacketsSize()
                                    ));
                            OnError(iRet);
                        }
                        // Counts every call that found the buffer still full, as well as the
                        // first.
                        m_iPacketReSendCnt++;
                    }
                    else
                    {
                        // Other failures clear the full flag so a later -7 restarts the timer.
                        m_bSendBufFull[iChannel] = false;
                    }
                    return iRet;
                }
                // Reaching here means the channel accepted the send, so a previously full buffer
                // has drained.
                if (m_bSendBufFull[iChannel] )
                {
                    GUtDebug.Print(string.Format("Send Buffer Flushed, IP: {0}", PeerIP()));
                    m_bSendBufFull[iChannel] = false;

                    if (ErrorCode() == -7)
                    {
                        ErrorCode(0);
                    }
                }
            }

            return 0;
        }
        //
        // read out as much data as possible
        //
        public int DoReceive()
        {
            // Reads packets until m_nRecvQueueSize have been taken or the buffer returns none.
            // Each packet must pass the checksum, decryption, a type below SOCKET_CHANNEL_SIZE and
            // a header no larger than its total size; the first failure stops the loop with a
            // negative code, which is passed to OnError and closes the socket. Errors come out
            // only through OnError and ErrorCode, since the method returns 0.
            int iRet = 0;
            int nPacketsRecv = 0;
            GNwPacket pPacket;
            // The buffer may also set iRet to a negative code when it returns null, which is then
            // handled after the loop.
            while (nPacketsRecv < m_nRecvQueueSize
                && null != (pPacket = m_packetBuffer.Receive(this, ref iRet))
                )
            {
                if (!_CheckPacket(pPacket, ref iRet))
                {
                    break;
                }

                byte nChanel = pPacket.PacketType();

                if (nChanel >= SOCKET_CHANNEL_SIZE)
                {
                    GUtDebug.Print("GNwTCPSocket::_Receive", "PacketType Error \n");
                    ErrorCode(-12);
                    iRet = -12;
                    break;
                }

                if (pPacket.HeaderSize() > pPacket.TotalSize())
                {
                    GUtDebug.Print("GNwTCPSocket::_Receive", string.Format("HeaderSize<{0}> > TotalSize<{1}>", pPacket.HeaderSize(), pPacket.TotalSize()));
                    ErrorCode(-16);
                    iRet = -16;
                    break;
                }

                ++m_nPacketsReceived;
                m_nTotalBytesReceived += (int)pPacket.TotalSize();
                m_nDataBytesReceived += pPacket.DataSize();

                m_nMaxPacketSizeRecv = ((m_nMaxPacketSizeRecv > pPacket.TotalSize()) ? m_nMaxPacketSizeRecv : (int)pPacket.TotalSize());
                // The minimum starts at 0, so the comparison keeps 0 until the next check sets it.
                // Example: the first packet of 40 bytes gives max 40, min 0, then min becomes 40;
                // a later 30-byte packet makes min 30.
                m_nMinPacketSizeRecv = ((m_nMinPacketSizeRecv < pPacket.TotalSize()) ? m_nMinPacketSizeRecv : (int)pPacket.TotalSize());

                if (m_nMinPacketSizeRecv == 0)
                {
                    m_nMinPacketSizeRecv = m_nMaxPacketSizeRecv;
                }

                ++nPacketsRecv;

                byte nOriChannel = nChanel;
                // Every packet is routed to receive channel 0 whatever its type byte; the type was
                // only range-checked above.
                nChanel = 0;
                if (m_pReceiveChannel[nChanel].ProcessPacket(pPacket))
                {

                    GNwPacket p = m_pReceiveChannel[nChanel].GetPacket(false);
                    // Overload check on the receive queue. Example with the default limit of
                    // 1024000: first warning at timestamp 100 (gap not counted), next at 106 adds
                    // 6, and so on; once the sum passes 120 the socket is closed.
                    if (m_pReceiveChannel[nChanel].CalcPacketsSize() > m_wrRecv.m_iMaxBuffer)
                    {
                        long now = GUtTime.GetTimeStamp();
                        int dt = (int)(now - m_wrRecv.m_tlastWarning);
                        bool first = m_wrRecv.m_tlastWarning == 0;
                        // Logs again only if the previous state was not a receive warning or more
                        // than 5 timestamp units have passed, and the gap sum grows only on these
                        // logged warnings.
                        if (m_wrRecv.m_Warnning != -6 || dt > 5)
                        {
                            m_wrRecv.m_tlastWarning = now;
                            m_wrRecv.m_Warnning = -6;
                            GUtDebug.Print("GNwTCPSocket",
                                string.Format("_Recv ({0}:{1}) warning buffer usage: packet size {2:.##} (KB) total recv {3:.##} (KB)", PeerIP(), PeerPort(),
                                m_pReceiveChannel[nChanel].CalcPacketsSize() / 1024f, m_nTotalBytesReceived / 1024f));
                            // The first warning of a run only sets the start time, because the gap
                            // since timestamp 0 is meaningless.
                            if (!first)
                            {
                                m_wrRecv.m_TimepassWarnningDisconnect += (Int16)dt;
                            }

                            if (m_wrRecv.m_TimepassWarnningDisconnect > m_wrRecv.m_TimeWarnningDisconnect)
                            {
                                GUtDebug.Print("GNwTCPSocket",
                                    string.Format("_Recv ({0}:{1}) warning buffer usage: packet size {2} (KB) total recv {3} (KB) disconnected", PeerIP(), PeerPort(),
                                    m_pReceiveChannel[nChanel].CalcPacketsSize() / 1024f, m_nTotalBytesReceived / 1024f));
                                Close();
                            }
                        }
                    }
                    else
                    {
                        // Dropping below the limit ends the run, so the accumulated time starts
                        // over at the next overload.
                        m_wrRecv.m_Warnning = 0;
                        m_wrRecv.m_TimepassWarnningDisconnect = 0;
                        m_wrRecv.m_tlastWarning = 0;
                    }
                }
            }
            if (iRet < 0)
            {
                OnError(iRet);
            }

            return 0;
        }

        bool _CheckPacket(GNwPacket pPacket, ref int nResult)
        {
            // Checksum before decryption: a packet with a bad checksum is never decrypted, and the
            // two failures give distinct codes, -10 and -11.
            if (!pPacket.CheckCheckSum(false))
            {
                GUtDebug.Print("Check CheckSum Error", string.Format("CheckSum Error remote IP {0}:{1}", PeerIP(), PeerPort()));
                ErrorCode(-10);
                nResult = -10;

                return false;
            }

            // With encryption off, packets pass through unchanged after the checksum check.
            if (DoEncryption())
            {
                if (!_DecryptPacket(pPacket))
                {
                    nResult = -11;
                    return false;
                }
            }

            return true;
        }

        bool _DecryptPacket(GNwPacket pPacket)
        {
            // Error 1: neither the current nor the staged key decrypts. Error 2: the current key
            // worked, but the key-change deadline has passed. Error 3: no change pending and the
            // current key failed. Any of these sets ErrorCode -11.
            int ierr = 0;

                if (m_tChangeEncryptorTimeout != 0)
                {
                    // The clone keeps the packet bytes as received, so the staged key can be tried
                    // on them after the current key has been tried on the original.
                    GNwPacket pCopyPacket = pPacket.Clone();
                    if (!pPacket.Decrypt(m_TCPRecvEncryptor, ref m_nTCPRecvSNO, true, false))
                    {

                        // On success the staged pair becomes current as fresh copies, the pending
                        // state is cleared, and the decrypted bytes are copied back into the
                        // caller's packet.
                        if(pCopyPacket.Decrypt(m_pTCPRecvEncryptorSecond, ref m_nTCPRecvSNO, true, false) )
                        {
                            if (m_pTCPSendEncryptorSecond != null)
                            {
                                m_TCPSendEncryptor = new GNwEncryptor(m_pTCPSendEncryptorSecond);
                            }

                            if( m_pTCPRecvEncryptorSecond != null)
                            {
                                m_TCPRecvEncryptor = new GNwEncryptor (m_pTCPRecvEncryptorSecond);
                            }
                            m_tChangeEncryptorTimeout = 0;
                            m_pTCPSendEncryptorSecond = null;
                            m_pTCPRecvEncryptorSecond = null;
                            m_iChangeEncryptKeyState = GNW_CHANGE_ENCRYPT_CHANGED;
                            Array.Copy(pCopyPacket.GetData(), 0, pPacket.GetData(), 0, (int)pPacket.TotalSize());
                        }
                        else
                        {
                            ierr = 1;
                        }
                    }
                    else if (GUtTime.GetTimeStamp() > m_tChangeEncryptorTimeout)
                    {
                        // A packet still readable with the old key after the deadline is refused,
                        // which makes the key change mandatory once the deadline passes.
                        ierr = 2;
                    }
                    pCopyPacket = null;
                }
                else if (!pPacket.Decrypt(m_TCPRecvEncryptor, ref m_nTCPRecvSNO, true, false))
                {
                    ierr = 3;
                }
            

            if (ierr > 0)
            {
                GUtDebug.Print(string.Format("Decrypt Error {0}." , ierr));
                ErrorCode(-11);
                return false;
            }
            return true;
        }

        public int SendPacket(GNwPacket packet, int nOffset)
        {
            // Writes one packet, or the rest of one starting at nOffset, and returns the byte
            // count from FBSocket.Send: 0 when the OS buffer is full, -1 on error.
            int iRet = 0;

            // Serial 0 marks a packet not yet prepared. Compression, numbering and encryption
            // happen in that order, once, so a partly sent packet written again with a nonzero
            // offset is not processed a second time.
            if (packet.SerialNo() == 0)
            {
                //
                // has not been updated
                //
                if (DoCompress())
                {
                    packet.Compress(GetCompressBuffer());
                }

                // The returned serial always lies in 1..65529, so the ushort cast does not
                // truncate it.
                packet.SerialNo((ushort)GetAndUpdateTCPSendSNO());

                if (DoEncryption())
                {
                    packet.Encrypt(m_TCPSendEncryptor);
                }
            }

            // The checksum is computed after encryption, so it covers the bytes actually sent, and
            // it is computed only once per packet.
            if (packet.CheckSum() == 0)
            {
                packet.SetCheckSum();
            }

            int iTotalSize = packet.TotalSize2();
            int iDataSize = packet.DataSize2();
            bool bMustSend = true;
            iRet = m_Socket.Send(packet.GetData(), nOffset, iTotalSize - nOffset);
            if (iRet < 0)
            {
                return iRet;
            }
            // Statistics are counted only when the whole remainder went out. Example: total 100,
            // offset 40, Send returns 60, and 100-40-60 = 0, so the packet is counted; a return of
            // 30 leaves it uncounted.
            if (iTotalSize - nOffset - iRet <= 0)
            {
                ++m_nPacketsSent;
                m_nTotalBytesSent += iTotalSize;
                m_nDataBytesSent += iDataSize;
                m_nMaxPacketSizeSent = ((m_nMaxPacketSizeSent > iTotalSize) ? m_nMaxPacketSizeSent : iTotalSize);
                m_nMinPacketSizeSent = ((m_nMinPacketSizeSent < iTotalSize) ? m_nMinPacketSizeSent : iTotalSize);
                if (m_nMinPacketSizeSent == 0)
                {
                    m_nMinPacketSizeSent = m_nMaxPacketSizeSent;
                }
            }

            return iRet;
        }
        int GetAndUpdateTCPSendSNO()
        {
            // Returns serials 1..65529 and then wraps. Example: with the field at 65529 it returns
            // 65529 and stores 65530; the next call resets to 1, stores 2 and returns 1.
            if (m_nTCPSendSNO >= 65530)
            {
                m_nTCPSendSNO = 1;
            }

            ++m_nTCPSendSNO;

            return m_nTCPSendSNO - 1;
        }

        // set/get compression status
        //
        public bool DoCompress() { return m_bCompress; }
        public void DoCompress(bool cb) { m_bCompress = cb; }

        // set/get encryption status
        //
        public void DoEncryption(bool b) { m_bEncryption = b; }
        public bool DoEncryption() { return m_bEncryption; }

        // this is a callback function called when error occurs
        //
        public void OnError(int iErr)
        {
            // Unlike Close, this does not flush pending data first, and it leaves
            // m_bSocketReleased alone, so the object stays in the static list in state CLOSED.
            SocketState(SOCKET_STATE_CLOSED);
            ResetSocket(false);
        }

        public void Delete()
        {
              // Marks the socket for removal on the next HandleNetwork pass; the channels are not
              // reset here.
              m_bSocketReleased = true;
              if (m_Socket != null)
              {
                  m_Socket.Close();
                  m_Socket = null;
              }
              SocketState(SOCKET_STATE_CLOSED);
              End();
        }
        public void SocketState(int iState)
        {
            // Each call overwrites the previous-state record, even when the state does not change;
            // the blocking loop in Connect sets CONNECTING repeatedly, so the record then also
            // reads CONNECTING.
            m_nLastSocketState = m_nSocketState;
            m_nSocketState = iState;
        }
        public int SocketState()
        {
            return m_nSocketState;
        }
        public bool IsPeerClosed()
        {
            return IsClosed();
        }
        public bool IsClosed()
        {
            return SocketState() == SOCKET_STATE_CLOSED;
        }
        public bool IsConnected()
        {
            return SocketState() == SOCKET_STATE_CONNECTED;
        }
        public bool IsConnecting()
        {
            return SocketState() == SOCKET_STATE_CONNECTING
                || SocketState() == SOCKET_STATE_WAITING_CONNECT_ACK;
        }
        public bool IsNetworkFail()
        {
            return SocketState() == SOCKET_STATE_NETWORK_FAIL;
        }

        public GNwTCPSocket Accept()
        {
            // Only a listening socket accepts. FBSocket.Accept returns null when no connection is
            // waiting, and the new wrapper registers itself in the static list.
            if (SocketState() != SOCKET_STATE_LISTENING)
            {
                return null;
            }
            FBSocket s = m_Socket.Accept();
            if (s == null)
            {
                return null;
            }
            return new GNwTCPSocket(this, s);
        }

        protected void _GetLocalAddr()
        {
            m_localAddr = m_Socket.LocalEndPoint();
        }
        protected void _GetPeerAddr()
        {
            m_PeerAddr = m_Socket.RemoteEndPoint();
        }
        // first do some networking stuff
        // and then try to get one packet from receive buffer
        //

        public GNwPacket Receive(bool bDoNetwork)
        {
            // Optionally runs a receive pass first, then takes the next packet from receive
            // channel 0.
            if (bDoNetwork && DoReceive() == -1)
            {
                return null;
            }
            GNwPacket pkt = m_pReceiveChannel[0].GetPacket(true);
            return pkt;
        }
        public int Receive(byte[] pcData, int iStart, int iMaxLen, bool bTryRecv)
        {
            // Returns -1 once the OS socket has been released, the same code FBSocket.Receive uses
            // for an error or a closed peer; 0 means nothing is waiting.
            if (m_Socket == null)
            {
                return -1;
            }
            return m_Socket.Receive(pcData, iStart, iMaxLen);
        }

        void _ShowErrorMsg(SocketError err)
        {
            GUtDebug.Print(string.Empty,string.Format("Socket Error: {0} ({1})", (int)err, err.ToString()));
        }


        public int Send(GNwPacket packet, byte packetType, bool bFlush, int iTimeLimit)
        {
            packet.PacketType(packetType);
            GNwSendChannel pChannel = m_pSendChannel[0];
            // Queued bytes plus this packet, measured before queuing, are what the overload check
            // below compares against the limit.
            int delt = pChannel.CalcPacketsSize() + (int)packet.TotalSize();
            bool rt = false;

            // The packet is tagged with its type but always goes to channel 0; the method returns
            // 0 when the channel accepted it and -1 otherwise.
            rt = pChannel.Send(packet, 500);

            packet = null;  //We can release it now.
            int iRet = 0;

            if (bFlush)
            {
                iRet = DoSend();
            }

            // A failed flush or an oversized queue starts a warning. ".." in the log marks a flush
            // error and ",," marks an overload.
            if (iRet != 0 || delt > m_wrSend.m_iMaxBuffer)
            {
                long tNow = GUtTime.GetTimeStamp();
                int dt = (int)(tNow - m_wrSend.m_tlastWarning);
                bool first = m_wrSend.m_tlastWarning == 0;
                // Logs and adds to the gap sum at most once per gap of more than 5 timestamp
                // units; the first warning of a run only records its time.
                if (dt > 5)
                {
                    string strWarnMsg = string.Empty;
                        if (iRet != 0)
                        {
                            strWarnMsg += "..";
                        }
                        if ( delt > m_wrSend.m_iMaxBuffer)
                        {
                            strWarnMsg += ",,";
                        }
                    if (!first)
                    {
                        m_wrSend.m_TimepassWarnningDisconnect += (Int16)dt;
                    }

                    m_wrSend.m_tlastWarning = tNow;
                    m_wrSend.m_Warnning = -7;
                    Console.WriteLine(
                        string.Format("GNwTCPSocket _Send warning ({0}:{1}) packet size {2:.00} (KB) total sent {3:.00} (KB) {4}",PeerIP(),PeerPort(),delt/1024f,m_nTotalBytesSent/1024f,strWarnMsg));
                }
                
                // Closing needs both an oversized queue and an accumulated time beyond the limit,
                // so flush errors alone only log. This check runs on every overloaded call, not
                // only on calls that log.
                if(delt > m_wrSend.m_iMaxBuffer &&  m_wrSend.m_TimepassWarnningDisconnect > m_wrSend.m_TimeWarnningDisconnect)
                {
                    Console.WriteLine(
                        string.Format("GNwTCPSocket _Send warning ({0}:{1}) packet size {2:.00} (KB) total sent {3:.00} (KB) disconnected",
                        PeerIP(),PeerPort(),delt/1024f,m_nTotalBytesSent/1024f));
                    Close();
                }

            }
            else
            {
                // A call with no flush error and no overload ends the run, so the time sum starts
                // over.
                m_wrSend.m_Warnning = 0;
                m_wrSend.m_TimepassWarnningDisconnect = 0;
                m_wrSend.m_tlastWarning = 0;
            }

            return rt ? 0 : -1;
        }
        public void ReuseAddress()
        {
            // Creates the OS socket if needed; the option has to be set before Bind to affect it.
            if (m_Socket == null)
            {
                m_Socket = new FBSocket();
            }
            m_Socket.ReuseAddress();
        }

        public bool Bind(string sIP, uint iPort)
        {
            if (m_Socket == null)
            {
                m_Socket = new FBSocket();
            }
            // IPAddress.Parse throws FormatException for text that is not an IP literal. A failed
            // bind returns false and keeps the OS socket.
            if (!m_Socket.Bind(new System.Net.IPEndPoint(System.Net.IPAddress.Parse(sIP), (int)iPort)))
            {
                return false;
            }
            _GetLocalAddr();
            return true;
        }
        public void Listen(int iQueueSize)
        {
            // The state becomes LISTENING only if a socket exists and listen succeeded; otherwise
            // it stays as it was.
            if (m_Socket != null && m_Socket.Listen(iQueueSize))
            {
                SocketState(SOCKET_STATE_LISTENING);
            }
        }
        public void Close()
        {
            
            // Calling it a second time is harmless, because an already closed socket returns at
            // once.
            if (SocketState() == SOCKET_STATE_CLOSED)
            {
                return;
            }

            // One non-blocking flush attempt; anything still queued afterwards is discarded by
            // ResetSocket.
            DoSend();

            SocketState(SOCKET_STATE_CLOSED);
            ResetSocket(false);
            // Resets the retry schedule so the next Connect starts with the short intervals.
            m_cNextConnetingInterval = 0;
         
        }
        public void ResetSocket(bool bClose)
        {
            // Releases the OS socket and clears both channels, dropping any queued packets. Packet
            // counters are zeroed, but byte totals and size extremes are kept (ResetFlowCount
            // clears the byte totals).
            if (m_Socket != null)
            {
                m_Socket.Close();
                m_Socket = null;
            }
            SocketState(SOCKET_STATE_CLOSED);
            m_pSendChannel[0].Reset();
            m_pReceiveChannel[0].Reset();
            m_nPacketsSent = 0;
            m_nPacketsReceived = 0;
            m_nPacketsLost = 0;

        }

        public string PeerIP()
        {
            return m_PeerAddr.Address.ToString(); ;
        }
        public int PeerPort()
        {
            return m_PeerAddr.Port;
        }

        public string IP()
        {
            return m_localAddr.Address.ToString();
        }
        public int Port()
        {
            return m_localAddr.Port;
        }

        public int GetPacketSent()
        {
            return m_nPacketsSent;
        }

        public int GetPacketsReceived()
        {
            return m_nPacketsReceived;
        }
        public int GetPacketsReceivedUDP()
        {
            return m_nPacketsReceivedUDP;
        }

        public int GetPacketsDecryptErrorUDP()
        {
            return m_nPacketsDecryptErrorUDP;
        }
        

        public int GetPacketsDecryptErrorTCP()
        {
            return m_nPacketsDecryptErrorTCP;
        }

        public int GetPacketsLost()
        {
            return m_nPacketsLost;
        }

        // get the total bytes sent after last ResetFlowCount
        //
        public int GetTotalBytesSent()
        {
            return m_nTotalBytesSent;
        }

        // get the total bytes received after last ResetFlowCount
        //
        public int GetTotalBytesReceived()
        {
            return m_nTotalBytesReceived;
        }

        // reset the total byte sent/received after last reset
        //
        public void ResetFlowCount()
        {
            m_nTotalBytesSent = 0;
            m_nTotalBytesReceived = 0;
        }

        public int GetDataBytesSent()
        {
            return m_nDataBytesSent;
        }

        public int GetDataBytesReceived()
        {
            return m_nDataBytesReceived;
        }


        public int GetMaxPacketSizeSent()
        {
            return m_nMaxPacketSizeSent;
        }

        public int GetMinPacketSizeSent()
        {
            return m_nMinPacketSizeSent;
        }

        public int GetMaxPacketSizeRecv()
        {
            return m_nMaxPacketSizeRecv;
        }

        public int GetMinPacketSizeRecv()
        {
            return m_nMinPacketSizeRecv;
        }

        public int GetPacketResendCnt()
        {
            return m_iPacketReSendCnt;
        }

        public int GetAbsPacketSendCnt()
        {
            return m_iPacketSendCnt;
        }

        public void ResetSendCount()
        {
            m_nPacketsSent = 0;
            m_iPacketSendCnt = 0;
            m_iPacketReSendCnt = 0;
        }

        public bool IsSendBufFull()
        {
            if (m_bSendBufFull[0])
            {
                return true;
            }
            return false;
        }
        public int GetSendQueueSize()
        {
            return m_pSendChannel[0].CalcPacketsSize();
        }
        public int GetRecvQueueSize()
        {
            return m_pReceiveChannel[0].CalcPacketsSize();
        }

        public void SetBufferSize(int iSizeBytesSend, int iSizeBytesReceive)
        {
            if (iSizeBytesReceive <= 0)
            {
                iSizeBytesReceive = iSizeBytesSend;
            }
        }

        // error code when having some failure, maybe lack of buffer or packet corrupted
        //
        public int ErrorCode()
        {
            return m_nErrorCode;
        }

        public int ErrorCode(int nErrorCode)
        {
            // Stores the code and returns the new value; DoSend relies on reading it back to clear
            // -7 only if nothing else has replaced it.
            int nLast = m_nErrorCode;
            m_nErrorCode = nErrorCode;
            return m_nErrorCode;
        }

        // Change Encrypted Key after TimeOut.
        //
        public void ChangeEncryptorKey(GNwEncryptor sendEncryptor, GNwEncryptor recvEncryptor, float fTimeout)
        {
            // Stages copies of both encryptors. The current pair keeps working until a received
            // packet fails with it and succeeds with the staged one. The deadline truncates
            // fTimeout, so 2.9 gives now + 2.
            m_pTCPSendEncryptorSecond = null;
            m_pTCPRecvEncryptorSecond = null;
            m_pTCPSendEncryptorSecond = new GNwEncryptor(sendEncryptor);
            m_pTCPRecvEncryptorSecond = new GNwEncryptor(recvEncryptor);
            m_tChangeEncryptorTimeout = GUtTime.GetTimeStamp() + (int)fTimeout;
            m_iChangeEncryptKeyState = GNW_CHANGE_ENCRYPT_WAIT_RESPONSE;
        }

        public void SwitchEncryptorKey(GNwEncryptor sendEncryptor, GNwEncryptor recvEncryptor)
        {
            // Sending switches to the new key at once, and only the receive key is staged. With no
            // staged send encryptor, the switch-over in decryption replaces only the receive key,
            // and the deadline is fixed at 5 timestamp units.
            m_TCPSendEncryptor = new GNwEncryptor(sendEncryptor);
            m_pTCPSendEncryptorSecond = null;
            m_pTCPRecvEncryptorSecond = null;
            m_pTCPRecvEncryptorSecond = new GNwEncryptor(recvEncryptor);
            m_tChangeEncryptorTimeout = GUtTime.GetTimeStamp() + 5;
            m_iChangeEncryptKeyState = GNW_CHANGE_ENCRYPT_WAIT_RESPONSE;
        }

        public int ChangeEncryptorKeyState()
        {
            return m_iChangeEncryptKeyState;
        }

        public void ChangeEncryptorKeyStateReset()
        {
            m_iChangeEncryptKeyState = GNW_CHANGE_ENCRYPT_NONE;
        }

        //overload/flow buffer size warning
        public void OverBufferWarning(Int32 iSizeBytes, Int32 iSecondsDisconnect)
        {
        }

        // get a compress buffer for _Send() to compress packet
        // to speed up the compression, we may use a pre-allocated buffer for itself
        //
        public byte[] GetCompressBuffer()
        {
            // Allocated on first use at m_nBufferSize bytes and reused for every compression
            // afterwards.
            if (m_CompressBuffer == null)
            {
                m_CompressBuffer = new byte[m_nBufferSize];
            }
            return m_CompressBuffer;
        }

        public bool DecryptPacket(GNwPacket pPacket)
        {
            // Same dual-key logic and error codes as _DecryptPacket, for callers outside this
            // class; only the log text differs, and the shorter Array.Copy overload also copies
            // from index 0.
            int ierr = 0;
            if (m_tChangeEncryptorTimeout != 0)
            {
                    GNwPacket pCopyPacket = pPacket.Clone();
                    if (!pPacket.Decrypt(m_TCPRecvEncryptor, ref m_nTCPRecvSNO, true, false))
                    {

                        if (pCopyPacket.Decrypt(m_pTCPRecvEncryptorSecond, ref m_nTCPRecvSNO, true, false))
                        {
                            if (m_pTCPSendEncryptorSecond != null)
                            {
                                m_TCPSendEncryptor = new GNwEncryptor(m_pTCPSendEncryptorSecond);
                            }

                            if (m_pTCPRecvEncryptorSecond != null)
                            {
                                m_TCPRecvEncryptor = new GNwEncryptor(m_pTCPRecvEncryptorSecond);
                            }
                            m_tChangeEncryptorTimeout = 0;
                            m_pTCPSendEncryptorSecond = null;
                            m_pTCPRecvEncryptorSecond = null;
                            m_iChangeEncryptKeyState = GNW_CHANGE_ENCRYPT_CHANGED;
                            Array.Copy(pCopyPacket.GetData(),pPacket.GetData(),(int)pPacket.TotalSize());
                        }
                        else
                        {
                            ierr = 1;
                        }
                    }
                    else if (GUtTime.GetTimeStamp() > m_tChangeEncryptorTimeout)
                    {
                        ierr = 2;
                    }
                    pCopyPacket = null;
            }
            else if (!pPacket.Decrypt(m_TCPRecvEncryptor, ref m_nTCPRecvSNO, true, false))
            {
                ierr = 3;
            }

            if (ierr > 0)
            {
                GUtDebug.Print(string.Format("Decrypt Error {0}..", ierr));
                ErrorCode(-11);
                return false;
            }
            return true;
        }

        public int Connect(string pszAddr, int nPort, float fTimeout, bool bBlocking, bool bShowConnectErrMsg)
        {
            // Returns -1 when listening, connected or already connecting, and also from
            // NETWORK_FAIL, which is accepted only after something sets CLOSED again (OnError or
            // ResetSocket).
            if (SocketState() == SOCKET_STATE_LISTENING)
            {
                return -1;
            }

            if (SocketState() == SOCKET_STATE_CONNECTED)
            {
                return -1;
            }
            // The address and port are stored before the CONNECTING check, so they are overwritten
            // even when that check rejects the call.
            m_strLastConnectAddr = pszAddr;
            m_nLastConnectPort = nPort;

            if (SocketState() == SOCKET_STATE_CONNECTING)
            {
                return -1;
            }

            // IPAddress.Parse throws FormatException for text that is not an IP literal; host
            // names are not resolved.
            System.Net.IPAddress peerAddress = System.Net.IPAddress.Parse(pszAddr);
            System.Net.IPEndPoint peerEndPoint = new System.Net.IPEndPoint(peerAddress, nPort);

            if (SocketState() == SOCKET_STATE_CLOSED)
            {
                m_fConnectingTimeout = fTimeout;

                m_strLastConnectAddr = pszAddr;
                m_nLastConnectPort = nPort;

                m_bShowConnectErrMsg = bShowConnectErrMsg;

                // The overall timeout is measured from here; the retry timer is separate and is
                // not reset.
                m_timerConnecting.Reset(false);
                if (bBlocking)
                {
                    SocketState(SOCKET_STATE_CONNECTING);
                    // DoConnect leaves this loop by setting CONNECTED (return 0) or, after the
                    // timeout, NETWORK_FAIL (return -5). With fTimeout of 0 there is no deadline,
                    // so the loop runs until the connection succeeds.
                    while (SocketState() == SOCKET_STATE_CONNECTING)
                    {
                        SocketState(SOCKET_STATE_CONNECTING);
                        DoConnect();
                        GUtTimer.Sleep(1);
                    }

                    if (SocketState() == SOCKET_STATE_NETWORK_FAIL)
                    {
                        return -5;
                    }

                    GUtDebug.Print("GNwTCPSocket : Connected.");

                    return 0;
                }
                
                // Called while the state is still CLOSED, so DoConnect takes its else branch and
                // starts the OS connect directly. Its result does not set the state; a later
                // DoConnect from HandleNetwork finds the socket ready through PollConnect and sets
                // CONNECTED.
                DoConnect();
                SocketState(SOCKET_STATE_CONNECTING);
               
                return 0;
            }

            return -1;
        }

        



        internal int DoConnect()
        {
            // Returns 0 once connected, -5 after the overall timeout (state NETWORK_FAIL), and -1
            // while still trying. Outside CONNECTING it makes a single attempt and leaves the
            // state as it is.
            if (SocketState() == SOCKET_STATE_CONNECTING)
            {
                // Tries again only after the current retry interval has passed since the last
                // failed attempt.
                if (m_timerConnectRetry.Seconds() > TCP_CONNECT_RETRY_INTERVAL[m_cNextConnetingInterval])
                {
                    if (_DoSocketConnect(false) == 0)
                    {
                        SocketState(SOCKET_STATE_CONNECTED);
                        return 0;
                    }
                    // A failed or still pending attempt restarts the retry timer and moves on to
                    // the next, possibly longer, interval.
                    m_timerConnectRetry.Reset(false);
                    if (m_cNextConnetingInterval < COUNT_RETRY_INTERVAL - 1)
                        m_cNextConnetingInterval++;
                }

                // The timeout is checked on every call, whether or not an attempt was made.
                if (m_fConnectingTimeout > 0.0f && m_timerConnecting.Seconds() >= m_fConnectingTimeout)
                {
                    if (m_bShowConnectErrMsg)
                    {
                        GUtDebug.Print("GNwTCPSocket::_Connect()", string.Format("({0}:{1}) Connecting timeout in {2} seconds!",
                                m_strLastConnectAddr, m_nLastConnectPort, m_fConnectingTimeout));
                    }
                    m_fConnectingTimeout = 0.0f;
                    SocketState(SOCKET_STATE_NETWORK_FAIL);
                    return -5;
                }
            }
            else
            {
                _DoSocketConnect(true);
            }

            return -1;
        }

        protected static void _AddToAllList(GNwTCPSocket s)
        {
            // Called from _ConstrutObj, so registration happens before the constructor body sets
            // encryptors and the buffer.
            sm_vectorAllSockets.Add(s);
        }

        protected void _InitChannels()
        {
            // Creates exactly one TCP send channel and one receive channel, each told which socket
            // owns it; the rest of the class indexes only element 0.
            m_pSendChannel = new GNwSendChannel[1];
            m_pSendChannel[0] = new GNwTCPSendChannel();
            m_pSendChannel[0].SetHostSocket(this);

            m_pReceiveChannel = new GNwReceiveChannel[1];
            m_pReceiveChannel[0] = new GNwTCPReceiveChannel();
            m_pReceiveChannel[0].SetHostSocket(this);

        }

        protected int _DoSocketConnect(bool bForceDoConnect)
        {
            // The flag is set to true on entry, so the connect path runs on every call.
            bForceDoConnect = true;

            if (bForceDoConnect)
            {

                System.Net.IPAddress peerAddress = System.Net.IPAddress.Parse( m_strLastConnectAddr );
                System.Net.IPEndPoint peerEndPoint = new System.Net.IPEndPoint( peerAddress , m_nLastConnectPort);

                // A new OS socket is created and its non-blocking connect started only when none
                // exists; if the connect fails at once, the socket is closed and cleared so the
                // next attempt starts fresh.
                if (m_Socket == null)
                {
                    m_Socket = new FBSocket();
                    if (!m_Socket.Connect(peerEndPoint))
                    {
                        m_Socket.Close();
                        m_Socket = null;
                        return -1;
                    }
                }
                // PollConnect returns 0 when connected (the endpoints are then recorded), 1 while
                // in progress (the socket is kept and -1 is returned so the caller retries), and
                // -1 on failure.
                int iRet = m_Socket.PollConnect();
                if (iRet == 0)
                {
                    _GetLocalAddr();
                    _GetPeerAddr();
                    return 0;
                }
                // Only a definite failure drops the socket; a connect still in progress keeps it
                // for the next poll.
                if (iRet < 0)
                {
                    m_Socket.Close();
                    m_Socket = null;
                }
            }
            return -1;
        }
    };
};
