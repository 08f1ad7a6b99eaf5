using System;
using System.Collections.Generic;

namespace GLib.Network
{
    /// <summary>
    /// Wraps a lazily created GDsTransportLayerLinkImpl. It packs outgoing messages into one
    /// packet: a 240-bit header reserve, a 16-bit message count, then for each message a 32-bit
    /// next-message address, its virtual address and its body. Incoming packets are unpacked the
    /// same way.
    /// </summary>
    public class GDsTransportLayerLink : IDisposable
    {
        public const int GDS_TRANSPORT_LINKTYPE_LINK = 0;       // Default link type
        public const int GDS_TRANSPORT_LINKTYPE_ACCEPTOR = 1;   // Server link
        public const int GDS_TRANSPORT_LINKTYPE_CONNECTOR = 2;  // Client link

        /// <summary>
        /// 主系統的 TransportLayer 不應該直接啟動 Link , 要透過 TransportLayer 來間接控制
        /// </summary>
        public GDsTransportLayerLink(GDsTransportLayer parent, int iProtocol, int iBufferSizeBytes)
        {
            m_Impl = null;                                      // 實際 TCP/UDP Link
            m_sendGStream = new _GDsPacketStream(0);            // 確保斷線之後的  m_sendGStream != null
            ///////////////////////////////////////////////////////////////////
            m_Parent = parent;                                  // 設定 link 的 Parent
            m_iLinkType = GDS_TRANSPORT_LINKTYPE_LINK;          // 尚未指定 link type
            m_iProtocol = iProtocol;                            // 記錄此 link 為 TCP link or UDP link
            m_addrLocal = new GDsAddress();                     // 尚未指定 local address
            m_addrPeer = new GDsAddress();                      // 尚未指定 peer address
            m_MsgFactory = null;                                // 尚未指定 Message factory
            m_pRecievePacket = null;                            // 目前尚未收到任何 Packet
            m_pSendGPacket = null;                              // 目前尚未指定 send packet
            m_RecieveStream = new GUtMemoryStream(-1);          // 用來讀取 recieve packet 
            m_iBufferSize = iBufferSizeBytes;                   // 記錄 buffer size

            // The send-packet restart below must come after m_iBufferSize and m_sendGStream are
            // set. Passing -1 falls back to m_iBufferSize, and it attaches the packet to
            // m_sendGStream, so moving these lines up would break sends made before Connect.
            m_vadCurrRecv = new GDsVirAddress();

            // 1. Connect 之前呼叫 send 不會當機;
            // 2. Disconnect 之後還是可以 Send Message ! 但是 "不會真正送出 "
            _RestartSendGPacket(-1);
            _RestartSendNGPacket(-1);   // 尚無 non-guaranteed message 功能
        }

        public static bool Run(int iSkip, float fTimePass)
        {
            return GDsTransportLayerLinkImpl.Run(iSkip, fTimePass);
        }

        /// <summary>
        /// 立即啟動 or 關閉封包壓縮機制
        /// </summary>
        public void SetCompress(bool b) { _GetImpl().SetCompress(b); }
        public bool GetCompress() { return _GetImpl().GetCompress(); }

        /// <summary>
        /// 立即啟動 or 關閉封包加密機制
        /// </summary>
        public void SetEncryption(bool b) { _GetImpl().SetEncryption(b); }
        public bool GetEncryption() { return _GetImpl().GetEncryption(); }

        /// <summary>
        /// 設定 Outgoing Buffer over 指定的大小(bytes)warning,
        /// 並且在 iSecondsDisconnect 秒之內還是沒有將資料處理掉的話 , 就將此 Link 狀態設定為 invalid !
        /// </summary>
        public void OverBufferWarning(int iBytes, int iSecondsDisconnect) { _GetImpl().OverBufferWarning(iBytes, iSecondsDisconnect); }

        /// <summary>
        /// Change encryptor key of both incoming and outgoing data.
        /// </summary>
        /// <param name="fTimeout">
        /// if timeout is larger than 0, an Packet will be sended to peer program to change 
        ///    their encryptor key to paired encryptor key.  * Notes: ALL MESSAGES WILL BE 
        ///    LOST IF PEER PROGRAM FAILED TO CHANGE THEIR ENCRYPTION KEY!!!! if timeout 
        ///    is less than or euqals zero, the Master will only change their encryptor key 
        ///    and won't take care if the peer had changed their encryptor.
        /// </param>
        public void ChangeEncryptorKey(GNwEncryptor sendEncryptor, GNwEncryptor recvEncryptor, float fTimeout) { _GetImpl().ChangeEncryptorKey(sendEncryptor, recvEncryptor, fTimeout); }

        /// <summary>
        /// Switch encryptor key of both incoming and outgoing data, recv/send encryptor
        /// key without changing peer encryption key and without pending incoming data until
        /// encryption key match.
        /// </summary>
        public void SwitchEncryptorKey(GNwEncryptor sendEncryptor, GNwEncryptor recvEncryptor) { _GetImpl().SwitchEncryptorKey(sendEncryptor, recvEncryptor); }

        /// <summary>
        /// Returns positive value if peer successfully change their encryptor key. Used to
        /// check if change encryptor key are successful after calling ChangeEncryptorKey(
        /// timeout > 0) 1   : Peer had switched their encryptor. 0   : waiting confirm message
        /// from peer. -1   : Can't get confirmation after time out, encryptor key may not
        /// match after key switch.
        /// </summary>
        public int ResetSwitchEncryptorKeyState() { return _GetImpl().ResetSwitchEncryptorKeyState(); }

        /// <summary>
        /// 傾聽指定的網路位址 , 用於 server 端
        /// </summary>
        public bool BindAndListen(GDsAddress rhs) { return _GetImpl().BindAndListen(rhs); }

        /// <summary>
        /// 送出 非經過封包的 Raw Buffer
        /// NOTING !! 請勿外部使用。主要是為了編寫 GNwSecurity 用的，絕對禁止在無任何與驗證的過程下傳送 RAW Data
        /// 否則很容易受到惡意封包的攻擊。
        /// </summary>
        public bool SendRaw(byte[] pBuffer, int iSize) { return false; }

        /// <summary>
        /// 收取 非經過封包的 Raw Buffer
        /// NOTING !! 請勿外部使用。主要是為了編寫 GNwSecurity 用的，絕對禁止在無任何與驗證的過程下接收 RAW Data !
        /// 否則很容易受到惡意封包的攻擊。
        /// </summary>
        public bool RecvRaw(byte[] pBuffer, int iSize) { return false; }

        /// <summary>
        /// 檢查是否尚有與其他網路實體相連結 , 如果是不可靠網路協定則 return true 
        /// </summary>
        public bool IsConnected() { return _GetImpl().IsConnected(); }

        /// <summary>
        /// 送出訊息，若無送出則會累積一定數量之訊息後一次打包送出，若要強制送出訊息則呼叫 SendingMsg()
        /// </summary>
        /// 
        /// <param name="bGuaranteed">
        /// 是否保證送達 ?
        /// TCP 連線預設使用 guaranteed 傳送訊息，亦即交由連線機制確保訊息送達；
        /// 若使用不可靠CODEC，如 UDP連線，則為不可靠訊息交由連線機制重送達；
        /// non-guaranteed 訊息則不保證送達 , 預設不支援 !
        /// </param>
        public bool SendMsg(GDsMsg msg, bool bGuaranteed)
        {
            // Only guaranteed sending is handled. A non-guaranteed request is never written and
            // always returns false.
            return (bGuaranteed) ? _SendMsg(msg, bGuaranteed, m_sendGStream, true) : false;
        }

