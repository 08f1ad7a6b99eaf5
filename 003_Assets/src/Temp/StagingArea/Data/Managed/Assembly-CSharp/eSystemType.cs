namespace GLib
{
    // Kinds of GDsSystem (GDsSystem.SystemType); the systems of no kind of their own return 0
    public enum eSystemType
    {
        eST_Player = 1,
    }
}
