/*
 * Hooks a game client's stage-enter events into its automation state. Entering the login stage
 * logs in straight away, and entering server selection runs "selectserver" with the -server
 * argument from the command line. The create-player query answers "no" in batch mode. Update ticks
 * the current sub-state, if one is set.
 */
using GLib;
using GLib.Network;
using UnityEngine;

namespace Game
{
	public class CCtAutoManger
	{
		CCtGameClient m_GameClient;
		CCtAutoSubStat m_State;
		GUtTimer m_Timer = new GUtTimer();
		//------------------------------------------------------
		public CCtAutoManger(CCtGameClient client)
		{
			m_GameClient = client;
		}
		//------------------------------------------------------
		public void RegEevents(CCtAutoState st)
		{
			st.RegEvent("loginstage", "enter", _EnterLoginStage);
			st.RegEvent("selectserverstage", "enter", _EnterSelectSeverStage);
			st.RegEvent("gamestage", "enter", _EnterGameStage);
			st.RegEvent("selectserverstage", "requirecreateplayer", _CheckCreatePlayer);
			GUtCmdLineParser p = new GUtCmdLineParser();
			p.Parse(CCtClientApp.CommandLine, '-');
		}
		//------------------------------------------------------
		public void Update()
		{
			if (m_State != null)
			{
				m_State.Update(m_Timer.Seconds());
			}
			// Resetting after each read makes the value passed to the sub-state the time since the
			// previous Update.
			m_Timer.Reset(false);
		}
		//------------------------------------------------------
		void _PlayerLoad(JSONObject js, ref string rslt)
		{
			if (m_GameClient.GetRegionID() == 1u)
			{
			}
		}
		//------------------------------------------------------
		void _EnterGameStage(JSONObject js, ref string rslt)
		{
		}
		//------------------------------------------------------
		void _EnterSelectSeverStage(JSONObject js, ref string rslt)
		{
			GUtCmdLineParser p = new GUtCmdLineParser();
			p.Parse(CCtClientApp.CommandLine, '-');
			GUtCmdLineParser.CCommand cmdServer = p.FindCommand("server");

			// Without a -server argument no command runs and server selection is left to the user.
			if (cmdServer != null && cmdServer.m_arArgs.Count > 0)
			{
				m_GameClient.ExecutCommand("selectserver " + cmdServer.m_arArgs[0]);
			}
		}
		//------------------------------------------------------
		void _EnterLoginStage(JSONObject js, ref string rslt)
		{
			((CCtLoginStage)(m_GameClient.Stage)).Login();
		}
		//------------------------------------------------------
		void _CheckCreatePlayer(JSONObject js, ref string rslt)
		{
			if (m_GameClient.ClientApp.IsBatchMode())
			{
				// The ref string is the event's answer; an empty string is returned outside batch
				// mode.
				rslt = "no";
			}
			else
			{
				rslt = string.Empty;
			}
		}
	}
}
