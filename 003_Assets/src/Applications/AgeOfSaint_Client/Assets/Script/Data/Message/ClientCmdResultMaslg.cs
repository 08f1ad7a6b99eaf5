/*
 * Decodes the server's reply to a client command from the binary stream. The fields come in this
 * order: a 32-bit result code, the command text, then a 32-bit count followed by that many
 * parameter strings.
 */
using System.Collections.Generic;
using GLib;
using GLib.Network;
using Game;

namespace Game.Player
{
	/// <summary>
	/// 客户端命令结果
	/// </summary>    
	public class ClientCmdResultMsg : GDsMsg
	{
		///////////////////////////////////////////////////////////////////////

		public enum eResult
		{
			OK = 0,
			Error = 1,
		}

		public eResult m_Result = eResult.Error;
		
		public string[] m_Paramters;

		public string m_Cmd = string.Empty;

		public ClientCmdResultMsg()
			:base((int)SystemID.Player,
			      (int)eSystemMsg.ClientCmdResultID)
		{
			m_Paramters = null;
		}

		public override GDsSerializable MakeNew()
		{
			return new ClientCmdResultMsg();
		}

		public override void SerializeFrom(GUtStream stream)
		{
			stream.EnableGuardByte(false);
			// If the read fails, the result falls back to Error, which is also the field's initial
			// value.
			m_Result = MsgHelper.ReadEnum(stream, eResult.Error, 32);
			stream.Read(ref m_Cmd, 1024, false);
			int nCount = 0;
			stream.Read(ref nCount, 32);
			List<string> paramters = new List<string>();
			// The loop stops at the first parameter string that fails to read, so m_Paramters can
			// end up shorter than nCount.
			for(int i = 0; i<nCount;++i)
			{
				string paramter = null;
				if(!stream.Read(ref paramter, 1024, false))
				{
					break;
				}
				paramters.Add(paramter);
			}
			m_Paramters = paramters.ToArray();
		}

		///////////////////////////////////////////////////////////////////////
	}
}
