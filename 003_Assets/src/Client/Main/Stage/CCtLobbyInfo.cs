/*
 * Holds the plain data records used during login and server selection. CCtGamebaseInfo describes
 * one game server entry: its index, ID, name, load state and player count. CGbPlayerInfo describes
 * one character's stats, appearance and equipment. CCtLoginSystem fills a sorted list of
 * CCtGamebaseInfo by copying each entry of a received server-list message through SetGamebaseInfo,
 * and the server-select stage reads that list back. CGbPlayerInfo has only a private constructor
 * and a private copy method, so instances can only be created and filled from inside the class
 * itself.
 */
using GLib;
using GLib.Network;
namespace Game
{
    public class CCtGamebaseInfo
    {
        /// <summary>
        /// These are the load states a gamebase entry can report in iGamebaseState. They run from 0
        /// to 5 and are stored as plain ints, so nothing here rejects a value outside that range.
        /// </summary>
        public const int STATE_UNKNOW         = 0;
        public const int STATE_FLUENT         = 1;
        public const int STATE_NORMAL         = 2;
        public const int STATE_CROWDED        = 3;
        public const int STATE_FULL           = 4;
        public const int STATE_NO_RESPONSE    = 5;

        //------------------------------------------------------------------
        public CCtGamebaseInfo()
        {
            iGamebaseIndex  = 0;
            iGamebaseID     = 0;
            sGamebaseName   = string.Empty;
            // A fresh entry starts as not responding rather than unknown, so an entry that is
            // never filled from a server list reads as unreachable.
            iGamebaseState  = (int)STATE_NO_RESPONSE;
            iPlayerNum      = 0;
        }

        //------------------------------------------------------------------
        public void SetGamebaseInfo(CCtGamebaseInfo pGamebaseInfo)
        {
            // Copies every field from the source entry, and a null source throws on the first
            // access. The name string is shared by reference, which is harmless because strings
            // are immutable. CCtLoginSystem uses this to keep its own copy of each received entry
            // rather than the message's objects.
            iGamebaseIndex  = pGamebaseInfo.iGamebaseIndex;
            iGamebaseID     = pGamebaseInfo.iGamebaseID;
            sGamebaseName   = pGamebaseInfo.sGamebaseName;
            iGamebaseState  = pGamebaseInfo.iGamebaseState;
            iPlayerNum      = pGamebaseInfo.iPlayerNum;
        }

        //------------------------------------------------------------------
        public int iGamebaseIndex;
        /// <summary>
        /// iGamebaseID is the key under which CCtLoginSystem stores the entry in its sorted list,
        /// and it is the number printed by the listserver command; iGamebaseIndex is only copied
        /// along.
        /// </summary>
        public int iGamebaseID;
        public string sGamebaseName;
        public int iGamebaseState;
        public int iPlayerNum;
    }

    //------------------------------------------------------------------
    public class CGbPlayerInfo
    {
        /// <summary>
        /// Gives every field a neutral default, so a copy target never holds null strings or a null
        /// weapon array. The defaults that are not zero or empty are iSurplusSeconds at -1,
        /// strDeleteDate as an all-zero timestamp text, and iBirthDay at 101.
        /// </summary>
        private CGbPlayerInfo()
        {
            iCharacterNum   = 0;
            iLevel          = 0;
            iHP             = 0;
            iMaxHP          = 0;
            iMP             = 0;
            iMaxMP          = 0;
            iSP             = 0;
            iMaxSP          = 0;
            strLocus        = string.Empty;
            iMarkDelete     = 0;
            strDeleteDate   = "0000-00-00 00:00:00"; 
            iSurplusSeconds = -1;
            sFace           = string.Empty;
            sHair           = string.Empty;
            iHead           = 0;
            iBody           = 0;
            iHand           = 0;
            iLeg            = 0;
            iFoot           = 0;
            strPlayerName   = string.Empty;
            iRegionID1      = 0;
            iRegionID2      = 0;
            iColor          = 0;
            iHairColor      = 0;
            iKungfuFlag     = 0;
            iRace           = 0;
            iSex            = 0;
            iCurWeaponID    = 0;
            iWpEf01         = 0;
            iWpEf02         = 0;
            iWpEf03         = 0;
            strTitle        = string.Empty;
            strGuildName    = string.Empty;
            iBirthDay       = 101;
            iSuitHead       = 0;
            iSuitBody       = 0;
            iSuitFace       = 0;
            iSuitBack       = 0;
            iHidePartFlag   = 0;
            iServerID       = 0;
            iSuit           = 0;

            // The suit-weapon array gets eEQ_COUNT slots, and SetPlayerInfo relies on both the
            // source and the target arrays having at least this length.
            iSuitWeapon = new int[(int)Zalrivio.Server.EEquipmentCount.eEQ_COUNT];
            for (int i = 0; i < (int)Zalrivio.Server.EEquipmentCount.eEQ_COUNT; ++i)
            {
                iSuitWeapon[i] = 0;
            }
        }

