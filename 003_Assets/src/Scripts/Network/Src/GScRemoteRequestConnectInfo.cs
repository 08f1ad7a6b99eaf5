/*
 * Plain internal data holders for the network layer: a request with four integer fields set to
 * zero on construction, and a record that pairs a remote stub ID with a list of those requests.
 */
using System.Collections.Generic;

namespace GLib.Network
{
    internal class GScConnectRequest
    {
        internal int m_iLvDL;
        internal int m_iLvUv;
        internal int m_iTimeStampG;
        internal int m_iConnectObj;

        public GScConnectRequest()
        {
            m_iLvDL = 0;
            m_iLvUv = 0;
            m_iTimeStampG = 0;
            m_iConnectObj = 0;
        }
    }

    internal class GScRemoteRequestConnectInfo
    {
        internal GDsStubTypeID m_RemoteStub; //与谁连接
        internal List<GScConnectRequest> m_ObjList;

        internal GScRemoteRequestConnectInfo()
        {
            m_RemoteStub = new GDsStubTypeID();
            m_ObjList = new List<GScConnectRequest>();
        }
    }
}
