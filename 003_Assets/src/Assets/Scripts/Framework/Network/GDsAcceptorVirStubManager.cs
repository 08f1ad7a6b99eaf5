/*
 * Runs the accepting end of virtual stub links. AcceptAt registers this manager with a standard
 * stub manager under the address's channel type, drops the current stubs and creates a listener
 * stub whose channel ID is its own registration ID. On each run, _RunAllConnectingStubs first
 * takes connect requests from the listener and creates one acceptor-side stub per new source
 * address, then advances every connecting stub. The sorted map of accepted stubs, keyed by
 * connector address, is what the listener checks so that a source already served is skipped.
 */
using System;

namespace GLib.Network
{
/// <summary>
/// Summary description for GDsAcceptorVirStubManager.
/// </summary>
public class GDsAcceptorVirStubManager : GDsVirStubManager
{
	public GDsAcceptorVirStubManager(int iBufferSize, GDsMsgHandler p2) : 
        base(iBufferSize, p2, (int)(GDsStubManageModuleDefines.DLL_VIR_STUB_ACCEPTOR))
	{
        m_pAcceptListener = null;
        m_virAcceptAddr = new GDsVirAddress();
        // Keys are ordered by GDsVirAddress.GetComparer, which is also what decides whether two
        // connector addresses count as the same key.
        m_mapAcceptedVirStub = new System.Collections.Generic.SortedDictionary<GDsVirAddress, GDsVirStub>(GDsVirAddress.GetComparer);
	}

    ~GDsAcceptorVirStubManager()
    {
        m_pAcceptListener = null;
    }

    //================== Member Functions : logic : Begin  ==================//

    internal bool _RegisterAcceptedVirStub(GDsVirAddress connectorVirAddress, GDsVirStub pVirStub)
    {
        pVirStub._SetConnectorVirAddress(connectorVirAddress);
        // SortedDictionary.Add throws if this connector address is already a key, so each source
        // address can hold only one accepted stub.
        m_mapAcceptedVirStub.Add(connectorVirAddress, pVirStub);
        return true;
    }

    internal bool _UnRegisterAcceptedVirStub(GDsVirAddress connectorVirAddress, GDsVirStub pVirStub)
    {
        // Remove Existed Address
        bool bRet = m_mapAcceptedVirStub.Remove(connectorVirAddress);
        // The stub's address is reset to empty. Its disconnect path and finalizer test that
        // address before calling back here, so it is not unregistered twice.
        pVirStub._SetConnectorVirAddress(new GDsVirAddress());
        return bRet;
    }

    public bool AcceptAt(GDsVirAddress virAddr, GDsStdStubManager pStdStubManager, bool bForceReconnect)
    {

        // Setup StdStubManager StubManager Map
        pStdStubManager._RegisterVirStubManager(virAddr.VirChannelType(), this);

        // Destroy Stub VMs
        if (bForceReconnect)
        {
            // A forced reconnect always drops every stub and the listener, even when the address
            // has not changed.
            DisconnectAllStubs(false);
            m_pAcceptListener = null;
        }
        else
        {
            // Without a forced reconnect, an identical address leaves the current listener and
            // accepted stubs as they are and reports success.
            if (m_virAcceptAddr.IsIdentical(virAddr, false))
            {
                // Already Accept this address
                return true;
            }
            DisconnectAllStubs(false);
            m_pAcceptListener = null;
        }

        // Create stub to listen
        m_virAcceptAddr = new GDsVirAddress(virAddr);

        // Both branches above clear the listener before this point, so a new listener is created
        // every time the method gets this far.
        if (m_pAcceptListener == null)
        {
            m_pAcceptListener = _CreateStub();
            // The listener's channel ID is set to its own registration ID. The stored accept
            // address is the copy that carries this ID.
            m_virAcceptAddr.VirChannelID(m_pAcceptListener.StubRegID());
            m_pAcceptListener._SetLocalVirAddress(m_virAcceptAddr);
        }

        return true;
    }

    internal override GDsVirStub _CreateStub()
    {
        GDsVirStub theNewStub = base._CreateStub();
        return theNewStub;
    }

    //============================== Member Functions : logic : End ==============================//
    //=========================== User Member Functions : logic : Begin ==========================//

    private void _AcceptStubs(int iSkip, float fTimePass)
    {

        if (m_pAcceptListener == null)
        {
            GUtDebug.Print("GDsAcceptorVirStubManager::_AcceptStubs, m_pAcceptListener is NULL ..");
            GUtDebug.Print("Please restart your program, or check your config");
            return;
        }

        GDsVirAddress virAddresSrc = null;

        int cur_accept_count = 0;
        // Limits the work done per call. After 15 accepted requests the loop stops, and the
        // remaining requests wait for the next run.
        int accept_frm_max = 15;

        // Accept takes at most one queued message per call. It returns false for a non-connect
        // message or for a source that is already in the accepted map, and that also ends this
        // loop.
        while (m_pAcceptListener.Accept(out  virAddresSrc))// Retrieve Connections
        {
	
            GDsVirStub pNewStub = _CreateStub();
            if (pNewStub != null)
            {
                GUtDebug.Print(  string.Format("A virtual stub has being connected...Type:{0}, ID:{1}, DestStubType:{2}", 
                    pNewStub.StubType(), virAddresSrc.DestStubID(), virAddresSrc.DestStubType() ) );
                // Records the source as the new stub's peer and adds it to the accepted map. Later
                // connect requests from that source are then ignored.
                pNewStub._AcceptConnection(virAddresSrc, m_pAcceptListener);
                pNewStub.Connect(false);
            }
            
            cur_accept_count ++;
            if(cur_accept_count >= accept_frm_max)
            {
                GUtDebug.Print("GDsAcceptorVirStubManager::_AcceptStubs", string.Format("Accept more than {0}, skip until next frame", accept_frm_max));
                break;
            }

        }
   }

   protected override void _RunAllConnectingStubs(int iSkip, float fTimePass)
   {
        _AcceptStubs(iSkip, fTimePass);
        // ToArray iterates over a snapshot, so stubs can join or leave the connecting list while
        // they are being run.
        foreach (GDsStub pStub in m_listConnectingStubs.ToArray())
        {
            pStub._RunAccepting(iSkip, fTimePass);
        }
   }

   internal GDsVirStub _FindAcceptedVirStub(GDsVirAddress connectorVirAddress)
   {
        GDsVirStub pVirStub = null;
        m_mapAcceptedVirStub.TryGetValue(connectorVirAddress, out pVirStub);
        return pVirStub;
   }

    public void DumpAcceptVirAddress()
   {
        System.Collections.Generic.SortedDictionary<GDsVirAddress, GDsVirStub>.Enumerator iter = m_mapAcceptedVirStub.GetEnumerator();
        while (iter.MoveNext())
        {
            GUtDebug.Print(iter.Current.Key.Dump());
        }
  }

    internal override GDsStub _NewStub()
    {
        GDsVirStub pStub = new GDsVirStub(m_sRegisteredStubName, m_iRegisteredStubType);
        ((GDsVirStub)pStub).ConnectSide(false); // Acceptor
        RegisterStub(pStub);
        return pStub;
    }


    //============================= User Member Functions : logic : End ============================//

    private GDsVirStub m_pAcceptListener;
    private GDsVirAddress m_virAcceptAddr;
    private System.Collections.Generic.SortedDictionary<GDsVirAddress,GDsVirStub> m_mapAcceptedVirStub;
}

}
