namespace Game
{
    public enum eLevelStatus
    {
        Disabled,
        Locked,
        Enabled
    }
}
