/*
 * Defines network messages as GDsMsg subclasses. Each one passes a fixed pair of numbers to the
 * base constructor and has a MakeNew factory that returns an empty instance of its own type. Most
 * of them override a single DoSerialize that writes or reads depending on the stream's WriteMode,
 * so one field order and one set of bit widths serve both directions. CMsgServerAddr and
 * CMsgServerVirAddrList instead override separate SerializeTo and SerializeFrom methods, and each
 * pair must keep the same field order. Each serializer that carries fields turns the guard byte
 * off before writing or reading them.
 */
using System;
using System.Collections.Generic;

namespace Zalrivio.Server
{
    public class CMsgIdentityInfo : GLib.Network.GDsMsg
    {
        public uint m_iID;
        public uint m_iBelongServerID;
        public uint m_iLoginCode;
        public GLib.GUtConfiguration m_Config;
        public GLib.GMnVersion m_Version;

        /// <summary>
        /// Enables compression and allocates the config and version objects, so the read path of
        /// DoSerialize has instances to fill.
        /// </summary>
        public CMsgIdentityInfo() : base(0, 432)
        {
            Compress(true);
            m_Config = new GLib.GUtConfiguration();
            m_Version = new GLib.GMnVersion();
        }

        public override GLib.Network.GDsSerializable MakeNew()
        {
            return new CMsgIdentityInfo();
        }

        public override bool DoSerialize(GLib.Network.GDsSerializeStream pStream)
        {
            pStream.EnableGuardByte(false);
            pStream.Serialize(ref m_iID, 32);
            pStream.Serialize(ref m_iBelongServerID, 32);
            // The login code takes 16 bits on the wire, so only the low 16 bits of m_iLoginCode
            // survive a round trip.
            pStream.Serialize(ref m_iLoginCode, 16);
            // The config and version go through the underlying memory stream, not the serialize
            // stream's own API, so the direction is chosen explicitly here; the order, config then
            // version, must match in both branches.
            GLib.GUtMemoryStream pMemStream = pStream.GetMemoryStream();
            if (pStream.WriteMode())
            {
                m_Config.SerializeToEx(pMemStream);
                m_Version.SerializeTo(pMemStream);
            }
            else
            {
                m_Config.SerializeFromEx(pMemStream);
                m_Version.SerializeFrom(pMemStream);
            }
            return true;
        }

        public override void ReleaseAllocatedResource()
        {
        }
    }

    public class CMsgServerAddr : GLib.Network.GDsMsg
    {
        private int m_iRslt;
        private int m_iConnectionType;
        private GLib.Network.GDsAddress m_Addr;
        private GLib.Network.GDsVirAddress m_AddrVir;
        private uint m_iLoginCode;
        private int m_iID;
        private int m_iExtraInfo;

        public CMsgServerAddr() : base(0, 436)
        {
            m_Addr = new GLib.Network.GDsAddress();
            m_AddrVir = new GLib.Network.GDsVirAddress();
        }

        public override GLib.Network.GDsSerializable MakeNew()
        {
            return new CMsgServerAddr();
        }

        /// <summary>
        /// The wire order is connection type, virtual address, login code, real address, ID, result
        /// and extra info, and SerializeFrom reads the fields back in exactly this order.
        /// </summary>
        public override void SerializeTo(GLib.GUtStream pStream)
        {
            pStream.EnableGuardByte(false);
            pStream.Write(m_iConnectionType, 32);
            m_AddrVir.SerializeTo(pStream);
            pStream.Write(m_iLoginCode, 16);
            m_Addr.SerializeTo(pStream);
            pStream.Write(m_iID, 32);
            pStream.Write(m_iRslt, 32);
            pStream.Write(m_iExtraInfo, 32);
        }

        public override void SerializeFrom(GLib.GUtStream pStream)
        {
            pStream.EnableGuardByte(false);
            pStream.Read(ref m_iConnectionType, 32);
            m_AddrVir.SerializeFrom(pStream);
            pStream.Read(ref m_iLoginCode, 16);
            m_Addr.SerializeFrom(pStream);
            pStream.Read(ref m_iID, 32);
            int iRslt = 0;
            pStream.Read(ref iRslt, 32);
            m_iRslt = iRslt;
            pStream.Read(ref m_iExtraInfo, 32);
        }

        /// <summary>
        /// A negative iLoginCode wraps in the uint cast (-1 becomes 4294967295), and SerializeTo
        /// then keeps only its low 16 bits (65535).
        /// </summary>
        public void Setup(int iID, int iLoginCode)
        {
            m_iID = iID;
            m_iLoginCode = (uint)iLoginCode;
        }

        public int GetConnectionType()
        {
            return m_iConnectionType;
        }

