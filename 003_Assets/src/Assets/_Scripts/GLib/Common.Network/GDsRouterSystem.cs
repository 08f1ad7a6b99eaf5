/*
 * Routes messages to stubs through two route tables. The inner router is keyed by stub inner IDs
 * and the public router by stub IDs, and every lookup picks one from the id's UseInner flag. On
 * connection events each router adds the stub, and the stub is sent a route query. A peer that
 * answers with a route response becomes a neighbour with a router. Every three seconds Run asks
 * each neighbour for its load, and the replies go into both routers. Bytes sent through RouteTo
 * feed a load counter, and this side reports that counter when a peer asks. _Initialize binds the
 * route messages to their handlers.
 */
using System;
using System.Collections.Generic;
namespace GLib.Network
{

public class GDsRouterSystem : GDsSystem
{
	/// <summary>
	/// Type of a per-stub, per-node filter for sending route tables. It defaults to
	/// _FilterAllowALL, which accepts every pair.
	/// </summary>
	public delegate bool FnSendRouteTableFilter(GDsStub stub, GDsRouteNode node);

	/// <summary>
	/// Gates SendMsg, query, quest and load-request handling, and whether OnConnected adds the stub
	/// to the inner router. When it is false and no route entry is found, GetRoutableStub falls
	/// back to a direct stub lookup.
	/// </summary>
	private bool m_bEnable;

	/// <summary>
	/// Set on connect and disconnect. GetAllStub rebuilds its list only while this is set.
	/// </summary>
	private bool m_bStubChange;

	private bool m_bQueryRouteLoad;

	private List<GDsStub> m_StubList;

	private GDsRouter m_PublicRouter;

	private GDsRouter m_InnerRouter;

	/// <summary>
	/// Peer stubs that sent a route response, each mapped to the bytes per second it last reported.
	/// A new neighbour starts at 0.
	/// </summary>
	internal Dictionary<GDsStub, int> m_RouteNeighbors;

	private GDsLoadCounter m_pLoadCounter;

	private float m_fTimeQueryLoad;

	private HashSet<int> m_ForceSimplePathStubType;

	/// <summary>
	/// Allowed pairs of (from type, to type) for forwarding. While the map is empty, every pair is
	/// allowed.
	/// </summary>
	private SortedDictionary<GUtPair<int, int>, GUtPair<int, int>> m_StubInfoForwardMap;

	private HashSet<int> m_LeafNodes;

	private HashSet<int> m_PrivateNode;

	public FnSendRouteTableFilter OnSendRouteTableFilter;

	public GDsRouterSystem()
	{
		m_bEnable = false;
		m_bStubChange = false;
		m_bQueryRouteLoad = true;
		m_StubList = new List<GDsStub>();
		m_PublicRouter = new GDsRouter(false);
		m_InnerRouter = new GDsRouter(true);
		m_RouteNeighbors = new Dictionary<GDsStub, int>();
		m_ForceSimplePathStubType = new HashSet<int>();
		m_PrivateNode = new HashSet<int>();
		m_LeafNodes = new HashSet<int>();
		m_StubInfoForwardMap = new SortedDictionary<GUtPair<int,int>, GUtPair<int,int>>(GUtPair<int, int>.GetComparer);
		m_fTimeQueryLoad = 0f;
		m_PublicRouter.SetSyetem(this);
		m_InnerRouter.SetSyetem(this);
		m_pLoadCounter = new GDsLoadCounter();
		OnSendRouteTableFilter = _FilterAllowALL;
	}

	public override string SystemName()
	{
		return "RouterSystem";
	}

	public override int SystemID()
	{
		return 119;
	}

	public void Enable(bool isEnable)
	{
		m_bEnable = isEnable;
	}

	public bool Enable()
	{
		return m_bEnable;
	}

	public void EnableQueryRouteRecord(bool b)
	{
		m_bQueryRouteLoad = b;
	}

	public bool EnableQueryRouteRecord()
	{
		return m_bQueryRouteLoad;
	}

