using System;
using System.Collections.Generic;

namespace GLib.Network
{
	/// <summary>
	/// ------------------------------------
	/// GDsStdStub specific
	/// 
	/// assign a link
	/// set/get peer addr, compress, encryption, message factory, last error code
	/// switch link
	/// send/receive message through link
	/// 
	/// virtual stub utilities
	/// handle raw/format message
	/// ------------------------------------
	/// </summary>
	public class GDsStdStub : GDsStub , System.IDisposable 
	{
		/// <summary>
		/// Owns at most one transport link and the virtual stubs registered on it, keyed by the ID
		/// handed out by m_pVirRegIDGen.
		/// </summary>
		private Dictionary<int, GDsVirStub> m_mapVirStub;	//for virtual connection
		private int m_iLastAvailableVirStubID;	//for virtual connection		
		private GUtIDAllocatorDictionary<GDsVirStub> m_pVirRegIDGen;

		private GDsTransportLayerLink	m_pLink;
		
		private float m_fSendPacketTimeInterval;
		private float m_fSendPacketTime;

		//Latency simulation
		private GUtTimer m_TimerLatency;	//random time to divide packets
		private float m_fMinLatency;	//min latency
		private float m_fMaxLatency;	//max latency
		private bool m_bInLatency;	//in latency?

		private int m_iLastNetError;

		/// <summary>
		/// Seconds left until the next key change. Only values above zero count down in _Run, so
		/// both the initial 0 and the -1 set by EnableDynamicChangeEncryption(false) leave rotation
		/// off.
		/// </summary>
		float m_fTimeoutChangeEncrypt;

		public GDsStdStub( string sStubName, int iStubType) : base(sStubName, iStubType)
		{
			m_mapVirStub = new Dictionary<int, GDsVirStub>();
			m_pVirRegIDGen = new GUtIDAllocatorDictionary<GDsVirStub>( m_mapVirStub, 1, 10000, 0);

			//for virtual connection
			m_iLastAvailableVirStubID = 0;

			m_pLink = null;
			
			m_fSendPacketTimeInterval = 0.0f;
			m_fSendPacketTime = 0.0f;

			//simulate external latency
			m_TimerLatency = new GUtTimer();
			m_fMinLatency = 0;
			m_fMaxLatency = 0;
			m_bInLatency = false;

			m_iLastNetError = 0;
			m_fTimeoutChangeEncrypt = 0;
		}
		
		/// <summary>
		/// Dispose can run twice (an explicit call, then the finalizer). Each step checks for null
		/// first, so the second pass does nothing.
		/// </summary>
		~GDsStdStub()	//destructor
		{
			Dispose();
		}
		
		public void Dispose()
		{		
			if (m_pLink != null)
			{
				// The link goes back to the transport layer here. A link taken with DetachLink is
				// not recycled by this stub.
				GDsTransportLayer.Instance.RecycleLink(m_pLink);
				m_pLink = null;
			}
			// Virtual stubs are unregistered before the map is cleared so each one gets its
			// back-reference reset.
			_UnRegisterAllVirStubs();
			m_pVirRegIDGen = null;
			
			if( m_mapVirStub != null )
			{
				m_mapVirStub.Clear();
				m_mapVirStub = null;
			}
		}

		public override	int ClsType()
		{
			return 1;
		}


