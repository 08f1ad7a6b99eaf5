/*
 * Keeps a per-router table of route nodes, each keyed by a route identity taken from a stub, and
 * keeps it in step with peers through link and unlink messages. Stub events (adding an instance, a
 * disconnect, load updates) and incoming route messages (link, quest, quest entity) change the
 * nodes and their links. Each change is then passed on to neighbor stubs and to other stubs,
 * wherever the system allows forwarding between the two stub types. After a link change, each
 * affected node's entry set is filled either straight from the sending stub or by a breadth-first
 * search from each neighbor that counts hops. SetSyetem must run before the handlers, since most
 * methods read the system and the neighbor map it shares. The message classes at the end define
 * the route protocol payloads and the order their fields are written in.
 */
using System.Collections.Generic;
using System;

namespace GLib.Network
{
	//---------------------------------------------------------------
	public class GDsRouter
	{
		/// <summary>
		/// All known nodes keyed by route identity; _FindInstance inserts a node with itself as its
		/// own key. Every walk starts with GetFirst and is closed with CloseGet.
		/// </summary>
		GUtSafeMap<GDsRouteIdentifyInfo, GDsRouteNode> m_RoutableInstances;
		/// <summary>
		/// Shared with the system's neighbor map by SetSyetem; while it is null, _IsRoute returns
		/// false for every identity.
		/// </summary>
		Dictionary<GDsStub, int> m_pNeighbors;
		GDsRouterSystem m_pSystem;
		/// <summary>
		/// Identities of route neighbors, added by _AddRouteNeighbor and dropped on disconnect;
		/// membership here is exactly what _IsRoute tests.
		/// </summary>
		SortedDictionary<GDsRouteIdentifyInfo, GDsRouteIdentifyInfo> m_RouteNeighbors;
		/// <summary>
		/// Chooses whether keys identify stubs by inner ID or by plain stub ID; it is copied into
		/// every message this router builds.
		/// </summary>
		bool m_bInnerID;
		/// <summary>
		/// The neighbor map and the system stay null until SetSyetem; the neighbor set orders keys
		/// with the identity comparer.
		/// </summary>
		public GDsRouter(bool bInnerID)
		{
			m_RoutableInstances = new GUtSafeMap<GDsRouteIdentifyInfo, GDsRouteNode>();
			m_pNeighbors = null;
			m_pSystem = null;
			m_bInnerID = bInnerID;

			m_RouteNeighbors = new SortedDictionary<GDsRouteIdentifyInfo, GDsRouteIdentifyInfo>(GDsRouteIdentifyInfo.GetComparer);
		}
		~GDsRouter()
		{
			m_RoutableInstances = null;
		}


		//---------------------------------------------------------------
		// Stub 에서 참조.
		//---------------------------------------------------------------
		public void OnDisconnected(GDsStub pStub)
		{
			// If the disconnected stub is a route neighbor, every node is walked to drop the links
			// and entries that go through it, before the node itself is removed.
			GDsRouteIdentifyInfo key = GDsRouterSystem._KeyFromStub(pStub, m_bInnerID);

			GDsRouteNode pEntry = null;
			GDsRouteNode linked_node = null;

			if (_IsRoute(key))
			{
				int it = 0;
				pEntry = m_RoutableInstances.GetFirst(ref it);
				while (pEntry != null)
				{
					// 연결 된 node 에서 erase(이전 내용 erase
					bool bRemove = false;
					// When this entry links to the disconnected node, the unlink is announced
					// (only while the system is enabled) and the link is dropped; an entry left
					// with no links is removed outright and skips the steps below.
					if (!bRemove && pEntry.m_LinkedNode.TryGetValue(key, out linked_node))
					{
						if (m_pSystem.Enable())
						{
							_UnlinkSend(pEntry, linked_node);
						}
						pEntry.m_LinkedNode.Remove(key);

						// 자신에 연결된 node 가 없다면 제거.
						if (pEntry.m_LinkedNode.Count == 0)
						{
							// stub 이 없는 상황. 
							_RemoveInstance(pEntry);
							bRemove = true;
						}
					}

					// Entries that are kept lose any route entry that goes through the
					// disconnected neighbor.
					if (!bRemove) _RemoveEntry(pEntry, key);

					// 라우팅 가능한 상태가 아니라면.
					// 연결 노드가 없다면 제거.
					// 연결 노드가 있다면, 서버와 직접 물린 것이므로
					// stub 인스턴스만 제거.
					if (!bRemove && !m_pSystem.Enable())
					{
						// With the system disabled, only the node that holds the disconnected stub
						// itself is removed here.
						if (pEntry.m_pStub == pStub)
							_RemoveInstance(pEntry);
					}

					pEntry = m_RoutableInstances.GetNext(it, false);
				}
				m_RoutableInstances.CloseGet(it);
			}

			// 모두 처리 되었으면, 자신을 제거한다.
			m_pSystem._RouteTableChange(key, 2);

			// 1. 변경 메시지를 다른 피어들에 통보
			if (m_pSystem.Enable())
			{
				// Each receiver fills the empty second identity with the stub the message arrived
				// on (see OnMsgRouteLink), so it unlinks the disconnected node from this side.
				GDsMsgRouteLink msg = new GDsMsgRouteLink();
				msg.m_RouteIDInfoNode1 = key;
				msg.m_RouteIDInfoNode2 = (GDsRouterSystem._KeyFromStub(null, m_bInnerID));
				msg.m_bIsInnerID = m_bInnerID;
				msg.m_iState = GDsMsgRouteLink.UNLINK;
				_SendChangedToOther(msg, pStub);
				msg = null;
			}

			// The node is removed only after the links have been announced; _RemoveInstance also
			// removes any nodes that end up with no links.
			_RemoveInstance(key);

			if (m_pSystem._IsPeerHasRouter(pStub))
			{
				_RemovePath(pStub);
			}

			// This must come after _RemoveInstance: removing the neighbor earlier would make
			// _RemoveInstance take its non-route branch for this key.
			_RemoveRouteNeighbor(pStub);
		}

