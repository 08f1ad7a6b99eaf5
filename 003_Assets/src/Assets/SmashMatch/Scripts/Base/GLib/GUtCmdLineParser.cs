/*
 * Splits a command line into loose arguments in m_sArgs and separator-led commands in m_sCmds,
 * each command being a name with its own arguments. Parse walks the text one character at a time.
 * It collects quoted text and space-separated words as arguments, and passes each segment that
 * starts with the separator to _ParseCommand, which splits it on spaces and commas. Neither list
 * is cleared, so repeated parses accumulate, and ToLine writes the result back as text.
 */
using System.Collections.Generic;

namespace GLib
{
	public class GUtCmdLineParser
	{
		public class CCommand
		{
			public string m_sCommand = string.Empty;
			public List<string> m_arArgs = new List<string>();
			
			public CCommand() {}
			
			bool FindArgument( string arg )
			{
				int dummy = 0;
				return FindArgument(arg, ref dummy);
			}
			
			/// <summary>
			/// Matches case-insensitively; pIdx receives the first matching index and is left
			/// untouched when nothing matches.
			/// </summary>
			bool FindArgument( string arg, ref int pIdx )
			{
				for (int i = 0; i < m_arArgs.Count; ++i)
				{
					if (m_arArgs[i].ToLower() == arg.ToLower())
					{
						pIdx = i;
						return true;
					}
				}
				
				return false;
			}
			
			public string ToLine()
			{
				string rtString = m_sCommand;
				for (int i = 0; i < m_arArgs.Count; ++i)
				{
					rtString += " ";
					rtString += m_arArgs[i];
				}
				
				return rtString;
			}
		}

		public List<string>			m_sArgs = new List<string>();
		public List<CCommand>		m_sCmds = new List<CCommand>();
		public string				m_sOrgString = string.Empty;
		public char					m_cSpChar = '-';

		public GUtCmdLineParser()
		{
		}
		
		public void Parse( string sLine, char cCmdsp )
		{
			if (sLine == null)
				sLine = string.Empty;
			
			m_cSpChar = cCmdsp;
			m_sOrgString = sLine;
			
			string buff = string.Empty;
			int i = 0;
			if (sLine == null) return;
			while (i < sLine.Length)
			{
				char ch = sLine[i];
				if (ch == '"')
				{
					int newpos = 0;
					string a = Utility.StringReadUntil(sLine, i + 1, '"', ref newpos);
					if (a != string.Empty)
					{
						m_sArgs.Add(a);
					}
					i = newpos; 
					i++;
				}
				else if (ch == '\'')
				{
					int newpos = 0;
					string a = Utility.StringReadUntilEx(sLine, i + 1, '\'', ref newpos);
					if (a != string.Empty)
						m_sArgs.Add(a);
					i = newpos;
					i++;
				}
				else if (ch == cCmdsp && buff == string.Empty)
				{
					// The separator opens a command only at the start of a word, so in "a-b" it
					// stays ordinary text. Unlike the quote branches, i is not advanced past
					// newpos here, so the next pass examines the character at newpos.
					int newpos = 0;
					string a = Utility.StringReadUntil(sLine, i + 1, cCmdsp, ref newpos);
					if (a != string.Empty)
						_ParseCommand(a);
					i = newpos;
				}
				else if (ch == ' ')
				{
					if (buff != string.Empty)
						m_sArgs.Add(buff);
					buff = string.Empty;
					++i;
				}
				else
				{
					buff += ch;
					++i;
				}
			}
			if (buff != string.Empty)
			{
				m_sArgs.Add(buff);
			}
		}
		
		/// <summary>
		/// Concatenates the elements with no spaces between them, copying separator-led ones as
		/// they are and wrapping the rest in double quotes: {"-v", "my file"} with '-' becomes
		/// -v"my file". Nothing is parsed when iArgc is zero or negative.
		/// </summary>
		public void Parse( int iArgc, string[] cArgv, char cCmdsp )
		{
			if (iArgc <= 0) return;
			
			m_cSpChar = cCmdsp;
			
			string symbol = string.Empty;
			for (int i = 0; i < iArgc; ++i)
			{
				if (cArgv[i][0] == cCmdsp)
				{
					symbol += cArgv[i];
				}
				else
				{
					symbol += '"';
					symbol += cArgv[i];
					symbol += '"';
				}
			}
			
			Parse(symbol, cCmdsp);
		}
		
		/// <summary>
		/// Arguments come first, then commands prefixed with m_cSpChar, each item followed by a
		/// space: args [x] and command load [a] give "x -load a ".
		/// </summary>
		public string ToLine()
		{
			string rtLine = string.Empty;
			
			for (int i = 0; i < m_sArgs.Count; ++i)
			{
				rtLine += m_sArgs[i];
				rtLine += " ";
			}
			
			for (int i = 0; i < m_sCmds.Count; ++i)
			{
				rtLine += m_cSpChar;
				rtLine += m_sCmds[i].ToLine();
				rtLine += " ";
			}
			
			return rtLine;
		}
		
		public CCommand FindCommand( string sCmd )
		{
			for (int i = 0; i < m_sCmds.Count; ++i)
			{
				if (m_sCmds[i].m_sCommand == sCmd)
				{
					return m_sCmds[i];
				}
			}
			
			return null;
		}
		
		/// <summary>
		/// The first word, ended by a space or comma, becomes the name and later words become its
		/// arguments; quoted text always goes to the arguments. A doubled delimiter after the name
		/// adds an empty argument: "load a,,b" gives a, "" and b.
		/// </summary>
		private void _ParseCommand(string sLine)
		{
			CCommand cmd = new CCommand();
			m_sOrgString = sLine;
			string buff = string.Empty;
			int i = 0;
			bool isFirstWord = true;
			while (i < sLine.Length)
			{
				char ch = sLine[i];
				if (ch == '"')
				{
					int newpos = 0;
					string a = Utility.StringReadUntil(sLine, i + 1, '"', ref newpos);
					if (a != string.Empty)
					{
						cmd.m_arArgs.Add(a);
					}
					i = newpos;
					i++;
				}
				else if (ch == '\'')
				{
					int newpos = 0;
					string a = Utility.StringReadUntil(sLine, i + 1, '\'', ref newpos);
					if (a != string.Empty)
						cmd.m_arArgs.Add(a);
					i = newpos;
					i++;
				}
				else if (ch == ' ' || ch == ',')
				{
					if (isFirstWord)
					{
						cmd.m_sCommand = buff;
						isFirstWord = false;
					}
					else
					{
						cmd.m_arArgs.Add(buff);
					}
					buff = string.Empty;
				}
				else
				{
					buff += ch;
				}
				++i;
			}
			
			if (buff != string.Empty)
			{
				if (isFirstWord)
					cmd.m_sCommand = buff;
				else
					cmd.m_arArgs.Add(buff);
			}
			
			m_sCmds.Add(cmd);
		}
	}
}