	public GDsRouter GetRouter(bool bPublic)
	{
		return bPublic ? m_PublicRouter : m_InnerRouter;
	}

	public bool IsForceSimplePathType(int iStubType)
	{
		return m_ForceSimplePathStubType.Contains(iStubType);
	}

	public void StubTypeForceSimplePath(int iStubType)
	{
		m_ForceSimplePathStubType.Add(iStubType);
	}

	public void RegisterPrivateNode(int iType)
	{
		m_PrivateNode.Add(iType);
	}

	public bool IsPrivateNode(GDsRouteIdentifyInfo id)
	{
		return m_PrivateNode.Contains(id.GetStubType());
	}

	/// <summary>
	/// Resolves the address to a node in the matching router. On a hit it counts the send, adds
	/// iBytes to the node and to the load counter, and returns the node's stub. It returns null if
	/// there is no node or the node has no stub.
	/// </summary>
	public GDsStdStub RouteTo(GDsVirAddress pVirAddress, int iBytes)
	{
		GDsRouteIdentifyInfo id = new GDsRouteIdentifyInfo(pVirAddress);
		GDsRouteNode node = _FindNode(id);
		if (node != null && node.m_pStub != null)
		{
			node.m_iSent++;
			// The send count wraps to 0 once it passes 65535.
			if (node.m_iSent > 65535)
			{
				node.m_iSent = 0;
			}
			node.m_iSendSize += iBytes;
			m_pLoadCounter.UpdateValue(iBytes);
			return (GDsStdStub)node.m_pStub;
		}
		return null;
	}

	public GDsRouteNode _FindNode(GDsRouteIdentifyInfo id)
	{
		GDsRouteNode result = null;
		if (id.UseInner())
		{
			result = m_InnerRouter._FindInstance(id, null, false);
		}
		else
		{
			result = m_PublicRouter._FindInstance(id, null, false);
		}
		return result;
	}

	/// <summary>
	/// Unlike RouteTo, the counters change only after the stub accepts the message, and the load
	/// counter is not touched.
	/// </summary>
	public bool SendMsg(GDsMsg pMsg, bool bGuaranteed)
	{
		if (!m_bEnable)
		{
			return false;
		}
		GDsVirAddress virAddrDest = pMsg.GetVirAddrDest();
		if (virAddrDest == null)
		{
			return false;
		}
		GDsRouteIdentifyInfo id = new GDsRouteIdentifyInfo(virAddrDest);
		GDsRouteNode gDsRouteNode = _FindNode(id);
		if (gDsRouteNode != null && gDsRouteNode.m_pStub != null && gDsRouteNode.m_pStub.SendMsg(pMsg))
		{
			gDsRouteNode.m_iSent++;
			if (gDsRouteNode.m_iSent > 65535)
			{
				gDsRouteNode.m_iSent = 0;
			}
			gDsRouteNode.m_iSendSize += pMsg.MsgSize();
			return true;
		}
		return false;
	}

	/// <summary>
	/// The change flag is set even for class-type-2 stubs, which are otherwise ignored. An existing
	/// inner node for this stub's key is rebound to the new stub. The stub is added to the inner
	/// router only when the system is enabled. The route query keeps its default inner flag.
	/// </summary>
	public override void OnConnected(GDsMsg pMsg, GDsStub pStub)
	{
		m_bStubChange = true;
		if (pStub.ClsType() == 2)
		{
			return;
		}
		GDsRouteNode gDsRouteNode;
		if ((gDsRouteNode = m_InnerRouter._FindInstance(_KeyFromStub(pStub, bInner: true), null, false)) != null)
		{
			gDsRouteNode.m_pStub = pStub;
		}
		if (m_bEnable)
		{
			m_InnerRouter._AddInstance(pStub);
		}
		m_InnerRouter._PostQueryRemoteRecord(pStub);
		GDsMsgRouteQuery gDsMsgRouteQuery = new GDsMsgRouteQuery();
		pStub.SendMsg(gDsMsgRouteQuery);
		gDsMsgRouteQuery = null;
	}

