/*
 * Placeholder stage with the dummy stage type and no behaviour of its own.
 */
using GLib;
using GLib.Network;
using Zalrivio;

namespace Game
{
	public class CCtStageDummy : CCtStage
	{
		public CCtStageDummy() : base(EStageType._DUMMY_STAGE)		{}
		//---------------------------------------------------
	}
}
