/*
 * Integer IDs for the game systems, each one distinct, from Login at 2 up to Mail at 13. No system
 * here uses 0 or 1.
 */
namespace Game
{
    public static class SystemID
    {
        public const int Login = 2;
        public const int Log = 3;
        public const int Player = 4;
        public const int GM = 5;
        public const int Market = 6;
        public const int MarketProxy = 7;
        public const int Activity = 8;
        public const int Level = 9;
        public const int Contact = 10;
        public const int Gacha = 11;
        public const int NewLog = 12;
        public const int Mail = 13;
        public const int MaxNum = 9;
    }
}
