namespace GLib.Network
{
/// <summary>
/// Summary description for GDsConnectorVirStubManager.
/// </summary>
public class GDsConnectorVirStubManager : GDsVirStubManager
{
	public GDsConnectorVirStubManager(int iBufferSize, GDsMsgHandler p2) : 
        base(iBufferSize, p2, (int)(GDsStubManageModuleDefines.DLL_VIR_STUB_CONNECTOR))
	{
    }
    

    ~GDsConnectorVirStubManager() 
    {
        // Nothing
    }


    //================== Member Functions : logic equipment handler : Begin  ==================//

    public void ConnectTo(GDsVirAddress virAddr, GDsStdStubManager pStdStubManager, 
        bool bAutoReconnect, bool bRepeatTryConnect, bool bForceReconnect, bool bShowConnectErrMsg, bool bForceCreateNewStub)
    {
        // Setup StdStubManager StubManager Map
        pStdStubManager._RegisterVirStubManager(0, this);

        // Check connection
        GDsVirStub pVirStub = null;

        // With bForceCreateNewStub the lookup is skipped, so a second stub to the same peer
        // address can exist alongside the first.
        if (bForceCreateNewStub)
        {
              pVirStub = null;
        }
        else
        {
            pVirStub = GetVirStub(virAddr);
        }

        // Build Connection
        if (pVirStub == null)
        {
            // Create new VirStub
            pVirStub = _CreateStub();
            pVirStub._SetupConnection(virAddr, bAutoReconnect, bRepeatTryConnect, bShowConnectErrMsg, m_fConnectingTimeoutTimeInterval, m_bEnableTimeout);
            pVirStub.Connect(false);
        }
        else 
        {
            // Reconnect
            pVirStub._SetupConnection(virAddr, bAutoReconnect, bRepeatTryConnect, bShowConnectErrMsg, m_fConnectingTimeoutTimeInterval, m_bEnableTimeout);
            // An existing stub is reconfigured with the new settings and is forced to reconnect
            // only when bForceReconnect is set. A new stub always starts with Connect(false).
            pVirStub.Connect(bForceReconnect);
        }
    }

    //================= Member Functions : logic equipment handler : End  =================//
    //================ User Member Functions : logic equipment handler : Begin ================//

    protected override void _RunAllConnectingStubs(int iSkip, float fTimePass)
    {
        // Iterates a snapshot because a stub's connect step can move it out of the connecting
        // list.
        foreach (GDsStub pStub in m_listConnectingStubs.ToArray())
        {
            pStub._RunTryToConnect(iSkip, fTimePass);
        }
    }

    internal override GDsStub _NewStub()
    {
        GDsVirStub pStub = new GDsVirStub(m_sRegisteredStubName, m_iRegisteredStubType);
        ((GDsVirStub)pStub).ConnectSide(true); // Connector
        RegisterStub(pStub);
        return pStub;
    }

    //============== User Member Functions : logic equipment handler : End ==============//

}

}