		//send message with packet add
		public override bool SendMsg(GDsMsg pMsg)
		{
			// Fails without side effects when the state is 0. When the link is down it also
			// disconnects, except in state 1.
			if (StubState() == 0)
			{
				return false;
			}
			bool packetAdd = true;

			if (!_IsConnectedImpl())
			{
				if(StubState() == 1)
				{
					//accepting, can not send message
					return false;
				}
				
				//not connected, disconnect			
				Disconnect(8, 0f, true);
				return false;
			}

			//Don't append VirAddrDest if DestStubType is the same as current running stub

			if (pMsg.GetVirAddrDest().DestStubType() == StubType())
			{
				pMsg.ClearDestStub();
			}
			if (!m_pLink.SendMsg(pMsg, packetAdd))
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// send formated stream with address for route
		/// </summary>
		/// <param name="pStream"></param>
		/// <param name="virAddress"></param>
		/// <returns></returns>
		public bool SendFormatedStream(GUtMemoryStream pStream, GDsVirAddress virAddress)
		{
			if (StubState() == 0)
				return false;
			
			if (!_IsConnectedImpl())//not connected yet
			{
				// If stub will be fail to connect with the remote and retry to connect with the remote,
				// It will return as follows.
				if(StubState() == 1)
				{
					//accepting, can not send message
					return false;
				}
				
				Disconnect(8, 0f, true);
				return false;		
			}

			// ClearDestStub acts on a new GDsVirAddress built from virAddress, not on the caller's
			// argument.
			GDsVirAddress newVirAddress = new GDsVirAddress(virAddress);

			if( newVirAddress.DestStubType() == StubType() )
			{
				newVirAddress.ClearDestStub();
			}

			if (!m_pLink.SendFormatedStream(pStream, newVirAddress))
			{
				return false;
			}
			
			return true;
		}

		public bool IsLinkInitialized()
		{
			return !(m_pLink == null);
		}


		//-------------------------------------------------------------------
		//			Stub Link Manipulation
		//-------------------------------------------------------------------
		public void AssignLink(GDsTransportLayerLink pLink)
		{
			//when need to switch to another link, call this function to switch
			if (pLink == null)
			{
				GUtDebug.Print("GDsStdStub::AssignLink() error ! m_pLink should not be NULL");
			}
			
			m_pLink = pLink;
			//When switching links, 
			// m_pLink->GetPeerAddrImpl() and m_pLink->GetLocalAddrImpl() can also be switched.
			// But in most cases, GetPeerAddrImpl() and GetLocalAddrImpl() are not compatible with
			// GetPeerAddr() and GetLocalAddr().
			// None of SetPeerAddr() and SetLocalAddr() will change the value of InnerAddress.
			// They can get accurate results for GetPeerAddrImpl() and GetLocalAddrImpl().
			// Anyway, This operation can not only solve the compatible problem but maintain InnerAddress.
			m_pLink.SetPeerAddr(m_pLink.GetPeerAddrImpl());
			m_pLink.SetLocalAddr(m_pLink.GetLocalAddrImpl());
		}
		/// <summary>
		/// Ownership passes to the caller, and Dispose will no longer recycle this link.
		/// </summary>
		public GDsTransportLayerLink DetachLink()
		{
			GDsTransportLayerLink pLink = m_pLink;
			m_pLink = null;
			return pLink;
		}


		public GDsAddress GetPeerAddr()
		{
			if (m_pLink != null)
			{
				return m_pLink.GetPeerAddr();
			}
			return new GDsAddress();
		}
		public GDsAddress GetLocalAddr()
		{
			if (m_pLink != null) 
			{
				return m_pLink.GetLocalAddr();
			}
			return new GDsAddress();

		}
		public GDsAddress GetPeerAddrImpl()			
		{
			if (m_pLink != null)
			{
				return m_pLink.GetPeerAddrImpl();
			}
			return new GDsAddress();	
		}
		public GDsAddress GetLocalAddrImpl()			
		{
			if (m_pLink != null) return m_pLink.GetLocalAddrImpl();
			else 
			{
				return new GDsAddress();
			}
		}


		//data compress
		public void SetCompress(bool b)
		{			
			if (m_pLink != null)
			{
				m_pLink.SetCompress(b);
			}
		}
		public bool GetCompress()
		{
			if (m_pLink != null)
			{				
				return m_pLink.GetCompress();			
			}
			return false;
		}
		//data encryption
		public void SetEncryption(bool b)
		{
			if (m_pLink != null)
			{						
				m_pLink.SetEncryption(b);			
			}
		}

		
		public bool GetEncryption()
		{
			if (m_pLink != null)
			{						
				return m_pLink.GetEncryption();			
			}
			return false;
		}

		// Change the seed of encryption
		public void ChangeEncryption()
		{
			GDsMsgEncryptorSetting msg = new GDsMsgEncryptorSetting();
			
			System.Security.Cryptography.RandomNumberGenerator r = System.Security.Cryptography.RandomNumberGenerator.Create();

			// _NextSecureInt returns 0..2^31-1. The shift drops its top bits and the sum can wrap
			// in the default unchecked context; the uint cast keeps all 32 bits.
			msg.m_iStateSend[0] = (uint)((_NextSecureInt(r) << 16) + _NextSecureInt(r));
			msg.m_iStateSend[1] = (uint)_NextSecureInt(r);
			msg.m_iStateSend[2] = (uint)((_NextSecureInt(r) << 16) + _NextSecureInt(r));
			msg.m_iStateSend[3] = (uint)_NextSecureInt(r);

			// Receive words 0 and 2 mirror the send words, while words 1 and 3 are drawn
			// independently.
			msg.m_iStateRecv[0] = msg.m_iStateSend[0];
			msg.m_iStateRecv[1] = (uint)_NextSecureInt(r);
			msg.m_iStateRecv[2] = msg.m_iStateSend[2];
			msg.m_iStateRecv[3] = (uint)_NextSecureInt(r);

			r = null;
			
			// The peer applies these states in _HandleInnerMsg and answers with a ping response.
			// The local key change below is requested only after this message is queued.
			SendMsg(msg);

			GNwEncryptor pEncryptorOutbound = new GNwEncryptor
				((int)msg.m_iStateSend[0], (int)msg.m_iStateSend[1], (int)msg.m_iStateSend[2], (int)msg.m_iStateSend[3] );			
			GNwEncryptor pEncryptorInbound = new GNwEncryptor
				( (int)msg.m_iStateRecv[0], (int)msg.m_iStateRecv[1], (int)msg.m_iStateRecv[2], (int)msg.m_iStateRecv[3]);
			
			if (m_pLink != null)
			{
				// ChangeEncryptorKey takes outbound first, while SwitchEncryptorKey in
				// _HandleInnerMsg takes inbound first. Keep each argument order when editing
				// either call.
				m_pLink.ChangeEncryptorKey(pEncryptorOutbound, pEncryptorInbound, 120f);//second to switch inner link message
			}

			pEncryptorOutbound = null;
			pEncryptorInbound = null;

		}

		// non-negative random int from a cryptographic source
		private static int _NextSecureInt(System.Security.Cryptography.RandomNumberGenerator r)
		{
			byte[] buf = new byte[4];
			r.GetBytes(buf);
			// Masking the sign bit keeps the result in 0..2147483647.
			return BitConverter.ToInt32(buf, 0) & 0x7FFFFFFF;
		}


		/// <summary>
		/// Switch the encryptor automatically
		/// </summary>
		/// <param name="b"></param>
		public void EnableDynamicChangeEncryption(bool b)
		{
			if (b)
			{
				// Connect is successful, change the default encryption.
				// random time to change encryption key in seconds
				System.Random r = new System.Random();
				// Gives 600..659 seconds, the remainder of a non-negative Next by 60.
				m_fTimeoutChangeEncrypt = 600 + r.Next() % 60;
				r = null;
			}
			else
			{
				m_fTimeoutChangeEncrypt = -1.0f;
			}
		}

		//testing code
		//simulate latency, fMax and fMin are in seconds.
		public void SimulateLatency(float fMax, float fMin)
		{
			// Argument order is max, then min. Latency is simulated only when the minimum is
			// nonzero. Min 0.1 with max 0.5 gives windows from 0.1 to just under 0.5 seconds.
			m_fMinLatency = fMin;
			m_fMaxLatency = fMax;
		}

		//set the time interval in seconds to send packet
		public void SetSendPacketTimePeriod(float fSec)
		{
			m_fSendPacketTimeInterval = fSec;
		}

		//get all send packets count	
		public int GetSendPacket()			
		{
			if (m_pLink != null)
			{
				return m_pLink.GetSendPacket();			
			}
			return 0;
		}

		public void ResetSendCount()			
		{
			if (m_pLink != null)
			{
				m_pLink.ResetSendCount();			
			}			
		}

		//return the resend counter
		public int GetPacketResendCnt()		
		{
			if (m_pLink != null)
			{
				return m_pLink.GetPacketResendCnt();			
			}
			return 0;
		}
		public int ErrorCode()			
		{
			if (m_pLink != null)
			{
				return m_pLink.ErrorCode();			
			}
			return 0;
		}
		public int ErrorCode(int nErrorCode)	
		{
			if (m_pLink != null)
			{
				return m_pLink.ErrorCode(nErrorCode);			
			}
			return 0;
		}
		public void Reset()					
		{
			if (m_pLink != null)
			{
				m_pLink.ResetSendCount();			
			}			
		}
		public bool IsSendBufFull()
		{
			if (m_pLink != null)
			{
				return m_pLink.IsSendBufFull();			
			}
			// With no link this reports full, so callers treat the stub as unable to send.
			return true;			
		}
		
		public int GetSendQueueSize() 
		{
			if (m_pLink != null)
			{
				return m_pLink.GetSendQueueSize();			
			}
			return 0;
		}
		public int GetRecvQueueSize() 
		{
			if (m_pLink != null)
			{
				return m_pLink.GetRecvQueueSize();			
			}
			return 0;
		}

		public void SetMsgFactory(GDsSerializableFactory pFactory)
		{
			if (m_pLink == null)
			{
				GUtDebug.Print("GDsStdStub::SetMsgFactory(), link is null, abort");
				return;
			}
			
			m_pLink.SetMsgFactory(pFactory);
		}

		public void SetBufferSize(int iSizeBytes)
		{
			// Needs an assigned link, since there is no null check here.
			m_pLink.SetBufferSize(iSizeBytes);
		}

		public int GetTotalBytesSent()
		{
			if (m_pLink != null)
			{
				return m_pLink.GetTotalBytesSent();			
			}
			return 0;
		}

		public int GetTotalBytesReceived()
		{
			if (m_pLink != null)
			{
				return m_pLink.GetTotalBytesReceived();
			}
			return 0;
		}

		public void ResetFlowCount()
		{
			if (m_pLink != null)
			{
				m_pLink.ResetFlowCount();
			}
		}


		
		//utilities
		//get std impl ip
		public static bool GetStdPeerIP(GDsStub pStub, 
										ref string sIP)
		{
			if (pStub == null) return false;
			if (pStub.ClsType() != 1) return false;
			// 1 is what GDsStdStub.ClsType returns, so the cast follows that check. sIP is left
			// unchanged when false is returned.
			sIP = ((GDsStdStub )pStub).GetPeerAddr().IP();
			return true;
		}


		internal override void _Run(int iSkip, float fTimePass)
		{
			base._Run(iSkip, fTimePass);

			int iState = StubState();
			if (iState != 0)
			{
				// Time accumulates only while the state is nonzero, and any excess over the
				// interval is discarded on reset. With interval 0.1 and 0.03-second ticks, sending
				// happens every fourth tick; interval 0 sends every tick.
				m_fSendPacketTime += fTimePass;

				//send some kind of packets if needed
				if (m_fSendPacketTime >= m_fSendPacketTimeInterval)
				{
					if (!_SendingMsg())
					{
						GUtDebug.Print("Sending message fail !");
					}
					m_fSendPacketTime = 0;
				}
			}

			//change encryption default algorithm randomly
			if (iState >= 3 )
			{
				// m_pLink is used here without a null check, so rotation needs a link. It counts
				// down only at state 3 or above.
				if (m_fTimeoutChangeEncrypt > 0)
				{
					int iRet = m_pLink.ResetSwitchEncryptorKeyState();
					if (iRet == 2 )
					{
						GDsMsgPingResponseMsg msgd = new GDsMsgPingResponseMsg();
						//send a msg to ping
						SendMsg(msgd);
					}

					m_fTimeoutChangeEncrypt -= fTimePass;
					if (m_fTimeoutChangeEncrypt <= 0)
					{
						ChangeEncryption();

						// Reset the time to change encrypt
						System.Random r = new System.Random();
						// After each change, the next one is scheduled 600..659 seconds later.
						m_fTimeoutChangeEncrypt = 600 + r.Next() % 60;
						r = null;
					}
				}
			}
		}

		internal override void _RunAccepting(int iSkip, float fTimePass)
		{
			base._RunAccepting(iSkip, fTimePass);

			if (StubState() == 1)
			{
				if (!_SendingMsg())	//can not send message
				{
					GUtDebug.Print("Sending message fail !");
				}
			}
		}

		internal override void _RunTryToConnect(int iSkip, float fTimePass)
		{
			//No destination information
			if (!m_pLink.IsDestAddressAssigned())
			{
				// Returning here also skips the base connecting logic until a destination is set.
				// m_pLink must be non-null.
				return;
			}

			base._RunTryToConnect(iSkip, fTimePass);

			if (StubState() == 2)
			{
				if (!_SendingMsg())	//can not send message
				{
					GUtDebug.Print("Sending message fail !");
				}
			}
		}

		internal override void _RecvMsgs()
		{
			//testing message latency
			if (m_fMinLatency != 0.0f)
			{
				// When a window ends, that call receives. The next call opens a new window but
				// still drains messages before returning, so two consecutive calls receive per
				// window.
				if (m_bInLatency)
				{
					if (m_TimerLatency.OnTime())
					{
						m_bInLatency = false;
					}
					else
					{
						return;
					}
				}
				else
				{

					System.Random r = new System.Random();
					float fLatency = (float)(r.NextDouble()) * (m_fMaxLatency - m_fMinLatency)+(m_fMinLatency);
					r = null;
					
					m_TimerLatency.Interval(fLatency);
					m_TimerLatency.Reset(false);

					m_bInLatency = true;
					GUtDebug.Print("GDsStdStub::_RecvMsg(), simulate receive latency " + fLatency);
				}
			}


			//receive message
			while(_MakeMsg())
			{
				// A nonzero error is reported once per distinct code. After reporting, the method
				// returns at once, skipping the connection-timer reset and the connectivity check
				// for this call.
				int ierrCode = this.ErrorCode(0);
				if(ierrCode != 0)//if net error
				{
					if(m_iLastNetError != ierrCode)
					{
						GDsMsgNetErrorMsg msgd = new GDsMsgNetErrorMsg();
						msgd.m_iErrorCode = ierrCode;
						GetStubManager().HandleMsg(msgd, this);
						m_iLastNetError = ierrCode;
						msgd = null;
						return;
					}
				}
				else//reset
				{
					if(m_iLastNetError != ierrCode)
					{
						m_iLastNetError = ierrCode;
					}
				}
			}

			if (_ReceivedMsgListSize() != 0)
			{
				// The connection timer is reset only when at least one message is queued.
				ResetConnectionTimer(false);
			}

			if (!_IsConnectedImpl())
			{			
				//not connected, disconnect
				Disconnect(8, 0f, false);
				return;
			}
		}



		//---------------------------------------------
		// 
		//			private functions
		// 
		//--------------------------------------------
		//returns true if it receives a msg
		protected bool _MakeMsg()
		{
			// Returns true whenever a header was read, even if the body was dropped or routed. The
			// loop in _RecvMsgs therefore keeps draining until no header is available.
			if (m_pLink == null )
			{
				return false;
			}

			// In order to avoidance of reading and parsing the message again
			// in HandleMsg() function, the system should be employed this flag
			// that recognizes a role of  message when parsing without HandleMsg() function
			// as shown below flow. 
			// This is to increase the performance of the system.
			// Currently, this can not be recognized, it is simple way to regard the message as
			// the user-level message.
			// if SendAsRawMessage(), SendAsFormatedMessage() function is called without
			// using GDsTransportStub::SendMsg() function, Satellite message will be recognized.
			bool bNotiSatelliteMsg = false;

			// recieves the header to judge the message
			if(m_pLink.RecvHeader(ref bNotiSatelliteMsg /*check the satellite */))
			{
				// Router Inner Message could be Socket-Level Message or Plugin Message.
				int  iVirChannel = m_pLink.GetCurrMsgDest().VirChannelType();
				int  iStubType = m_pLink.GetCurrMsgDest().DestStubType();
				// Cleared so that only RecvMsg's result decides the construction-failure report
				// below.
				bNotiSatelliteMsg = false;

				//if the superclass id of the receiving message's id is routermessage
				if (iStubType == 0 && iVirChannel != 0)
				{
					//find the corresponding virstubmanager depending on the virchanneltype
					GDsVirStubManager pVirStubManager = ((GDsStdStubManager)GetStubManager()).FindVirStubManager(iVirChannel);
					if (pVirStubManager != null)
					{
						int iReg = m_pLink.GetCurrMsgDest().VirChannelID();
						//find the virstub of the virstubmanager depending on the virtualconnectionid of the receiving message's id
						GDsVirStub pVirStub = pVirStubManager.GetVirStubByRegID(iReg);
						if (pVirStub != null) 
						{
							GDsMsg pMsg = m_pLink.RecvMsg( pVirStub.GetMsgFactory() , true, ref bNotiSatelliteMsg);

							if (pMsg != null)
							{
								pMsg.ResetDestStub();
								pVirStub.PushToReceivedMsgList(pMsg);
								// A message for an unconnected virtual stub stays in its received
								// list for later handling.
								if (pVirStub.IsConnected())
								{
									//message send immediatelly
									//virstub recv message
									pVirStub._RecvMsgs();
									//handle							
									pVirStub._HandleReceivedMsg();
								}
							}
						
							if (bNotiSatelliteMsg)
							{
								//make message fail send error message
								//pMsg fail
								GUtDebug.Print(string.Format("GDsStdStub::_RecvMsg stub - {0}#{1} ConstructMsg fail!", pVirStub.StubName(), pVirStub.StubID()));
							}
						}
						else
						{
							//if null, inform communication's link to end receiving message(drop the message)
							int iErrCode = 0;
							int iErrCtrFlag = 0;
							m_pLink.CheckRecvMsgTypeID(ref iErrCode, ref iErrCtrFlag);

							// For an unknown virtual channel ID, the message body is discarded
							// through EndRecvMsg(true).
							m_pLink.EndRecvMsg(true);
						}
					}
					else
					{
						// if null, inform communication's link to end receiving message(drop the message)
						// Info :: the invalid messages sent from stub-stub Virtual Connection is dropped
						m_pLink.EndRecvMsg(true);
					}
				}
				else if (iStubType != 0)
				{
					GDsRouterSystem pRouterSystem = GetRouterSystem();
					if (pRouterSystem == null)
					{
						GUtDebug.Print(string.Format("stub - {0}#{1} receive a route message but there's no router system to route !", StubName(), StubID()));
					}
					else
					{
						// route
						int iMsgBytes = m_pLink.GetRecvStreamBytes();
						GDsStdStub pNextDest = pRouterSystem.RouteTo(m_pLink.GetCurrMsgDest(), iMsgBytes);
						if (pNextDest != null)
						{
							int iSendResult = m_pLink.RecvPassToSend(pNextDest.m_pLink, pNextDest.StubType(), pNextDest.StubID());
						}
					}
					// Ends the receive in every case, including no router and no next destination,
					// so the message is consumed either way.
					m_pLink.EndRecvMsg(true);
				}
				else
				{
					//normal message
					GDsMsg pMsg = m_pLink.RecvMsg(GetStubManager().GetMsgFactory(), true, ref bNotiSatelliteMsg);

					if (pMsg != null)
					{
						pMsg.ResetDestStub();
						PushToReceivedMsgList(pMsg);
					}

					if (bNotiSatelliteMsg)
					{
						//make message fail send error message
						//pMsg fail
						GUtDebug.Print(string.Format("GDsStdStub::_RecvMsg stub - {0}#{1} ConstructMsg fail!", StubName(), StubID()));
						//throw error message, this message will notice manager that TCP is down
						GDsMsgNetErrorMsg msgd = new GDsMsgNetErrorMsg();
						msgd.m_iErrorCode = -15;
						GetStubManager().HandleMsg(msgd, this);
						msgd = null;
					}
				}
				return true;
			}

			return false;
		}


		//if 2, continue, 1 return true, 0 return false
		private int _RecvMsgPreProcess(GDsMsg pMsg)
		{
			// Virtual-channel messages go to their virtual stub (1) or are unpacked and dropped
			// (0). Message ID 497 goes to the router and yields 0 whether or not routing succeeds.
			int iVirChannel = pMsg.GetVirAddrDest().VirChannelType();
			//virconnect message
			if (pMsg.GetVirAddrDest().DestStubType() == 0 &&
				iVirChannel != 0 && iVirChannel != 0)
			{
				GDsVirStubManager pVirStubManager = ((GDsStdStubManager)GetStubManager()).FindVirStubManager(iVirChannel);
				if (pVirStubManager != null)
				{
					int iReg = pMsg.GetVirAddrDest().VirChannelID();
					GDsVirStub pVirStub = pVirStubManager.GetVirStubByRegID( iReg);
					if (pVirStub != null)
					{
						pVirStub._VirStubPushMessage(pMsg);
						return 1;
					}
					else
					{
						// if null, inform communication's link to end receiving message(drop the message)
						// Info : the message sent from stub-stub Virtual Connection is dropped. 
						GDsMsg pMsgT = GDsRouterSystem.UnPackMsg(pMsg, GetStubManager().GetMsgFactory(), true);
						pMsgT = null;
						return 0;
					}
				}
				return 0;
			}

			// Router Message ...
			if (pMsg.GetMsgID() == 497)
			{
				// Push the msg into Router.
				GDsRouterSystem pRouterSystem = GetRouterSystem();
				if (pRouterSystem == null)
				{
					GUtDebug.Print(string.Format("stub - {0}#{1} receive a route message(VirAddr:{2}) but there's no router system to route !", StubName(), StubID(), pMsg.GetVirAddrDest().Dump()));
					return 0;
				}
				else if (!pRouterSystem.SendMsg((GDsMsgRouteMsg)pMsg, true))
				{
				}
				return 0;
			}
			return 2;
		}

		//---------------------------------------------
		//functions inherited from ITransportStub
		//---------------------------------------------

		protected override bool _ConnectImpl(bool bShowConnectErrMsg , float fTimeout)
		{
			return m_pLink.Connect(true, fTimeout, bShowConnectErrMsg, true); //if can not connect, will return false
		}

		protected override void _ConnectedImpl()
		{
			// if link's connect is OK, assign a tcp link to this tcpstub
			AssignLink(m_pLink);
		}

		protected override void	_DisconnectImpl(bool bNoticeTheOtherEnd)
		{
			// The peer is notified only when asked and while the link is still connected. Virtual
			// stubs are unregistered in every case.
			if (bNoticeTheOtherEnd && m_pLink != null && m_pLink.IsConnected())
			{
				m_pLink.Disconnect();
			}

			// Unregister all sub stub
			_UnRegisterAllVirStubs();
		}

		protected override bool _IsConnectedImpl() 
		{
			if (m_pLink != null)
			{
				return m_pLink.IsConnected();
			}
			return false;
		}


		protected override void _HandleInnerMsg(GDsMsg pMsg)
		{
			/** 
			 * Check GDsMsgEncryptorSetting and apply encryptor for
			 * Although GDsMsgCompressOnOff & GDsMsgEncryptOnOff contain key factors
			 * try to catch GDsMsgEncryptorSetting first. <br>
			 */
			if (pMsg.GetMsgID() != 506) return;
			
			// Only message 506 is handled here. The ping response sent at the end acknowledges the
			// switch to the sender.
			if (m_pLink == null) return;

			GDsMsgEncryptorSetting msg = (GDsMsgEncryptorSetting)pMsg;

			GNwEncryptor pEncryptorOutbound = new GNwEncryptor
					( (int)msg.m_iStateSend[0], (int)msg.m_iStateSend[1],
					(int)msg.m_iStateSend[2], (int)msg.m_iStateSend[3]);
			
			GNwEncryptor pEncryptorInbound = new GNwEncryptor
					( (int)msg.m_iStateRecv[0], (int)msg.m_iStateRecv[1],
					(int)msg.m_iStateRecv[2], (int)msg.m_iStateRecv[3]);

			m_pLink.SwitchEncryptorKey(pEncryptorInbound, pEncryptorOutbound);

			pEncryptorOutbound = null;
			pEncryptorInbound = null;

			// reply the encryption key
			GDsMsgPingResponseMsg msgd = new GDsMsgPingResponseMsg();
			SendMsg(msgd);
		}

		internal void _SetupConnection(GDsAddress addr, bool bAutoReconnect, bool bRepeatTryConnect, bool bShowConnectErrMsg, float fConnectingTimeoutTimeInterval, bool bEnableTimeout)
		{
			// With no link, GetPeerAddr returns an empty address and the comparison still runs.
			// The peer address is set only on an existing link, but the reconnect and timeout
			// settings are stored either way.
			if (!GetPeerAddr().IsIdentical(addr, true))
			{
				Disconnect(9, 0f, true); //if stub have changed the destination of the connection then close current connection
			}
			if (m_pLink != null)
			{
				m_pLink.SetPeerAddr(addr);
			}

			AutoReconnect(bAutoReconnect);
			RepeatTryConnect(bRepeatTryConnect);
			ShowConnectErrMsg(bShowConnectErrMsg);
			SetConnectingTimeOut(fConnectingTimeoutTimeInterval);
			EnableConnectingTimeOut(bEnableTimeout);
		}

		private bool _SendingMsg()
		{
			if (StubState() == 0)
			{
				return false;
			}

			if (!_IsConnectedImpl())
			{
				return false;
			}

			// A failed link flush is only printed. False comes back solely for state 0 or no
			// connection.
			if (!m_pLink.SendingMsg())
			{
				GUtDebug.Print("GDsStdStub::_SendingMsg", "Sending msg fail...=================");
			}

			return true;
		}


		private GDsTransportLayerLink _GetLink() 
		{
			return m_pLink;
		}

		public bool RegisterVirStub( GDsVirStub pVirStub )
		{
			int iRegistered;
			// A stub already registered here under its own ID keeps that ID. Otherwise a fresh ID
			// is taken, including when its ID maps to a different entry.
			iRegistered = pVirStub._GetRegisteredVirID();
			if( iRegistered != 0 )
			{
				GDsVirStub pStub = null;
				m_mapVirStub.TryGetValue(iRegistered, out pStub);
				if( pStub == pVirStub )
				{
					pVirStub._SetStdStub( iRegistered, this );
					return true;
				}
			}

			int iRegID;
			iRegID = m_pVirRegIDGen.GetUnusedID();
			m_iLastAvailableVirStubID = m_pVirRegIDGen.GetLastAvailableID();

			pVirStub._SetStdStub( iRegID, this );
			m_mapVirStub.Add(iRegID, pVirStub);

			return true;
		}

		public bool UnRegisterVirStub( GDsVirStub pVirStub )
		{
			int iRegID;
			iRegID = pVirStub._GetRegisteredVirID();
			
			// The back-reference is cleared even when the ID is not in the map; false is returned
			// in that case.
			pVirStub._SetStdStub( 0, null );
			
			return m_mapVirStub.Remove(iRegID);
		}

		private int _UnRegisterAllVirStubs()
		{
			if( m_mapVirStub == null ) return 0;

			int iSize = m_mapVirStub.Count;
			
			Dictionary<int, GDsVirStub>.Enumerator iter = m_mapVirStub.GetEnumerator();
			// Values are copied first because UnRegisterVirStub removes entries, and changing a
			// Dictionary while enumerating it throws.
			GDsVirStub[] tmp = new GDsVirStub[m_mapVirStub.Count];
			m_mapVirStub.Values.CopyTo(tmp, 0);

			foreach (GDsVirStub pVirStub in tmp)
				UnRegisterVirStub( pVirStub );

			return iSize;
		}
		private Dictionary<int, GDsVirStub> _GetVirStubMap()
		{
			return m_mapVirStub;
		}

		protected override GDsStubInnerID _GenerateInnerID(int iSeed)
		{
			// peer ip
			int iInnerIP;
			GDsAddress addr = GetPeerAddr();
			// Uses the local address when the manager type is 2, otherwise the peer address.
			if (GetStubManager().StubManagerType() == 2)
			{
				addr = GetLocalAddr();
			}
			iInnerIP = (int)GDsAddress.NumeralizeIP(addr.IP());

			// Port + ExtPort + Random Value
			//	Port (Queried Information, Unreproducable) : 16 bits
			//	ExtPort, RandomValue							: 16 bits
			
			int iInnerPort = ((int)addr.Port() << 16) + (int)addr.ExtPort();

			// Port fills the high 16 bits and ExtPort the low ones: port 8080 with ExtPort 3 gives
			// 529530883. Ports above 32767 give a negative value, and an ExtPort above 65535 would
			// overlap the port bits.
			return new GDsStubInnerID(iInnerIP,	iInnerPort);
		}
	}
}
