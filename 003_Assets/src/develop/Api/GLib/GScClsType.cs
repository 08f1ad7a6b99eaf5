namespace GLib.Network
{
    // Class types of the sync map and the element classes, as GScString, GScLongLong and GScSyncMap name them.
    public static class GScClsType
    {
        public const int scSCHER_CLS_TP_SYNCMAP = GScSyncBase.CLS_TP_MAP;
        public const int scSCHER_CLS_TP_BASE_STR_A = GScElement.CLSTP_STRING;
        public const int scSCHER_CLS_TP_BASE_STR_W = GScElement.CLSTP_STRINGW;
        public const int scSCHER_CLS_TP_BASE_LONGLONG = GScElement.CLSTP_LONGLONG;
    }
}
