/*
 * Represents one end of a virtual link that travels over a standard stub chosen through the router
 * system. The connector side is prepared by _SetupConnection. In _RunTryToConnect it binds a
 * standard stub, fills in its local address, sends a connect request and waits for an accept reply
 * that gives the peer's actual address. The acceptor side is prepared by _AcceptConnection. In
 * _RunAccepting it binds a standard stub, marks itself connected and replies with its own address.
 * Outgoing messages go through _SendMsg, which stamps the peer address and may pick another
 * standard stub for the route.
 */
namespace GLib.Network
{
/// <summary>
/// Summary description for GDsVirStub.
/// </summary>
public class GDsVirStub : GDsStub
{
    /// <summary>
    /// The standard stub that carries this stub's traffic. It is set through _SetStdStub, and while
    /// it is null the stub cannot send.
    /// </summary>
    private GDsStdStub          _m_pStdStub = null;

    private int                 _m_iRegisteredVirID = 0;

    /// <summary>
    /// ID of the standard stub used for the last send, with 0 meaning none. _SendMsg reuses it, and
    /// it is reset to 0 on disconnect.
    /// </summary>
    private int                 _m_iLastUseStdStubID = 0;

    /// <summary>
    /// Seconds since the last send. It starts at 999 so that the first send is already past the 5
    /// second threshold in _SendMsg and asks the router for a route when dynamic routing is on.
    /// </summary>
    private float               _m_fSendIdleTime = 999.0f;


    private GDsVirAddress       m_PeerVirAddress = null;
    /// <summary>
    /// Holds the previous peer address, saved when an accept reply replaces the peer.
    /// _DisconnectImpl restores the peer from it.
    /// </summary>
    private GDsVirAddress       m_PeerVirAddress2 = null;
    private GDsVirAddress       m_LocalVirAddress = null;
    /// <summary>
    /// Set by the acceptor manager when this stub is registered in its accepted map. A non-empty
    /// value means this stub must unregister on teardown.
    /// </summary>
    private GDsVirAddress       m_ConnectorVirAddress = null;
    /// <summary>
    /// Virtual handshake flag. The connector sets it when the accept reply arrives, and the
    /// acceptor sets it once a standard stub is bound. _DisconnectImpl clears it.
    /// </summary>
    private bool                m_bConnectedImpl = false;

	public            GDsVirStub(string sStubName, int iStubType)             : base(sStubName, iStubType)
	{
        _m_pStdStub = null;
        _m_iRegisteredVirID = 0;
        m_PeerVirAddress = new GDsVirAddress();
        m_PeerVirAddress2 = new GDsVirAddress();
        m_LocalVirAddress = new GDsVirAddress();
        m_ConnectorVirAddress = new GDsVirAddress();
        m_bConnectedImpl = false;

        _m_iLastUseStdStubID = 0;
        _m_fSendIdleTime = 999.0f;
	}


    ~GDsVirStub()
    {

        if (_m_pStdStub != null)
        {
            _m_pStdStub.UnRegisterVirStub(this);
        }

        // The manager is cast to the acceptor type because only the acceptor manager fills in the
        // connector address.
        if (!m_ConnectorVirAddress.IsEmpty() && GetVirStubManager() != null)
        {
            ((GDsAcceptorVirStubManager)(GetVirStubManager()))._UnRegisterAcceptedVirStub(m_ConnectorVirAddress, this);
        }

        m_PeerVirAddress = null;
        m_PeerVirAddress2 = null;
        m_LocalVirAddress = null;
        m_ConnectorVirAddress = null;
  
    }


    //====================== Member Functions : Attribute : Begin ======================//

    public override int ClsType()
    {
        return (int)GDsStubManageModuleDefines.DLL_VIR_STUB;
    }

    public GDsVirStubManager GetVirStubManager()
    {
        return ((GDsVirStubManager)(GetStubManager()));
    }

    public GDsStdStub GetStdStub()
    {
        return _m_pStdStub;
    }

