namespace Zalrivio.Server
{
    // Number of weapon slots of a lobby player's suit (one per weapon effect iWpEf01..03)
    public enum EEquipmentCount
    {
        eEQ_COUNT = 3,
    }
}