		// 이 라우터가 등록된 시스템을 알려준다.
		public void SetSyetem(GDsRouterSystem pSystem)
		{
			// A null system is ignored, and any system set earlier stays in place.
			if (pSystem != null)
			{
				m_pNeighbors = pSystem.m_RouteNeighbors;
				m_pSystem = pSystem;
			}
		}

		/// <summary>
		/// Stores the reported send size on the stub's node, but only while the system is disabled;
		/// a stub with no node is ignored.
		/// </summary>
		public void UpdateLoad(GDsStub pStub, int iValue)
		{
			GDsRouteIdentifyInfo key = GDsRouterSystem._KeyFromStub(pStub, m_bInnerID);

			GDsRouteNode pEntry = null;
			pEntry = m_RoutableInstances.Find(key);
			if (pEntry != null && !m_pSystem.Enable()) pEntry.m_iSendSize = iValue;
		}

		/// <summary>
		/// Returns the last stored send size, or -1 when the stub has no node.
		/// </summary>
		public int GetLoad(GDsStub pStub)
		{
			GDsRouteIdentifyInfo key = GDsRouterSystem._KeyFromStub(pStub, m_bInnerID);

			GDsRouteNode pEntry = null;
			pEntry = m_RoutableInstances.Find(key);
			if (pEntry == null) return -1;
			return pEntry.m_iSendSize;
		}

		// query route 메시지. 본 라우터가 관리하는
		// 노드들에 대해 질의를 한다.
		public void OnMsgRouteQuest(GDsMsgRouteQuest pQuest, GDsStub pStub)
		{
			GDsRouteNode pEntry = null;
			// Only an existing node is answered; a quest never creates one.
			pEntry = _FindInstance(pQuest.m_DestStub, pStub, false);
			if (pEntry != null)
			{
				// The reply is the node itself, followed by one link message per node it links to,
				// so the asker can rebuild the node's links.
				GDsMsgRouteQuestEntity msg = new GDsMsgRouteQuestEntity();
				msg.m_bIsInnerID = m_bInnerID;
				msg.m_DestStub = pEntry;
				msg.m_iState = GDsMsgRouteQuestEntity.LINK;
				pStub.SendMsg(msg);

				// link.
				GDsMsgRouteLink linkmsg = new GDsMsgRouteLink();
				linkmsg.m_RouteIDInfoNode1 = (pQuest.m_DestStub);
				linkmsg.m_bIsInnerID = m_bInnerID;
				linkmsg.m_iState = GDsMsgRouteLink.LINK;

				// One message object is resent for each linked node; node 1 stays the queried
				// identity and only node 2 changes.
				SortedDictionary<GDsRouteIdentifyInfo, GDsRouteNode>.Enumerator it = pEntry.m_LinkedNode.GetEnumerator();
				GDsRouteNode pNode = null;
				while (it.MoveNext())
				{
					pNode = it.Current.Value;
					linkmsg.m_RouteIDInfoNode2 = (pNode);
					pStub.SendMsg(linkmsg);
				}
			}
		}

		// 현재 내부 테이블을 텍스트 파일에 출력하기 위함.
		public string DumpRouteTable(bool bTitle, bool bSummaryOnly)
		{
			// Builds one tab-separated line per node and joins the lines with CRLF, printing each
			// line as well; the title row is added only when bTitle is set.
			string szRet = string.Empty;

			string szResult = string.Empty;

			if (bTitle)
			{
				GUtDebug.Print("StubType:StubID \t (Interface:Step) \t Nodes\t Sent");
				szResult = "StubType:StubID \t (Interface:Step) \t Nodes\t Sent \r\n";
				szRet += szResult;
			}


			szResult = string.Empty;

			GDsRouteNode pNode = null;
			int it = 0;
			pNode = m_RoutableInstances.GetFirst(ref it);
			while (pNode != null)
			{
				szResult = pNode.Dump();
				szResult += "\t";
				szResult += "(";
				if (pNode.m_pStub != null)
				{
					szResult += pNode.m_pStub.StubType();
					szResult += ";";
					// In inner-ID mode the type and inner ID are printed; otherwise only the stub
					// ID is printed.
					if (m_bInnerID) szResult += string.Format("({0}:{1}):", pNode.m_pStub.StubInnerID().GetType(), pNode.m_pStub.StubInnerID().GetInnerID());
					else szResult += string.Format("{0}):", pNode.m_pStub.StubID());
				}
				else
				{
					szResult += ("null");
				}

				szResult += ")\t";

				// Summary mode prints the number of linked nodes instead of a dump of each linked
				// node.
				if (bSummaryOnly)
				{
					szResult += string.Format("Total Linked Node: {0}", pNode.m_LinkedNode.Count);
				}
				else
				{
					SortedDictionary<GDsRouteIdentifyInfo, GDsRouteNode>.Enumerator xit = pNode.m_LinkedNode.GetEnumerator();
					GDsRouteNode pNode2 = null;
					while (xit.MoveNext())
					{
						pNode2 = xit.Current.Value;
						szResult += pNode2.Dump();
						szResult += "\t";
					}
				}

				szResult += "\t";
				szResult += pNode.m_iSent;
				szResult += "\t";
				szRet += szResult;
				szRet += "\r\n";

				GUtDebug.Print(szResult);

				pNode = m_RoutableInstances.GetNext(it, false);
			}

			m_RoutableInstances.CloseGet(it);

			// The total is printed but is not part of the returned text.
			GUtDebug.Print(string.Format("Total Route Instance: {0}", m_RoutableInstances.Size()));
			return szRet;
		}

		/// <summary>
		/// Compares stub references node by node; once a match is found it stops advancing, and it
		/// still closes the walk.
		/// </summary>
		public bool IsStubInList(GDsStub pStub)
		{
			bool bRet = false;

			GDsRouteNode pNode = null;
			int it = 0;
			pNode = m_RoutableInstances.GetFirst(ref it);
			while (pNode != null && !bRet)
			{
				if (pNode.m_pStub == pStub)
					bRet = true;
				pNode = m_RoutableInstances.GetNext(it, false);
			}

			m_RoutableInstances.CloseGet(it);
			return bRet;
		}