	/// <summary>
	/// The public-router counterpart of OnConnected. It runs whether or not the system is enabled.
	/// The query is marked not-inner so the peer answers with its public table.
	/// </summary>
	public void OnStubIDAssigned(GDsStub pStub)
	{
		if (pStub.ClsType() == 2)
		{
			return;
		}
		GDsRouteNode gDsRouteNode;
		if ((gDsRouteNode = m_PublicRouter._FindInstance(_KeyFromStub(pStub, bInner: false), null, false)) != null)
		{
			gDsRouteNode.m_pStub = pStub;
		}
		m_PublicRouter._PostQueryRemoteRecord(pStub);
		m_PublicRouter._AddInstance(pStub);
		GDsMsgRouteQuery gDsMsgRouteQuery = new GDsMsgRouteQuery();
		gDsMsgRouteQuery.m_bQueryInner = false;
		pStub.SendMsg(gDsMsgRouteQuery);
		gDsMsgRouteQuery = null;
	}

	/// <summary>
	/// Removes the stub from the neighbours and from both routers.
	/// </summary>
	public override void OnDisconnected(GDsMsg pMsg, GDsStub pStub)
	{
		if (pStub.ClsType() == 2)
		{
			return;
		}
		m_RouteNeighbors.Remove(pStub);
		m_PublicRouter.OnDisconnected(pStub);
		m_InnerRouter.OnDisconnected(pStub);
		m_bStubChange = true;
	}

	public string DumpRouteTable(bool bIsInner, bool bTitle, bool bSummaryOnly)
	{
		if (bIsInner)
		{
			return m_InnerRouter.DumpRouteTable(bTitle, bSummaryOnly);
		}
		return m_PublicRouter.DumpRouteTable(bTitle, bSummaryOnly);
	}

	public bool IsRoutableStub(GDsStub pStub)
	{
		bool flag = m_PublicRouter.IsStubInList(pStub);
		bool flag2 = m_InnerRouter.IsStubInList(pStub);
		return flag || flag2;
	}

	/// <summary>
	/// An inner query is answered with a route response before the inner table. That response is
	/// how the peer registers this side as a neighbour in OnMsgRouteResponse. A public query gets
	/// only the public table.
	/// </summary>
	public void OnMsgRouteQuery(GDsMsg pMsg, GDsStub pStub)
	{
		if (!m_bEnable)
		{
			return;
		}
		GDsMsgRouteQuery gDsMsgRouteQuery = (GDsMsgRouteQuery)pMsg;
		if (gDsMsgRouteQuery.m_bQueryInner)
		{
			GDsMsgRouteResponse gDsMsgRouteResponse = new GDsMsgRouteResponse();
			pStub.SendMsg(gDsMsgRouteResponse);
			gDsMsgRouteResponse = null;
			m_InnerRouter._SendRouteTable(pStub);
		}
		else
		{
			m_PublicRouter._SendRouteTable(pStub);
		}
	}

	/// <summary>
	/// _PeerStubHasRouter uses Dictionary.Add. A second response from a stub that is already a
	/// neighbour throws.
	/// </summary>
	public void OnMsgRouteResponse(GDsMsg pMsg, GDsStub pStub)
	{
		_PeerStubHasRouter(pStub);
	}

	public void OnMsgRouteQuest(GDsMsg pMsg, GDsStub pStub)
	{
		if (m_bEnable)
		{
			GDsMsgRouteQuest gDsMsgRouteQuest = (GDsMsgRouteQuest)pMsg;
			if (gDsMsgRouteQuest.m_DestStub.UseInner())
			{
				m_InnerRouter.OnMsgRouteQuest(gDsMsgRouteQuest, pStub);
			}
			else
			{
				m_PublicRouter.OnMsgRouteQuest(gDsMsgRouteQuest, pStub);
			}
		}
	}