        //------------------------------------------------------------------
        ~CGbPlayerInfo()
        {
        }

        //------------------------------------------------------------------
        private void SetPlayerInfo(CGbPlayerInfo pPlayerInfo)
        {
            // Copies field by field from another instance. The weapon array is copied element by
            // element into this object's own array, so the two objects never share it and later
            // changes to one leave the other alone.
            iCharacterNum       = pPlayerInfo.iCharacterNum;
            iLevel              = pPlayerInfo.iLevel;
            iHP                 = pPlayerInfo.iHP;
            iMaxHP              = pPlayerInfo.iMaxHP;
            iMP                 = pPlayerInfo.iMP;
            iMaxMP              = pPlayerInfo.iMaxMP;
            iSP                 = pPlayerInfo.iSP;
            iMaxSP              = pPlayerInfo.iMaxSP;
            strLocus            = pPlayerInfo.strLocus;
            iMarkDelete         = pPlayerInfo.iMarkDelete;
            strDeleteDate       = pPlayerInfo.strDeleteDate;
            iSurplusSeconds     = pPlayerInfo.iSurplusSeconds;
            sFace               = pPlayerInfo.sFace;
            sHair               = pPlayerInfo.sHair;
            iHead               = pPlayerInfo.iHead;
            iBody               = pPlayerInfo.iBody;
            iHand               = pPlayerInfo.iHand;
            iLeg                = pPlayerInfo.iLeg;
            iFoot               = pPlayerInfo.iFoot;
            iSuit               = pPlayerInfo.iSuit;
            strPlayerName       = pPlayerInfo.strPlayerName;
            iRegionID1          = pPlayerInfo.iRegionID1;
            iRegionID2          = pPlayerInfo.iRegionID2;
            iColor              = pPlayerInfo.iColor;
            iHairColor          = pPlayerInfo.iHairColor;
            iKungfuFlag         = pPlayerInfo.iKungfuFlag;
            iRace               = pPlayerInfo.iRace;
            iSex                = pPlayerInfo.iSex;
            iCurWeaponID        = pPlayerInfo.iCurWeaponID;
            iWpEf01             = pPlayerInfo.iWpEf01;
            iWpEf02             = pPlayerInfo.iWpEf02;
            iWpEf03             = pPlayerInfo.iWpEf03;
            strTitle            = pPlayerInfo.strTitle;
            strGuildName        = pPlayerInfo.strGuildName;
            iBirthDay           = pPlayerInfo.iBirthDay;
            iSuitHead           = pPlayerInfo.iSuitHead;
            iSuitBody           = pPlayerInfo.iSuitBody;
            iSuitFace           = pPlayerInfo.iSuitFace;
            iSuitBack           = pPlayerInfo.iSuitBack;

            // Copies exactly eEQ_COUNT entries, so a source array shorter than that throws
            // IndexOutOfRangeException.
            for (int i = 0; i < (int)Zalrivio.Server.EEquipmentCount.eEQ_COUNT; ++i)
            {
                iSuitWeapon[i] = pPlayerInfo.iSuitWeapon[i];
            }

            iHidePartFlag       = pPlayerInfo.iHidePartFlag;
            iServerID           = pPlayerInfo.iServerID;
        }

        /// <summary>
        /// All of this state is private and the class has no accessors, so the fields are only
        /// written by the constructor and SetPlayerInfo.
        /// </summary>
        private int  iCharacterNum;
        private int  iLevel;
        private int  iHP;
        private int  iMaxHP;
        private int  iMP;
        private int  iMaxMP;
        private int  iSP;
        private int  iMaxSP;
        private string  strLocus;
        private int  iMarkDelete;
        private string  strDeleteDate;
        private int  iSurplusSeconds;
        private string  sFace;
        private string  sHair;
        private int  iHead;
        private int  iBody;
        private int  iHand;
        private int  iLeg;
        private int  iFoot;
        private int  iSuit;
        private string  strPlayerName;
        private int  iRegionID1;
        private int  iRegionID2;
        private int  iColor;
        private int  iHairColor;
        private int  iKungfuFlag;
        private int  iRace;
        private int  iSex;
        //主要武器装备ID(弓、琴、剑、壶等能制造子弹装备)
        private int iCurWeaponID;
        //箭,琴弦,剑气,其他(illusionWeapon是专用格子的ID),...最多三个附加武器装备(箭筒等辅助装备,
        //不能造成子弹的武器)
        private int  iWpEf01;
        private int  iWpEf02;
        private int iWpEf03;
        private string strTitle;
        private string strGuildName;
        private int iBirthDay;
        private int iSuitHead;
        private int iSuitBody;
        private int iSuitFace;
        private int iSuitBack;

        /// <summary>
        /// Suit appearance IDs per equipment slot, indexed from 0 to eEQ_COUNT minus one.
        /// </summary>
        private int[] iSuitWeapon;

        private int iHidePartFlag;
        private int iServerID;
    }
}