		public void OnMsgRouteLink(GDsMsg pMsg, GDsStub pStub)
		{
			// The cast requires that callers pass only link messages here.
			GDsMsgRouteLink msg = (GDsMsgRouteLink)pMsg;

			GDsRouteIdentifyInfo key1 = msg.m_RouteIDInfoNode1;
			GDsRouteIdentifyInfo key2 = msg.m_RouteIDInfoNode2;

			bool bChanged = false;
			bool bApplyForwarding = false;

			// 'stub' 만 등록 하려고 쓰임.
			if (key2.IsEmpty())
			{
				// An empty second identity stands for the sending stub itself: it is filled from
				// pStub, and paths are then set by _SimplePath instead of a search.
				key2.SetStubType(pStub.StubType());
				if (msg.m_bIsInnerID) key2.SetStubInnerID(pStub.StubInnerID());
				else key2.SetStubID(pStub.StubID());
				bApplyForwarding = true;
			}

			//	err..
			if (key1.CompareTo(key2) == 0) return;

			// Self-links were dropped just above. For LINK, both nodes are created if missing and
			// linked in both directions, and a change is marked only for a side that was new.
			if (msg.m_iState == GDsMsgRouteLink.LINK)
			{
				GDsRouteNode pNode1 = _FindInstance(key1, pStub, true);
				GDsRouteNode pNode2 = _FindInstance(key2, pStub, true);

				if (!pNode1.m_LinkedNode.ContainsKey(key2))
				{
					pNode1.m_LinkedNode.Add(key2, pNode2);
					bChanged = true;
				}
				if (!pNode2.m_LinkedNode.ContainsKey(key1))
				{
					pNode2.m_LinkedNode.Add(key1, pNode1);
					bChanged = true;
				}

				// A node with no route entries yet also counts as changed, so a repeated link
				// still triggers path setup for it.
				if (pNode1.m_Entry.Count == 0) bChanged = true;

				// 경로 노드 결정.
				if (bChanged)
				{
					// Example: A receives LINK(X, empty) from stub S. key2 becomes S's identity; X
					// gets the entry (S, 1) if S is a route neighbor, and the call for S returns
					// at once because S is its own start.
					if (bApplyForwarding || m_pSystem.IsForceSimplePathType(key1.GetStubType()))
					{
						_SimplePath(key1, pStub);
						_SimplePath(key2, pStub);
					}
					else
					{
						_FindPath(key1);
						_FindPath(key2);
					}
				}
			}
			else if (msg.m_iState == GDsMsgRouteLink.UNLINK)
			{

				// UNLINK never creates nodes. Each side drops its link to the other, and also any
				// route entry through the other when that other is a neighbor.
				GDsRouteNode pNode1 = _FindInstance(key1, pStub, false);
				GDsRouteNode pNode2 = _FindInstance(key2, pStub, false);
				if (pNode1 != null)
				{
					if (pNode1.m_LinkedNode.ContainsKey(key2))
					{
						pNode1.m_LinkedNode.Remove(key2);
						bChanged = true;
					}
					if (_IsRoute(key2))
					{
						_RemoveEntry(pNode1, key2);
					}

					// A node left with no links, that is not a neighbor and has no live stub in
					// the system, is removed.
					if (pNode1.m_LinkedNode.Count == 0 && !_IsRoute(pNode1))
					{
						if (m_pSystem.FindStubByNode(pNode1) == null)
							_RemoveInstance(key1);
					}
				}

				if (pNode2 != null)
				{
					if (pNode2.m_LinkedNode.ContainsKey(key1))
					{
						pNode2.m_LinkedNode.Remove(key1);
						bChanged = true;
					}

					if (_IsRoute(key1))
					{
						_RemoveEntry(pNode2, key1);
					}

					if (pNode2.m_LinkedNode.Count == 0 && !_IsRoute(pNode2))
					{
						if (m_pSystem.FindStubByNode(pNode2) == null)
							_RemoveInstance(key2);
					}
				}
			}

			// Changes are relayed to neighbors only while the system is enabled, but the
			// table-change callback fires either way, with option 2 for an unlink and 0 for a
			// link.
			if (bChanged)
			{
				if (m_pSystem.Enable())
				{
					_SendChanged(msg);
				}

				int iChangeOption = 0;
				if (msg.m_iState == GDsMsgRouteLink.UNLINK)
					iChangeOption = 2;
				// UI 인터페이스 갱신. 연결 정보가 변경이 있을 때는 언제든지 할 것.
				m_pSystem._RouteTableChange(key1, iChangeOption);
				m_pSystem._RouteTableChange(key2, iChangeOption);
			}
		}

		/// <summary>
		/// Turns a quest reply into a link message whose second identity is the replying stub,
		/// keeping the reply's state, and then handles it as a link.
		/// </summary>
		public void OnMsgRouteQuestEntity(GDsMsgRouteQuestEntity pMsg, GDsStub pStub)
		{
			GDsMsgRouteLink msg = new GDsMsgRouteLink();
			msg.m_RouteIDInfoNode1 = (pMsg.m_DestStub);
			msg.m_RouteIDInfoNode2 = (GDsRouterSystem._KeyFromStub(pStub, m_bInnerID));
			msg.m_bIsInnerID = m_bInnerID;
			msg.m_iState = pMsg.m_iState;
			OnMsgRouteLink(msg, pStub);
		}