    public GDsVirAddress GetPeerVirAddress()
    {
        return m_PeerVirAddress;
    }

    public GDsVirAddress GetLocalVirAddress()
    {
        return m_LocalVirAddress;
    }


    public int ErrorCode()
    {
        if (GetStdStub() != null)
        {
            return GetStdStub().ErrorCode();
        }
        return (int)(GDsBasicDefines.ERRORCODE_NO_ERROR);
    }

    public int ErrorCode(int nErrorCode)
    {
        if (GetStdStub() != null)
        {
            return GetStdStub().ErrorCode(nErrorCode);
        }
        return (int)(GDsBasicDefines.ERRORCODE_NO_ERROR);
    }
    //======================  Member Functions : Attribute : End  ======================//



    //===================== Member Functions : Message : Begin =====================//

    public override bool SendMsg(GDsMsg pMsg)
    {
        bool bGuaranteed = true;
        // Messages are refused until the virtual handshake has completed, even when a standard
        // stub is already bound.
        if (!_IsConnectedImpl())
        {
            return false;
        }
        else
        {
            return _SendMsg(pMsg, bGuaranteed);
        }
    }

    public GDsSerializableFactory GetMsgFactory()
    {
        return GetStubManager().GetMsgFactory();
    }


    public bool Accept(out GDsVirAddress virAddrSrc)
    {
        GDsMsg pMsg = null;
        pMsg = _PopReceivedMsg();
        // pMsg is cleared and never popped again, so each call looks at only one queued message. A
        // connect request from a source that is already accepted is dropped and false is returned.
        while (pMsg != null)
        {
            if (pMsg.GetMsgID() == (int)(GDsBasicDefines.MSGID_VIR_STUB_CONNECT))
            {
                GDsMsgVirStubConnect pVirMsg = ((GDsMsgVirStubConnect)(pMsg));
                virAddrSrc = new GDsVirAddress(pVirMsg.m_VirAddrSrc);
                pMsg = null;
                if (((GDsAcceptorVirStubManager)(GetVirStubManager()))._FindAcceptedVirStub(virAddrSrc) == null)
                {
                    return true;
                }
            }
            else
            {
                GUtDebug.Print(string.Format("Unhandle Message {0}", pMsg.MsgName()));
                pMsg = null;
            }
        }
        virAddrSrc = null;
        return false;
    }



    //=========================== Member Functions : Message : End ===========================//



    //======================= Member Functions : Connection  : Begin =======================//
    //
    //  Logic Diagram of VirStub Connection:
    //
    //  |  StdStub    |  |  StdStub    |
    //        ↑              ↑
    //        ↓              ↓
    //  |       VirStub       | connect |    Acceptor   |
    //                       <<-------   

    internal GDsVirAddress _GetPeerVirAddress()
    {
        return m_PeerVirAddress;
    }

    internal void _SetLocalVirAddress(GDsVirAddress virAddr)
    {
        m_LocalVirAddress = new GDsVirAddress(virAddr);
    }

    internal int _GetRegisteredVirID()
    {
        return _m_iRegisteredVirID;
    }

    internal void _SetConnectorVirAddress(GDsVirAddress virAddr)
    {
        m_ConnectorVirAddress = new GDsVirAddress(virAddr);
    }

    internal override void _Run(int iSkip, float fTimePass)
    {

        if (GetStdStub() == null)
        {
            // Binding is retried every tick. If no connected standard stub is available, the stub
            // disconnects with a no-std-stub error and does not notify the peer.
            _RegisterRoutableStub();
            if (GetStdStub() == null)
            {
                Disconnect((int)(GDsBasicDefines.ERRORCODE_CONN_SEND_NO_STDSTUB) , 0, false);
                return;
            }
        }

        if (!GetStdStub().IsConnected())
        {
            Disconnect((int)(GDsBasicDefines.ERRORCODE_CONN_SEND_NO_STDSTUB) , 0, false);
            return;
        }

        // The idle time grows only on ticks that reach this point. _SendMsg resets it to zero.
        _m_fSendIdleTime += fTimePass;

        base._Run(iSkip, fTimePass);
    }

