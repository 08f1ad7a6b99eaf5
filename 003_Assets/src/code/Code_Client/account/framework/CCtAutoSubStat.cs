/*
 * Base for automation sub-states: it holds the game client and offers Update and Init hooks that
 * subclasses override to tick or register events.
 */
using GLib;

namespace Game
{
	public class CCtAutoSubStat
	{
		internal CCtGameClient m_GameClient;
		//------------------------------------------------------
		public CCtAutoSubStat(CCtGameClient gameClient)
		{
			m_GameClient = gameClient;
		}
		//------------------------------------------------------
		public virtual void Update(float fTimepass)
		{
		}
		//------------------------------------------------------
		public virtual void Init(CCtAutoState st)
		{

		}
	}
}