        /// <summary>
        /// Each SetAddress overload sets the connection type and replaces only one of the two
        /// addresses; the other keeps its previous value and is still serialized.
        /// </summary>
        public void SetAddress(int iConnectionType, GLib.Network.GDsAddress adr)
        {
            m_iConnectionType = iConnectionType;
            m_Addr = adr;
        }

        public void SetAddress(int iConnectionType, GLib.Network.GDsVirAddress adr)
        {
            m_iConnectionType = iConnectionType;
            m_AddrVir = adr;
        }

        public int GetID()
        {
            return m_iID;
        }

        public uint GetLoginCode()
        {
            return m_iLoginCode;
        }

        public GLib.Network.GDsAddress GetAddr()
        {
            return m_Addr;
        }

        public GLib.Network.GDsVirAddress GetVirAddr()
        {
            return m_AddrVir;
        }

        /// <summary>
        /// The getter and setter for m_iExtraInfo are overloads of one name, told apart only by
        /// their parameters.
        /// </summary>
        public int ExtraInfo()
        {
            return m_iExtraInfo;
        }

        public void ExtraInfo(int iInfo)
        {
            m_iExtraInfo = iInfo;
        }
    }

    /// <summary>
    /// Has no payload: DoSerialize writes and reads nothing and reports success.
    /// </summary>
    public class CMsgStageReady : GLib.Network.GDsMsg
    {
        public CMsgStageReady() : base(0, 440)
        {
        }

        public override GLib.Network.GDsSerializable MakeNew()
        {
            return new CMsgStageReady();
        }

        public override bool DoSerialize(GLib.Network.GDsSerializeStream pStream)
        {
            return true;
        }
    }

    /// <summary>
    /// Has no payload, the same as CMsgStageReady, and differs from it only in the base constructor
    /// arguments.
    /// </summary>
    public class CMsgClientReady : GLib.Network.GDsMsg
    {
        public CMsgClientReady() : base(0, 441)
        {
        }

        public override GLib.Network.GDsSerializable MakeNew()
        {
            return new CMsgClientReady();
        }

        public override bool DoSerialize(GLib.Network.GDsSerializeStream pStream)
        {
            return true;
        }
    }

    public class CMsgDisconnectReq : GLib.Network.GDsMsg
    {
        public uint m_iReason;
        public int m_iID;

        public CMsgDisconnectReq() : base(0, 439)
        {
        }

        public override GLib.Network.GDsSerializable MakeNew()
        {
            return new CMsgDisconnectReq();
        }

        public override bool DoSerialize(GLib.Network.GDsSerializeStream pStream)
        {
            pStream.EnableGuardByte(false);
            // The reason takes 8 bits on the wire, so only values from 0 to 255 survive a round
            // trip.
            pStream.Serialize(ref m_iReason, 8);
            pStream.Serialize(ref m_iID, 32);
            return true;
        }
    }

    public class CMsgGameWorldTime : GLib.Network.GDsMsg
    {
        public long m_iRawGameWorldTime;
        public long m_iRawRealWorldTime;
        public int m_iTimeZone;
        /// <summary>
        /// The rate defaults to 1.0 until it is set or overwritten by deserialization.
        /// </summary>
        public float m_fRealWorldTimeToGameWorldTimeRate = 1.0f;
        public List<UInt16> m_GameWorldTimeDimension = new List<UInt16>();

        public CMsgGameWorldTime() : base(0, 446)
        {
        }

        public override GLib.Network.GDsSerializable MakeNew()
        {
            return new CMsgGameWorldTime();
        }

        public override bool DoSerialize(GLib.Network.GDsSerializeStream pStream)
        {
            pStream.EnableGuardByte(false);
            // The wire order is the rate, a 16-bit count with that many 16-bit units, then the two
            // 64-bit raw times and the 32-bit time zone.
            pStream.Serialize(ref m_fRealWorldTimeToGameWorldTimeRate, 32);
            if (pStream.WriteMode())
            {
                UInt32 iCount = (UInt32)m_GameWorldTimeDimension.Count;
                pStream.Serialize(ref iCount, 16);
                for (int i = 0; i < iCount; ++i)
                {
                    UInt16 iUnit = m_GameWorldTimeDimension[i];
                    pStream.Serialize(ref iUnit, 16);
                }
            }
            else
            {
                // The read path appends to m_GameWorldTimeDimension, so a fresh instance from
                // MakeNew ends up with exactly the entries sent.
                UInt32 iCount = 0;
                pStream.Serialize(ref iCount, 16);
                for (int i = 0; i < iCount; ++i)
                {
                    UInt16 iUnit = 0;
                    pStream.Serialize(ref iUnit, 16);
                    m_GameWorldTimeDimension.Add(iUnit);
                }
            }
            pStream.Serialize(ref m_iRawGameWorldTime, 64);
            pStream.Serialize(ref m_iRawRealWorldTime, 64);
            pStream.Serialize(ref m_iTimeZone, 32);
            return true;
        }
    }