        /// <summary>
        /// 針對已經格式化好的資料流送出，格式部套用訊息傳送，直接傳送
        /// </summary>
        public bool SendFormatedStream(GUtMemoryStream stream, GDsVirAddress virAddress)
        {
            // The size is in bits, from the stream's current position to its end.
            int iSize = (int)(stream.GetBitSize() - stream.GetPosBit());
            return _SendStream(stream, virAddress, iSize, m_sendGStream, true, true);
        }

        /// <summary>
        /// 強制送出訊息，分為 guaranteed / non-guaranteed 2 種。若成功則 return true
        /// </summary>
        public bool SendingMsg()
        {
            bool b = _SendingGuaranteedMsg(true, -1);
            return b;
        }

        /// <summary>
        /// 接收訊息 , 若是沒收到訊息 或是 收到但解出來不是訊息 , 再度呼叫 Recv() 時會自動處理 ; 
        /// 若是收到訊息但解不出來則 return null , 再度呼叫 Recv() 時也會自動跳過該封包
        /// </summary>
        public GDsMsg RecvMsg(bool bConstructMsgWithNew, ref bool bError)
        {
            if (!RecvHeader(ref bError)) return null;
            return _ConstrutMsg(m_MsgFactory, bConstructMsgWithNew, ref bError, true);
        }

        /// <summary>
        /// 不收取實體訊息，而是透過呼叫者傳入的 "system type" "msg id" 來回傳 , 
        /// 用以作為協助 GDsFrameRouter 的中繼站用(自動轉換目的地址) 
        /// </summary>
        public bool CheckRecvMsgTypeID(ref int iType, ref int iID)
        {
            // Reads from the current receive position, so it only makes sense after RecvHeader has
            // returned true and before the body is consumed.
            return GDsMsg.ReadMsgTypeID(m_RecieveStream, ref iType, ref iID);
        }

        /// <summary>
        /// 專門負責將此 link 收到的訊息轉送到指定 link , 
        /// 如果 iDestType 與收到訊息的 virtual address 的 dest stub id 相同的話 , 就會將 virtual address 的
        /// dest stub id 清除 !
        /// </summary>
        public int RecvPassToSend(GDsTransportLayerLink pToSned, int iDestType, int iDestID)
        {
            // 取出 message 是否屬於 guaranteed message
            bool bGuaranteed = m_vadCurrRecv.IsGuaranteed();

            // 目前 message 相對於進入點的 bit 偏移量
            m_RecieveStream.AdvanceToNearestByteBoundary();
            // Bits left in the current message body, from the byte-aligned position to the
            // next-message address. For example, an address of 1200 and a position of 560 give 640
            // bits to forward. GDsVirAddress is a reference type, because Dispose sets it to null,
            // so msgSendTo below is the same object as m_vadCurrRecv. ClearDestStub therefore also
            // changes the address reported for the current received message until the next
            // RecvHeader resets it.
            uint iSendBitSize = m_iNextMsgAddr - m_RecieveStream.GetPosBit();

            // 複本一份 virtual address, 用來轉送訊息用
            GDsVirAddress msgSendTo = m_vadCurrRecv;

            // 如果訊息的目的地與 iDestType & iDestID(Message Dispatching 的 dest 設定，而非 link 本身) 一樣的話 , 就清除 message 的目的地設定
            if (iDestType == m_vadCurrRecv.DestStubType())
                msgSendTo.ClearDestStub();

            // 取出此 link 接收的訊息大小 
            int iMsgSize = m_RecieveStream.GetByteSize();

            // 將訊息送出
            if (bGuaranteed == true)
                pToSned._SendStream(m_RecieveStream, msgSendTo, (int)iSendBitSize, pToSned.m_sendGStream, bGuaranteed, true);
            else
            {
                iMsgSize = m_RecieveStream.GetByteSize();
            }

            //與 RecvMsg() 函數之 return value 一致
            return iMsgSize;
        }

        /// <summary>
        /// telnet / UDP
        /// </summary>
        public GDsTransportLayerLink Accept()
        {
            // Calling Accept marks this link as the acceptor, even when no client is waiting.
            m_iLinkType = GDS_TRANSPORT_LINKTYPE_ACCEPTOR;

            GDsTransportLayerLinkImpl pImpl = _GetImpl().Accept();
            if (pImpl != null)
            {
                // The new link inherits the parent, protocol and buffer size of the listening
                // link. Its constructor already prepares an empty send packet.
                GDsTransportLayerLink pClient = new GDsTransportLayerLink(m_Parent, m_iProtocol, m_iBufferSize);
                GDsTransportLayer.Instance.AttachLink(pClient); //로컬리스트에 손님 link 정보 등록
                // Must be set before the address calls below, because GetPeerAddrImpl would
                // otherwise construct an unrelated implementation through _GetImpl.
                pClient.m_Impl = pImpl;
                pClient.m_iLinkType = GDS_TRANSPORT_LINKTYPE_CONNECTOR;
                pClient.SetPeerAddr(pClient.GetPeerAddrImpl());     // client link 與 core（ReferenceObject） 的共伸 data member
                pClient.SetLocalAddr(pClient.GetLocalAddrImpl());   // client link 與 core（ReferenceObject） 的共伸 data member
                // Compression and encryption settings are copied from the listening link to each
                // accepted one.
                pClient.SetCompress(this.GetCompress());            // client link 與 core（ReferenceObject） 的共伸 data member
                pClient.SetEncryption(this.GetEncryption());        // client link 與 core（ReferenceObject） 的共伸 data member
                return pClient;
            }

            return null;
        }

        /// <summary>
        /// telnet UDP
        /// </summary>
        public bool Connect(bool bAsync, float fTimeout, bool bShowConnectErrMsg, bool bCheckAddrAssigned)
        {
            // Connect uses m_addrPeer, so SetPeerAddr must be called first.
            m_iLinkType = GDS_TRANSPORT_LINKTYPE_CONNECTOR;

            bool bSuccess = _GetImpl().Connect(m_addrPeer, bAsync, fTimeout, bShowConnectErrMsg, bCheckAddrAssigned);

            return bSuccess;
        }

        /// <summary>
        /// Telnet UDP
        /// </summary>
        public void Disconnect()
        {
            if (m_Impl != null)
            {
                // Flushes queued guaranteed messages before closing, so they are not lost. Nothing
                // happens when no implementation was ever created.
                SendingMsg();   // Send left over packets and disconnect
                m_Impl.Disconnect();
            }
        }

        /// <summary>
        /// 檢查目前 Send Buffer 是否滿了 ? 預設不打算實作
        /// </summary>
        public bool IsSendBufFull()
        {
            if (m_Impl != null)
                return m_Impl.IsSendBufFull();
            return false;
        }

        public int GetSendQueueSize()
        {
            if (m_Impl != null)
                return m_Impl.GetSendQueueSize();
            return 0;
        }

        public int GetRecvQueueSize()
        {
            if (m_Impl != null)
                return m_Impl.GetRecvQueueSize();
            return 0;
        }

        /// <summary>
        /// Client角色。欲連接至伺服器位址，設定實體訊息傳送對象 ! 配合 Connect() 使用
        /// Server 角色。Core 內Biding IP:PORT , 欲設定New Link 之Remote IP:PORT ，配合 Accept() 使用
	    /// </summary>
        public void SetPeerAddr(GDsAddress rhs) { m_addrPeer = new GDsAddress(rhs); }
        public GDsAddress GetPeerAddr()         { return m_addrPeer; }

        /// <summary>
        /// Core角色。欲與指定之 Client:Port 連接，配合 BindAndListen() 使用
        /// Client欲與訊息來源點通訊，實體訊息傳送對象。除了TCP Server 必須明確指定，Client 可透過 A.3 或 B1.3 方式省略指定
        /// </summary>
        public void SetLocalAddr(GDsAddress rhs) { m_addrLocal = new GDsAddress(rhs); }
        public GDsAddress GetLocalAddr() { return m_addrLocal; }