		public void QueryRouteRecord(GDsRouteIdentifyInfo routeRec,
			GDsStubManager pManager, GDsStub pStub)
		{
			// Finds the node for routeRec, or creates one tied to pStub when none exists.
			GDsRouteNode pNode = null;

			pNode = _FindInstance(routeRec, null, false);
			int iSentCount = 0;

			if (pNode == null)
				pNode = _FindInstance(routeRec, pStub, true);

			// 질의가 통과할 때.
			GDsStubManager pStubManager = m_pSystem.GetParentApp().GetStubManager(routeRec.GetStubType());
			// When a local manager exists for the record's stub type, the node's stub is set from
			// that manager, looked up by inner ID or by stub ID depending on the router's mode.
			if (pStubManager != null)
			{
				GDsStub _pStub = m_bInnerID ? pStubManager.GetStubByInnerID(routeRec.GetStubInnerID()) : pStubManager.GetStub(routeRec.GetStubID());
				pNode.m_pStub = _pStub;
			}

			// The query goes to the given manager if there is one, else to the given stub, else to
			// every stub manager of the parent app; each send that succeeds is counted.
			if (pManager != null)
			{
				if (m_pSystem._SendQueryRouteRecord(pManager, routeRec) != 0)
					iSentCount++;
			}
			else
				if (pStub != null)
				{
					if (m_pSystem._SendQueryRouteRecord(pStub, routeRec))
						iSentCount++;
				}
				else
				{
					Dictionary<int, GDsStubManager> pManagerMap = m_pSystem.GetParentApp().GetStubManagerMap();
					if (pManagerMap != null)
					{
						Dictionary<int, GDsStubManager>.Enumerator it = pManagerMap.GetEnumerator();
						GDsStubManager pStubManagerIt = null;
						while (it.MoveNext())
						{
							pStubManagerIt = it.Current.Value;
							if (m_pSystem._SendQueryRouteRecord(pStubManagerIt, routeRec) != 0)
								iSentCount++;
						}
					}
				}
		}

		/// <summary>
		/// Lookup only; it never creates a node.
		/// </summary>
		public GDsRouteNode FindRouteEntry(GDsRouteIdentifyInfo id)
		{
			GDsRouteNode pNode = null;
			pNode = m_RoutableInstances.Find(id);
			return pNode;
		}


		internal void _AddInstance(GDsStub pStub)
		{
			// Registers the stub's node or refreshes its stub. When the system is enabled and the
			// node is not private, it is announced with an empty second identity, so each receiver
			// links it to itself.
			GDsRouteIdentifyInfo key = GDsRouterSystem._KeyFromStub(pStub, m_bInnerID);

			GDsRouteNode pNode = null;
			pNode = m_RoutableInstances.Find(key);
			if (pNode == null)
			{
				pNode = new GDsRouteNode(pStub, m_bInnerID);
				m_RoutableInstances.Insert(key, pNode, true);
				pNode.m_pStub = pStub;
			}
			else
			{
				pNode.m_pStub = pStub;
			}

			// send link message to other peers..
			if (m_pSystem.Enable())
			{
				if (!m_pSystem.IsPrivateNode(key))
				{
					GDsMsgRouteLink msg = new GDsMsgRouteLink();
					msg.m_RouteIDInfoNode1 = key;
					msg.m_bIsInnerID = m_bInnerID;
					msg.m_RouteIDInfoNode2 = (GDsRouterSystem._KeyFromStub(null, m_bInnerID));
					// Sent both to neighbors and to the other plain stubs, skipping the stub that
					// was added.
					_SendChanged(msg);
					_SendChangedToOther(msg, pStub);
					msg = null;
				}
			}
		}

		/// <summary>
		/// With bCreate, a missing node is built for pStub, given the identity id, and inserted
		/// with itself as key; without bCreate the result may be null.
		/// </summary>
		internal GDsRouteNode _FindInstance(GDsRouteIdentifyInfo id, GDsStub pStub, bool bCreate)
		{
			GDsRouteNode pNode = null;
			pNode = m_RoutableInstances.Find(id);
			if (pNode == null && bCreate)
			{
				pNode = new GDsRouteNode(pStub, m_bInnerID);
				pNode.Set(id);
				m_RoutableInstances.Insert(pNode, pNode, true);
			}
			return pNode;
		}

		// 1. 해당 노드에게 질의해서 조사하고
		//		삭제한다.(isRoute이면 릴리즈 하지 않음.
		//	1) entry 제거
		//	2) linkednode 제거
		//	3) mapping package
		// 경로를 지움.
		private void _RemoveInstance(GDsRouteIdentifyInfo id)
		{
			// For a route neighbor, the node is erased first. Every remaining node then loses its
			// entries through it and its link to it, and nodes left with no links are removed
			// afterwards by recursion.
			if (_IsRoute(id))
			{
				// map pNode에서 지움.
				m_RoutableInstances.Erase(id);

				GDsRouteNode pNode = null;

				// 지우고 연결 된 녀석 들도 지워라...
				SortedDictionary<GDsRouteIdentifyInfo, GDsRouteIdentifyInfo> unlinkeds = new SortedDictionary<GDsRouteIdentifyInfo, GDsRouteIdentifyInfo>();
				int it = 0;
				pNode = m_RoutableInstances.GetFirst(ref it);
				while (pNode != null)
				{
					_RemoveEntry(pNode, id);
					pNode.m_LinkedNode.Remove(id);

					// 자신에 연결된 node 가 없다면 제거.
					if (pNode.m_LinkedNode.Count == 0)
					{
						// stub 이 없는 상황. 
						unlinkeds.Add(pNode, pNode);
					}
					pNode = m_RoutableInstances.GetNext(it, false);
				}
				m_RoutableInstances.CloseGet(it);

				foreach (GDsRouteIdentifyInfo rec in unlinkeds.Keys)
				{
					_RemoveInstance(rec);
				}
			}
			else
			{
				// 라우트 엔트리가 아닌 경우. 
				// 즉, 해당 노드만 삭제하면 된다.
				// map pNode에서 지움.
				GDsRouteNode pNode = null;
				// For a node that is not a neighbor, each linked node drops its link back. A
				// linked node that becomes linkless, is not a neighbor and has no stub in the
				// system is removed by recursion, and then the node is erased.
				pNode = m_RoutableInstances.Find(id);
				if (pNode != null)
				{
					SortedDictionary<GDsRouteIdentifyInfo, GDsRouteNode>.Enumerator it = pNode.m_LinkedNode.GetEnumerator();
					GDsRouteNode pLinkedNode = null;
					while (it.MoveNext())
					{
						pLinkedNode = it.Current.Value;
						pLinkedNode.m_LinkedNode.Remove(id);

						// 자신에 연결된 node 가 없다면 제거.
						if (pLinkedNode.m_LinkedNode.Count == 0 && !_IsRoute(pLinkedNode))
						{
							if (m_pSystem.FindStubByNode(pLinkedNode) == null)
								_RemoveInstance(pLinkedNode);
						}
					}
				}

				m_RoutableInstances.Erase(id);
			}
		}