    //
    //  _RunTryToConnect :
    //    -->   _ConnectImpl  -->  _ConnectRequest
    //
    internal override void _RunTryToConnect(int iSkip, float fTimePass)
    {
        if (GetStdStub() == null)
        {
            // Once a standard stub is bound, the local address is built from that stub's peer type
            // and inner ID, this manager's registration ID as channel type and this stub's
            // registration ID as channel ID. _ConnectRequest refuses to send until this address is
            // assigned.
            _RegisterRoutableStub();
            if (GetStdStub() != null)
            {
                if (!GetStdStub().IsConnected())
                {
                    Disconnect((int)(GDsBasicDefines.ERRORCODE_CONN_WRITE_TIMEOUT) , 0, true);
                    return;
                }

                m_LocalVirAddress.DestStub(GetStdStub().PeerStubType(), GetStdStub().StubInnerID());
                m_LocalVirAddress.VirChannelType(GetVirStubManager()._GetRegVirStubManagerID());
                m_LocalVirAddress.VirChannelID(StubRegID());
            }
        }

        if (!_IsConnectedImpl())
        {
            // Drains the whole received queue. Only the accept reply is acted on, and every other
            // message is discarded while the handshake is pending.
            GDsMsg pMsg = _PopReceivedMsg();
            while (pMsg != null)
            {
                if (pMsg.GetMsgID() == (int)(GDsBasicDefines.MSGID_VIR_STUB_CONNECT_ACCEPT))
                {
                    // Received ack from acceptor.
                    GDsMsgVirStubAcceptConnect pRecvMsg = ((GDsMsgVirStubAcceptConnect)(pMsg));
                    m_PeerVirAddress2 = new GDsVirAddress(m_PeerVirAddress);
                    // The acceptor's reply carries the accepted stub's own address, so later sends
                    // go to that stub and no longer to the listener channel set up in
                    // _SetupConnection.
                    m_PeerVirAddress = pRecvMsg.m_VirAddrSrc;

                    m_bConnectedImpl = true;
                }

                pMsg = null;
                pMsg = _PopReceivedMsg();
            }
        }
        else
        {
            if (GetStdStub() == null)
            {
                Disconnect((int)(GDsBasicDefines.ERRORCODE_CONN_NO_STDSTUB) , 0, true);
            }
        }

        base._RunTryToConnect(iSkip, fTimePass);
    }

    internal void _SetupConnection(GDsVirAddress virAddr, bool bAutoReconnect, bool bRepeatTryConnect, bool bShowConnectErrMsg, float fConnectingTimeoutTimeInterval, bool bEnableTimeout)
    {
        m_PeerVirAddress = new GDsVirAddress(virAddr);
        // The channel ID the caller gave is replaced with ACCEPTOR_STUB_REG_ID, so the connect
        // request is aimed at that fixed channel.
        m_PeerVirAddress.VirChannelID((int)(GDsBasicDefines.ACCEPTOR_STUB_REG_ID));
        AutoReconnect(bAutoReconnect);
        RepeatTryConnect(bRepeatTryConnect);
        ShowConnectErrMsg(bShowConnectErrMsg);
        SetConnectingTimeOut(fConnectingTimeoutTimeInterval);
        EnableConnectingTimeOut(bEnableTimeout);

        // Query GDsStdStub name
        GDsRouterSystem theRouterSystem = GetVirStubManager().GetStdStubManager().GetRouterSystem();
        if (theRouterSystem != null)
        {
            GDsRouteIdentifyInfo id = new GDsRouteIdentifyInfo(virAddr);
            // Asks the router for a route record to the peer, passing the standard stub manager.
            // The result is used later when _RegisterRoutableStub looks up a routable stub.
            theRouterSystem.QueryRouteRecord(id, GetVirStubManager().GetStdStubManager(), null);
            id = null;
        }

    }