	/// <summary>
	/// When bDirectLink is set, the route table is skipped. Otherwise a node with no entries, or
	/// whose own stub matches the requested ID exactly, returns its own stub. If not, the choice is
	/// between the first two entries in sort order. The first is used if it is the only one, has
	/// sent under 1024 bytes, or has sent less than twice the second. For example, sizes 1500 and
	/// 1000 pick the first, because 1500 &lt; 2000. Sizes 3000 and 1000 pick the second.
	/// </summary>
	public GDsStub GetRoutableStub(GDsRouteIdentifyInfo routeRec, bool bDirectLink)
	{
		GDsRouteNode gDsRouteNode = null;
		if (bDirectLink)
		{
			return FindStubByNode(routeRec);
		}
		if (routeRec.UseInner())
		{
			gDsRouteNode = m_InnerRouter.FindRouteEntry(routeRec);
		}
		else
		{
			gDsRouteNode = m_PublicRouter.FindRouteEntry(routeRec);
		}
		if (gDsRouteNode != null)
		{
			if (gDsRouteNode.m_Entry.Count == 0)
			{
				return gDsRouteNode.m_pStub;
			}
			if (routeRec.UseInner())
			{
				if (gDsRouteNode.m_pStub != null && gDsRouteNode.m_pStub.StubInnerID() == routeRec.GetStubInnerID())
				{
					return gDsRouteNode.m_pStub;
				}
			}
			else if (gDsRouteNode.m_pStub != null && gDsRouteNode.m_pStub.StubTypeID() == routeRec.GetStubTypeID())
			{
				return gDsRouteNode.m_pStub;
			}
			SortedDictionary<GDsRouteEntry, GDsRouteEntry>.Enumerator enumerator = gDsRouteNode.m_Entry.GetEnumerator();
			enumerator.MoveNext();
			KeyValuePair<GDsRouteEntry, GDsRouteEntry> current = enumerator.Current;
			GDsRouteNode pEntry = current.Key.m_pEntry;
			if (gDsRouteNode.m_Entry.Count == 1)
			{
				return pEntry.m_pStub;
			}
			if (pEntry.m_iSendSize < 1024)
			{
				return pEntry.m_pStub;
			}
			enumerator.MoveNext();
			KeyValuePair<GDsRouteEntry, GDsRouteEntry> current2 = enumerator.Current;
			if (pEntry.m_iSendSize < current2.Key.m_pEntry.m_iSendSize * 2)
			{
				return pEntry.m_pStub;
			}
			return current2.Key.m_pEntry.m_pStub;
		}
		else if (!m_bEnable)
		{
            //找到对应Stub
			return FindStubByNode(routeRec);
		}
		// Reached only when the system is enabled and no route entry exists.
		return null;
	}

	public void QueryRouteRecord(GDsRouteIdentifyInfo routeRec, GDsStubManager pManager, GDsStub pStub)
	{
		if (routeRec.UseInner())
		{
			m_InnerRouter.QueryRouteRecord(routeRec, pManager, pStub);
		}
		else
		{
			m_PublicRouter.QueryRouteRecord(routeRec, pManager, pStub);
		}
	}

	public void OnMsgRouteLink(GDsMsg pMsg, GDsStub pStub)
	{
		GDsMsgRouteLink gDsMsgRouteLink = (GDsMsgRouteLink)pMsg;
		if (gDsMsgRouteLink.m_bIsInnerID)
		{
			m_InnerRouter.OnMsgRouteLink(pMsg, pStub);
		}
		else
		{
			m_PublicRouter.OnMsgRouteLink(pMsg, pStub);
		}
	}

	public void OnMsgRouteQuestEntity(GDsMsg pMsg, GDsStub pStub)
	{
		GDsMsgRouteQuestEntity gDsMsgRouteQuestEntity = (GDsMsgRouteQuestEntity)pMsg;
		if (gDsMsgRouteQuestEntity.m_bIsInnerID)
		{
			m_InnerRouter.OnMsgRouteQuestEntity(gDsMsgRouteQuestEntity, pStub);
		}
		else
		{
			m_PublicRouter.OnMsgRouteQuestEntity(gDsMsgRouteQuestEntity, pStub);
		}
	}