    public class CMsgEcho : GLib.Network.GDsMsg
    {
        /// <summary>
        /// Holds the seconds value from GetNowTimme, stamped when the echo is created, so that
        /// GetEchoTime can measure elapsed time.
        /// </summary>
        public int m_lTime;
        public string m_sMessage;
        public int m_iEchoTimes;

        public CMsgEcho() : base(0, 451)
        {
            m_lTime = 0;
            m_sMessage = string.Empty;
            // The echo count defaults to 2.
            m_iEchoTimes = 2;
        }

        public override GLib.Network.GDsSerializable MakeNew()
        {
            return new CMsgEcho();
        }

        public override bool DoSerialize(GLib.Network.GDsSerializeStream pStream)
        {
            pStream.EnableGuardByte(false);
            pStream.Serialize(ref m_lTime, 32);
            pStream.Serialize(ref m_sMessage, false);
            pStream.Serialize(ref m_iEchoTimes, 32);
            return true;
        }

        public int GetNowTimme()
        {
            // Divides the tick count by 1000 and truncates the result to int.
            return (int)(GLib.GUtTime.GetTimeTickCount() / 1000);
        }

        /// <summary>
        /// Subtracts the stored stamp from the current value. For example, now 5000 minus m_lTime
        /// 4998 gives 2, in the units of GetNowTimme.
        /// </summary>
        public int GetEchoTime()
        {
            return GetNowTimme() - m_lTime;
        }
    }

    public class CMsgServerVirAddrList : GLib.Network.GDsMsg
    {
        public int m_iConnectionType;
        public int m_iID;
        public UInt32 m_iLoginCode;
        public List<GLib.Network.GDsVirAddress> m_VirAddrList;

        public CMsgServerVirAddrList() : base(0, 459)
        {
            m_iConnectionType = 0;
            m_iID = 0;
            m_iLoginCode = 0;
            m_VirAddrList = new List<GLib.Network.GDsVirAddress>();
        }

        public override GLib.Network.GDsSerializable MakeNew()
        {
            return new CMsgServerVirAddrList();
        }

        public override void SerializeTo(GLib.GUtStream pStream)
        {
            pStream.EnableGuardByte(false);
            pStream.Write(m_iConnectionType, 32);
            pStream.Write(m_iID, 32);
            pStream.Write(m_iLoginCode, 16);

            int iAdrListCount = m_VirAddrList.Count;
            // The address count is written with 8 bits, so the reader sees only the low 8 bits of
            // the list size.
            pStream.Write((UInt32)iAdrListCount, 8);
            foreach (var VirAdr in m_VirAddrList)
            {
                VirAdr.SerializeTo(pStream);
            }
        }

        public override void SerializeFrom(GLib.GUtStream pStream)
        {
            pStream.EnableGuardByte(false);
            pStream.Read(ref m_iConnectionType, 32);
            pStream.Read(ref m_iID, 32);
            pStream.Read(ref m_iLoginCode, 16);

            UInt32 iAdrListCount = 0;
            pStream.Read(ref iAdrListCount, 8);
            // Counts down from the count it read, creating a fresh address for each entry and
            // appending it to m_VirAddrList.
            for (; iAdrListCount > 0; --iAdrListCount)
            {
                GLib.Network.GDsVirAddress VirAdr = new GLib.Network.GDsVirAddress();
                VirAdr.SerializeFrom(pStream);
                m_VirAddrList.Add(VirAdr);
            }
        }
    }

    public class CMsgString : GLib.Network.GDsMsg
    {
        public List<string> m_vString;

        public CMsgString() : base(0, 444)
        {
            m_vString = new List<string>();
        }

        public override GLib.Network.GDsSerializable MakeNew()
        {
            return new CMsgString();
        }

        public override bool DoSerialize(GLib.Network.GDsSerializeStream pStream)
        {
            pStream.EnableGuardByte(false);
            // On write, iCount is the list size. On read, Serialize replaces it with the count
            // from the stream, and the loop appends that many strings to m_vString.
            Int32 iCount = m_vString.Count;
            pStream.Serialize(ref iCount, 32);
            if (pStream.WriteMode())
            {
                for (Int32 i = 0; i < iCount; ++i)
                {
                    string sString = m_vString[i];
                    pStream.Serialize(ref sString, false);
                }
            }
            else
            {
                for (Int32 i = 0; i < iCount; ++i)
                {
                    string sString = string.Empty;
                    pStream.Serialize(ref sString, false);
                    m_vString.Add(sString);
                }
            }

            return true;
        }
    }
}