		/// <summary>
		/// Builds an UNLINK for the pair and sends it to neighbors only, not to the other stubs.
		/// </summary>
		void _UnlinkSend(GDsRouteNode pNode1, GDsRouteNode pNode2)
		{
			GDsMsgRouteLink msg = new GDsMsgRouteLink();
			msg.m_iState = GDsMsgRouteLink.UNLINK;
			msg.m_bIsInnerID = m_bInnerID;
			msg.m_RouteIDInfoNode1 = (pNode1);
			msg.m_RouteIDInfoNode2 = (pNode2);
			_SendChanged(msg);
			msg = null;
		}

		private void _SendChanged(GDsMsgRouteLink msg)
		{
			_SendChangedToNeighbor(msg);		// neighbor
			_SendChangedToUnusual(msg);		// else. future work
		}

		// pStubFrom[in] msg 가 들어온 소스
		private void _SendChangedToOther(GDsMsgRouteLink msg, GDsStub pStubFrom)
		{
			// Send msg to other peers
			List<GDsStub> stubs = m_pSystem.GetAllStub();
			// Only stubs of the plain stub class are considered. The source stub is skipped, and
			// forwarding must be allowed from the source's type to the target's type, so pStubFrom
			// must be non-null whenever such stubs exist.
			List<GDsStub>.Enumerator it = stubs.GetEnumerator();
			GDsStub pStub = null;
			while (it.MoveNext())
			{
				pStub = it.Current;

				if (pStub.ClsType() == (int)GDsStubClsType.eGDS__STUB)
					if (pStubFrom != pStub)
					{
						// 전달 가능이면.
						if (!m_pSystem._IsAllowForward(pStubFrom.StubType(), pStub.StubType())) continue;
						pStub.SendMsg(msg);
					}
			}
		}

		// neighbor
		private void _SendChangedToNeighbor(GDsMsgRouteLink msg)
		{
			// A neighbor gets the message when forwarding is allowed from either node's type to
			// its own type; it is skipped only when both are refused.
			foreach(KeyValuePair<GDsStub, int> rec in m_pNeighbors)
			{
				GDsStub pStub = rec.Key;
				// 전달 가능이면.
				if (!m_pSystem._IsAllowForward(msg.m_RouteIDInfoNode1.GetStubType(), pStub.StubType())
				 && !m_pSystem._IsAllowForward(msg.m_RouteIDInfoNode2.GetStubType(), pStub.StubType())) continue;
				pStub.SendMsg(msg);
			}
		}

		// else. future work
		private void _SendChangedToUnusual(GDsMsgRouteLink msg)
		{
		}

		/// <summary>
		/// Sends the whole table to one stub. Each link goes out as a node pair when either end's
		/// type may be forwarded to that stub, and each node whose own type may be forwarded also
		/// goes out alone with an empty partner.
		/// </summary>
		internal int _SendRouteTable(GDsStub pStub)
		{
			int iSented = 0;
			GDsRouteNode pNode = null;
			GDsRouteNode pTarget = null;
			// One message object is reused. m_iState is never set here, so every message keeps the
			// default 0, which is LINK.
			GDsMsgRouteLink msg = new GDsMsgRouteLink();
			msg.m_bIsInnerID = m_bInnerID;
			int iStubType = pStub.StubType();

			int it = 0;
			pNode = m_RoutableInstances.GetFirst(ref it);
			while (pNode != null)
			{
				// 상대 테이블이 없다면.
				if (pNode.m_LinkedNode.Count != 0)
				{
					SortedDictionary<GDsRouteIdentifyInfo, GDsRouteNode>.Enumerator xit = pNode.m_LinkedNode.GetEnumerator();
					while (xit.MoveNext())
					{
						pTarget = xit.Current.Value;

						msg.m_RouteIDInfoNode1 = (pNode);
						msg.m_RouteIDInfoNode2 = (pTarget);

						// The count grows for every link visited, sent or not. Example: node A
						// links B and C, and only A's type may be forwarded. That sends A-B, A-C
						// and A-empty, and the count is 3; if no type may be forwarded, nothing is
						// sent but the count is still 2.
						bool b = m_pSystem._IsAllowForward(pNode.GetStubType(), iStubType);
						bool b1 = m_pSystem._IsAllowForward(pTarget.GetStubType(), iStubType);
						if (b || b1) pStub.SendMsg(msg);
						iSented++;
					}

					// 단일 노드일 때, 
					if (m_pSystem._IsAllowForward(pNode.GetStubType(), iStubType))
					{
						msg.m_RouteIDInfoNode2 = (GDsRouterSystem._KeyFromStub(null, m_bInnerID));
						msg.m_RouteIDInfoNode1 = (pNode);
						pStub.SendMsg(msg);
						iSented++;
					}
				}
				else
				{
					// linkedNode 가 없다
					if (m_pSystem._IsAllowForward(pNode.GetStubType(), pStub.StubType()))
					{
						msg.m_RouteIDInfoNode2 = (GDsRouterSystem._KeyFromStub(null, m_bInnerID));
						msg.m_RouteIDInfoNode1 = (pNode);
						pStub.SendMsg(msg);
						iSented++;
					}
				}
				pNode = m_RoutableInstances.GetNext(it, false);
			}
			m_RoutableInstances.CloseGet(it);
			return iSented;
		}