    internal override void _RecvMsgs()
    {
        // Any queued message counts as activity and resets the connection timer. The messages
        // themselves stay in the queue.
        if (_ReceivedMsgListSize() != 0)
        {
            ResetConnectionTimer(false);
        }
    }

    internal override void _RunAccepting(int iSkip, float fTimePass)
    {
        if (GetStdStub() == null)
        {
            _RegisterRoutableStub();
            if (GetStdStub() != null)
            {
                if (!GetStdStub().IsConnected())
                {
                    Disconnect((int)(GDsBasicDefines.ERRORCODE_CONN_WRITE_TIMEOUT) , 0, true);
                    return;
                }

                // Builds the local address the same way as the connector side does. It then marks
                // the stub connected and sends it back in the accept reply, which the connector
                // reads in _RunTryToConnect.
                m_LocalVirAddress.DestStub(GetStdStub().PeerStubType(), GetStdStub().StubInnerID());
                m_LocalVirAddress.VirChannelType(GetVirStubManager()._GetRegVirStubManagerID());
                m_LocalVirAddress.VirChannelID(StubRegID());

                m_bConnectedImpl = true;
                GDsMsgVirStubAcceptConnect pMsg = new GDsMsgVirStubAcceptConnect();
                pMsg.m_VirAddrSrc = m_LocalVirAddress;
                _SendMsg(pMsg, true);
                pMsg = null;
            }
        }

        // Base accepting logic runs only after the handshake. Until then the disconnect and
        // connecting timers are counted, and the tick ends early when either returns true.
        if (_IsConnectedImpl())
        {
            base._RunAccepting(iSkip, fTimePass);
        }
        else
        {
            if (_DisconnectTimeCount(fTimePass))
            {
                return;
            }

            if (_ConnectingTimeCount(fTimePass))
            {
                if (m_bShowConnectErrMsg )
                {
                    GUtDebug.Print("GDsStub::_RunAccepting()", "Waiting stub checking timeout !");
                }
                return;
            }
        }
    }

    internal void _AcceptConnection(GDsVirAddress virAddrSrc, GDsVirStub pAcceptedVirStub)
    {
        // Adding the stub to the acceptor's map under the source address is what makes the
        // listener's Accept skip further requests from that same source.
        m_PeerVirAddress = new GDsVirAddress(virAddrSrc);

        ((GDsAcceptorVirStubManager)(GetVirStubManager()))._RegisterAcceptedVirStub(virAddrSrc, this);

        // Query GDsStdStub name
        GDsRouterSystem theRouterSystem = GetVirStubManager().GetStdStubManager().GetRouterSystem();
        if (theRouterSystem != null)
        {
            GDsRouteIdentifyInfo id = new GDsRouteIdentifyInfo(virAddrSrc);
            theRouterSystem.QueryRouteRecord(id, GetVirStubManager().GetStdStubManager(), null);
            id = null;
        }
    }

    internal void _VirStubPushMessage(GDsMsg pMsg)
    {
        bool bFromPacking = true;
        // Packed messages are unpacked with this manager's factory. A message that cannot be
        // unpacked is dropped without an error.
        GDsMsg theMsg = GDsRouterSystem.UnPackMsg(pMsg, GetMsgFactory(), bFromPacking);
        if (theMsg != null)
        {
            PushToReceivedMsgList(theMsg);
        }
    }

    internal void _SetStdStub(int iRegVirID, GDsStdStub pStdStub)
    {
        _m_iRegisteredVirID = iRegVirID;
        _m_pStdStub = pStdStub;
        // A null standard stub means the binding has been lost, so the stub disconnects locally
        // without sending a notice.
        if (_m_pStdStub == null)
        {
            _DisconnectImpl(false);
        }
    }

    //========================  VIRTUAL Members : Connection  : Bengin  ========================//
    protected override bool _IsConnectedImpl()
    {
        return m_bConnectedImpl;
    }

