/*
 * Carries a list of text commands from the client to the player system and back. The binary path
 * writes a 32-bit count followed by one string per command. The JSON path puts the commands in a
 * "cmdlist" array, and the same method both writes and reads it, depending on the serializer's
 * mode.
 */
using System.Collections.Generic;
using GLib.Network;
using GLib;
using Game;

namespace Game.Player
{
	/// <summary>
	/// cmd 
	/// </summary>
	public class ClientCmdMsg : GDsMsg, GUtMsg
	{
		///////////////////////////////////////////////////////////////////////

		public string[] m_Cmd;
		public ClientCmdMsg()
			:base((int)SystemID.Player,
			      (int)eSystemMsg.ClientCmdID)
		{
			m_Cmd = null;
		}

		public override GDsSerializable MakeNew()
		{
			return new ClientCmdMsg();
		}

		/// <summary>
		/// Reads the count first, then reads up to that many strings of at most 1024 each. The
		/// first failed string read ends the loop, so m_Cmd can hold fewer entries than the count
		/// says.
		/// </summary>
		public override void SerializeFrom(GUtStream stream)
		{
			stream.EnableGuardByte(false);
			int nCount = 0;
			stream.Read(ref nCount, 32);
			List<string> cmds = new List<string>();
			for(int i = 0; i<nCount;++i)
			{
				string cmd = null;
				if(!stream.Read(ref cmd, 1024, false))
				{
					break;
				}
				cmds.Add(cmd);
			}
			m_Cmd = cmds.ToArray();
		
		}

		/// <summary>
		/// Needs m_Cmd to be non-null. The length is written first because SerializeFrom uses it to
		/// know how many strings follow.
		/// </summary>
		public override void SerializeTo(GUtStream stream)
		{
			stream.EnableGuardByte(false);
			stream.Write(m_Cmd.Length,32);
			for(int i =0; i<m_Cmd.Length;++i)
			{
				stream.Write(m_Cmd[i], 1024, false);
			}
		}

		/// <summary>
		/// In write mode every command becomes an entry of "cmdlist". In read mode m_Cmd is rebuilt
		/// from that array, one slot per entry, taking each entry's string value.
		/// </summary>
		public bool Serialize(GUtJsSerializer serial)
		{
			if(serial.WriteMode())
			{
				JSONObject arr = new JSONObject();
				foreach (var cmd in m_Cmd) {
					arr.AddField(cmd);
				}
				serial.Serialize("cmdlist",ref arr );
			} else {
				JSONObject arr = new JSONObject();
				serial.Serialize("cmdlist",ref arr );
				m_Cmd=new string[arr.list.Count];
				int i=0;
				foreach(var val in arr.list)
				{
					m_Cmd[i] = val.str;
					i++;
				}
			}
			return true;
		}

		public string MsgName
		{
			get
			{return base.MsgName();}
		}

		public string ActionUrl
		{
			get
			{return "player/clientcmd";}
		}

		///////////////////////////////////////////////////////////////////////
	}
}