        /// <summary>
        /// Both address getters create the implementation if it does not exist yet.
        /// </summary>
        public GDsAddress GetPeerAddrImpl() { return _GetImpl().GetPeerAddr(); }
        public GDsAddress GetLocalAddrImpl() { return _GetImpl().GetLocalAddr(); }

        /// <summary>
        /// 設定訊息集合工廠
        /// </summary>
        public void SetMsgFactory(GDsSerializableFactory p) { m_MsgFactory = p; }

        /// <summary>
        /// 本 Link 的通訊方式
        /// </summary>
        public int Protocol() { return m_iProtocol; }

        /// <summary>
        /// 檢查本地端是否是已經有設定 ip/pport [ 當呼叫 BindAndListen(), 或是呼叫 Connect() 之前 ]
        /// NOTE : Connect() 不會自行指定 local address , 除非指定 port = DS_PORT_AUTOCHOOSE = 1
        /// 同時自動指定 ip 1.若 client 尚未執行 Connect(), 就先 assign 好 ip port 之（GDsAddress）資料
        /// </summary>
        /// <param name="m_addrLocal">
        /// client 自行決定使用的 ip port 預設值：0.0.0.0:0 代表 ip port 都由 client 來決定 
        /// </param>
        public bool IsLocalAddressAssigned() { return m_addrLocal.IsAssigned(false); }

        /// <summary>
        /// 檢查遠端是否已經有設定 ip/pport 		
        /// </summary>
        public bool IsDestAddressAssigned() { return m_addrPeer.IsAssigned(false); }

        /// <summary>
        /// 把 send buffer recv buffer send packet return 到 memory poll
        /// 先判斷型態若是 runtime or core 則 clear their outgoing / incoming buffer
        /// 若是則 Clear waiting for send outgoing buf/recv buffer and all memory pool ptrs)
        /// 若是 network link 則會 鎖住所有 link
        /// 若是 message 則清空 送出與收到之 buffer
        /// 會先執行 auto_disconnect ; 會先 Disconnect , 但是 Disconnect 會先送出 message , 所以不應該丟給他, 應該要先清理訊息再 disconnect
        /// 每當 client 與 server 重新 connect 時要呼叫它 
        /// </summary>
        public void Reset()
        {
            if (m_Impl != null)
                m_Impl.Reset();
        }

        public int GetSendPacket()
        {
            if (m_Impl != null)
                return m_Impl.GetSendPacket();
            return 0;
        }

        /// <summary>
        /// Reset send packet count of link internal counter
        /// </summary>
        public void ResetSendCount()
        {
            if (m_Impl != null)
                m_Impl.ResetSendCount();
        }

        public int ErrorCode()
        {
            if (m_Impl != null)
                return m_Impl.ErrorCode();
            return 0;
        }

        public int ErrorCode(int nErrorCode)
        {
            if (m_Impl != null)
                return m_Impl.ErrorCode(nErrorCode);
            return 0;
        }

        public int GetPacketResendCnt()
        {
            if (m_Impl != null)
                m_Impl.GetPacketResendCnt();
            return 0;
        }

        public int GetAbsPacketSencCnt()
        {
            if (m_Impl != null)
                m_Impl.GetAbsPacketSendCnt();
            return 0;
        }

        /// <summary>
        /// 下層檢查是否收到訊息，讀取訊息標頭，若無訊息或訊息不完整時保留現狀，下次收集訊息時繼續處理
        /// RecieveMsgHeader(), 若是收到訊息表示檢查到了訊息標頭，前訊息有將更多資訊記錄下來，此method外部之其他引用將會返回
        /// 若無則return ; 若已有訊息則return true by RecvMsg(bool*, "此變數傳第 n 個 mes*sage id") return 給外面訊息 ! 若沒有訊息則外面的 bool 會為1
        /// </summary>
        public bool RecvHeader(ref bool bError)
        {
            // high level 的 Recv() 尚未有機會接收任何一個 packet 時
            if (m_pRecievePacket == null)
            {
                // Pulls a new packet only when none is being unpacked. Otherwise reading continues
                // with the next message of the packet already held.
                m_pRecievePacket = _GetImpl().Recv();
                if (m_pRecievePacket == null) return false;

                // m_RecieveStream.AttachBuffer(byte[], iDataByteSize(可修改 iAllocSize), iHeadBitCount=240, guardMsg=0)
                m_RecieveStream.AttachBuffer(
                    m_pRecievePacket.GetData(),
                    (int)m_pRecievePacket.TotalSize() - 30,
                    GNwPacket.PACKET_HEADER_RESERVE_BITS,
                    0);
                // The data size is TotalSize() minus 30 bytes, and 30 bytes is 240 bits, the
                // header reserve the stream skips.
                m_RecieveStream.FixDataSizeFromAlloc(true); // 強迫 m_RecieveStream 的 allocate bits 與 datasize 相同並且使 m_bFixDataSizeFromAlloc 為 true

                // 讀取 packet 中內含了多少筆 message
                m_RecieveStream.Read(ref m_iNumRecievePacketMsg, GDsMsg.GDS_MSG_PACKET_MSG_COUNT_BITS);    // 16 Bits
                // A packet with a zero count is released at once, so the next call pulls a fresh
                // packet instead of reading garbage addresses.
                if (m_iNumRecievePacketMsg < 1)
                {
                    m_RecieveStream.DetachBuffer();
                    m_pRecievePacket = null;
                    return false;
                }

                // Index of the message being read. It counts from 1 and is compared with the
                // packet's count in EndRecvMsg.
                m_iNumCurRecievePacketMsg = 1;
            }

            m_RecieveStream.Read(ref m_iNextMsgAddr, GDsMsg.GDS_MSG_PACKET_NEXT_MSG_ADDR_BITS); //32Bit
            // The stored address is relative to the end of the header reserve. Adding the reserve
            // turns it into an absolute bit position in m_RecieveStream.
            m_iNextMsgAddr += (uint)GNwPacket.PACKET_HEADER_RESERVE_BITS; //240Bit

            m_iCurrMsgAddr = m_RecieveStream.GetPosBit();

            // virtual address 是為了 middle ware 設計而存在的 , 它不具備可縮減性
            m_vadCurrRecv.Reset();  // 原本 m_VirAddrRecv 中所存的 dest stub/ dest channel 資訊可能已經在上次的 recv 中修改過了
            // Reset is needed because ClearDestStub or earlier reads may have left fields that
            // SerializeFrom would not overwrite.
            m_vadCurrRecv.SerializeFrom(m_RecieveStream);
            bError = false;
            return true;
        }

        public GDsMsg RecvMsg(GDsSerializableFactory pFactory,
            bool bConstructMsgWithNew, ref bool bError)
        {
            return _ConstrutMsg(pFactory, bConstructMsgWithNew, ref bError, false);
        }