    protected override void _ConnectedImpl()
    {
        //Nothing
    }

    protected override bool _ConnectImpl(bool bShowConnectErrMsg, float fTimeout)
    {
        return _ConnectRequest(0);
    }

    protected override void _DisconnectImpl(bool bNoticeTheOtherEnd)
    {
        // The finalizer sets the local address to null, so after finalization this method does
        // nothing.
        if (m_LocalVirAddress == null) return;

        // The disconnect notice is sent before the connected flag and addresses are cleared, while
        // _SendMsg can still reach the peer.
        if (bNoticeTheOtherEnd)
        {
            GDsMsgStubDisconnect cmd = new GDsMsgStubDisconnect();
            _SendMsg(cmd, true);
        }

        m_bConnectedImpl = false;
        m_PeerVirAddress.VirChannelID((int)(GDsBasicDefines.ACCEPTOR_STUB_REG_ID));
        // Restores the peer address that was in place before the accept reply replaced it.
        m_PeerVirAddress = new GDsVirAddress(m_PeerVirAddress2);
        m_LocalVirAddress.Reset();

        // If player want to Reconnect, she should call ConnectTo first.
        // otherwise, Acceptor cannot assign Client's local virstub address slot
        // clear whole connect info
        if (m_ConnectorVirAddress.IsAssigned(true) && GetVirStubManager() != null)
        {
            ((GDsAcceptorVirStubManager)GetVirStubManager())._UnRegisterAcceptedVirStub(m_ConnectorVirAddress, this);
        }

        if (_m_pStdStub != null)
        {
            _m_pStdStub.UnRegisterVirStub(this);
            // Clearing the last used ID keeps the next send from reusing a route from the old
            // connection.
            _m_iLastUseStdStubID = 0;
        }
    }

    protected override GDsStubInnerID _GenerateInnerID(int iSeed)
    {
        // Puts the seed in the upper bits and the registration ID in the lower 16. For example,
        // seed 3 and registration ID 5 give (3 << 16) + 5 = 196613. Registration IDs of 65536 or
        // more would overlap the seed bits.
        int Inner1 = ((int)(iSeed) << 16) + StubRegID();
        return new GDsStubInnerID(Inner1, 0);
    }


    //======================  VIRTUAL Members : Connection  : End  ======================//
    //=======================  Member Functions : Connection  : Begin =======================//



    private void _SetPeerVirAddress(GDsVirAddress virAddr)
    {
        m_PeerVirAddress = new GDsVirAddress(virAddr);
    }

    private GDsVirAddress _GetPeerVirAddress2()
    {
        return m_PeerVirAddress2;
    }

    private GDsVirAddress _GetLocalVirAddress()
    {
        return m_LocalVirAddress;
    }

    private bool _SendMsg(GDsMsg pMsg, bool bGuaranteed)
    {
        if (_m_pStdStub != null)
        {
            // The peer address is set on the message only for this send. It is replaced with an
            // empty address afterwards, whether or not the send succeeded.
            pMsg.SetVirAddrDest(m_PeerVirAddress);
            GDsStub theStdStub = null;

            GDsStdStubManager pStdStubManager = GetVirStubManager().GetStdStubManager();
            // The route is chosen in this order: a router lookup when the stub has been idle for
            // more than 5 seconds and dynamic routing is on, then the standard stub used last
            // time, then the bound standard stub.
            if (_m_fSendIdleTime > 5.0f && GetVirStubManager().DynamicRoutePath() && pStdStubManager != null)
            {
                GDsRouterSystem pRouterSystem = pStdStubManager.GetRouterSystem();
                GDsRouteIdentifyInfo id = new GDsRouteIdentifyInfo(m_PeerVirAddress);
                theStdStub = pRouterSystem.GetRoutableStub(id, false);
            }

            if (theStdStub == null && pStdStubManager != null && _m_iLastUseStdStubID > 0)
            {
                theStdStub = pStdStubManager.FindRunningStub(_m_iLastUseStdStubID);
            }

            if (theStdStub == null)
            {
                theStdStub = _m_pStdStub;
            }

            _m_iLastUseStdStubID = theStdStub.StubID();
            _m_fSendIdleTime = 0; // reset idle time

            if (theStdStub.SendMsg(pMsg))
            {
                pMsg.SetVirAddrDest(new GDsVirAddress());
                return true;
            }
            else
            {
                pMsg.SetVirAddrDest(new GDsVirAddress());
                return false;
            }
        }
        // Returns false without sending when no standard stub is bound.
        return false;
    }


