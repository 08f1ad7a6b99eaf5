/*
 * Drives the transport links and defines the base class for each protocol's link implementation.
 * GDsTransportLayer is a lazily created singleton that holds a set of GDsTransportLayerLink
 * objects, which AllocateLink or AttachLink add and RecycleLink drops. Its Run must be called
 * regularly: it adds up elapsed time and, once the interval is reached, calls the static
 * GDsTransportLayerLink.Run. GDsTransportLayerLinkImpl is the abstract transport contract, with
 * Construct choosing the implementation by protocol and a static Run that pumps TCP socket
 * handling.
 */
namespace GLib.Network 
{
    public class GDsTransportLayer
    {
        /// <summary>
        /// Created on the first read of Instance and reused after that.
        /// </summary>
        static private GDsTransportLayer sm_Inst = null;

        /// <summary>
        /// A set, so attaching the same link twice keeps one entry, and removing a link that is not
        /// tracked has no effect.
        /// </summary>
        private System.Collections.Generic.HashSet<GDsTransportLayerLink>    m_listLink;
        /// <summary>
        /// Time accumulated since the last pump, compared against m_fRunTimeInterval, which
        /// defaults to 0.1.
        /// </summary>
        private float m_fRunTime;
        private float m_fRunTimeInterval;

        private GDsTransportLayer()
        {
            m_fRunTimeInterval = 0.1f;
            m_fRunTime = 0.0f;
            m_listLink = new System.Collections.Generic.HashSet<GDsTransportLayerLink>();
        }

        static public GDsTransportLayer Instance
        {
            get 
            {
                if (null == sm_Inst) 
                   sm_Inst = new GDsTransportLayer();
                return sm_Inst; 
            }
        }

        /// <summary>
        /// Creates a link bound to this layer with the given protocol and buffer size, and tracks
        /// it before returning it.
        /// </summary>
        public GDsTransportLayerLink AllocateLink( int iProtocol, int iBufferSizeBytes ) 
        { 
            GDsTransportLayerLink pLink = new GDsTransportLayerLink (this , iProtocol, iBufferSizeBytes);
            m_listLink.Add( pLink );
            return pLink;
        }

        public void RecycleLink( GDsTransportLayerLink link )
        {
            m_listLink.Remove( link ); link = null;
        }

        // AttachLink함수는 이미 생성된 GDsTransportLayerLink 객체가 있을때 호출하는 게 좋다. 그렇지 않으면 AllocateLink함수를 호출하면 됨.
        public void AttachLink(GDsTransportLayerLink link)
        {
            m_listLink.Add( link );
        }

        // 이 함수를 호출하지 않으면 GDsTransportLayerLink와 GDsTransportLayerLinkImpl의 네트워크 처리가 지속되지 않는다. 
        public void Run(int iSkip, float fTimePass)
        {
            // 주어진 Run interval이 지나면, 실제 Run을 실행시킨다.
            if(m_fRunTime >= m_fRunTimeInterval)
            {
                // With the default 0.1 interval and 0.04 per call, m_fRunTime goes 0.04, 0.08,
                // 0.12, and the fourth call pumps. The pump receives only this call's fTimePass,
                // not the accumulated total.
                GDsTransportLayerLink.Run(iSkip, fTimePass);
                // Reset to zero rather than reduced by the interval, so any overshoot and the
                // current call's time are dropped.
                m_fRunTime = 0.0f;
            }
            else
                m_fRunTime += fTimePass;
        }

        ~GDsTransportLayer()
        {
            m_listLink = null; 
        }
        
        /// <summary>
        /// An interval of zero or less makes every Run call pump, because m_fRunTime stays at zero
        /// once each call pumps and resets it.
        /// </summary>
        public void SetRunInterval(float fInterval)
        {
            m_fRunTimeInterval = fInterval;
        }
        
        public float GetRunInterval()
        {
            return m_fRunTimeInterval;
        }
    }

    public abstract class GDsTransportLayerLinkImpl
    {
        /// <summary>
        /// Protocol selectors for Construct; only the TCP value produces an implementation.
        /// </summary>
        public const int GDSLINKPROTOCOL_NULL   = 0;
        public const int GDSLINKPROTOCOL_TCP    = 1;
        public const int GDSLINKPROTOCOL_UDP    = 2;