        /// <summary>
        /// Called after successfully read a message
        /// </summary>
        public bool EndRecvMsg(bool bToNext)
        {
            // 如果不要求瀏覽下個訊息的話 , 就快速跳到下個訊息
            if (bToNext) m_RecieveStream.Seek((int)m_iNextMsgAddr, true);

            // With bToNext false, the caller must have consumed the message exactly. Any
            // difference from the next-message address means SerializeFrom and SerializeTo
            // disagree, and the rest of the packet is dropped.
            uint iNowPosBit = m_RecieveStream.GetPosBit();

            // 檢查該訊息是否正常結束
            if (m_iNextMsgAddr != iNowPosBit)
            {
                string s = string.Format("Error occur when check message ending position, the size is not match " +
                    "drop this packet, pos should be {0}, now is {1}", m_iNextMsgAddr, iNowPosBit);
                GUtDebug.Print(s);
                m_RecieveStream.DetachBuffer();
                m_pRecievePacket = null;
                m_iNumCurRecievePacketMsg = 1;
                return false;
            }

            // An address past the buffer means the packet is corrupt, so it is dropped rather than
            // read beyond its allocation.
            if (m_iNextMsgAddr > m_RecieveStream.AllocSize())
            {
                string s = string.Format("Error occur when check message next position,");
                GUtDebug.Print(s);
                m_RecieveStream.DetachBuffer();
                m_pRecievePacket = null;
                m_iNumCurRecievePacketMsg = 1;
                return false;
            }

            // Reset Alloc/Data size of incoming packet
            if (m_iNumCurRecievePacketMsg >= m_iNumRecievePacketMsg)
            {
                // After the last message of the packet, the buffer is detached and the packet
                // cleared, so the next RecvHeader receives a new one.
                m_RecieveStream.DetachBuffer();
                m_pRecievePacket = null;
                m_iNumCurRecievePacketMsg = 1;
            }
            else m_iNumCurRecievePacketMsg++;

            return true;
        }

        /// <summary>
        /// Get dest virtual address of current receiving message.
        /// </summary>
        public GDsVirAddress GetCurrMsgDest() { return m_vadCurrRecv; }

        /// <summary>
        /// 設定 Stream Buffer 大小來避免 Buffer overflow , 必須設定比送出的最大的 Message 要大 !
        /// </summary>
        public void SetBufferSize(int iSizeBytes)
        {
            if (m_Impl != null)
                m_Impl.SetBufferSize(iSizeBytes);
        }

        public int GetBufferSize() { return m_iBufferSize; }

        public int GetTotalBytesSent()
        {
            if (m_Impl != null)
            {
                return m_Impl.GetTotalBytesSent();
            }
            return 0;
        }

        public int GetTotalBytesReceived()
        {
            if (m_Impl != null)
            {
                return m_Impl.GetTotalBytesReceived();
            }
            return 0;
        }

        public void ResetFlowCount()
        {
            if (m_Impl != null)
            {
                m_Impl.ResetSendCount();
            }
        }

        public int GetRecvStreamBytes() { return m_RecieveStream.GetByteSize(); }

        /// <summary>
        /// 合併兩個封包
        /// 預設實作於 GDsTransLayerLink 內 static function
        /// </summary>
        public static bool MergePacket(GNwPacket packet1, GNwPacket packet2)
        {
            // Merges packet2's messages onto the end of packet1 and updates packet1's count. It
            // returns false without changing anything when either limit below would be exceeded.
            const uint BIT16_MAX_VALUE = 65535;
            GUtMemoryStream stream1 = new GUtMemoryStream(0);
            GUtMemoryStream stream2 = new GUtMemoryStream(0);

            int i1AllocSize = packet1.AllocateSize();
            int i1DataSize = packet1.DataSize();
            int i2DataSize = packet2.DataSize();

            // packet1 is attached with its whole allocation minus the header, not just its data
            // size, so there is room to append packet2's bytes.
            stream1.AttachBuffer(packet1.GetData(), i1AllocSize - (int)packet1.HeaderSize(), GNwPacket.PACKET_HEADER_RESERVE_BITS, 0);
            stream2.AttachBuffer(packet2.GetData(), i2DataSize, GNwPacket.PACKET_HEADER_RESERVE_BITS, 0);

            uint iCountMsg1 = 0;
            uint iCountMsg2 = 0;
            int iSeekPos = (int)stream1.GetPosBit();
            // Reading the counts also leaves stream2 positioned at the first message, which is
            // what WriteStream copies from.
            stream1.ReadUInteger(ref iCountMsg1, GDsMsg.GDS_MSG_PACKET_MSG_COUNT_BITS);
            stream2.ReadUInteger(ref iCountMsg2, GDsMsg.GDS_MSG_PACKET_MSG_COUNT_BITS); // 已經跳到 message start 的地方

            // Total count is over 2 bytes --> can't merge both packet
            if (iCountMsg1 + iCountMsg2 > BIT16_MAX_VALUE)  // BIT16_MAX_VALUE = 65535
                return false;

            // Please __MUST__ check packet buffer before call data merge method
            if (i1DataSize + i2DataSize + packet1.HeaderSize() > packet1.AllocateSize())
                return false;

            // Data sizes are in bytes and stream positions are in bits. A 100-byte packet1 means
            // appending starts at bit 800.
            stream1.Seek(i1DataSize << 3, false);  // stream位移量是 bit 跟 byte 無關
            stream1.WriteStream(stream2, -1, false);
            stream1.Seek(iSeekPos, false);
            // The combined count is written back over packet1's count field, for example 3 plus 5
            // gives 8.
            stream1.WriteUInteger(iCountMsg1 + iCountMsg2, GDsMsg.GDS_MSG_PACKET_MSG_COUNT_BITS);
            packet1.DataSize(i1DataSize + i2DataSize);
            packet1.SetEOM();
            return true;
        }

        /// <summary>
        /// The finalizer only clears references through Dispose. It does not disconnect the
        /// implementation.
        /// </summary>
        ~GDsTransportLayerLink() { Dispose(); }
        public void Dispose()
        {
            m_pSendGPacket = null;
            m_pSendNGPacket = null;
            m_pRecievePacket = null;
            m_Impl = null;
            m_sendGStream = null;
            m_vadCurrRecv = null;
            m_RecieveStream = null;
        }

        /// <summary>
        /// Dont Use this if possibLe !!
        /// Non-member function for debugging. e.g. check if any serious packet error by reading msg directly
        /// from packet. If packet direct reading are not match at construct msg , problem(packet error) occur.
        /// </summary>
        private void _CheckPacketUsingConstruMsg(GNwPacket packet)
        {
         
        }

        /// <summary>
        /// Dont Use this if possibLe !!
        /// Non-member function for debugging. If any message address conflict, packet error occur.
        /// </summary>
        private void _CheckPacketUsingMsgAddress(GNwPacket packet, int iBitSize)
        {
            // Walks the next-message addresses of a packet and collects them. It stops on a stream
            // read error or when an address equals iBitSize.
            GUtMemoryStream stream = new GUtMemoryStream(0);
            stream.AttachBuffer(packet.GetData(), (int)packet.DataSize(), GNwPacket.PACKET_HEADER_RESERVE_BITS, 0);
            stream.SetDataSizeToAllocSize();

            uint iNextMsgAddr = 0;
            uint iMsgCount = 0;
            stream.Read(ref iMsgCount, GDsMsg.GDS_MSG_PACKET_MSG_COUNT_BITS);

            List<int> arrAddr = new List<int>();
            while (true)
            {
                stream.Read(ref iNextMsgAddr, GDsMsg.GDS_MSG_PACKET_NEXT_MSG_ADDR_BITS);
                arrAddr.Add((int)iNextMsgAddr);
                if (stream.GetLastError(false) != 0)
                    break;
                if (iNextMsgAddr < iBitSize)
                    stream.Seek((int)iNextMsgAddr, false);
                else if (iNextMsgAddr == iBitSize)
                    break;
            }
        }

        /// <summary>
        /// Creates the implementation on first use. Wrappers that call _GetImpl therefore create a
        /// link as a side effect, while wrappers that test m_Impl for null return 0 or false
        /// instead.
        /// </summary>
        private GDsTransportLayerLinkImpl _GetImpl()
        {
            if (m_Impl == null)
                m_Impl = GDsTransportLayerLinkImpl.Construct(m_iProtocol, m_iBufferSize);
            return m_Impl;
        }