		// 맵에 있는 정보를 재 갱신.
		// 현재 사용되지 않음.이 함수는
		private void _CalcPath(bool bRemoveUnlink, GDsStub pStub, bool bAll)
		{
			// With bAll, every node's parent and entries are cleared and paths are rebuilt from
			// every neighbor; otherwise only paths starting at pStub are added. With
			// bRemoveUnlink, nodes without a stub are removed afterwards.
			if (bAll)
			{
				GDsRouteNode pNode = null;
				int it = 0;
				pNode = m_RoutableInstances.GetFirst(ref it);
				while (pNode != null)
				{
					pNode.m_pParent = null;
					pNode.m_Entry.Clear();
					pNode = m_RoutableInstances.GetNext(it, false);
				}
				m_RoutableInstances.CloseGet(it);

				foreach (KeyValuePair<GDsStub, int> rec in m_pNeighbors)
				{
					_FindPath(rec.Key);
				}
			}
			else
			{
				// pStub 에서 이 라우팅 시스템이 관리하는 마지막 테이블 노드까지의 경로를 찾아야 한다.
				// 단방향으로 찾아야 한다.
				_FindPath(pStub);
			}

			// 연결되지 않은 라우팅 노드의 정보 삭제.
			if (bRemoveUnlink)
			{
				GDsRouteNode pNode = null;
				int it = 0;
				pNode = m_RoutableInstances.GetFirst(ref it);
				while (pNode != null)
				{
					if (pNode.m_pStub == null)
					{
						_RemoveInstance(pNode);
					}
					pNode = m_RoutableInstances.GetNext(it, false);
				}
				m_RoutableInstances.CloseGet(it);
			}
		}

		/// <summary>
		/// Runs a search from the stub's node to every node in the table; if the stub has no node,
		/// the loop does not run.
		/// </summary>
		private void _FindPath(GDsStub pStub)
		{
			GDsRouteNode pNode = null;

			GDsRouteIdentifyInfo key = GDsRouterSystem._KeyFromStub(pStub, m_bInnerID);
			GDsRouteNode pStartNode = _FindInstance(key, null, false);

			int it = 0;
			pNode = m_RoutableInstances.GetFirst(ref it);
			while (pNode != null && pStartNode != null)
			{
				_FindPath(pNode, pStartNode);
				pNode = m_RoutableInstances.GetNext(it, false);
			}
			m_RoutableInstances.CloseGet(it);
		}

		/// <summary>
		/// Adds a one-hop entry through the start stub's node to the target node. This happens only
		/// when both nodes exist, they differ, and the start node is a route neighbor; an entry
		/// already present is not added again.
		/// </summary>
		private void _SimplePath(GDsRouteIdentifyInfo id, GDsStub pStub)
		{
			GDsRouteNode pFindNode = null;
			pFindNode = m_RoutableInstances.Find(id);

			GDsRouteIdentifyInfo key = GDsRouterSystem._KeyFromStub(pStub, m_bInnerID);
			GDsRouteNode pStartNode = _FindInstance(key, null, false);

			if (pFindNode == null) return;
			if (pStartNode == null) return;
			if (pFindNode == pStartNode) return;

			if (_IsRoute(pStartNode))
			{
				GDsRouteEntry pEntry = new GDsRouteEntry(pStartNode, 1);
				if (!pFindNode.m_Entry.ContainsKey(pEntry))
				{
					pFindNode.m_Entry.Add(pEntry, pEntry);
				}
			}
		}

		// 'id'에 해당하는 노드의 경로를 찾아 갱신한다.
		private void _FindPath(GDsRouteIdentifyInfo id)
		{
			// Runs one search per neighbor for the target node; neighbors without a node are
			// skipped by the overload below.
			GDsRouteNode pFindNode = null;
			pFindNode = m_RoutableInstances.Find(id);
			if (pFindNode == null)
				return;

			foreach(KeyValuePair<GDsStub, int> rec in m_pNeighbors)
			{
				GDsStub pStub = rec.Key;
				GDsRouteIdentifyInfo key = GDsRouterSystem._KeyFromStub(pStub, m_bInnerID);
				GDsRouteNode pNode = _FindInstance(key, null, false);
				_FindPath(pFindNode, pNode);
			}
		}

		/// <summary>
		/// Returns early when the start is the destination, is missing, or is already an entry of
		/// the destination. Otherwise a BFS from the start adds an entry with the hop count, if the
		/// destination is reached.
		/// </summary>
		private void _FindPath(GDsRouteNode pDestNode, GDsRouteNode pStart)
		{
			if (pDestNode == pStart) return;
			if (pStart == null) return;
			SortedDictionary<GDsRouteEntry, GDsRouteEntry>.Enumerator it = pDestNode.m_Entry.GetEnumerator();
			while (it.MoveNext())
			{
				if (it.Current.Key.m_pEntry.CompareTo(pStart) == 0) return;
			}

			PathFinder finder = new PathFinder(pDestNode, pStart, m_pSystem);
			finder.Process();
			if (finder.m_pResult != null)
			{
				// 여기에 Entry 에 넣을 것.
				GDsRouteEntry entry = new GDsRouteEntry(pStart, finder.m_iStep);
				pDestNode.m_Entry.Add(entry, entry);
			}
		}

		// 라우팅 테이블 엔트리에 속하는지 여부를 알 수 있는 함수.
		bool _IsRoute(GDsRouteIdentifyInfo pNode)
		{
			if (m_pNeighbors == null) return false;
			if (pNode == null) return false;
			bool bRet = m_RouteNeighbors.ContainsKey(pNode);
			return bRet;
		}

		/// <summary>
		/// SortedDictionary.Add throws on a duplicate key, so each neighbor must be added only
		/// once.
		/// </summary>
		internal void _AddRouteNeighbor(GDsStub pStub)
		{
			GDsRouteIdentifyInfo key = GDsRouterSystem._KeyFromStub(pStub, m_bInnerID);
			m_RouteNeighbors.Add(key, key);
		}

		/// <summary>
		/// Removing a stub that is not registered does nothing.
		/// </summary>
		void _RemoveRouteNeighbor(GDsStub pStub)
		{
			m_RouteNeighbors.Remove(GDsRouterSystem._KeyFromStub(pStub, m_bInnerID));
		}

		// 피어 라우터의 테이블 정보(원격 테이블) 정보를 질의하기.
		internal void _PostQueryRemoteRecord(GDsStub pStub)
		{
		}