        private int     m_iBufferSize;   
        private bool    m_bCompress;     // 압축하기/안하기
        private bool    m_bEncrypt;      // 암호화하기/안하기

        public abstract bool Send(GNwPacket packet, int iMode, bool bFlush);
        public abstract GNwPacket Recv();
        public abstract bool BindAndListen(GDsAddress Addr);
        public abstract bool Connect(GDsAddress addrDest, bool bAsync, float fTimeout, bool bShowConnectErrMsg, bool bCheckAddrAssigned);
        public abstract void Disconnect();
        public abstract GDsTransportLayerLinkImpl Accept();
        public abstract bool IsConnected();
        public abstract void Reset();
        public abstract GDsAddress  GetPeerAddr();
        public abstract GDsAddress  GetLocalAddr();
        public abstract void SetCompress(bool b);
        public abstract bool GetCompress();
        public abstract int  GetSendPacket();
        public abstract void ResetSendCount();

        public abstract int  GetPacketResendCnt();
        public abstract int  GetAbsPacketSendCnt();

        public abstract bool IsSendBufFull();
        public abstract int GetSendQueueSize();
        public abstract int GetRecvQueueSize();

        public abstract void SetBufferSize(int iSizeBytes);

        public int BufferSize
        {
            get { return m_iBufferSize; }
            set { m_iBufferSize = value; }
        }

        public abstract int ErrorCode();
        public abstract int ErrorCode(int nErrorCode);

        /// <summary>
        //  실제 Socket이 송수신한 네트워크 바이트수. TCP의 Header는 제외된 크기임.
        /// </summary>
        public abstract int     GetTotalBytesSent();
        public abstract int     GetTotalBytesReceived();
        public abstract void    ResetFlowCount();

        /// <summary>
        /// New implementations start with compression off and encryption on.
        /// </summary>
        public GDsTransportLayerLinkImpl( int iBufferSize ) 
        { 
            m_iBufferSize   = iBufferSize; 
            m_bCompress     = false;
            m_bEncrypt      = true;
        }

        // 해당 protocol을 사용하는 Impl객체를 생성시킨다.
        // protocol은 TCP만을 제공하며 나머지 종류는 제공하고 있지 않다.
        public static GDsTransportLayerLinkImpl Construct( int iProtocal, int iBufferSize ) 
        { 
            // The null protocol, UDP and any unknown value all fall through to a null result, so
            // callers must check for it.
            switch (iProtocal) 
            {
                case GDSLINKPROTOCOL_TCP: return new GDsTransportLayerLinkTCPImpl( iBufferSize );
            }

            return null; 
        }

        // 이 함수를 호출하지 않으면 GDsTransportLayerLink와 GDsTransportLayerLinkImpl의 네트워크 처리가 지속되지 않는다. 
        // GDsTransportLayerLink클래스 외부에서 GDsTransportLayerLinkImpl객체를 별도로 생성할 필요는 없다.
        public static bool Run(int iSkip, float fTimePass)
        {
            // Runs TCP socket handling through a single static call with both flags set. iSkip and
            // fTimePass are not used, and the result is always true.
            GNwTCPSocket.HandleNetwork(true, true);
            return true;
        }

        ~GDsTransportLayerLinkImpl() {}

        public bool GetEncryption()
        {
            return m_bEncrypt;
        }

        public void SetEncryption(bool b)
        {
            m_bEncrypt = b;
        }

        /// <summary>
        /// The default encryptor-key hooks do nothing, and ResetSwitchEncryptorKeyState returns 0,
        /// unless a subclass overrides them.
        /// </summary>
        public virtual void ChangeEncryptorKey(GNwEncryptor sendEncryptor, GNwEncryptor recvEncryptor, float fTimeout)
        {
        }

        public virtual void SwitchEncryptorKey(GNwEncryptor sendEncryptor, GNwEncryptor recvEncryptor)
        {
        }

        public virtual int ResetSwitchEncryptorKeyState() { return 0; }

        public virtual void OverBufferWarning(int iSizeBytes, int iSecondsDisconnect)
        {
        }
    };
}