        /// <summary>
        /// A size of zero or less means m_iBufferSize. An existing packet is reused with only its
        /// header and position reset, so iNewSize takes effect only when m_pSendGPacket is null.
        /// Callers that need a new size clear it first.
        /// </summary>
        private void _RestartSendGPacket(int iNewSize)
        {
            if (iNewSize <= 0) iNewSize = m_iBufferSize;
            m_iSendGMsgAccumulate = 0;

            if (m_pSendGPacket != null)
            {
                GUtDebug.Print(string.Format("GDsTransportLayerLink::_RestartSendGPacket", "package still in process"));
                m_pSendGPacket.HeaderReset();
                m_pSendGPacket.ResetPos();
            }
            else
            {
                m_pSendGPacket = new GNwPacket(GNwPacket.PacketSize(iNewSize));
                // Every freshly allocated send packet gets MergePacket as its merge delegate.
                m_pSendGPacket.DoPacketMerge = new GNwPacket.FnMergePacket(MergePacket);
            }

            m_sendGStream.AttachBuffer(m_pSendGPacket.GetData(), iNewSize, GNwPacket.PACKET_HEADER_RESERVE_BITS, 0);
            m_sendGStream.ResetSize();
            ((_GDsPacketStream)m_sendGStream).m_packet = m_pSendGPacket;
            // Remembers where the count field sits so _SendingGuaranteedMsg can write the final
            // count there.
            m_iSendGMsgStartPos = m_sendGStream.GetPosBit();

            uint iOne = 0;
            // A zero count is written as a placeholder. It is overwritten with
            // m_iSendGMsgAccumulate just before sending.
            m_sendGStream.WriteUInteger(iOne, GDsMsg.GDS_MSG_PACKET_MSG_COUNT_BITS);
        }

        private void _RestartSendNGPacket(int iNewSize)
        {
        }

        /// <summary>
        /// @param bMyOwnStream 5/19新增: 讓呼叫者可自行決定是否動用 link 本身的stream做特殊處理, 因為新功能支援類似的通道送訊息
        /// </summary>
        private bool _SendMsg(GDsMsg pMsg, bool bGuaranteed, GUtMemoryStream pSendStream, bool bhandleOverflow)
        {
            // 檢查 next packet stream 中還有多大的 stream 空間得以用來放下一個 message
            int iMaxMsgPerSize = pMsg.QueryLastMaxMsgSize();
            // Both values are bit counts. If the largest size this message type has produced does
            // not fit, the packet is flushed first so the message is not split across packets.
            int iReserveSendBitSize = (int)(pSendStream.AllocSize() - pSendStream.GetPosBit());

            // 若空間不夠, 則先把現在的 message packet 用 guaranteed or non-guaranteed 協議送出
            if (iMaxMsgPerSize > iReserveSendBitSize)
            {
                if (bGuaranteed)
                    _SendingGuaranteedMsg(true, -1);
                else
                    _SendingNonGuaranteedMsg(-1);
            }

            uint iLastMsgEndPos = pSendStream.GetPosBit();
            uint iMsgStartPos = iLastMsgEndPos;

            // Writes a placeholder next-message address that is patched once the body's end is
            // known. Addresses are stored relative to the end of the 240-bit header reserve, and
            // RecvHeader adds 240 back. For example, a message spanning bits 256 to 800 is finally
            // stored as 560.
            pSendStream.WriteUInteger(iMsgStartPos - 240u, GDsMsg.GDS_MSG_PACKET_NEXT_MSG_ADDR_BITS);

            //// 訊息的 virtual address 記錄轉折點 : 就是在 next msg addr 之後就記錄 virtual address, 不具縮減性
            //// Set your msg virtual address
            pMsg.GetVirAddrDest().SerializeTo(pSendStream);

            // 寫入訊息
            if (pMsg.GetMsgID() == GDsBasicMessages.GDS_MSG_COMPOSITION_ROUTE_MSG)
            {
                // Route messages are byte-aligned before their body. The receiving side aligns the
                // same way in _ConstrutMsg before reading a route message, so the two must stay in
                // step.
                pSendStream.AdvanceToNearestByteBoundary();
                pSendStream.EnableGuardByte(false);
                pMsg.SerializeTo(pSendStream);
                pSendStream.EnableGuardByte(false);
            }
            else
            {
                pMsg.Serialize(pSendStream);
            }

            if (pSendStream.IsError())
            {
                // buffer overflow , 需要強制傳送後重填一次
                if (pSendStream.GetLastError(true) == (int)GUtStreamError.GUTS_OVER_RUN_ERROR)
                {
                    const bool STREAMER_BUG = true;

                    // 有一些 stream 類型會是 "由上而下" 的讀取 , 在解 buffer 收到訊息時根本不可能發生這種錯誤 
                    if (STREAMER_BUG)
                    {
                        GDsAddress addrRemote = GetPeerAddr();
                        GUtDebug.Print("GDsTransportLayerLink::_SendMsg() warning !",
                            string.Format("Msg: {0} buffer overflow, please try again. remote IP:{1}:{2}",
                            pMsg.MsgName(), addrRemote.IP(), addrRemote.Port()));
                        // Rewinding to the end of the previous message drops the half-written one.
                        // The packet then still holds only complete messages and an unchanged
                        // count.
                        pSendStream.CleanError();
                        pSendStream.Seek((int)iLastMsgEndPos, true);
                        return false;
                    }

                    if (bhandleOverflow == true)
                    {
                        // 透過 ip:port 辨識是哪一個斷線的對象
                        if (m_iOverFlowCount % 200 == 0)
                        {
                            GDsAddress addrRemote = GetPeerAddr();
                            GUtDebug.Print("GDsTransportLayerLink::_SendMsg() warning !",
                                string.Format("Msg: {0} buffer overflow, repack to another packet. remote IP:{1}:{2}",
                                pMsg.MsgName(), addrRemote.IP(), addrRemote.Port()));
                        }
                        // Counts every overflow, so with the modulo test above only the 1st,
                        // 201st, 401st and later overflows are logged.
                        m_iOverFlowCount++; // 只讓 warning message 每 200 次印出一次 盡量不要影響 debug 顯示

                        pSendStream.CleanError();
                        pSendStream.Seek((int)iLastMsgEndPos, true);    // 因為塞不進去 所以先把現有的訊息給送出去

                        // 將之前的資料清掉並重新將訊息存到 packet 準備重送
                        if (bGuaranteed == true)
                        {
                            if (_SendingGuaranteedMsg(true, -1))
                                // 透過都是採用 recursive call
                                return _SendMsg(pMsg, bGuaranteed, pSendStream, false);     //!注意: 這邊的 bhandleOverflow 設成 "false" 避免無窮遞迴 !
                            else GUtDebug.Print("_SendMsg", "Flush buffer fail.."); GUtDebug.Print("_SendMsg Msg didn't send out:", pMsg.MsgName());
                        }
                        else
                        {
                            _SendingNonGuaranteedMsg(-1);
                            return _SendMsg(pMsg, bGuaranteed, pSendStream, false);      //!注意: 這邊的 bhandleOverflow 設成 "false" 避免無窮遞迴 !
                        }
                    }
                    else
                    {
                        GUtDebug.Print("GDsTransportLayerLink::_SendMsg() error !",
                            string.Format("Buffer overflow but can't repack to another packet...(Msg:{0})", pMsg.MsgName()));
                        GUtDebug.Print("_SendMsg", string.Format("Msg:{0} didn't send out", pMsg.MsgName()));
                        pSendStream.CleanError();
                        pSendStream.Seek((int)iLastMsgEndPos, true);
                    }
                }
                else
                {
                    // 其他不明原因錯誤
                    GUtDebug.Print("GDsTransportLayerLink::_SendMsg() error !", string.Format("Msg: {0} write error", pMsg.MsgName()));
                    pSendStream.CleanError();
                    pSendStream.Seek((int)iLastMsgEndPos, true);
                }
                return false;
            }
            else
            {
                // 有正確寫入訊息
                uint iMsgEndPos = pSendStream.GetPosBit();
                // The recorded size spans from the address field through the body, so it includes
                // the 32-bit address and the virtual address, not only the payload.
                pMsg.MsgSize((int)(iMsgEndPos - iLastMsgEndPos));

                // to write "message size"
                pSendStream.Seek((int)iLastMsgEndPos, false);
                // Patches the placeholder with the real end position. This needs the field to be a
                // fixed 32 bits so that rewriting it never shifts the body after it.
                pSendStream.WriteUInteger((iMsgEndPos - 240u), GDsMsg.GDS_MSG_PACKET_NEXT_MSG_ADDR_BITS);

                // telnet the msg cursor back to new message start and done this writing task
                pSendStream.Seek((int)iMsgEndPos, true);
            }

            // Only reached after a complete write. Accumulation and any automatic flush happen
            // here.
            return _HandleSendOver(bGuaranteed);
        }