		// pStub 에서 시작하는 경로 노드를 모두 제거
		private void _RemovePath(GDsStub pStub)
		{
		}

		/// <summary>
		/// Removes the entry through id's node by looking it up with a probe entry built with step
		/// 1; nothing happens when id has no node.
		/// </summary>
		void _RemoveEntry(GDsRouteNode pNode, GDsRouteIdentifyInfo id)
		{
			GDsRouteNode pRemoveNode = _FindInstance(id, null, false);
			if (pRemoveNode == null) return;
			GDsRouteEntry pEntry = new GDsRouteEntry(pRemoveNode, 1);
			pNode.m_Entry.Remove(pEntry);
		}
	}

	//---------------------------------------------------------------
	class PathFinder
	{
		/// <summary>
		/// Holds one breadth-first search from a start node to a destination identity, over the
		/// nodes' link maps.
		/// </summary>
		public PathFinder(GDsRouteIdentifyInfo DestID, GDsRouteNode pStartNode, GDsRouterSystem pSystem)
		{
			m_pResult = null;
			m_Dest_ID = DestID;
			m_pStartup = pStartNode;
			m_iStep = 0;
			m_pSystem = pSystem;
		}

		public void Process()
		{
			// The visited set starts with a cloned identity of the start, so the start is never
			// entered again.
			SortedDictionary<GDsRouteIdentifyInfo, GDsRouteIdentifyInfo> involved = new SortedDictionary<GDsRouteIdentifyInfo, GDsRouteIdentifyInfo>();
			Queue<GDsRouteNode> queue = new Queue<GDsRouteNode>();
			queue.Enqueue(m_pStartup);

			GDsRouteIdentifyInfo cloned = m_pStartup.CloneID();

			involved.Add(cloned, cloned);
			while (queue.Count != 0)
			{
				GDsRouteNode pLastNode = queue.Dequeue();

				// The search stops at the first dequeued node that matches the destination, which
				// under BFS is one reached in the fewest hops.
				if (pLastNode.CompareTo(m_Dest_ID) == 0)
				{
					m_pResult = pLastNode;
					break;
				}

				SortedDictionary<GDsRouteIdentifyInfo, GDsRouteNode>.Enumerator it = pLastNode.m_LinkedNode.GetEnumerator();
				while (it.MoveNext())
				{
					GDsRouteNode adjent = it.Current.Value;

					// Visited nodes and leaf nodes are not queued, so a destination that is a leaf
					// can be found only when it is also the start.
					if (involved.ContainsKey(adjent)) continue;
					if (m_pSystem.IsLeafNode(adjent)) continue;
					// Parent pointers are written onto the shared route nodes themselves, so they
					// hold whatever the latest search wrote.
					adjent.m_pParent = pLastNode;
					queue.Enqueue(adjent);
					if (!involved.ContainsKey(adjent))
						involved.Add(adjent, adjent);
				}
			}

			CalcStep();
		}

		private void CalcStep()
		{
			// Counts parent hops from the result back to the start. Example: S links A and A links
			// D, so D's parent is A and A's parent is S, giving a step of 2. With no result, the
			// step stays 0.
			m_iStep = 0;
			GDsRouteNode pNode = m_pResult;
			while (pNode != null && pNode.CompareTo(m_pStartup) != 0)
			{
				pNode = pNode.m_pParent;
				m_iStep++;
			}
		}

		public GDsRouteIdentifyInfo m_Dest_ID;
		public GDsRouteNode m_pResult;
		public GDsRouteNode m_pStartup;
		public int m_iStep;
		public GDsRouterSystem m_pSystem;
	}


	//---------------------------------------------------------------
	public class GDsMsgRouteQuery : GDsMsg
	{
		/// <summary>
		/// Carries only a flag, true by default, serialized with guard bytes turned off.
		/// </summary>
		public GDsMsgRouteQuery()
		{
			m_bQueryInner = true;
		}

		public override int GetSerializeType() { return (int)GDsMsgType.eGDMT__ROUTE; }	// 메시지 타입
		public override int GetSerializeID() { return ((int)GDsMsgType.eGDMI__QUERY); }   // 메시지 ID
		public override GDsSerializable MakeNew() { return new GDsMsgRouteQuery(); }
		public override bool DoSerialize(GDsSerializeStream stream)
		{
			stream.EnableGuardByte(false);

			stream.Serialize(ref m_bQueryInner);
			return true;
		}
		public override void ReleaseAllocatedResource() { }

		internal bool m_bQueryInner;
	};

	//---------------------------------------------------------------
	public class GDsMsgRouteResponse : GDsMsg
	{
		/// <summary>
		/// Has no payload; serialization writes and reads nothing.
		/// </summary>
		public GDsMsgRouteResponse()
		{
		}

		public override int GetSerializeType() { return (int)GDsMsgType.eGDMT__ROUTE; }	// 메시지 타입
		public override int GetSerializeID() { return ((int)GDsMsgType.eGDMI__RESPONSE); }   // 메시지 ID
		public override GDsSerializable MakeNew() { return new GDsMsgRouteResponse(); }
		public override bool DoSerialize(GDsSerializeStream stream)
		{
			return true;
		}
		public override void ReleaseAllocatedResource() { }
	}

	//---------------------------------------------------------------
	public class GDsMsgRouteQuest : GDsMsg
	{
		/// <summary>
		/// Carries the identity being asked about. The identity writes itself straight to the
		/// underlying memory stream in write mode and reads itself back otherwise.
		/// </summary>
		public GDsMsgRouteQuest()
		{
			m_DestStub = new GDsRouteIdentifyInfo();
		}

		public override int GetSerializeType() { return (int)GDsMsgType.eGDMT__ROUTE; }	// 메시지 타입
		public override int GetSerializeID() { return ((int)GDsMsgType.eGDMI__QUEST); }   // 메시지 ID
		public override GDsSerializable MakeNew() { return new GDsMsgRouteQuest(); }
		public override bool DoSerialize(GDsSerializeStream stream)
		{
			stream.EnableGuardByte(false);

			if (stream.WriteMode())
			{
				m_DestStub.SerializeTo(stream.GetMemoryStream());
			}
			else
			{
				m_DestStub.SerializeFrom(stream.GetMemoryStream());
			}

			return true;
		}
		public override void ReleaseAllocatedResource()
		{
			m_DestStub = null;
		}