	/// <summary>
	/// SortedDictionary.Add throws if the same pair is added twice. After the first pair, only
	/// listed pairs pass _IsAllowForward.
	/// </summary>
	public void AddStubForward(int iStubTypeFrom, int iStubTypeTo)
	{
		GUtPair<int, int> key = new GUtPair<int, int>(iStubTypeFrom, iStubTypeTo);
		m_StubInfoForwardMap.Add(key, key);
	}

	/// <summary>
	/// Rebuilds from every stub manager's registered stubs and keeps only connected ones. The same
	/// list instance is returned each time and is cleared on the next rebuild.
	/// </summary>
	public List<GDsStub> GetAllStub()
	{
		if (m_bStubChange)
		{
			Dictionary<int, GDsStubManager> stubManagerMap = GetParentApp().GetStubManagerMap();
			Dictionary<int, GDsStubManager>.Enumerator enumerator = stubManagerMap.GetEnumerator();
			GDsStub gDsStub = null;
			Dictionary<int, GDsStub> dictionary = null;
			m_StubList.Clear();
			while (enumerator.MoveNext())
			{
				KeyValuePair<int, GDsStubManager> current = enumerator.Current;
				GDsStubManager value = current.Value;
                //全部的节点  的管理器
				dictionary = value.GetRegisteredStubMap();//Node 服务器连接
				Dictionary<int, GDsStub>.Enumerator enumerator2 = dictionary.GetEnumerator();
				while (enumerator2.MoveNext())
				{
					KeyValuePair<int, GDsStub> current2 = enumerator2.Current;
					gDsStub = current2.Value;
                    //Node 本地注册的服务器

					if (gDsStub.IsConnected())
					{
						m_StubList.Add(gDsStub);
					}
				}
			}
		}
		return m_StubList;
	}

	/// <summary>
	/// Finds the manager by stub type. Inner IDs then go through GetStubByInnerID, and other IDs
	/// through FindRunningStub by stub ID.
	/// </summary>
	public GDsStub FindStubByNode(GDsRouteIdentifyInfo pIDInfo)
	{
		if (GetParentApp() == null)
		{
            //未注册应用程序
			return null;
		}
		if (pIDInfo == null)
		{
            //传入的参数不对
			return null;
		}
		GDsStubManager stubManager = GetParentApp().GetStubManager(pIDInfo.GetStubType());
		if (stubManager == null)
		{
            //服务器管理器为空
			return null;
		}
        //是否是内网中的服务器
		if (pIDInfo.UseInner())
		{
            //找到对应的Stub
			return stubManager.GetStubByInnerID(pIDInfo.GetStubInnerID());
		}
		return stubManager.FindRunningStub(pIDInfo.GetStubID());
	}

	/// <summary>
	/// The load window advances on every call. Subtracting 3 keeps the overshoot, so 3.2 s leaves
	/// 0.2 s. At most one load request goes out per call, and the same message instance is sent to
	/// every neighbour.
	/// </summary>
	public void Run(float fTimePass)
	{
		m_pLoadCounter.UpdateTime(fTimePass);
		if (EnableQueryRouteRecord())
		{
			m_fTimeQueryLoad += fTimePass;
			if (m_fTimeQueryLoad > 3f)
			{
				m_fTimeQueryLoad -= 3f;
				GDsMsgRouteLoadReq gDsMsgRouteLoadReq = new GDsMsgRouteLoadReq();
				foreach (KeyValuePair<GDsStub, int> item in m_RouteNeighbors)
				{
					item.Key.SendMsg(gDsMsgRouteLoadReq);
				}
			}
		}
	}

	public void OnMsgRouteLoadReq(GDsMsg pMsg, GDsStub pStub)
	{
		if (!m_bEnable)
		{
			return;
		}
		GDsMsgRouteLoad gDsMsgRouteLoad = new GDsMsgRouteLoad();
		// Replies with the counter's average truncated to an int.
		gDsMsgRouteLoad.m_iTranslateBytePerSeconds = (int)m_pLoadCounter.Value();
		pStub.SendMsg(gDsMsgRouteLoad);
	}

