/*
 * Keeps the client's table of active activities in step with the server and forwards console
 * activity commands to the region. _Initialize registers an "activity" command handler and two
 * message handlers. Update messages add or remove entries in ActivityData.Activities, while
 * activate messages only add. Both handlers pass the same message on to the game adaptor after the
 * table has changed.
 */
using System.Collections.Generic;
using GLib;
using GLib.Network;
using Zalrivio;

namespace Game
{
	public class ActivitySystem : GDsSystem
	{
		//////////////////////////////////////////////////////////////////////////
		public ActivitySystem() :
			base()
		{
		}
		//------------------------------------------------
		~ActivitySystem()
		{

		}
		//------------------------------------------------
		public override string SystemName()
		{ return "ActivitySystem";}
		//------------------------------------------------
		public override int SystemType()
		{  return 0;}
		//------------------------------------------------
		public override int SystemID()
		{ return 8; }

		////////////////////////////////////////////////////////////////////////

		protected override bool _Initialize()
		{
			_Stage.GetCommandHelper().AddCommandHandler("activity", _ProcessCmd);
			RegisterMsg(new UpdateActivitiesMsg(), OnRevUpdateActivitiesMsg);
			RegisterMsg(new ActivateActivitiesMsg(), OnRevActivateActivitiesMsg);
			return true;
		}
		//------------------------------------------------
		int _ProcessCmd(string[] sCmd, ref string[] rlst)
		{
			// Commands with no argument after the command word are dropped. Otherwise the whole
			// array, command word included, goes to the region.
			if (sCmd.Length < 2)
			{
				return 0;
			}
			ActivityClientCmdMsg _msg = new ActivityClientCmdMsg();
			_msg.m_Cmd = sCmd;
			_Stage.SendMsgToRegion(_msg);
			return 0;
		}
		////////////////////////////////////////////////////////////////////////
		CCtStage _Stage
		{
			get
			{
				return (CCtStage)GetParentApp();
			}
		}
		//------------------------------------------------
		CCtClientApp _ClientApp
		{
			get
			{
				return _Stage.GetClient();
			}
		}
		//------------------------------------------------
		CCtGameClient _GetGameClient()
		{
			return _Stage.GetGameClient();
		}
		//------------------------------------------------
		IGameAdptor _GameAdaptor
		{
			get
			{
				return _ClientApp.GameAdaptor;
			}
		}
		//------------------------------------------------
		ActivityData ActivityData
		{
			get
			{
				return _ClientApp.GameAdaptor.ActivityData;
			}
		}
		//------------------------------------------------
		void OnRevUpdateActivitiesMsg(GDsMsg msg, GDsStub stub)
		{
			UpdateActivitiesMsg updateMsg = (UpdateActivitiesMsg)msg;
			foreach (UpdateActivitiesMsg.UpdateInfo each in updateMsg.m_UpdateList)
			{
				if (each.m_Activate)
				{
					// Only ids that StaticData can resolve to an ActivityInfo reach the table;
					// unknown ids are skipped silently.
					ActivityInfo act = StaticData.Instance.FindActivityInfo(each.m_ID);
					if (act != null)
					{
						ActivityData.Activities.Add(each.m_ID, act);
					}
				}
				else
				{
					// Deactivation removes by id alone, with no static lookup, so an id that was
					// never added is simply not found.
					ActivityData.Activities.Remove(each.m_ID);
				}
			}
			// The adaptor is called after the loop, so it sees the table already updated.
			_ClientApp.GameAdaptor.OnRevUpdateActivitiesMsg(msg, stub);
		}
		//------------------------------------------------
		void OnRevActivateActivitiesMsg(GDsMsg msg, GDsStub stub)
		{
			ActivateActivitiesMsg actMsg = (ActivateActivitiesMsg)msg;
			foreach (int each in actMsg.m_Activities)
			{
				ActivityInfo act = StaticData.Instance.FindActivityInfo(each);
				if (act != null)
				{
					ActivityData.Activities.Add(each, act);
				}
			}
			_ClientApp.GameAdaptor.OnRevActivateActivitiesMsg(msg, stub);
		}
		////////////////////////////////////////////////////////////////////////
	}
}
