// Stand-in for the game's TCP servers (see TcpGameServer): the server side of the messages and entities
// the TCP game client exchanges with them.
using System;
using System.Collections.Generic;
using GLib;
using GLib.Network;
using Game;
using Zalrivio.Server;

namespace GameServer
{
    // the handlers of one message type (a message goes to the system whose id is its type)
    internal class TcpService : GDsSystem
    {
        int m_iID;
        List<GDsMsg> m_vMsgs = new List<GDsMsg>();
        List<GDsMsgHandler.FnMsgEvent> m_vHandlers = new List<GDsMsgHandler.FnMsgEvent>();

        public TcpService(int iID) { m_iID = iID; }
        public void Add(GDsMsg msg, GDsMsgHandler.FnMsgEvent fn) { m_vMsgs.Add(msg); m_vHandlers.Add(fn); }
        public override string SystemName() { return "TcpService" + m_iID; }
        public override int SystemID() { return m_iID; }
        protected override bool _Initialize()
        {
            for (int i = 0; i < m_vMsgs.Count; ++i)
            {
                RegisterMsg(m_vMsgs[i], m_vHandlers[i]);
            }
            return true;
        }
    }

    // the owner of a client's player entity in the region
    internal class TcpPlayerEntity : CGameObjEntity
    {
        internal TcpGamebaseServer m_Server;
        internal TcpGameServer.CSession m_Session;
        internal GDsStub m_Stub;

        // the client's entity connects: it gets the entity's first full state, then the player's data
        protected override bool _FirstTimeSerialTo(GUtMemoryStream pStream)
        {
            base._FirstTimeSerialTo(pStream);
            m_Server.OnPlayerSynced(this);
            return true;
        }
    }

    // the client's login request, with the reading of its extra data that the client (which only writes it) leaves out
    internal class TcpLoginRequest : CLgMsgLoginRequest
    {
        public override GDsSerializable MakeNew()
        {
            return new TcpLoginRequest();
        }

        public override bool DoSerialize(GDsSerializeStream pStream)
        {
            base.DoSerialize(pStream);
            if (!pStream.WriteMode())
            {
                int iCount = 0;
                pStream.Serialize(ref iCount, 32);
                m_vExtData = new byte[iCount];
                for (int i = 0; i < iCount; i++)
                {
                    uint n = 0;
                    pStream.Serialize(ref n, 8);
                    m_vExtData[i] = (byte)n;
                }
            }
            return true;
        }
    }

    // the reply classes the client reads, with the writing side the client never needed
    internal class TcpClientCmdResultMsg : Game.Player.ClientCmdResultMsg
    {
        public override void SerializeTo(GUtStream stream)
        {
            stream.EnableGuardByte(false);
            stream.Write((int)m_Result, 32);
            stream.Write(m_Cmd, 1024, false);
            stream.Write(m_Paramters.Length, 32);
            for (int i = 0; i < m_Paramters.Length; ++i)
            {
                stream.Write(m_Paramters[i], 1024, false);
            }
        }
    }

    internal class TcpActivateActivitiesMsg : ActivateActivitiesMsg
    {
        public override void SerializeTo(GUtStream stream)
        {
            stream.EnableGuardByte(false);
            stream.Write((uint)m_Activities.Count, 32);
            foreach (int id in m_Activities)
            {
                stream.Write(id, 32);
            }
        }
    }
}