	/// <summary>
	/// Load reports from stubs that are not neighbours are ignored. Accepted values are stored and
	/// passed to both routers.
	/// </summary>
	public void OnMsgRouteLoad(GDsMsg pMsg, GDsStub pStub)
	{
		if (m_RouteNeighbors.ContainsKey(pStub))
		{
			GDsMsgRouteLoad gDsMsgRouteLoad = (GDsMsgRouteLoad)pMsg;
			m_RouteNeighbors[pStub] = gDsMsgRouteLoad.m_iTranslateBytePerSeconds;
			m_InnerRouter.UpdateLoad(pStub, gDsMsgRouteLoad.m_iTranslateBytePerSeconds);
			m_PublicRouter.UpdateLoad(pStub, gDsMsgRouteLoad.m_iTranslateBytePerSeconds);
		}
	}

	/// <summary>
	/// Adds only positive loads, so a router returning 0 or a negative value adds nothing. For
	/// example, inner -1 and public 500 give 500.
	/// </summary>
	public int RemoteLoad(GDsStub pStub)
	{
		int load = m_InnerRouter.GetLoad(pStub);
		int load2 = m_PublicRouter.GetLoad(pStub);
		int num = 0;
		if (load > 0)
		{
			num += load;
		}
		if (load2 > 0)
		{
			num += load2;
		}
		return num;
	}

	public void RegisterLeafNodeType(int iType)
	{
		m_LeafNodes.Add(iType);
	}

	public bool IsLeafNode(GDsRouteIdentifyInfo id)
	{
		return m_LeafNodes.Contains(id.GetStubType());
	}

	internal void _RouteTableChange(GDsRouteIdentifyInfo id, int op)
	{
		GetParentApp()._OnRoutableStubChanged(id, op);
	}

	internal bool _IsAllowForward(int iStubTypeFrom, int iStubTypeTo)
	{
		if (m_StubInfoForwardMap.Count == 0)
		{
			return true;
		}
		GUtPair<int, int> key = new GUtPair<int, int>(iStubTypeFrom, iStubTypeTo);
		if (!m_StubInfoForwardMap.ContainsKey(key))
		{
			return false;
		}
		return true;
	}

	internal bool _IsPeerHasRouter(GDsStub pStub)
	{
		return m_RouteNeighbors.ContainsKey(pStub);
	}

	/// <summary>
	/// Counts the connected registered stubs that are neighbours and accepted the quest. Each stub
	/// gets its own quest message.
	/// </summary>
	internal int _SendQueryRouteRecord(GDsStubManager pManager, GDsRouteIdentifyInfo routeRec)
	{
		GDsStub gDsStub = null;
		Dictionary<int, GDsStub> dictionary = null;
		dictionary = pManager.GetRegisteredStubMap();
		Dictionary<int, GDsStub>.Enumerator enumerator = dictionary.GetEnumerator();
		int num = 0;
		while (enumerator.MoveNext())
		{
			KeyValuePair<int, GDsStub> current = enumerator.Current;
			gDsStub = current.Value;
			if (gDsStub.IsConnected() && _SendQueryRouteRecord(gDsStub, routeRec))
			{
				num++;
			}
		}
		return num;
	}

	/// <summary>
	/// Only stubs known to run a router receive the quest. A null stub or a non-neighbour returns
	/// false.
	/// </summary>
	internal bool _SendQueryRouteRecord(GDsStub pStub, GDsRouteIdentifyInfo routeRec)
	{
		GDsMsgRouteQuest gDsMsgRouteQuest = new GDsMsgRouteQuest();
		gDsMsgRouteQuest.m_DestStub = routeRec;
		if (pStub != null && _IsPeerHasRouter(pStub))
		{
			return pStub.SendMsg(gDsMsgRouteQuest);
		}
		return false;
	}

