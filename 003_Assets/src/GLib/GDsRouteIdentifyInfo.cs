/*
 * Identifies a route endpoint as a stub type plus either an integer stub ID or a GDsStubInnerID,
 * with m_bUseInner choosing which one counts. The other ID field is kept but ignored by
 * comparison, equality, dumping and serialization. CompareTo gives a total order so the class can
 * key sorted collections through GetComparer, and SerializeTo and SerializeFrom use the same bit
 * layout.
 */
using System;
using System.Collections.Generic;

namespace GLib.Network
{
	[Serializable()]
    public class GDsRouteIdentifyInfo : IComparable<GDsRouteIdentifyInfo>
    {
        /// <summary>
        /// Adapter that lets sorted collections use CompareTo; it calls lhs.CompareTo directly, so
        /// a null lhs throws.
        /// </summary>
        public class GDsRouteIdentifyInfoCompare : IComparer<GDsRouteIdentifyInfo>
        {
            public GDsRouteIdentifyInfoCompare() { }
            public int Compare(GDsRouteIdentifyInfo lhs, GDsRouteIdentifyInfo rhs)
            {
                return lhs.CompareTo(rhs);
            }
        }
        private static GDsRouteIdentifyInfoCompare _Compare = new GDsRouteIdentifyInfoCompare();
        public static IComparer<GDsRouteIdentifyInfo> GetComparer { get { return _Compare; } }

        private int m_iStubType;
        private int m_iStubID;
        private bool m_bUseInner;
        /// <summary>
        /// Created up front, so an instance in integer-ID mode still holds an inner ID object.
        /// </summary>
        private GDsStubInnerID m_StubInnerID = new GDsStubInnerID();

        public GDsRouteIdentifyInfo()
        {
            m_iStubType = 0;
            m_iStubID = 0;
            m_bUseInner = false;
        }

        public GDsRouteIdentifyInfo(int iStubType, int iStubID)
        {
            m_iStubType = iStubType;
            m_iStubID = iStubID;
            m_bUseInner = false;
        }

        public GDsRouteIdentifyInfo(int iStubType, GDsStubInnerID stubInnerID)
        {
            m_iStubType = iStubType;
            m_iStubID = 0;
            m_StubInnerID = new GDsStubInnerID(stubInnerID);
            m_bUseInner = true;
        }

        public GDsRouteIdentifyInfo(GDsRouteIdentifyInfo rhs)
        {
            m_iStubType = rhs.m_iStubType;
            m_iStubID = rhs.m_iStubID;
            m_StubInnerID = new GDsStubInnerID( rhs.m_StubInnerID );
            m_bUseInner = rhs.m_bUseInner;
        }

        /// <summary>
        /// The fields start at their defaults, including the field-initialized inner ID, before Set
        /// runs.
        /// </summary>
        public GDsRouteIdentifyInfo(GDsVirAddress pVirAddr)
        {
            //this is the last addr, for target's use
            if (pVirAddr.IsUseStubInnerID())
            {
                Set(pVirAddr.DestStubType(), pVirAddr.DestStubInnerID());
            }
            else
            {
                Set(pVirAddr.DestStubType(), pVirAddr.DestStubID());
            }
        }

        ~GDsRouteIdentifyInfo()
        {
            m_StubInnerID = null;
        }

        public void Set(GDsRouteIdentifyInfo rhs)
        {
            m_iStubType = rhs.m_iStubType;
            m_iStubID = rhs.m_iStubID;
            m_StubInnerID = new GDsStubInnerID(rhs.m_StubInnerID);
            m_bUseInner = rhs.m_bUseInner;
        }

        /// <summary>
        /// Leaves the stored inner ID in place; only the flag changes which ID counts.
        /// </summary>
        public void Set(int iStubType, int iStubID)
        {
            m_iStubType = iStubType;
            m_iStubID = iStubID;
            m_bUseInner = false;
        }

        /// <summary>
        /// Keeps stubInnerID itself rather than a copy, unlike SetStubInnerID and Set(rhs), so
        /// later changes to that object show up here. SerializeFrom passes a freshly built one.
        /// </summary>
        public void Set(int iStubType, GDsStubInnerID stubInnerID)
        {
            m_iStubType = iStubType;
            m_StubInnerID = stubInnerID;
            m_bUseInner = true;
        }

        /// <summary>
        /// Changes only the type; the ID mode is left as it is.
        /// </summary>
        public void SetStubType(int iStubType)
        {
            m_iStubType = iStubType;
        }

        public void SetStubID(int iStubID)
        {
            m_iStubID = iStubID;
            m_bUseInner = false;
        }

        public void SetStubInnerID(GDsStubInnerID stubInnerID)
        {
            m_StubInnerID = new GDsStubInnerID(stubInnerID);
            m_bUseInner = true;
        }

        public bool UseInner()
        {
            return m_bUseInner;
        }

        public int GetStubType()
        {
            return m_iStubType;
        }

        public int GetStubID()
        {
            return m_iStubID;
        }

