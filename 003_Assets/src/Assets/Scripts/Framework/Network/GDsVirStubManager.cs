/*
 * Base class shared by the connector and acceptor managers of virtual stubs. It keeps the link to
 * the standard stub manager, which _SetStdStubManager sets together with a registration ID that
 * stubs use as their channel type. It also holds flags that stubs read when routing: inner-ID use,
 * dynamic routing, direct linking and a public ID. Run lets the subclass drive its connecting
 * stubs before the base run, and _OnRoutableStubChanged disconnects stubs whose route was deleted.
 */
using System.Collections.Generic;

namespace GLib.Network
{
/// <summary>
/// Summary description for GDsVirStubManager.
/// </summary>
public abstract class GDsVirStubManager : GDsStubManager
{
    private GDsStdStubManager      m_pStdStubManager;
    /// <summary>
    /// Assigned by the standard stub manager through _SetStdStubManager. Stubs copy it into their
    /// local address as the channel type.
    /// </summary>
    private int                    m_iRegVirStubManagerID;
    private bool                   m_bUseStubInnerID;
    /// <summary>
    /// When true, stubs may look up a new route after being idle and accept peer address resets.
    /// </summary>
    private bool                   m_bDynamicRoutePath;
    /// <summary>
    /// Sent to the peer as the destination stub ID when a stub asks it to reset the peer address.
    /// </summary>
    private int                    m_iPublicID;

    /// <summary>
    /// set as True to enable network message tunnel without a central accept point (eg. without LanAcceptor, etc)
    /// </summary>
    private bool                   m_bDirectLink;

    public GDsVirStubManager(int iBufferSize, GDsMsgHandler p2, int eStubManagerType) : 
        base(iBufferSize, null, p2, 0, eStubManagerType, (int)(GDsStubManageModuleDefines.DLL_VIR_STUB))
	{
        m_pStdStubManager = null;
        m_bUseStubInnerID = true;
        m_bDynamicRoutePath = false;
        m_iPublicID = 0;
        m_bDirectLink = false;
	}



    //================== Member Functions :  : Begin  ==================//

    public GDsStdStubManager GetStdStubManager()
    {
        return m_pStdStubManager;
    }

    public GDsVirStub FindRunningVirStub(int iStubID)
    {
        return (GDsVirStub)(FindRunningStub(iStubID));
    }
    public GDsVirStub FindConnectedVirStub(int iStubID)
    {
        return (GDsVirStub)(FindConnectedStub(iStubID));
    }
    public GDsVirStub FindConnectingVirStub(int iStubID)
    {
        return (GDsVirStub)(FindConnectingStub(iStubID));
    }
    public GDsVirStub GetVirStubByInnerID(GDsStubInnerID innerID)
    {
        return ((GDsVirStub)GetStubByInnerID(innerID));
    }
    public GDsVirStub GetVirStubByRegID(int iRegID)
    {
        return (GDsVirStub)(GetStubByRegID(iRegID));
    }
    public bool UseStubInnerID()
    {
        return m_bUseStubInnerID;
    }
    public void UseStubInnerID(bool b)
    {
        m_bUseStubInnerID = b;
    }

    public bool DynamicRoutePath()
    {
        return m_bDynamicRoutePath;
    }

    public void DynamicRoutePath(bool val)
    {
        m_bDynamicRoutePath = val;
    }


    public int GetPublicID()
    {
        return m_iPublicID;
    }

    public void SetPublicID(int ID)
    {
        m_iPublicID = ID;
    }

    public void DirectLink(bool b)
    {
        m_bDirectLink = b;
    }

    public bool DirectLink()
    {
        return m_bDirectLink;
    }

    //=================  Member Functions :  : Begin  =================//

    ~GDsVirStubManager()
    {
        if (GetStdStubManager() != null)
        {
            GetStdStubManager()._UnRegisterVirStubManager(this);
        }
    }

    internal virtual GDsVirStub _CreateStub()
    {
        // _NewStub is supplied by each subclass, which creates the stub, sets its side and
        // registers it. The connection timeout is then applied here.
        GDsVirStub theNewStub = (GDsVirStub)(_NewStub());
        theNewStub.SetConnectionTimeOut(m_fConnectionTimeoutTimeInterval);
        return theNewStub;
    }