		//---------------------------------------------------------------
		internal GDsRouteIdentifyInfo m_DestStub;
	}

	//---------------------------------------------------------------
	public class GDsMsgRouteLink : GDsMsg
	{
		internal const int LINK = 0;
		internal const int UNLINK = 1;

		/// <summary>
		/// Both identities start empty; OnMsgRouteLink replaces an empty second identity with the
		/// sender.
		/// </summary>
		public GDsMsgRouteLink()
		{
			m_RouteIDInfoNode1 = new GDsRouteIdentifyInfo();
			m_RouteIDInfoNode2 = new GDsRouteIdentifyInfo();
		}

		~GDsMsgRouteLink()
		{
			m_bIsInnerID = true;
			m_RouteIDInfoNode1 = new GDsRouteIdentifyInfo();
			m_RouteIDInfoNode2 = new GDsRouteIdentifyInfo();
			m_iState = 0;
		}

		public override int GetSerializeType() { return (int)GDsMsgType.eGDMT__ROUTE; }	// 메시지 타입
		public override int GetSerializeID() { return ((int)GDsMsgType.eGDMI__LINK); }   // 메시지 ID
		public override GDsSerializable MakeNew() { return new GDsMsgRouteLink(); }
		/// <summary>
		/// Field order on the wire is node 1, node 2, the state as 32 bits, then the inner-ID flag;
		/// reading uses the same order.
		/// </summary>
		public override bool DoSerialize(GDsSerializeStream stream)
		{
			stream.EnableGuardByte(false);
			if (stream.WriteMode())
			{
				m_RouteIDInfoNode1.SerializeTo(stream.GetMemoryStream());
				m_RouteIDInfoNode2.SerializeTo(stream.GetMemoryStream());
			}
			else
			{
				m_RouteIDInfoNode1.SerializeFrom(stream.GetMemoryStream());
				m_RouteIDInfoNode2.SerializeFrom(stream.GetMemoryStream());
			}

			stream.Serialize(ref m_iState, 32);
			stream.Serialize(ref m_bIsInnerID);

			return true;
		}

		public override void ReleaseAllocatedResource()
		{
			m_RouteIDInfoNode1 = null;
			m_RouteIDInfoNode2 = null;
		}

		//---------------------------------------------------------------
		internal bool m_bIsInnerID;
		internal GDsRouteIdentifyInfo m_RouteIDInfoNode1;
		internal GDsRouteIdentifyInfo m_RouteIDInfoNode2;
		internal uint m_iState;
	}

	//---------------------------------------------------------------
	public class GDsMsgRouteQuestEntity : GDsMsg
	{
		internal const int LINK = 0;
		internal const int UNLINK = 1;

		public GDsMsgRouteQuestEntity()
		{
			m_bIsInnerID = true;
			m_DestStub = new GDsRouteIdentifyInfo();
			m_iState = 0;
		}

		public override int GetSerializeType() { return (int)GDsMsgType.eGDMT__ROUTE; }	// 메시지 타입
		public override int GetSerializeID() { return ((int)GDsMsgType.eGDMI__QUESTENTITY); }   // 메시지 ID
		public override GDsSerializable MakeNew() { return new GDsMsgRouteQuestEntity(); }
		/// <summary>
		/// The order differs from the link message: the flag and the state come before the
		/// identity.
		/// </summary>
		public override bool DoSerialize(GDsSerializeStream stream)
		{
			stream.EnableGuardByte(false);

			stream.Serialize(ref m_bIsInnerID);
			stream.Serialize(ref m_iState, 32);

			if (stream.WriteMode())
			{
				m_DestStub.SerializeTo(stream.GetMemoryStream());
			}
			else
			{
				m_DestStub.SerializeFrom(stream.GetMemoryStream());
			}

			return true;
		}
		public override void ReleaseAllocatedResource()
		{
			m_DestStub = null;
		}

		//---------------------------------------------------------------
		internal bool m_bIsInnerID;
		internal GDsRouteIdentifyInfo m_DestStub;
		internal uint m_iState;
	}

	//---------------------------------------------------------------
	public class GDsMsgRouteLoadReq : GDsMsg
	{
		/// <summary>
		/// Has no payload; serialization writes and reads nothing.
		/// </summary>
		public GDsMsgRouteLoadReq()
		{
		}

		public override int GetSerializeType() { return (int)GDsMsgType.eGDMT__ROUTE; }	// 메시지 타입
		public override int GetSerializeID() { return ((int)GDsMsgType.eGDMI__LOADREQ); }   // 메시지 ID
		public override GDsSerializable MakeNew() { return new GDsMsgRouteLoadReq(); }
		public override bool DoSerialize(GDsSerializeStream stream)
		{
			return true;
		}
		public override void ReleaseAllocatedResource()
		{
		}
	}

	//---------------------------------------------------------------
	public class GDsMsgRouteLoad : GDsMsg
	{
		public GDsMsgRouteLoad()
		{
			m_iTranslateBytePerSeconds = 0;
		}

		public override int GetSerializeType() { return (int)GDsMsgType.eGDMT__ROUTE; }	// 메시지 타입
		public override int GetSerializeID() { return ((int)GDsMsgType.eGDMI__LOAD); }   // 메시지 ID
		public override GDsSerializable MakeNew() { return new GDsMsgRouteLoad(); }
		/// <summary>
		/// Carries one 32-bit value, serialized with guard bytes turned off.
		/// </summary>
		public override bool DoSerialize(GDsSerializeStream stream)
		{
			stream.EnableGuardByte(false);
			stream.Serialize(ref m_iTranslateBytePerSeconds, 32);
			return true;
		}
		public override void ReleaseAllocatedResource()
		{
		}

		internal int m_iTranslateBytePerSeconds;
	}
}
