/*
 * Base class for one end of a connection. It keeps a state (idle, connecting, checking, connected,
 * running), the timers that drive it, and a queue of received messages. The outgoing end is
 * advanced by _RunTryToConnect and the accepted end by _RunAccepting until a two-message
 * handshake, a checking message answered by a setting message, brings both to connected; _Run then
 * handles pings, timeouts and messages. Every state change goes through _StubState, which checks a
 * transition table, reports the change to the manager and resets the timers for the new state.
 * Subclasses supply sending, receiving into the queue, connecting and disconnecting.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace GLib.Network
{
	public abstract class GDsStub : IDisposable
	{
		public const int GDS_STUB_CLS_TYPE_BASE	= 0;
		public const int GDS_STUB_CLS_TYPE_STD	= 1;
		public const int GDS_STUB_CLS_TYPE_VIR	= 2;
	
		public const int GDS_STUB_RECYCLE_NONE	= 0;
		public const int GDS_STUB_RECYCLE_DISCONNECT	= 1;
		public const int GDS_STUB_RECYCLE_RECONNECT		= 2;

		private const int GDS_STUB_MSG_ID_BE_DISCONNECT	= 494;
		private const int GDS_STUB_MSG_ID_PING			= 495;
		private const int GDS_STUB_MSG_ID_CHECKING		= 498;
		private const int GDS_STUB_MSG_ID_SETTING		= 499;

		private int 							m_iStubRegID = 0;
		private int								m_iPeerStubType = 0;
		private int								m_iStubID = 0;
		/// <summary>
		/// Current state, starting idle. m_iLastStubState holds the state before the most recent
		/// change.
		/// </summary>
		private int 							m_iStubState = (int)EGNVStubState.GDS_STUB_STATE_IDLE;
        private int                             m_iLastStubState = (int)EGNVStubState.GDS_STUB_STATE_IDLE;

		/// <summary>
		/// Pending recycle choice. Connect clears it, and AutoReconnect switches it between
		/// disconnect and reconnect only while one is set.
		/// </summary>
		private int       						m_iRecycleAction = GDS_STUB_RECYCLE_NONE;
        private int                             m_iLastDisconnectReason = GDsBase.DISCR_UNKNOWN;
		private GDsStubManager					m_StubManager = null;

		/// <summary>
		/// Seconds counted toward a delayed disconnect; used only while m_fDisconnectTimeInterval
		/// is positive.
		/// </summary>
		private	float							m_fDisconnectTime = 0;
		private float							m_fPingTime = 0.0f;
		private float							m_fConnectionTime = 0.0f;
		/// <summary>
		/// Seconds since the last connect attempt. Connect presets it to the interval so the first
		/// attempt is immediate, and -100 freezes it after a successful attempt when repeats are
		/// off.
		/// </summary>
		private float							m_fTryConnectTime = 0.0f;
		/// <summary>
		/// Seconds spent connecting. A value of -1000 or less means the timeout is disabled, and
		/// the value is then left alone.
		/// </summary>
		private float							m_fConnectingTimeoutTime = 0.0f;

		private readonly int								m_iRegisterStubType;

		private GDsStubInnerID          m_StubInnerID = new GDsStubInnerID();

		/// <summary>
		/// Seconds without ResetConnectionTimer after which _ConnectionTimeCount disconnects.
		/// </summary>
		private float							m_fConnectionTimeInterval		= 1200f;
		/// <summary>
		/// Delay of a pending disconnect; -1 means none is pending.
		/// </summary>
		private float							m_fDisconnectTimeInterval		= -1f;
		private float							m_fConnectingTimeoutTimeInterval		= 300f;
		private float							m_fPingTimeInterval				= 99.00001f;

		private float							m_fTryConnectTimeInterval		= 3f;
		private bool							m_bAutoReconnect				= true;
		private bool							m_bRepeatTryConnect				= true;
		internal bool							m_bShowConnectErrMsg			= true;
        private bool                          m_bConnectSide = false;
		/// <summary>
		/// Filled by PushToReceivedMsgList and drained in arrival order by _PopReceivedMsg.
		/// </summary>
		internal  Queue<GDsMsg>			        m_ReceivedMsgList				= new Queue<GDsMsg>();
		private readonly string					m_sRegisterStubName				= string.Empty;


		public GDsStub( string sStubName , int iStubType)
		{
			m_sRegisterStubName = sStubName;
			m_iRegisterStubType = iStubType;

            // Stubs start as the accepting side; the connector manager calls ConnectSide(true) on
            // its stubs.
            m_bConnectSide = false;
		}

		///////////////////////////////////////////////////////////
		public virtual int ClsType(){ return GDS_STUB_CLS_TYPE_BASE;	}
		
		public void Dispose()
		{

		}

		public abstract bool SendMsg(GDsMsg msg);
		internal abstract void _RecvMsgs(); // receive data from socket(tcp/udp) ,
		protected abstract bool _ConnectImpl(bool bShowConnectErrMsg, float fTimeout);
		protected abstract void _ConnectedImpl();
		protected abstract void _DisconnectImpl(bool bNoticeTheOtherEnd);
		protected abstract bool _IsConnectedImpl();
		protected abstract GDsStubInnerID _GenerateInnerID(int iSeed);

		public virtual string StubName(){ return m_sRegisterStubName;}
		public virtual int StubType(){ return m_iRegisterStubType; }

        public bool ConnectSide()
        {
            return m_bConnectSide;
        }
        public void ConnectSide(bool b)
        {
            m_bConnectSide = b;
        }

		/// <summary>
		/// The delayed-disconnect check runs first because it may already have put the stub back to
		/// idle, which would make the rest of the step pointless. A ping is sent each time the ping
		/// timer reaches its interval. Received data is then queued, the connection timer advanced
		/// and the queue handled.
		/// </summary>
		internal virtual void _Run(int iSkip, float fTimePass)
        {
            m_fPingTime += fTimePass;

            // 在计算断开时间时需要先判断。。一定要放到这里先执行，因为如果超时会Disconnect（），从而下面一行判断没有意义
            if (_DisconnectTimeCount(fTimePass))
            {
                return;
            }

            // ping -> 服务器
            if (m_fPingTime >= m_fPingTimeInterval)
            {
                GDsMsgPingMsg ping = new GDsMsgPingMsg();
                SendMsg(ping);
                m_fPingTime = 0;
            }

			_RecvMsgs();
			// Connection timer , to see if we are on connection(Not in connect state)
			_ConnectionTimeCount(fTimePass);

			// handle messages come from peer
			_HandleReceivedMsg();
		}

		/// <summary>
		/// A link that no longer reports a physical connection is disconnected at once. Otherwise
		/// the delayed-disconnect and connecting timeouts are checked before received messages are
		/// read and handed to _HandleReceivedConnectingMsg.
		/// </summary>
		internal virtual void _RunAccepting ( int iSkip, float fTimePass)
		{
			// accept
			
			// check per frame , if not "accepted" state anymore
			if (!_IsConnectedImpl())
			{
				Disconnect(8 , 0,true);
				return ;
			}

			if (_DisconnectTimeCount(fTimePass))
				return;

			if (_ConnectingTimeCount(fTimePass))
			{
				// timeout
				if (m_bShowConnectErrMsg)
				{
					GUtDebug.Print("GDsStub::_RunAccepting()" , "Waiting stub checking timeout !");
				}
				return;
			}

			// receiving message
			_RecvMsgs();
			// handle checking message
			_HandleReceivedConnectingMsg();
		}

		internal void _SetStubRegistry(int iRegID , GDsStubManager pManager)
		{
			m_iStubRegID = iRegID;
			m_StubManager = pManager;
		}
		
		/// <summary>
		/// Requires both a logical state at or above connected and a live connection reported by
		/// the transport.
		/// </summary>
		public bool IsConnected()
		{
			if (StubState() >= (int)EGNVStubState.GDS_STUB_STATE_CONNECTED)
				return _IsConnectedImpl();
			else
				return false;
		}

		/// <summary>
		/// While the transport is not connected, it retries _ConnectImpl each time the try timer
		/// reaches its interval. Once the transport connects, a connecting stub sends one checking
		/// message and moves to checking. A checking stub then waits for the reply.
		/// </summary>
		internal virtual void _RunTryToConnect(int iSkip, float fTimePass)
		{
			if (_DisconnectTimeCount(fTimePass))
				return;

			if (_ConnectingTimeCount(fTimePass))
			{
				// timeout
				if (m_bShowConnectErrMsg)
				{
					GUtDebug.Print("GDsStub::_TryToConnect()", string.Format("Connecting timeout !(StubType:{0}({1}), StubID:{2}) time:{3}"
						, StubName(), StubType(), StubID(), m_fConnectingTimeoutTimeInterval));
				}
				// The Disconnect inside _ConnectingTimeCount has already returned the stub to
				// idle; the counter restarts from zero.
				ResetConnectingTimer();
				return;
			}

			if (!_IsConnectedImpl())
			{
				// keep trying to connect
				if (StubState() != (int)EGNVStubState.GDS_STUB_STATE_CONNECTING)
				{
					_StubState((int)EGNVStubState.GDS_STUB_STATE_CONNECTING);
				}

				// The -5 threshold separates the -100 sentinel from real counts. After a one-shot
				// attempt the timer stays frozen, and no more attempts happen until something sets
				// it back to zero or to the interval.
				if (m_fTryConnectTime > -5f)
				{
					m_fTryConnectTime += fTimePass;
				}

				// _ConnectImpl is called only once the interval is reached. If it returns false
				// the timer is not reset, so the attempt repeats every frame; with the default 3 s
				// interval and repeats on, a successful call restarts the 3 s wait.
				if (m_fTryConnectTime >= m_fTryConnectTimeInterval && _ConnectImpl(m_bShowConnectErrMsg, 300f))
				{
					if (m_bRepeatTryConnect)
					{
						m_fTryConnectTime = 0;
					}
					else
					{
						m_fTryConnectTime = -100f;
					}
				}
				return;
			}

			if (StubState() == (int)EGNVStubState.GDS_STUB_STATE_CONNECTING)
			{
				// physically connected, ask the other end to check this stub
				GDsMsgStubConnectChecking pCheckingMsg = new GDsMsgStubConnectChecking();
				pCheckingMsg.m_iConnectorStubType = (uint)StubType();
				pCheckingMsg.m_iConnectionType = (uint)GetStubManager().ConnectionType();
				pCheckingMsg.m_iStubRegID = (uint)StubRegID();

				// If the checking message cannot be sent, the handshake ends with a
				// handshake-error disconnect.
				if (SendMsg(pCheckingMsg))
				{
					_StubState((int)EGNVStubState.GDS_STUB_STATE_CHECKING);
					_ConnectedImpl();
				}
				else
				{
					Disconnect(GDsBase.DISCR_DISCONNECT_HANDSHAKE_ERROR, 0, true);
				}
				return;
			}

			if (StubState() == (int)EGNVStubState.GDS_STUB_STATE_CHECKING)
			{
				// waiting for the checking result
				_RecvMsgs();
				_HandleReceivedConnectingMsg();
			}
		}

		public int StubID()
		{
			return m_iStubID;
		}

        public int PeerStubType()
        {
            return m_iPeerStubType;
        }

		public GDsStubTypeID StubTypeID()
		{
            return new GDsStubTypeID(StubType(), StubID());
		}

		public GDsStubManager GetStubManager()
		{
			return m_StubManager;
		}

		public int	StubState()
		{
			return m_iStubState;
		}

		public int LastStubState()
		{
			return m_iLastStubState;
		}

		public void StubState(int st)
		{
			m_iStubState = st;
		}

		/// <summary>
		/// Refuses to replace a nonzero ID with a different one, including zero; ResetStubID is the
		/// way to clear it. The router is notified even for id zero. The move to running happens
		/// only for a nonzero id and, per the transition table, succeeds only from connected or
		/// running; otherwise the stub is disconnected for a state error.
		/// </summary>
		public void StubID(int id , bool bToRunningState)
		{
			if (m_iStubID != 0 && id != m_iStubID)
			{
				GUtDebug.Print("set stubid fail");
				return;
			}
			
			m_iStubID = id;

			// notify routersystem
			GDsRouterSystem pRouter = GetRouterSystem();
			if (pRouter != null)
			{
				pRouter.OnStubIDAssigned(this);
			}

			if (bToRunningState && id != 0)
			{
				// automatically switch running state
				_StubState((int)EGNVStubState.GDS_STUB_STATE_RUNNING);
			}
		}
		
		public int StubRegID()
		{
			return m_iStubRegID;
		}

		// when tcp connect success
		// check stub id
		// when check ok (issue some short looking connection)
		// finally stub id assigned

		public GDsStubInnerID StubInnerID()
		{
			return m_StubInnerID;
		}

		/// <summary>
		/// Stores a new object built from the argument rather than the argument itself.
		/// </summary>
		public void StubInnerID(GDsStubInnerID  innerID)
		{
			m_StubInnerID = new GDsStubInnerID(innerID);
		}

		public void ResetStubID()
		{
			m_iStubID = 0;
		}

		/// <summary>
		/// Clears any pending recycle action and, when forced, disconnects first. Only an idle stub
		/// enters connecting, and the try timer is preset to the full interval so the next
		/// _RunTryToConnect attempts at once. A stub in any other state is left as it is.
		/// </summary>
		public void Connect(bool bForceReconnect)
		{
			RecycleAction(GDS_STUB_RECYCLE_NONE);

			if (bForceReconnect)
			{
                this.Disconnect(GDsBase.DISCR_DISCONNECT_RECONNECT, 0, true);
			}

			if (StubState() == (int)EGNVStubState.GDS_STUB_STATE_IDLE)
			{
				_StubState((int)EGNVStubState.GDS_STUB_STATE_CONNECTING);
				m_fTryConnectTime = m_fTryConnectTimeInterval;
			}
		}

        /// <summary>
        /// With no delay, an idle stub is ignored. A stub at or above connected gets a last
        /// receive, skipped when the transport layer reported the drop itself, and its queue is
        /// handled before the transport closes. A lower-state stub has its queue discarded and the
        /// transport closed only if still open. Either way the reason is kept and the stub goes
        /// idle. With a positive delay, the call only starts the disconnect timer and is ignored
        /// while one is pending, so the first delay wins.
        /// </summary>
        public void Disconnect(int iReason, float fDisconnectDelayTime, bool bNoticeTheOtherEnd)
        {
            if (fDisconnectDelayTime <= 0)
            {
                int iLastState = StubState();

                if (iLastState == (int)EGNVStubState.GDS_STUB_STATE_IDLE)
                    return;

                if (iLastState >= (int)EGNVStubState.GDS_STUB_STATE_CONNECTED)
                {
                    if (iReason != GDsBase.DISCR_DISCONNECT_IMPL_LAYER_DISCONNECTED)
                    {
                        // last chance to retrieve the last several messages
                        _RecvMsgs();
                    }
                    _HandleReceivedMsg();

                    m_fTryConnectTime = 0;
                    _DisconnectImpl(bNoticeTheOtherEnd);
                }
                else
                {
                    _ClearUpReceivedMsgList(true);
                    if (_IsConnectedImpl())
                    {
                        _DisconnectImpl(bNoticeTheOtherEnd);
                    }
                }


                m_iLastDisconnectReason = iReason;
                _StubState((int)EGNVStubState.GDS_STUB_STATE_IDLE);
                CancelDisconnectTimer();

                if (m_bShowConnectErrMsg)
                {
                    string stm = "Disconnect function called ! stub name:";
                    stm += StubName();
                    GUtDebug.Print(stm);
                }
            }
            else
            {
                if (m_fDisconnectTimeInterval > 0)
                    return; // wait for a while

                // let's count for the delay time
                m_fDisconnectTimeInterval = fDisconnectDelayTime;
                m_fDisconnectTime = 0;
                m_iLastDisconnectReason = iReason;

                if (m_bShowConnectErrMsg)
                {
                    string stm = string.Format("Disconnect function called with a delay time {0:n2}s! stub name:{1}({2},{3}), reason:{4}", fDisconnectDelayTime, StubName(), StubType(), StubID(), iReason);
                    GUtDebug.Print(stm);
                }
            }
        }

        // -==- disconnect timer use only -==-
        public void CancelDisconnectTimer()
        {
            m_fDisconnectTimeInterval = -1f;
            m_fDisconnectTime = 0;
        }
		// -==- disconnect timer use only -==-

		public void AutoReconnect(bool bAuto)
		{
			m_bAutoReconnect = bAuto;
            if (RecycleAction() != GDS_STUB_RECYCLE_NONE)
			{
				if (m_bAutoReconnect)
				{
                    if (RecycleAction() != GDS_STUB_RECYCLE_RECONNECT)
                    {
                        RecycleAction(GDS_STUB_RECYCLE_RECONNECT);
                    }
				}
				else
				{
                    if (RecycleAction() != GDS_STUB_RECYCLE_DISCONNECT)
                    {
                        RecycleAction(GDS_STUB_RECYCLE_DISCONNECT);
                    }
				}
			}
		}

		public bool AutoReconnect()
		{
			return m_bAutoReconnect;
		}

		public bool ShowConnectErrMsg()
		{
			return m_bShowConnectErrMsg;
		}

		/// <summary>
		/// The ping interval is tied to the connection timeout at 0.33 of it; for example, 60 s
		/// gives pings every 19.8 s.
		/// </summary>
		public void SetConnectionTimeOut(float fSec)
		{
			m_fConnectionTimeInterval = fSec;
			m_fPingTimeInterval = fSec * 0.33f;
		}

		public void ResetConnectionTimer(bool bResetPingTimerToo)
		{
			m_fConnectionTime = 0;
			if (bResetPingTimerToo)
			{
				m_fPingTime = 0;
			}
		}

		public void SetTryConnectTimeOut(float fSec)
		{
			m_fTryConnectTimeInterval = fSec;
		}

		public void SetConnectingTimeOut(float fSec)
		{
			m_fConnectingTimeoutTimeInterval = fSec;
		}
		
		/// <summary>
		/// Disabling parks the timer at -1000, which _ConnectingTimeCount never advances and
		/// _StubState never overwrites. Enabling restarts it from zero only when it was parked, so
		/// a running count is kept.
		/// </summary>
		public void EnableConnectingTimeOut(bool bEnable)
		{
			if (bEnable)
			{
                // < 0 is state before change
                if (m_fConnectingTimeoutTime <= -1000f)
                {
                    m_fConnectingTimeoutTime = 0;
                }
			}
			else
			{
                m_fConnectingTimeoutTime = -1000f;
			}
		}

		public void ResetConnectingTimer()
		{
			m_fConnectingTimeoutTime = 0;
		}


		public GDsRouterSystem GetRouterSystem()
		{
			if (GetStubManager() == null)
				return null;
			return GetStubManager().GetRouterSystem();
		}
		
		
        /// <summary>
        /// Drains the whole queue. Messages not of the stub-inner type go to the manager, and inner
        /// ones are handled here. A be-disconnect notice closes without notifying the peer, which
        /// already knows. A ping is answered. Connection-control IDs go to _HandleInnerMsg, which
        /// is empty in this class, and any other inner ID goes to the manager.
        /// </summary>
        internal void _HandleReceivedMsg()
        {
            GDsMsg pMsg = null;

            while ((pMsg = _PopReceivedMsg()) != null)
            {
                int msgID = pMsg.GetMsgID();
                int msgType = pMsg.GetMsgType();

                if (msgType != (int)EGNDsMsgHandlingStrategyType.GDS_STUB_MANAGER_MSG_TYPE_STUB_INNER)
                {
                    GetStubManager().HandleMsg(pMsg, this);
                    continue;
                }

                switch (msgID)
                {
                    case GDS_STUB_MSG_ID_BE_DISCONNECT:
                        Disconnect(GDsBase.DISCR_DISCONNECT_BY_THE_OTHER_END, 0, false);
                        break;

                    case GDS_STUB_MSG_ID_PING:
                        // The other stub asks you to be alive
                        GDsMsgPingResponseMsg pingAck = new GDsMsgPingResponseMsg();
                        SendMsg(pingAck);
                        break;

                    case GDS_STUB_MSG_ID_CHECKING:
                    case GDS_STUB_MSG_ID_SETTING:
                    case 500:
                    case 501:
                    case 503:
                    case 506:
                    case 507:
                        {
                            // message about connection control
                            _HandleInnerMsg(pMsg);
                        }
                        break;

                    default:
                        GetStubManager().HandleMsg(pMsg, this);
                        break;
                }
            }
        }

		// other end notified disconnect , so this side has to update state and do corresponding 
        protected virtual void _HandleInnerMsg(GDsMsg pMsg)
		{}

		// could only be changed by msg
		protected void _StubState(int iState)
		{
			// A transition refused by _StatePreCheck disconnects the stub instead. The table's
			// first column, labelled Idle, is true in every row, so that Disconnect can always
			// complete.
			if( !_StatePreCheck(m_iStubState , iState) )
			{
				// un settable
				GUtDebug.Print("GDsStub::_StubState, state error stub ");
                Disconnect(GDsBase.DISCR_DISCONNECT_STATE_ERROR, 0, true);
				return ;
			}

            // The old state is captured before assignment so OnStubStateChanged receives both ends
            // of the transition.
            int iLastState = m_iStubState;
            m_iLastStubState = m_iStubState;
			m_iStubState = iState;

			if (GetStubManager() != null)
			{
                GetStubManager().OnStubStateChanged(this, iLastState, iState);
			}
			
			switch( StubState() )
			{
                case (int)EGNVStubState.GDS_STUB_STATE_CONNECTING:
                    // connecting ->
                    if (m_fConnectingTimeoutTime > -1000f)  // 避免和特殊情况(>=-1000)冲突
                    {
                        m_fConnectingTimeoutTime = 0;
                    }
                    m_fDisconnectTime = 0;
                    break;
                case (int)EGNVStubState.GDS_STUB_STATE_CHECKING:
                    break;
                case (int)EGNVStubState.GDS_STUB_STATE_CONNECTED:
                    // -> connected
                    m_fConnectionTime = 0;
                    m_fPingTime = 0;
                    break;
                case (int)EGNVStubState.GDS_STUB_STATE_RUNNING:
                    break;

                case (int)EGNVStubState.GDS_STUB_STATE_IDLE:
                default:

                    // -> idle
                    m_fConnectionTime = 0;
                    m_fPingTime = 0;
                    m_fDisconnectTime = 0;
                    m_fTryConnectTime = 0;

                    if (m_fConnectingTimeoutTime > -1000f)
                    {
                        m_fConnectingTimeoutTime = 0;
                    }

                    break;
			}
		}

		////////////////////////////////////////
		// setting

		public void RepeatTryConnect(bool bRepeat)
		{
			m_bRepeatTryConnect = bRepeat;
		}

		public bool RepeatTryConnect()
		{
			return m_bRepeatTryConnect;
		}
		public void ShowConnectErrMsg(bool bShow)
		{
			m_bShowConnectErrMsg = bShow;
		}
		
		////
		public int RecycleAction()
		{
			return m_iRecycleAction;
		}

		public void RecycleAction(int iAct)
		{
			m_iRecycleAction = iAct;
		}

		public int LastDisconnectReason()
		{
			return m_iLastDisconnectReason;
		}

		public int GetLinkBufferSize()
		{
			return m_StubManager != null ? m_StubManager.GetBufferSize() : 0;
		}

		///////////////////////////////////////
		protected void _ClearUpReceivedMsgList( bool bDumpMsg)
		{
			GDsMsg pMsg = null;
			while ( ( pMsg = _PopReceivedMsg()) != null )
			{
				// Dump , really do nothing
			}
		}

		/// <summary>
		/// Rows are the current state and columns the next, as labelled. State values are used
		/// directly as indices, so a value outside the table throws IndexOutOfRangeException. For
		/// example, the Idle row allows only Idle and Connecting, and the Running row only Idle and
		/// Running.
		/// </summary>
		protected bool _StatePreCheck( int iStNow , int iStNext)
		{

			// go this way = true , prevent = false
			bool[][] tb = new bool[][] {	
                
				/*To     Idle    Connecting   Checking Connected  Running 			    */
				/*Idle*/	       new bool[]{   true,     true,     false,    false,    false, }, 
				/*Connecting*/	   new bool[]{   true,		true,	  true,		true,   false,}, 
				/*Checking*/	   new bool[]{   true,		true,	  true,		true,   false,},
				/*Connected*/	   new bool[]{   true,		false,	  false,	true,	true},
				/*Running*/	       new bool[]{   true,		false,	  false,	false,	true}};
			if (!tb[iStNow][iStNext])
			{
				string stm = "GDsStub::_StatePreCheck could change state from ";
				stm += iStNow;
				stm += " to ";
				stm += iStNext;

				GUtDebug.Print(stm);
				tb = null;
				return false;
			}

			tb = null;
			return true;
		}

		/////////// timers counting
		// return true if the stub is idle now (timeout , error)
        internal bool _ConnectingTimeCount(float fTimePass)
        {
            // Zero or negative elapsed time neither advances the count nor triggers the timeout.
            if (fTimePass <= 0)
                return false;

            // -1000 == disable timer ..
            if (m_fConnectingTimeoutTime >= 0)
                m_fConnectingTimeoutTime += fTimePass;

            // connector is connecting too long
            if (m_fConnectingTimeoutTime >= m_fConnectingTimeoutTimeInterval)
            {
                this.Disconnect(GDsBase.DISCR_CONNECTING_TIMEOUT, 0, true);
                return true;
            }

            return false;
        }

		// return true if the stub is idle now (timeout , error)
		internal bool _DisconnectTimeCount(float fTimePass)
		{
            // The elapsed check comes before the increment, so the disconnect fires on the call
            // after the delay is reached. A 2 s delay with 1 s frames counts 0, 1, 2 and
            // disconnects on the third call, using the reason stored when the delay was requested.
            if (m_fDisconnectTimeInterval > 0)
            {
                if (m_fDisconnectTime >= m_fDisconnectTimeInterval)
                {
                    this.Disconnect(m_iLastDisconnectReason, 0, true);
                    this.CancelDisconnectTimer();
                    return true;
                }

                m_fDisconnectTime += fTimePass;
                // > 0 is valid , < 0 could be overflow or state before change
                if (m_fDisconnectTime < 0)  
                    m_fDisconnectTime = 0;
            }
            return false;
		}

		// return true if the stub is idle now (timeout , error)
		internal bool _ConnectionTimeCount(float fTimePass)
		{
			// Counts time since the last ResetConnectionTimer. With the default 1200 s limit, a
			// timer left unreset for 1200 s disconnects the stub with a connection-timeout reason
			// and restarts the count.
			m_fConnectionTime += fTimePass;
			
			// connetion time out
			if (m_fConnectionTime >= m_fConnectionTimeInterval)
			{
                GUtDebug.Print("Warning !", string.Format("Connection time out({0}s), Disconnecting the Stub: {1}#{2}", m_fConnectionTime, StubName(), StubID()));
                this.Disconnect(GDsBase.DISCR_CONNECTION_TIMEOUT, 0, true);
				m_fConnectionTime = 0;
				return true;
			}

			if (m_fConnectionTime < 0) // time out or error
				m_fConnectionTime = 0;
			return false;
		}

		/// <summary>
		/// A checking message, the one _RunTryToConnect sends, is accepted only when its connection
		/// type equals this manager's. The stub then registers an inner ID generated from the
		/// sender's registration ID, records the sender's stub type and replies with a setting
		/// message carrying its own inner ID and type. A setting message gives the stub the peer's
		/// inner ID and type. Both paths move to connected once, reset the timers and pass the
		/// manager a connected message; any other message ends the handshake.
		/// </summary>
		protected void _HandleReceivedConnectingMsg()
		{
			int iLastState = StubState();

			GDsMsg pMsg = null;
			while ( null != ( pMsg = _PopReceivedMsg()) )
			{
				if (GDS_STUB_MSG_ID_CHECKING == pMsg.GetMsgID())
				{
					// connecting side
					GDsMsgStubConnectChecking pConnectingMsg = (GDsMsgStubConnectChecking)pMsg;

					if (pConnectingMsg.m_iConnectionType == GetStubManager().ConnectionType())
					{
						// connection type is corret
						GetStubManager().RegisterStubInnerID(_GenerateInnerID((int)pConnectingMsg.m_iStubRegID) , this);

						m_iPeerStubType = (int)pConnectingMsg.m_iConnectorStubType;

						GDsMsgStubConnectSetting pSetMsg = new GDsMsgStubConnectSetting();
						pSetMsg.m_AcceptorStubInnerID = StubInnerID();
						pSetMsg.m_iAcceptorStubType = (uint)StubType();
						
						SendMsg(pSetMsg);
						
						if (StubState() < (int)EGNVStubState.GDS_STUB_STATE_CONNECTED)
						{
							_StubState((int)EGNVStubState.GDS_STUB_STATE_CONNECTED);

							ResetConnectionTimer(true);
							ResetConnectingTimer();
							CancelDisconnectTimer();

							GDsMsgStubConnected pConnectedMsg = new GDsMsgStubConnected();
							GetStubManager().HandleMsg(pConnectedMsg, this);
						}
						else
						{
							GUtDebug.Print("GDsStub", "OnConnected twice");
						}
					}
					else
					{
						GUtDebug.Print( string.Format("Stub checking Fail!! Connect with different type !! Check the Connection Type (Accept:{0} ; Connect:{1}), Stub Type {2}"
							, GetStubManager().ConnectionType() , pConnectingMsg.m_iConnectionType , StubType()));
						Disconnect(GDsBase.DISCR_CONNECTING_ID_CHECK_ERROR , 0, true);
					}
				}
				else if (GDS_STUB_MSG_ID_SETTING == pMsg.GetMsgID())
				{
					// accept side
					GDsMsgStubConnectSetting pSetMsg = (GDsMsgStubConnectSetting)pMsg;
					
					m_iPeerStubType = (int)pSetMsg.m_iAcceptorStubType;

					GetStubManager().RegisterStubInnerID(pSetMsg.m_AcceptorStubInnerID , this);

					if (StubState() < (int)EGNVStubState.GDS_STUB_STATE_CONNECTED)
					{
						_StubState((int)EGNVStubState.GDS_STUB_STATE_CONNECTED);

						ResetConnectionTimer(true);
						ResetConnectingTimer();
						CancelDisconnectTimer();

						GDsMsgStubConnected pConnectedMsg = new GDsMsgStubConnected();
						GetStubManager().HandleMsg(pConnectedMsg, this);
					}
					else
					{
						GUtDebug.Print("GDsStub", "OnConnected twice");
					}
				}
				else
				{
					this.Disconnect(GDsBase.DISCR_DISCONNECT_HANDSHAKE_ERROR , 0, true);
				}

				// Stops at the first state change, so messages queued behind the handshake stay
				// for _HandleReceivedMsg.
				if (StubState() != iLastState)
				{
					break;
				}
			}
			pMsg = null;
		}

		/// <summary>
		/// Returns null on an empty queue, which ends the drain loops that call it.
		/// </summary>
		internal GDsMsg _PopReceivedMsg()
		{
			if (m_ReceivedMsgList.Count == 0)
				return null;
			return m_ReceivedMsgList.Dequeue();
		}

		internal int _ReceivedMsgListSize()
		{
			return m_ReceivedMsgList.Count;
		}

		/// <summary>
		/// Messages wait here in arrival order until one of the handling loops pops them.
		/// </summary>
		public void PushToReceivedMsgList (GDsMsg msg)
		{
			m_ReceivedMsgList.Enqueue(msg);
		}
	}
}