    internal GDsVirStub GetVirStub(GDsVirAddress virAddr)
    {
        GDsVirStub pVirStub = null;

        // Find Running List, using Peer VirAddress
        foreach (KeyValuePair<int, GDsStub> kvp in m_mapRunningStubs)
        {
            pVirStub = (GDsVirStub)kvp.Value;
            // The lists are searched in the order running, connected, connecting, and the first
            // stub whose peer address matches is returned. Every stored stub is assumed to be a
            // GDsVirStub.
            if (pVirStub._GetPeerVirAddress().IsIdentical(virAddr, false))
            {
                return pVirStub;
            }
        }

        // Find Connected List
        foreach (GDsStub stub in m_listConnectedStubs)
        {
            pVirStub = (GDsVirStub)stub;
            if (pVirStub._GetPeerVirAddress().IsIdentical(virAddr, false))
            {
                return pVirStub;
            }
        }

        // Find Connecting List
        foreach (GDsStub stub in m_listConnectingStubs)
        {
            pVirStub = (GDsVirStub)stub;
            if (pVirStub._GetPeerVirAddress().IsIdentical(virAddr, false))
            {
                return pVirStub;
            }
        }

        return null;
    }

    public override void Run(int iSkip, float fTimePass)
    {
        // A disabled manager skips its connecting-stub work, but the base run still happens every
        // tick.
        if (Enable())
        {
            _RunAllConnectingStubs(iSkip, fTimePass);
        }
        base.Run(iSkip, fTimePass);
    }

    protected virtual void _RunAllConnectingStubs(int iSkip, float fTimePass)
    {
        // Nothing
    }

    internal void _OnRoutableStubChanged(GDsRouteIdentifyInfo id, int eRouteOP)
    {
        // Only route deletions matter here. For the virtual TCP manager, deletions that do not use
        // an inner ID are also ignored.
        if (eRouteOP != GDsBase.ROP_DELETE) return;

        // Special Check when VirTcpManager
        if (StubManagerType() == (int)(GDsStubManageModuleDefines.DLL_VIR_TCP) && !id.UseInner()) return;

        System.Collections.Generic.Dictionary<int, GDsStub>.Enumerator pIterator = GetRegisteredStubMap().GetEnumerator();
        while (pIterator.MoveNext())
        {
            GDsVirStub pVirStub = (GDsVirStub)(pIterator.Current.Value);

            // Check Virtual Address
            GDsVirAddress pVirAddr = pVirStub._GetPeerVirAddress();
            if (!pVirAddr.IsAssigned(false))
            {
                continue;
            }

            if (pVirAddr.DestStubType() != id.GetStubType())
            {
                continue;
            }

            // The peer address's own flag decides which ID is compared: the inner ID or the plain
            // stub ID. Stubs that match are disconnected without notifying the other end.
            if (pVirAddr.IsUseStubInnerID())
            {
                if (pVirAddr.DestStubInnerID() == id.GetStubInnerID() &&
                    eRouteOP == GDsBase.ROP_DELETE)
                {
                    // Disconnect
                    pVirStub.Disconnect((int)(GDsBasicDefines.ERRORCODE_CONN_ROUTE_OP_DELETE), 0, false);
                }

            }
            else
            {
                if ((int)(pVirAddr.DestStubID()) == id.GetStubID() &&
                    eRouteOP == GDsBase.ROP_DELETE)
                {
                    pVirStub.Disconnect((int)(GDsBasicDefines.ERRORCODE_CONN_ROUTE_OP_DELETE), 0, false);
                }
            }

        }
    }

    internal void _SetStdStubManager(int iRegID, GDsStdStubManager pStdStubManager)
    {
        m_iRegVirStubManagerID = iRegID;
        m_pStdStubManager = pStdStubManager;
    }

    //============================== Member Functions : logic : End ==============================//
    //=========================== User Member Functions : logic : Begin ==========================//

    private int CountByAddress(GDsVirAddress virAddr)
    {
        GDsVirStub pVirStub = null;
        int iTotal = 0;

        // Find Running List, using Peer VirAddress
        foreach (KeyValuePair<int, GDsStub> kvp in m_mapRunningStubs)
        {
            pVirStub = (GDsVirStub)kvp.Value;
            if (pVirStub._GetPeerVirAddress().IsIdentical(virAddr, false))
            {
                iTotal++;
                // Each break stops after the first match, so every collection adds at most one.
                // The result counts collections, 0 to 3, not stubs. Two matching connecting stubs
                // give 1.
                break;
            }
        }

        // Find Connected List
        foreach (GDsStub stub in m_listConnectedStubs)
        {
            pVirStub = (GDsVirStub)stub;
            if (pVirStub._GetPeerVirAddress().IsIdentical(virAddr, false))
            {
                iTotal++;
                break;
            }
        }

        // Find Connecting List
        foreach (GDsStub stub in m_listConnectingStubs)
        {
            pVirStub = (GDsVirStub)stub;
            if (pVirStub._GetPeerVirAddress().IsIdentical(virAddr, false))
            {
                iTotal++;
                break;
            }
        }

        return iTotal;
    }

    private GDsStdStubManager   _GetStdStubManager()
    {
        return m_pStdStubManager;
    }

    internal int _GetRegVirStubManagerID()
    {
        return m_iRegVirStubManagerID;
    }

    //============================= User Member Functions : logic : End ============================//

}

}
