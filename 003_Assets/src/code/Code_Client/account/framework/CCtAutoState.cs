/*
 * Event dispatch keyed by state and event name. RegEvent stores a callback under "state_event".
 * SendEvent builds the same key from the current FSM state's ID and the event name, wraps a string
 * parameter as JSON, and calls the callback, which may write a result through the ref string.
 * ChangeStat enters a numeric state below m_Total.
 */
using System;
using System.Collections.Generic;
using GLib;

namespace Game
{
	public class CCtAutoState
	{
		/// <summary>
		/// Upper bound for state ids accepted by ChangeStat.
		/// </summary>
		int m_Total = 0;
		//------------------------------------------------------
		public CCtAutoState()
		{

		}
		//------------------------------------------------------
		class StatOair
		{
			public string m_sID;
			public string m_sEvt;
			public FnOnStateEvent m_RptEvt = null;
			public StatOair(string sStat, string  sEvt, FnOnStateEvent rptEvt)
			{
				this.m_sID = sStat;
				this.m_sEvt = sEvt;
				this.m_RptEvt = rptEvt;
			}
		};
		//------------------------------------------------------
		public delegate void FnOnStateEvent(JSONObject jsParam, ref string szRslt);
		//------------------------------------------------------
		public void SendEvent(string sEvt, string sParam, ref string str)
		{
			// The key uses the current state's ID as text, so a registration only matches when its
			// state part is that same text.
			string sCurrStat = Convert.ToString(m_FSM.CurrentState().ID);
			GLib.GUtDebug.Print("Event", "StatName:"+sCurrStat+", EventName:"+sEvt + ", Param:" + sParam);
			//// 通过事件组合字符串查找回调函数
			string sStatEvt = _SSE(sCurrStat, sEvt);
			StatOair so = null;
			m_conEventMap.TryGetValue(sStatEvt, out so);
			if (so != null)
			{
				// A string parameter is parsed into JSON only when a callback was found.
				JSONObject jsParam = new JSONObject(sParam);
				so.m_RptEvt(jsParam, ref str);
			}
			else
			{
				GLib.GUtDebug.Print("Event", "No Event Mapping..");
			}
		}
		//------------------------------------------------------
		public void SendEvent(string sEvt, JSONObject jsParam, ref string str)
		{
			string sCurrStat = Convert.ToString(m_FSM.CurrentState().ID);
			GLib.GUtDebug.Print("Event", "StatName:" + sCurrStat + ", EventName:" + sEvt + ", Param:" + jsParam.ToString());
			//// 通过事件组合字符串查找回调函数
			string sStatEvt = _SSE(sCurrStat, sEvt);
			StatOair so = null;
			m_conEventMap.TryGetValue(sStatEvt, out so);
			if (so != null)
			{
				so.m_RptEvt(jsParam, ref str);
			}
			else
			{
				GLib.GUtDebug.Print("Event", "No Event Mapping..");
			}
			
		}
		//------------------------------------------------------
		public void RegEvent(string sStat, string sEvt, FnOnStateEvent fn)
		{
			string sStatEvt = _SSE(sStat, sEvt);
			// Dictionary.Add throws on a second registration for the same state and event pair.
			m_conEventMap.Add(sStatEvt, new StatOair(sStat, sEvt, fn));
		}
		//------------------------------------------------------
		public void UnRegEvent(string sStat, string sEvt)
		{
		}
		//------------------------------------------------------
		public void ChangeStat(string sID)
		{
			int id;
			// Names that fail int.TryParse are ignored, as are ids not below m_Total; negative
			// numbers pass this check.
			if (!int.TryParse(sID, out id) || id >= m_Total)
			{
				return;
			}
			m_FSM.Enter(id);
		}
		private string _SSE(string strStat, string strEvt)
		{
			// For example, "loginstage" and "enter" give "loginstage_enter".
			return String.Format("{0}_{1}", strStat, strEvt);
		}

		//------------------------------------------------------
		public void Update(float fTimeElapse)
		{
			m_FSM.CurrentState().Update(fTimeElapse);
		}
		//------------------------------------------------------
		public void Exit()
		{
			m_FSM.Exit();
		}
		FSM m_FSM;
		Dictionary<string, StatOair> m_conEventMap = new Dictionary<string, StatOair>();
	}
}
