/*
 * Automation sub-state that runs the "qm" command when a player loads in the game stage while the
 * client's region id is 1.
 */
using GLib;

namespace Game
{
	public class CCtStQuickMatch : CCtAutoSubStat
	{
		public CCtStQuickMatch(CCtGameClient gameClient)
			: base(gameClient)
		{

		}
		public override void Init(CCtAutoState st)
		{
			base.Init(st);
			st.RegEvent("gamestage", "playerload", _PlayerLoad);
		}
		
		private void _PlayerLoad(JSONObject js, ref string rslt)
		{
			if (m_GameClient.GetRegionID() == 1u)
			{
				m_GameClient.ExecutCommand("qm");
			}
		}
	}
}