        public GDsStubInnerID GetStubInnerID()
        {
            return m_StubInnerID;
        }

        /// <summary>
        /// Built from the integer ID even when the inner ID is the one in use.
        /// </summary>
        public GDsStubTypeID GetStubTypeID()
        {
            return new GDsStubTypeID(m_iStubType, m_iStubID);
        }

        /// <summary>
        /// For example, type 3 with ID 17 gives "3.17", and type 3 with inner ID (5, 42) gives
        /// "3.(5:42)".
        /// </summary>
        public String Dump()
        {
            String strDump = String.Empty;

            strDump = System.Convert.ToString(m_iStubType);
            strDump += ".";

            if (m_bUseInner)
            {
                strDump += String.Format("({0}:{1})", m_StubInnerID.GetStubType(), m_StubInnerID.GetInnerID());
            }
            else
            {
                strDump += m_iStubID;
            }

            return strDump;
        }

        /// <summary>
        /// Orders by mode first, with integer-ID entries before inner-ID ones, then by stub type,
        /// then by the active ID. So type 1 in inner mode sorts after type 9 with ID 0. It returns
        /// 0 only when mode, type and active ID all match, and only then does a sorted dictionary
        /// treat two keys as the same.
        /// </summary>
        public int CompareTo(GDsRouteIdentifyInfo rhs)
        {
            if (m_bUseInner == false && rhs.m_bUseInner == true)
            {
                return -1;
            }
            if (m_bUseInner == true && rhs.m_bUseInner == false)
            {
                return 1;
            }

            if (m_iStubType < rhs.m_iStubType)
            {
                return -1;
            }
            if (m_iStubType > rhs.m_iStubType)
            {
                return 1;
            }

            if (m_bUseInner)
            {
                return m_StubInnerID.CompareTo(rhs.m_StubInnerID);
            }
            else
            {
                if (m_iStubID < rhs.m_iStubID)
                {
                    return -1;
                }
                if (m_iStubID > rhs.m_iStubID)
                {
                    return 1;
                }

                return 0;
            }
        }

        /// <summary>
        /// Checks the same fields as CompareTo, but compares inner IDs through a
        /// GUtPair&lt;int,int&gt; cast and its != operator rather than through
        /// GDsStubInnerID.CompareTo.
        /// </summary>
        public bool IsEqual(GDsRouteIdentifyInfo rhs)
        {
            if (m_bUseInner != rhs.m_bUseInner)
            {
                return false;
            }
            if (m_iStubType != rhs.m_iStubType)
            {
                return false;
            }

            if (m_bUseInner)
            {
                if ((GUtPair<int, int>)m_StubInnerID != (GUtPair<int, int>)rhs.m_StubInnerID)
                {
                    return false;
                }
            }
            else
            {
                //id check
                if (m_iStubID != rhs.m_iStubID)
                {
                    return false;
                }
            }

            return true;
        }

        //virtual
        public virtual void SerializeTo(GUtStream pStream)
        {
            // Layout: an 8-bit stub type, a bool flag, then either the inner stub type and inner
            // ID at 32 bits each or the stub ID at 32 bits. SerializeFrom reads in the same order.
            pStream.Write((uint)m_iStubType, 8);
            pStream.Write(m_bUseInner);
            if (m_bUseInner)
            {
                pStream.Write((uint)m_StubInnerID.GetStubType(), 32);
                pStream.Write((uint)m_StubInnerID.GetInnerID(), 32);
            }
            else
            {
                pStream.Write(m_iStubID, 32);
            }            
        }

        //virtual
        public virtual void SerializeFrom(GUtStream pStream)
        {
            uint iStubType = 0;
            pStream.Read(ref iStubType, 8);
            // Reads the flag straight into the field to choose the branch; Set then stores it
            // again together with the type and the chosen ID.
            pStream.Read(ref m_bUseInner);
            if (m_bUseInner)
            {
                uint iInnerStubType = 0;
                uint iInnerID = 0;
                pStream.Read(ref iInnerStubType, 32);
                pStream.Read(ref iInnerID, 32);
                GDsStubInnerID stubInnerID = new GDsStubInnerID((int)iInnerStubType, (int)iInnerID);
                Set((int)iStubType, stubInnerID);
            }
            else
            {
                int iStubID = 0;
                pStream.Read(ref iStubID, 32);
                Set((int)iStubType, iStubID);
            }
        }

        /// <summary>
        /// Empty means stub type 0 and, for the active mode, either ID 0 or an unassigned inner ID;
        /// the unused ID field does not matter.
        /// </summary>
        public bool IsEmpty()
        {
            if (m_iStubType != 0)
            {
                return false;
            }

            if (m_bUseInner)
            {
                // 使用Inner时，检查m_iInnerID是不是已经被赋值
                // 如果被赋值了，并且已经有InnerStubType，则说明真的被设置了
                if (m_StubInnerID.IsAssigned())
                {
                    return false;
                }
            }
            else
            {
                if (m_iStubID != 0)
                {
                    return false;
                }

            }
            return true;

        }
    }
}
