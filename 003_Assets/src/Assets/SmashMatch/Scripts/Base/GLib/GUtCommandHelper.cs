/*
 * Maps command names to callbacks guarded by a privilege level and dispatches commands to them. A
 * GUtCommandHandler pairs a callback with its required privilege. GUtCommandHelper keeps these in
 * a name-sorted map, and its string overload splits the line with Utility.StringSplit on spaces,
 * taking the first word as the command name. An optional sub-helper set with SubCommandHelper is
 * offered each command first, so helpers can be chained and the first that recognises the name
 * handles it.
 */
using System.Collections.Generic;

namespace GLib
{
	public class GUtCommandHandler
	{
		public GUtCommandHelper.FnCommandCallback	OnCommandCallback;
		/// Privilege for command handling..
		public int m_iPrivilege;
	
		public GUtCommandHandler( int iPrivilege )
		{
			m_iPrivilege = iPrivilege;
			OnCommandCallback = null;
		}
	
		public GUtCommandHandler( GUtCommandHelper.FnCommandCallback fn, int iPrivilege  )
		{
			m_iPrivilege = iPrivilege;
			OnCommandCallback = fn;
		}
		
		~GUtCommandHandler()
		{
		}
	}
	
	//-----------------------------------------------------------------------------
	//! Command Helper
	// 1. add command
	// 2. help document
	//-----------------------------------------------------------------------------
	public class GUtCommandHelper
	{
		public delegate bool FnCmdCheckPrivilege( string cmd, int cmdPrivilege, int userPrivilege );
		public delegate void FnCmdExecuted( string cmd );
		public delegate int FnCommandCallback( string[] sCmd, ref string[] poutRslt );

		SortedDictionary<string, GUtCommandHandler>	m_CommandMap;
		List<string>		m_vDocumentPath;
		GUtCommandHelper	m_pSubCommandHelper;
		string				m_sName;
		public FnCmdExecuted OnCmdExecuted;
		public FnCmdCheckPrivilege CheckPrivilege;
		
		public GUtCommandHelper()
		{
			m_pSubCommandHelper = null;
			CheckPrivilege = DefaultCheckPrivilege;
			
			m_CommandMap = new SortedDictionary<string, GUtCommandHandler>();
			m_vDocumentPath = new List<string>();
			m_pSubCommandHelper=null;
			m_sName = string.Empty;
		}
		
		~GUtCommandHelper()
		{
		}
		
		public void AddHelperDocumentPath( string sPath )
		{
			m_vDocumentPath.Add(sPath);
		}
		
		/// <summary>
		/// Names are case-sensitive keys; a name already registered is rejected with false and the
		/// existing handler is kept.
		/// </summary>
		public bool AddCommandHandler( string sCommand, GUtCommandHandler newHandler )
		{
			if (!m_CommandMap.ContainsKey(sCommand))
			{
				m_CommandMap.Add(sCommand, newHandler);
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Registers with privilege -1, which DefaultCheckPrivilege lets every user run.
		/// </summary>
		public bool AddCommandHandler( string sCommand, FnCommandCallback callback )
		{
			if (!m_CommandMap.ContainsKey(sCommand))
			{
				GUtCommandHandler t = new GUtCommandHandler(-1);
				t.OnCommandCallback = callback;
				m_CommandMap.Add(sCommand, t);
				return true;
			}
			
			return false;
		}
		
		public void DumpAllCommand( bool bArgument, bool bDescription, bool bError )
		{
			foreach(string key in m_CommandMap.Keys)
			{
				GUtDebug.Print(string.Format("{0}", key));
			}
		}
		
		public bool HandleCommand( string pString, int iUserPrivilege, ref string[] poutRslt )
		{
			string[] sInput = Utility.StringSplit(pString, ' ');
			
			if (sInput.Length == 0)
				return false;
			
			return HandleCommand(sInput, iUserPrivilege, ref poutRslt);
		}
		
		/// <summary>
		/// Returns true whenever this helper or its sub-helper recognises the name, even when the
		/// privilege check refuses it, so false means only that no handler matched. The callback
		/// receives the whole array, with the name at index 0; a return of 0 is logged as success
		/// and anything else as an error code.
		/// </summary>
		public bool HandleCommand( string[] sParsedString, int iUserPrivilege, ref string[] poutRslt )
		{
			if (m_pSubCommandHelper != null)
			{
				if (m_sName != string.Empty )
				{
					GUtDebug.Print(string.Format("exe by {0}", m_sName));
				}
				if (m_pSubCommandHelper.HandleCommand(sParsedString, iUserPrivilege, ref poutRslt) == true)
					return true;			
			}
			
			if (sParsedString.Length == 0)
				return false;
			
			GUtCommandHandler pCmd = null;
			if (!m_CommandMap.TryGetValue(sParsedString[0], out pCmd))
			{
				return false;
			}
			
			// A refused command still counts as handled, so it is not passed on; OnCmdExecuted and
			// the callback are both skipped.
			if (CheckPrivilege(sParsedString[0], pCmd.m_iPrivilege, iUserPrivilege)==false)
			{		
				return true;
			}
			
			// handle command..
			if (OnCmdExecuted!=null)
				OnCmdExecuted(sParsedString[0]);
				
			int rslt = pCmd.OnCommandCallback(sParsedString, ref poutRslt);
			if (rslt != 0)
			{
				string outmsg = string.Empty;
				GUtDebug.Print(string.Format("{0} error({1})...{2}", sParsedString[0], rslt, outmsg));
			}
			else
			{
				GUtDebug.Print(string.Format("execute command '{0}' success..", sParsedString[0]));
			}
			
			return true;
		}
		
		public void SubCommandHelper( GUtCommandHelper pHelper )
		{
			m_pSubCommandHelper = pHelper;
		}
		
		public void Name( string sName )
		{
			m_sName = sName;
		}
		
		/// <summary>
		/// A negative command privilege opens the command to everyone; otherwise the user needs at
		/// least the command's level, e.g. a command at 3 runs for users at 3 or 5 but not at 2.
		/// </summary>
		static bool DefaultCheckPrivilege(string sCmd, int iCmdPrivilege, int iUserPrivilege)
		{
			if (iCmdPrivilege < 0)
				return true;
			if (iUserPrivilege >= iCmdPrivilege)
				return true;
			return false;
		}
	}
}
