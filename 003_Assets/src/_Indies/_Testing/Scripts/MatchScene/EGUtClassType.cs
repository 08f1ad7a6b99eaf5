namespace GLib.Network
{
    // Class types as the sync stub names them; the values are GScSyncBase's and GDsStub's.
    public enum EGUtClassType
    {
        EScSyncObj = GScSyncBase.CLS_TP_OBJ,
        EScSyncMap = GScSyncBase.CLS_TP_MAP,
        EDsVirStub = GDsStub.GDS_STUB_CLS_TYPE_VIR,
    }
}