        /// <summary>
        /// 直接傳送特定 virtual address 與 stream 內容
        /// </summary>
        private bool _SendStream(GUtMemoryStream sourceStream,
            GDsVirAddress addr, int iSize,
            GUtMemoryStream sendStream, bool bGuaranteed, bool bhandleOverflow)
        {
            const float MAX_STREAM_SENDING_TIME = 0.5f;
            GUtTimer timer = new GUtTimer();
            // try_cnt starts at -2. The first three passes flush without sleeping, later passes
            // sleep 0.1 seconds, and Disconnect is requested once try_cnt exceeds MAX_TRY_CNT.
            int try_cnt = -2;
            const int MAX_TRY_CNT = 7;

            // 檢查 buffer 是否夠大到可以容納 SourceStream
            if (iSize > (int)sendStream.AllocSize())
            {
                // iSize is in bits. A payload larger than the whole send buffer forces a bigger
                // packet of (iSize >> 3) + 128 bytes. For example, 80000 bits asks for 10128
                // bytes.
                GUtDebug.Print(
                    string.Format("GDsTransportLayerLink::_SendStream couldn't route/streaming message to remote "
                    + "{0}:{1}, source size is bigger than buffer {2}/{3}",
                    GetPeerAddr().IP(), GetPeerAddr().Port(), (iSize >> 3), (sendStream.AllocSize() >> 3)));

                // 再加上 header size
                int iSizeRequest = (iSize >> 3) + 128;

                // 檢查是否有剩餘未送出的 message
                if (m_iSendGMsgAccumulate != 0)
                {
                    if (bGuaranteed == true)
                        _SendingGuaranteedMsg(true, iSizeRequest);
                    else _SendingNonGuaranteedMsg(iSizeRequest);
                }
                else
                {
                    if (bGuaranteed == true)
                    {
                        // 送出 packet 並重新配置記憶體大小, 之後會詢問記憶體 pool 回收或信的記憶體區塊並 attach 一個足夠大的空間進行保存訊息
                        m_sendGStream.DetachBuffer();
                        // Clearing the packet makes _RestartSendGPacket allocate a new one at the
                        // requested size instead of reusing the smaller one.
                        m_pSendGPacket = null;      // 讓 ref cnt = 0
                        _RestartSendGPacket(iSizeRequest);
                    }
                    else
                    {
                        _RestartSendNGPacket(iSizeRequest);
                    }
                }
            }

            // Waits for room by flushing repeatedly. The loop exits only once the payload fits or
            // the IsConnected check below returns false.
            uint iLastMsgEndPos = sendStream.GetPosBit();
            timer.Reset(false);
            while ((int)sendStream.AllocSize() < (long)iLastMsgEndPos + iSize)
            {
                // 透過時間上限來 check 是否要放棄送這筆訊息 ?
                if (timer.Seconds() > MAX_STREAM_SENDING_TIME)
                {
                    GUtDebug.Print(
                        string.Format("GDsTransportLayerLink::_SendStream couldn't route/streaming message to remote "
                        + "{0}:{1}, in {2:.00} seconds Force disconnect",
                        GetPeerAddr().IP(), GetPeerAddr().Port(), MAX_STREAM_SENDING_TIME));
                    Disconnect();
                }

                // dead lock ! 如果這個連結已經壞了的話 , 怎麼 send 也送不出來
                if (try_cnt > MAX_TRY_CNT)
                {
                    GUtDebug.Print(
                        string.Format("GDsTransportLayerLink::_SendStream couldn't route/streaming message to remote "
                        + "{0}:{1}, in try {2} times Force disconnect",
                        GetPeerAddr().IP(), GetPeerAddr().Port(), MAX_TRY_CNT));
                    Disconnect();
                }

                if (!IsConnected())
                {
                    GUtDebug.Print(
                        string.Format("GDsTransportLayerLink::_SendStream couldn't route/streaming message to remote "
                        + "{0}:{1}, Remote has been disconnected",
                        GetPeerAddr().IP(), GetPeerAddr().Port()));
                    return false;
                }

                // Send timeout message immediately , we will not supply send-cache-able stream
                if (bGuaranteed == true)
                    _SendingGuaranteedMsg(true, -1);
                else
                    _SendingNonGuaranteedMsg(-1);

                iLastMsgEndPos = sendStream.GetPosBit();
                if (try_cnt > 0) GUtTimer.Sleep(0.1f);
                ++try_cnt;
            }

            // The address placeholder and its later patch follow the same 240-bit relative scheme
            // as _SendMsg.
            iLastMsgEndPos = sendStream.GetPosBit();
            uint iMsgStartPos = iLastMsgEndPos;

            // write "message address" (min. size = 32-bit). The address is for indexing next message position
            sendStream.Write(iMsgStartPos - 240u, GDsMsg.GDS_MSG_PACKET_NEXT_MSG_ADDR_BITS);

            //// 訊息的 virtual address 記錄轉折點 : 就是在 next msg addr 之後就記錄 virtual address, 不具縮減性
            //// Set your msg virtual address
            addr.SerializeTo(sendStream);

            // Start hold Endian and do serialize and write msg data , should be enough for all message
            sendStream.EnableGuardByte(false);
            // The copied block is byte-aligned, matching the alignment the receiver applies before
            // reading a route body.
            sendStream.AdvanceToNearestByteBoundary();
            sendStream.WriteCharPtr(sourceStream.GetBuffer(), (int)sourceStream.GetPosByte(), iSize, false, false);
            sendStream.EnableGuardByte(false);

            if (sendStream.IsError())
            {
                if (sendStream.GetLastError(true) == (int)GUtStreamError.GUTS_OVER_RUN_ERROR)
                {
                    // 有一些 stream 類型會是 "由上而下" 的讀取 , 在解 buffer 收到訊息時根本不可能發生這種錯誤 
                    if (bhandleOverflow == true)
                    {
                        GUtDebug.Print(string.Format("GDsTransportLayerLink::_SendMsg() warning ! Msg: {0} buffer overflow, repack to another packet.",
                            "StreamMsg"));
                        sendStream.CleanError();
                        sendStream.Seek((int)iLastMsgEndPos, true);

                        if (bGuaranteed == true)
                        {
                            if (_SendingGuaranteedMsg(true, -1))
                                return _SendStream(sourceStream, addr, iSize, sendStream, bGuaranteed, false); //!注意: 這邊的 bhandleOverflow 設成 "false" 避免無窮遞迴 !
                            else GUtDebug.Print(string.Format("_SendStream", "Flush buffer fail..")); GUtDebug.Print(string.Format("_SendStream", "Route message fail"));
                        }
                        else
                        {
                            _SendingNonGuaranteedMsg(-1);
                            return _SendStream(sourceStream, addr, iSize, sendStream, bGuaranteed, false); //!注意: 這邊的 bhandleOverflow 設成 "false" 避免無窮遞迴 ! 
                        }
                    }
                    else
                    {
                        GUtDebug.Print(string.Format("GDsTransportLayerLink::_SendMsg() error ! Buffer overflow but can't repack to another packet...(Msg:{0})",
                            "StreamMsg"));
                        sendStream.CleanError();
                        sendStream.Seek((int)iLastMsgEndPos, true);
                    }
                }
                else
                {
                    GUtDebug.Print("GDsTransportLayerLink::_SendMsg() error ! Stream write error");
                    sendStream.CleanError();
                    sendStream.Seek((int)iLastMsgEndPos, true);
                }
                return false;
            }

            uint iMsgEndPos = sendStream.GetPosBit();

            // to write "message size"
            sendStream.Seek((int)iMsgStartPos, false);
            sendStream.Write(iMsgEndPos - 240u, GDsMsg.GDS_MSG_PACKET_NEXT_MSG_ADDR_BITS);

            // telnet the msg cursor back to new message start and done this writing task
            sendStream.Seek((int)iMsgEndPos, true);

            return _HandleSendOver(bGuaranteed);
        }

