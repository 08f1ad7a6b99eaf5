/*
 * Carries a sync object's full state together with an entity type and ID. On send it writes a
 * 16-bit zero in the timestamp slot, then the object's state through SerializeAllTo, then an 8-bit
 * type and a 24-bit ID. The object set by SetSyncObj or SetEntity is used first, and a received
 * object is used only when none is set. On receive it builds a new GScSyncObj, fills it from the
 * stream and seeds its timestamp from the first 16 bits. The object is then kept until UnPackage
 * copies it into another object or GetRecvObj takes it.
 */
using System;

namespace Zalrivio.Server
{
    public class CScMsgCreateObject : GLib.Network.GDsMsg
    {
        public CScMsgCreateObject() : base(104, 7)
        {
            m_prSendingObj = null;
            m_iEntityType = 0;
            m_iEntityID = 0;
            m_pRecvObj = null;
        }

        ~CScMsgCreateObject()
        {
        }

        public override GLib.Network.GDsSerializable MakeNew()
        {
            return new CScMsgCreateObject();
        }

        public override void SerializeTo(GLib.GUtStream pStream)
        {
            pStream.EnableGuardByte(false);

            if (m_prSendingObj != null)
            {
                pStream.Write(0, 16);
                // The stream is cast to GUtMemoryStream, so any other stream type throws
                // InvalidCastException here.
                m_prSendingObj.SerializeAllTo((GLib.GUtMemoryStream)pStream);
            }
            else
                if (m_pRecvObj != null)
                {
                    pStream.Write(0, 16);
                    m_pRecvObj.SerializeAllTo((GLib.GUtMemoryStream)pStream);
                }
            pStream.Write(m_iEntityType, 8);
            pStream.Write(m_iEntityID, 24);
        }

        public override void SerializeFrom(GLib.GUtStream pStream)
        {
            pStream.EnableGuardByte(false);
            int iRealTimeStamp = 0;
            // The first 16 bits are read as a timestamp and passed to InitTimeStamp once the
            // object has been read.
            pStream.Read( ref iRealTimeStamp, 16 );

            m_pRecvObj = null;
            m_pRecvObj = new GLib.Network.GScSyncObj(0);
            m_pRecvObj.SerializeAllFrom((GLib.GUtMemoryStream)pStream);
            m_pRecvObj.InitTimeStamp(
                (System.UInt16)iRealTimeStamp,
                0);

            pStream.Read(ref m_iEntityType, 8);
            // The entity ID takes 24 bits, so only its low 24 bits come through.
            pStream.Read(ref m_iEntityID, 24);
        }

        public override void ReleaseAllocatedResource()
        {
        }

        public void SetSyncObj(GLib.Network.GScSyncObj pObj)
        {
            m_prSendingObj = pObj;
        }

        /// <summary>
        /// Stores the entity itself as the object to send and copies its ID and type for the
        /// trailing fields.
        /// </summary>
        public void SetEntity(CGameObjEntity pEntity)
        {
            SetSyncObj(pEntity);
            m_iEntityID = pEntity.EntityID();
            m_iEntityType = pEntity.EntityType();
        }

        /// <summary>
        /// Returns the result of SyncFrom, which copies the received object's state into pObj.
        /// </summary>
        public bool UnPackage(GLib.Network.GScSyncObj pObj)
        {
            if (pObj.SyncFrom(m_pRecvObj, false))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Hands over the received object and clears the field, so a second call returns null.
        /// </summary>
        public GLib.Network.GScSyncObj GetRecvObj()
        {
            GLib.Network.GScSyncObj pResult = m_pRecvObj;
            m_pRecvObj = null;
            return pResult;
        }

        private GLib.Network.GScSyncObj m_prSendingObj;
        private GLib.Network.GScSyncObj m_pRecvObj;

        private int m_iEntityType;
        private int m_iEntityID;
    }
}