    private bool _ConnectRequest(float fTimePass)
    {
        // The request is sent only after the local address has been filled in. The acceptor's
        // Accept reads this address as the source of the connection.
        if (!m_LocalVirAddress.IsAssigned(true))
        {
            return false;
        }
        GDsMsgVirStubConnect pMsg = new GDsMsgVirStubConnect();
        pMsg.m_VirAddrSrc = m_LocalVirAddress;
        bool ret = _SendMsg(pMsg, true);
        pMsg = null;
        return ret;
    }


    private void _RegisterRoutableStub()
    {
        // Get Routable StdStub
        GDsRouterSystem theRouterSystem = GetVirStubManager().GetStdStubManager().GetRouterSystem();
        if (theRouterSystem != null)
        {
            GDsRouteIdentifyInfo id = new GDsRouteIdentifyInfo(m_PeerVirAddress); ///如果virAddr是虚地址, dllid, dllinnerid 为空		
            GDsStub theStub = theRouterSystem.GetRoutableStub(id, GetVirStubManager().DirectLink());
            // Binding happens only when the router returns a standard stub that is connected. Any
            // other result leaves the stub unbound, and the next tick tries again.
            if (theStub != null && theStub.IsConnected() && theStub.ClsType() == (int)(GDsStubManageModuleDefines.DLL_STD_STUB))
            {
                ((GDsStdStub)(theStub)).RegisterVirStub(this);
            }
            id = null;
        }
    }

    private GDsAddress GetLocalAddr()
    {
        GDsStdStub pStdStub = GetStdStub();
        if (pStdStub != null)
        {
            return pStdStub.GetLocalAddr();
        }
        return new GDsAddress();
    }

    private bool RestPeerVirAddress(GDsVirAddress virAddr)
    {
        m_PeerVirAddress = new GDsVirAddress(virAddr);
        return true;
    }

    private void EnableDynamicRoute(bool b)
    {
        // Passing false does nothing. Passing true sends the peer a new address made from this
        // manager's public ID and channel values, which the peer uses in _HandleInnerMsg.
        if (!b)
        {
            return;
        }

        GDsMsgVirResetPeerAddr cmd = new GDsMsgVirResetPeerAddr();
        cmd.m_AddrPeer.DestStub(GetStdStub().PeerStubType(), GetVirStubManager().GetPublicID());
        cmd.m_AddrPeer.VirChannelType(GetVirStubManager()._GetRegVirStubManagerID());
        cmd.m_AddrPeer.VirChannelID(StubRegID());
        SendMsg(cmd);
        cmd = null;
    }



    //=======================  Member Functions : Connection  : End  =======================//
    //============================= User Member Functions : Message : Begin ============================//

    protected override void _HandleInnerMsg(GDsMsg pMsg)
    {
        // When dynamic routing is off, every inner message is ignored, including requests to reset
        // the peer address.
        if (!GetVirStubManager().DynamicRoutePath())
        {
            return;
        }

        if (pMsg.GetMsgID() == (int)(GDsBasicDefines.MSGID_VIR_STUB_RESET_PEER_ADDR))
        {
            GDsMsgVirResetPeerAddr cmd = ((GDsMsgVirResetPeerAddr)(pMsg));
            RestPeerVirAddress(cmd.m_AddrPeer);
        }
    }

    //============================= User Member Functions : Message : End ============================//



}

}