        /// <summary>
        /// 若 _SendMsg() 與 _SendStream() 都成功送出則會跳到這裡做後續處理 !
        /// </summary>
        private bool _HandleSendOver(bool bGuaranteed)
        {
            // Guaranteed messages are flushed at the fill threshold or after 65000 messages. This
            // keeps the count below the 65535 that the 16-bit count field can hold.
            if (bGuaranteed == true)
            {
                m_iSendGMsgAccumulate++;
                if (m_sendGStream.GetByteSize() >= m_sendGStream.AllocSize() * 0.9f)    // 將 allocate size 的 90% 低於 byte size 就強制送
                    return _SendingGuaranteedMsg(true, -1);
                else if (m_iSendGMsgAccumulate >= 65000)    // 16 bit MSG COUNT
                    return _SendingGuaranteedMsg(true, -1);
                return true;
            }
            else
            {
                // not guaranteed message
                m_iSendNGMsgAccumulate++;
                if (m_iSendNGMsgAccumulate >= 65000)    // 16 bit MSG COUNT
                    return _SendingNonGuaranteedMsg(-1);
                return true;
            }
        }

        private GDsMsg _ConstrutMsg(GDsSerializableFactory pFactory,
            bool bConstructMsgWithNew, ref bool bError, bool bWithRouteMsg)
        {
            GDsMsg pMsg = null;
            if (bWithRouteMsg)
            {
                // 偵測是否已經是在給內部 message dispatching system 使用 , 如果是則重新
                // 將 GDS_MSG_SYS_TYPEID_ROUTE_MSG 訊息重新讀入並重構成 GDsMsgRouteMsg 實體
                if ((m_vadCurrRecv.DestStubType() != 0) || (m_vadCurrRecv.VirChannelType() != 0))
                {
                    // 目前 message 相對於進入點的 bit 偏移量
                    m_RecieveStream.AdvanceToNearestByteBoundary();
                    // Route messages take the body as an opaque block of this many bits instead of
                    // deserializing a known type.
                    uint iSendBitSize = m_iNextMsgAddr - m_RecieveStream.GetPosBit();

                    // The route message always comes from m_MsgFactory, not the pFactory argument.
                    // If no factory has been set, this line throws.
                    GDsMsgRouteMsg pRouteMsg = (GDsMsgRouteMsg)m_MsgFactory.Construct(
                        GDsBasicMessages.GDS_MSG_COMPOSITION_ROUTE_MSG, null);
                    if (pRouteMsg != null)
                    {
                        pRouteMsg.SpecifyWriteStreamBitSize(false);
                        pRouteMsg.SpecifySerializeFromBitSize((int)iSendBitSize);
                        pRouteMsg.SerializeFrom(m_RecieveStream);
                        pMsg = pRouteMsg;
                    }
                    else
                    {
                        int iType = (int)GDsBasicMessages.GDS_MSG_CLASS_TYPE_COMPOSITION;   // 0
                        int iID = (int)GDsBasicMessages.GDS_MSG_COMPOSITION_ROUTE_MSG;      // 497
                        GUtDebug.Print(string.Format("GDsTransportLayerLink::RecvMsg() error ! Msg of system Type:{0}, MsgID:{1} not found", iType, iID));
                    }
                }
                else
                {
                    // 讀取此message 完整訊息
                    uint iMsgSizeBits = 0;
                    pMsg = GDsMsg.UnSerialize(m_RecieveStream, pFactory, bConstructMsgWithNew, ref bError, ref iMsgSizeBits);
                }
            }
            else
            {
                // 讀取此message 完整訊息
                uint iMsgSizeBits = 0;
                pMsg = GDsMsg.UnSerialize(m_RecieveStream, pFactory, bConstructMsgWithNew, ref bError, ref iMsgSizeBits);
            }

            // 嘗試讀取訊息
            if (pMsg != null)
            {
                // Push dest virtual address into message (It's must for dispatch message to other destinations)
                pMsg.SetVirAddrDest(m_vadCurrRecv);
            }

            // 結束讀取訊息 , bError == true 代表有錯誤 , 就將訊息重設為 null
            bool bEnd = (pMsg == null) ? true : false;
            // A message that failed to construct is skipped by seeking to its next address. One
            // that did construct must end exactly there, otherwise the whole remaining packet is
            // discarded and null is returned with bError set.
            if (EndRecvMsg(bEnd) == false)
            {
                bError = true;
                if (pMsg != null)
                {
                    GUtDebug.Print(string.Format("ConstrutMsg fail data error Msg Name {0}, Type {1} ID {2}, check the message SerializeTo, SerializeFrom", pMsg.MsgName(), pMsg.GetMsgType(), pMsg.GetMsgID()));
                    pMsg = null;
                }
                return null;
            }

            return pMsg;
        }

        /// <summary>
        /// 強制送出 guaranteed 訊息佇列 , 若送出則會處理 Network Packet 的收集方式
        /// </summary>
        private bool _SendingGuaranteedMsg(bool bFlush, int iNewSize)
        {
            // With nothing accumulated there is no packet to send. It returns true without
            // touching the stream.
            if (m_iSendGMsgAccumulate <= 0)
                return true;

            // The byte size minus the 30-byte header reserve gives the payload size. A result of
            // zero or less means the packet is unusable, so it is discarded and a fresh one is
            // started.
            int iSize = m_sendGStream.GetByteSize() - 30;

            if (iSize <= 0)
            {
                GUtDebug.Print(string.Format("_SendingGuaranteedMsg Data Size() <0 packet error drop the packet for {0}", GetPeerAddr().IP()));
                m_pSendGPacket = null;
                _RestartSendGPacket(-1);
                return false;
            }

            // The current end is saved so that, if the send fails, writing resumes there after the
            // count was rewritten.
            int iMsgEndPos = (int)m_sendGStream.GetPosBit();
            m_sendGStream.Seek((int)m_iSendGMsgStartPos, false);
            m_sendGStream.Write(m_iSendGMsgAccumulate, GDsMsg.GDS_MSG_PACKET_MSG_COUNT_BITS);
            m_pSendGPacket.DataSize(iSize);
            m_pSendGPacket.SetEOM();

            int iTimesOfPacketSend = 1;

            bool bSuccess = _GetImpl().Send(m_pSendGPacket, iTimesOfPacketSend, bFlush);

            if (bSuccess == true)
            {
                //送出 packet 並重新配置記憶體大小, 之後會詢問記憶體 pool 回收或信的記憶體區塊並
                //attach 一個足夠大的空間進行保存訊息
                m_sendGStream.DetachBuffer();
                // Cleared so the restart allocates a new packet, at iNewSize when one is given.
                m_pSendGPacket = null;              //函數 重新配置新的 packet
                _RestartSendGPacket(iNewSize);
            }
            else
            {
                GUtDebug.Print(string.Format("GDsTransportLayerLink::_SendingGuaranteedMsg(), send error!"));
                // On failure the packet and its messages are kept. Later messages keep appending
                // and the next flush retries the whole packet.
                m_sendGStream.Seek((int)iMsgEndPos, true);
            }

            return bSuccess;
        }

