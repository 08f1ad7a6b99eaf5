using System.Collections.Generic;
using System.Reflection;
using Game;

// The process-wide state the game's objects keep between tests, put back as the program has it at its start.
// Both the web API tests (whose player load starts the TCP client, as ServerAssist does) and the TCP
// client tests make the client singleton and touch the static tables.
static class ProgramStart
{
    // the clients of finished tests stay referenced: a client collected while its stages and stubs are still
    // registered runs their disconnect logic on the finalizer thread, against GLib's process-wide transport layer
    static readonly List<CCtClientApp> s_vOldClients = new List<CCtClientApp>();

    // no TCP client made yet: the next CCtClientApp.Inst() makes a new one
    public static void NoClientApp()
    {
        s_vOldClients.Add(CCtClientApp.Inst());
        typeof(CCtClientApp).GetField("sm_Inst", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
    }

    // no tables loaded and no loading started (StaticData lives for the whole process)
    public static void NoTables()
    {
        StaticData.Instance.ClearAllData();
        StaticData.Instance.Initialized = false;
        typeof(StaticData).GetField("m_LoadingTasks", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(StaticData.Instance, null);
    }
}
