/*
 * Route graph types. A GDsRouteNode is a route identity tied to a stub, with neighbours keyed by
 * identity and a set of route entries, each pointing to a node with a step count. Both types reuse
 * the GDsRouteIdentifyInfo ordering for their sorted maps.
 */
using System;
using System.Collections.Generic;

namespace GLib.Network
{
    internal class GDsRouteEntry : GDsRouteIdentifyInfo
    {
        /// <summary>
        /// Copies the node's identity through the base copy constructor, and keeps the node itself
        /// along with the step count.
        /// </summary>
        internal GDsRouteEntry(GDsRouteNode pNode, int iStep)
            : base(pNode)
        {
            m_pEntry = pNode;
            m_iStep = iStep;
        }
        public class GDsRouteEntryCompare : IComparer<GDsRouteEntry>
        {
            public GDsRouteEntryCompare() { }
            /// <summary>
            /// Compares only the inherited identity, so two entries for the same node with
            /// different steps count as the same key in m_Entry.
            /// </summary>
            public int Compare(GDsRouteEntry lhs, GDsRouteEntry rhs)
            {
                return lhs.CompareTo(rhs);
            }
        }
        private static GDsRouteEntryCompare _Compare = new GDsRouteEntryCompare();
        public static IComparer<GDsRouteEntry> GetComparer { get { return _Compare; } }

        internal GDsRouteNode m_pEntry;
        internal int m_iStep;
    }
    //------------------
    // routenode
    //------------------
	public class GDsRouteNode : GDsRouteIdentifyInfo
	{
        public GDsRouteNode(GDsStub pStub, bool bUseInnerID)
		{
            m_Entry = new SortedDictionary<GDsRouteEntry, GDsRouteEntry>(GDsRouteEntry.GetComparer);
            m_LinkedNode = new SortedDictionary<GDsRouteIdentifyInfo, GDsRouteNode>(GDsRouteIdentifyInfo.GetComparer);
            m_iSent = 0;
            m_iSendSize = 0;
            m_pStub = pStub;
            m_pParent = null;
            m_bFlag = false;

            // With a null stub the identity stays at type 0, ID 0, integer mode.
            if (pStub != null)
            {
                if (bUseInnerID)
                {
                    this.Set(pStub.StubType(), pStub.StubInnerID());
                }
                else
                {
                    this.Set(pStub.StubType(), pStub.StubID());
                }
            }
		}

        /**
        * make a clone from this to get a routeidentifyinfo, which does not include child_node
        */
        internal GDsRouteIdentifyInfo CloneID()
        {
            // The copy constructor copies only the identity fields and leaves out the maps,
            // counters and stub.
            GDsRouteIdentifyInfo rid = new GDsRouteIdentifyInfo(this);
            return rid;
        }

        /// <summary>
        /// Keyed by neighbour identity, so a node holds at most one neighbour per identity.
        /// </summary>
        internal SortedDictionary<GDsRouteIdentifyInfo, GDsRouteNode> m_LinkedNode;
        internal SortedDictionary<GDsRouteEntry, GDsRouteEntry> m_Entry;

        internal int m_iSent;			// status in dijkstra algorithm
        internal int m_iSendSize;

        internal GDsStub m_pStub;
        internal GDsRouteNode m_pParent;	// status in dijkstra algorithm

        internal bool m_bFlag;
	};
}