        private bool _SendingNonGuaranteedMsg(int iNewSize)
        {
            return false;
        }

        /// <summary>
        /// Network link type & network address settings
        /// </summary>
        private GDsTransportLayerLinkImpl m_Impl;   // 實際 TCP/UDP Link

        private GDsTransportLayer m_Parent;
        private int m_iLinkType;

        private int m_iProtocol;
        private GDsAddress m_addrLocal;
        private GDsAddress m_addrPeer;
        private int m_iBufferSize;

        private GDsSerializableFactory m_MsgFactory;

        ////送封包
        //Guaranteed :保證傳送, Non-Guaranteed: 不保證
        private GNwPacket m_pSendGPacket;       // send packet 指標
        private GNwPacket m_pSendNGPacket;      // send packet 指標

        private GUtMemoryStream m_sendGStream;  // 將資料放進 packet 中
        /// <summary>
        /// Bit position of the 16-bit message count in the current send packet.
        /// </summary>
        private uint m_iSendGMsgStartPos;
        /// <summary>
        /// Number of guaranteed messages written since the last successful flush.
        /// </summary>
        private uint m_iSendGMsgAccumulate;

        private uint m_iSendNGMsgStartPos;
        private uint m_iSendNGMsgAccumulate;

        ////收封包
        private GUtMemoryStream m_RecieveStream;    //私用的收取串流
        private GNwPacket m_pRecievePacket;
        /// <summary>
        /// Message count read from the packet being unpacked.
        /// </summary>
        private uint m_iNumRecievePacketMsg;
        private uint m_iNumCurRecievePacketMsg;
        /// <summary>
        /// Absolute bit position where the current received message ends, with the 240-bit reserve
        /// already added.
        /// </summary>
        private uint m_iNextMsgAddr;
        private uint m_iCurrMsgAddr;
        /// <summary>
        /// Only used to throttle overflow warnings.
        /// </summary>
        private uint m_iOverFlowCount;

        /// <summary>
        /// As a virtual address class, the interface design has neither "Connect" function nor "Linstan()" function
        /// and it also completely abandon data compression and may find alternative way to patch that side effect.
        /// E.g. Unlimited message bits check (Packet header size must large enough to carry the huge address data)
        /// e.g. It has no ip/port in message dispatching level !!
        /// * Why GDsAddress need to be abandoned in GDsMessage::VirtualAddress Object ? The reason why I don't want to
        /// use ip/port in Message Dispatching is the most important thing is that I don't want to redundance any 
        /// network i/o action when Core-A has some process can process that message in place.
        /// e.g. Core-A receive a message 1, and core-B receive message 2, when core-A process message 1, it also
        /// dynamic create some messages in interprocessing. If without message dispatching, Core-A must inject
        /// those messages to memory queue and do network i/o "back and forth", and it is not necessary .
        /// </summary>
        private GDsVirAddress m_vadCurrRecv;
    }

    internal class _GDsPacketStream : GUtMemoryStream
    {
        /// <summary>
        /// The packet whose buffer this stream writes into. It is kept in step by
        /// _RestartSendGPacket.
        /// </summary>
        public GNwPacket m_packet;
        // 多提供給 _send() 存檔用的 buffer size 不然會 buffer overflow ex.system_ctrl_stream
        private int m_iKeepExtend;

        public _GDsPacketStream(int iSizeByte)
            : base(iSizeByte)
        {
            m_iKeepExtend = 2048;
            m_packet = null;
        }

        public override bool Write(bool b)
        {
            return base.Write(b);
        }
        public override bool Write(float f, int iBitCnt)
        {
            return base.Write(f, iBitCnt);
        }
        public override bool Write(int i, int iBitCnt)
        {
            return base.Write(i, iBitCnt);
        }
        public override bool Write(long i, int iBitCnt)
        {
            return base.Write(i, iBitCnt);
        }
        public override bool Write(string s, int iBitCnt, bool bUnicode)
        {
            return base.Write(s, iBitCnt, bUnicode);
        }
        public override bool Write(uint i, int iBitCnt)
        {
            return base.Write(i, iBitCnt);
        }
        public override bool Write(ulong i, int iBitCnt)
        {
            return base.Write(i, iBitCnt);
        }

        public override bool Read(ref bool b) { return base.Read(ref b); }
        public override bool Read(ref float f, int iBitCnt) { return base.Read(ref f, iBitCnt); }
        public override bool Read(ref int i, int iBitCnt) { return base.Read(ref i, iBitCnt); }
        public override bool Read(ref long i, int iBitCnt) { return base.Read(ref i, iBitCnt); }
        public override bool Read(ref string s, int iBitCnt, bool bUnicode) { return base.Read(ref s, iBitCnt, bUnicode); }
        public override bool Read(ref uint i, int iBitCnt) { return base.Read(ref i, iBitCnt); }
        public override bool Read(ref ulong i, int iBitCnt) { return base.Read(ref i, iBitCnt); }




        /// <summary>
        /// 檢查可用大小是否小於 iKeepByte , 若是的話則配置更大的 buffer 給這個 link stream 使用 ! 
        /// 由於此用法會導致 SendMessage() 的時間不可預期 , 目前這個功能可能是會被替換掉的 !
        /// </summary>
        private void _CheckAndExtendStream(int iKeepByte)
        {
            // AllocSize is in bits, so shifting right by 3 gives bytes.
            uint iBufferAllocByte = AllocSize() >> 3;
            // Used bytes are rounded up, for example 81 bits gives 11 bytes, so a partly written
            // last byte is still copied.
            uint iBufferUsedByte = (GetPosBit() + 7) >> 3;

            // 保證 iKeepByte 的空間還可以用
            if ((long)(iBufferAllocByte - iBufferUsedByte) >= iKeepByte)
                return;

            uint iMemoryStreamNowBitPos = GetPosBit();

            // 分離掉舊的 packet buffer 並且將舊 buffer 內容複製到新的扔 memory pool
            byte[] pData = DetachBuffer();

            // 配置的 size 小於 2048 則會自動改調整 poll 的 TINY 1024 + 2048 2048 8192 大小的配置 !
            byte[] pNewData = GUtMemoryStream.AllocateBuffer((int)((long)iBufferAllocByte + iKeepByte));
            // pData  : 舊 buffer
            // iBufferUsedByte : 舊 buffer 中可以被索引/複製的範圍大小 (因為 pData 可能會被 poll 擴充 , 但是此 stream 原始宣告的範圍就是只能讀前幾個 byte 而已)
            // pNewData :新 buffer
            System.Array.Copy(pData, 0, pNewData, 0, iBufferUsedByte);

            // release舊buffer回memory pool
            GUtMemoryStream.ReleaseBuffer(pData);
            pData = null;

            // The new buffer is the old allocation plus iKeepByte. It is re-attached at the old
            // bit position so writing continues where it stopped.
            AttachBuffer(pNewData, (int)((long)iBufferAllocByte + iKeepByte), (int)iMemoryStreamNowBitPos, 0);
        }
    }
}
