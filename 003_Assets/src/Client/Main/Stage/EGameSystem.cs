namespace Game
{
    // The game client's own systems; a system's id is the message type it handles (the login results come on type 102)
    public enum EGameSystem
    {
        System_LoginSystem = 102,
    }
}