	internal static GDsRouteIdentifyInfo _IDInfoFromStub(GDsStub pStub)
	{
		return new GDsRouteIdentifyInfo(pStub.StubType(), pStub.StubID());
	}

	internal static GDsRouteIdentifyInfo _InnerIDInfoFromStub(GDsStub pStub)
	{
		return new GDsRouteIdentifyInfo(pStub.StubType(), pStub.StubInnerID());
	}

	/// <summary>
	/// A null stub yields a key of type 0 with an empty inner ID, or stub ID 0 for the public key.
	/// </summary>
	internal static GDsRouteIdentifyInfo _KeyFromStub(GDsStub pStub, bool bInner)
	{
		if (bInner)
		{
			if (pStub == null)
			{
				return new GDsRouteIdentifyInfo(0, new GDsStubInnerID());
			}
			return new GDsRouteIdentifyInfo(pStub.StubType(), pStub.StubInnerID());
		}
		if (pStub == null)
		{
			return new GDsRouteIdentifyInfo(0, 0);
		}
		return new GDsRouteIdentifyInfo(pStub.StubType(), pStub.StubID());
	}

	/// <summary>
	/// Class-type-2 stubs never become neighbours.
	/// </summary>
	private void _PeerStubHasRouter(GDsStub pStub)
	{
		if (pStub.ClsType() == 2)
		{
			return;
		}
		m_RouteNeighbors.Add(pStub, 0);
		m_PublicRouter._AddRouteNeighbor(pStub);
		m_InnerRouter._AddRouteNeighbor(pStub);
	}

	~GDsRouterSystem()
	{
		m_StubList = null;
		m_PublicRouter = null;
		m_InnerRouter = null;
		m_pLoadCounter = null;
	}

	/// <summary>
	/// Each prototype message is registered with the handler that receives it.
	/// </summary>
	protected override bool _Initialize()
	{
		RegisterMsg(new GDsMsgRouteQuestEntity(), OnMsgRouteQuestEntity);
		RegisterMsg(new GDsMsgRouteQuery(), OnMsgRouteQuery);
		RegisterMsg(new GDsMsgRouteResponse(), OnMsgRouteResponse);
		RegisterMsg(new GDsMsgRouteQuest(), OnMsgRouteQuest);
		RegisterMsg(new GDsMsgRouteLink(), OnMsgRouteLink);
		RegisterMsg(new GDsMsgRouteLoadReq(), OnMsgRouteLoadReq);
		RegisterMsg(new GDsMsgRouteLoad(), OnMsgRouteLoad);
		return true;
	}

	/// <summary>
	/// Only messages with ID 497 are cast to GDsMsgRouteMsg, and the wrapped message is
	/// unserialized from their receive stream. A nested message with the same ID is only logged and
	/// is still returned. Clearing pMsg only drops this method's reference, not the caller's.
	/// </summary>
	public static GDsMsg UnPackMsg(GDsMsg pMsg, GDsSerializableFactory pFactory, bool bKeepOld)
	{
		if (pMsg == null)
		{
			return null;
		}
		if (pMsg.GetMsgID() != 497)
		{
			return null;
		}
		GDsMsgRouteMsg gDsMsgRouteMsg = (GDsMsgRouteMsg)pMsg;
		bool bOwnTransmitBuffer = false;
		uint TransmitSize = 0u;
		GDsMsg gDsMsg = GDsMsg.UnSerialize(gDsMsgRouteMsg.GetRecvStream(), pFactory, true, ref bOwnTransmitBuffer, ref TransmitSize);
		if (gDsMsg != null && gDsMsg.GetMsgID() == 497)
		{
			GUtDebug.Print("UnPackMsg", "Double Route Msg");
		}
		if (!bKeepOld)
		{
			pMsg = null;
		}
		return gDsMsg;
	}

	private static bool _FilterAllowALL(GDsStub stub, GDsRouteNode node)
	{
		return true;
	}
}
}
