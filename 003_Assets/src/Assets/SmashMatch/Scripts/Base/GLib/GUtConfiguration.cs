/*
 * Holds configuration values as named blocks, each mapping a label to a list of string values,
 * with the unnamed root block stored under the empty string. SelectBlock makes one block current.
 * Label reads and writes, DumpCurrentBlock and the single-block serializers work on that block
 * only, so methods that switch blocks restore a selection afterwards. AppendString fills blocks
 * from INI-like text, AppendConfig merges another instance, and the Serialize pairs write and read
 * a binary form. Block names are upper-cased, and labels are upper-cased while m_bUpperLabel is
 * set.
 */
using System;
using System.Collections.Generic;

namespace GLib
{
	public class GUtConfiguration
	{
		/// <summary>
		/// Maps each block name to its label map; the root entry under the empty string is added by
		/// the constructor and by Empty.
		/// </summary>
		private SortedDictionary<string, SortedDictionary<string, List<string>>> m_SubConfig;
		/// <summary>
		/// The current block's map, the same instance as its entry in m_SubConfig, so writes
		/// through it land in that block.
		/// </summary>
		private SortedDictionary<string, List<string>> m_pstrstrQmap;
		bool			m_bUnicode = false;

		string			m_sBlockName;
		uint			m_iFileMode;
		string			m_sTextExtName;
		string			m_sBinaryExtName;
		string			m_sFile;
		bool			m_bUpperLabel;
		
		public GUtConfiguration()
		{
			m_bUnicode = false;
			m_SubConfig = new SortedDictionary<string, SortedDictionary<string, List<string>>>();
			m_pstrstrQmap = new SortedDictionary<string, List<string>>();
			m_SubConfig.Add(string.Empty, m_pstrstrQmap);
			m_iFileMode = 0;
			m_sBinaryExtName = string.Empty;
			m_sTextExtName = string.Empty;
			m_sBlockName = string.Empty;
			m_sFile = string.Empty;
			m_bUpperLabel = true;
		}
		
		public int GetLabelSize()
		{
			return m_pstrstrQmap.Count;
		}
		
		public void Empty()
		{
			m_pstrstrQmap = null;
			
			m_SubConfig.Clear();
			m_SubConfig = new SortedDictionary<string, SortedDictionary<string, List<string>>>();
			m_pstrstrQmap = new SortedDictionary<string, List<string>>();
			m_SubConfig.Add(string.Empty, m_pstrstrQmap);
		}
		
		/// <summary>
		/// Copies every block of config into this one. With bReplaceOld a label present in both
		/// takes config's values; otherwise this instance's values are kept. Each value list is
		/// copied, so the two instances share no lists. config gets its previous block back, while
		/// this instance is left on the root block.
		/// </summary>
		public bool AppendConfig( GUtConfiguration config, bool bFileInfoToo, bool bReplaceOld )
		{
			if (bFileInfoToo)
			{
				m_sFile = config.m_sFile;
				m_sTextExtName = config.m_sTextExtName;
				m_sBinaryExtName = config.m_sBinaryExtName;
				m_iFileMode = config.m_iFileMode;
			}
			
			string[] sBlocks = null;
			config.GetAllBlockName(ref sBlocks);
			string backup = config.GetBlockName();
			
			// 모든 블럭을 처리한다.
			foreach (string block in sBlocks)
			{
				config.SelectBlock(block);
				this.SelectBlock(block);
				
				foreach (var it in config.m_pstrstrQmap)
				{
					string key = it.Key;
					if (bReplaceOld)
					{
						if (m_pstrstrQmap.ContainsKey(key))
						{
							m_pstrstrQmap.Remove(key);
						}
					}
					else if (m_pstrstrQmap.ContainsKey(key))
					{
						continue;
					}
					
					List<string> copy = new List<string>();
					copy.AddRange(it.Value);
										
					m_pstrstrQmap.Add(key, copy);
				}
				
				SelectBlock(string.Empty);
				config.SelectBlock(string.Empty);
			}
			
			config.SelectBlock(backup);
			return true;
		}
		
		/// <summary>
		/// Yields only the first value of the label; returns false both for a missing label and for
		/// one with an empty value list, with sParam then empty.
		/// </summary>
		public bool Get( string sLabel, out string sParam )
		{
			sParam = string.Empty;
			string c;
			if (m_bUpperLabel)
				c = sLabel.ToUpper();
			else
				c = sLabel;
			
			List<string> sl = null;
			if (!m_pstrstrQmap.TryGetValue(c, out sl))
				return false;
			if (sl.Count == 0)
				return false;
			
			sParam = sl[0];
			return true;
		}
		
		/// <summary>
		/// Selecting a block creates it when it is absent, so reading from an unknown block adds an
		/// empty block that Dump and SerializeToEx then include.
		/// </summary>
		public bool GetExt2( string sBlockname, string sLabel, bool def)
		{
			string backName = GetBlockName();
			
			SelectBlock(sBlockname);
			
			bool rt = GetExt(sLabel, def);
			
			SelectBlock(backName);
			return rt;
		}
		
		public string GetExt2( string sBlockname, string sLabel, string def)
		{
			string backName = GetBlockName();
			
			SelectBlock(sBlockname);
			
			string rt = GetExt(sLabel, def);
			
			SelectBlock(backName);
			return rt;
		}
		
		public int GetExt2( string sBlockname, string sLabel, int def)
		{
			string backName = GetBlockName();
			
			SelectBlock(sBlockname);
			
			int rt = GetExt(sLabel, def);
			
			SelectBlock(backName);
			return rt;
		}

		public float GetExt2( string sBlockname, string sLabel, float def)
		{
			string backName = GetBlockName();
			
			SelectBlock(sBlockname);
			
			float rt = GetExt(sLabel, def);
			
			SelectBlock(backName);
			return rt;
		}
		
		/// <summary>
		/// A missing label gives def, but a value that Convert cannot parse throws (for example a
		/// FormatException) instead of falling back to def.
		/// </summary>
		public bool GetExt( string sLabel, bool def)
		{
			string t;
			if (Get(sLabel, out t))
			{
				return Convert.ToBoolean(t);
			}
			return def;
		}
		
		public string GetExt( string sLabel, string def)
		{
			string t;
			if (Get(sLabel, out t))
			{
				return t;
			}
			return def;
		}
		
		public int GetExt( string sLabel, int def)
		{
			string t;
			if (Get(sLabel, out t))
			{
				return Convert.ToInt32(t);
			}
			return def;
		}
		
		public float GetExt( string sLabel, float def)
		{
			string t;
			if (Get(sLabel, out t))
			{
				return Convert.ToSingle(t);
			}
			return def;
		}
		
		/// <summary>
		/// Returns the stored list itself, not a copy, so changes to it change the configuration;
		/// returns null when the label is absent.
		/// </summary>
		public List<string> GetParams( string sLabel )
		{
			string c;
			if (m_bUpperLabel)
				c = sLabel.ToUpper();
			else
				c = sLabel;
			
			List<string> sl;
			if (m_pstrstrQmap.TryGetValue(c, out sl))
			{
				return sl;
			}
			
			return null;
		}
		
		/// <summary>
		/// Clears everything, then reads the three header strings and the file mode, the root
		/// table, a 32-bit block count and that many name-plus-table pairs, mirroring
		/// SerializeToEx. Guard bytes are off while reading and are restored to their earlier
		/// setting afterwards.
		/// </summary>
		public bool SerializeFromEx( GUtMemoryStream pStream )
		{
			Empty();
			string lastBlockName = GetBlockName();

			bool b = pStream.IsEnableGuardByte();
			pStream.EnableGuardByte(false);
			
			pStream.Read(ref m_sFile, 0, m_bUnicode);
			pStream.Read(ref m_sTextExtName, 0, m_bUnicode);
			pStream.Read(ref m_sBinaryExtName, 0, m_bUnicode);
			pStream.Read(ref m_iFileMode, 32);
			
			_SerializeFrom(pStream);
			
			uint blockCount = 0;
			
			pStream.Read(ref blockCount, 32); // block count

			while (blockCount > 0) {
				string blockName = string.Empty;
				pStream.Read(ref blockName, 0, m_bUnicode);
				
				SelectBlock(blockName);
				_SerializeFrom(pStream);
				blockCount--;
			}
			
			SelectBlock(lastBlockName); //< back to stored..
			
			pStream.EnableGuardByte(b);
			return true;			
		}

		/// <summary>
		/// Reads into the current block without clearing it, so a label that is already present
		/// makes Add throw on the duplicate key.
		/// </summary>
		public void SerializeFrom( GUtMemoryStream pStream )
		{
			bool b = pStream.IsEnableGuardByte();
			pStream.EnableGuardByte(false);

			pStream.Read(ref m_sFile, 0, m_bUnicode);
			pStream.Read(ref m_sTextExtName, 0, m_bUnicode);
			pStream.Read(ref m_sBinaryExtName, 0, m_bUnicode);
			pStream.Read(ref m_iFileMode, 32);
			
			_SerializeFrom(pStream);

			pStream.EnableGuardByte(b);
		}
		
		/// <summary>
		/// Table layout: a 32-bit label count, then for each label its name, a 32-bit value count
		/// and the values. Labels are stored as read, without upper-casing.
		/// </summary>
		void _SerializeFrom( GUtStream pStream )
		{
			uint size = 0;
			pStream.Read(ref size, 32);
			
			List<string> lips = null;
			
			string a = string.Empty;
			string b = string.Empty;
			for (int i = 0 ; i < size ; ++i)
			{
				pStream.Read(ref a, 0, m_bUnicode);
				uint lipCount = 0;
				pStream.Read(ref lipCount, 32); // lip count
				lips = new List<string>();
				for (int j = 0 ; j < lipCount ; ++j) {
					pStream.Read(ref b, 0, m_bUnicode);
					lips.Add(b);
				}
				m_pstrstrQmap.Add(a, lips);
			}
		}
		
		public bool SerializeToEx( GUtMemoryStream pStream )
		{
			bool b = pStream.IsEnableGuardByte();
			pStream.EnableGuardByte(false);
			
			string lastBlock = GetBlockName();
			
			// Selecting the root also makes sure it exists, so Count - 1 below equals the number
			// of named blocks written.
			SelectBlock(string.Empty); //.. make select root block
				
			// 여기서 쓴다.
			pStream.Write(m_sFile, 0, m_bUnicode);
			pStream.Write(m_sTextExtName, 0, m_bUnicode);
			pStream.Write(m_sBinaryExtName, 0, m_bUnicode);
			pStream.Write(m_iFileMode, 32);
			
			// norm..
			_SerializeTo(pStream);
			
			// many blocks..
			pStream.Write((uint)(m_SubConfig.Count - 1), 32); // not write null block..
			foreach (var it in m_SubConfig) {
				if (it.Key != string.Empty) {
					SelectBlock(it.Key);
					pStream.Write(it.Key, 0, m_bUnicode);
					_SerializeTo(pStream);
				}
			}
			
			// back to last
			SelectBlock(lastBlock);
			
			pStream.EnableGuardByte(b);
			return true;
		}
		
		/// <summary>
		/// Writes only the current block's table, which need not be the root.
		/// </summary>
		public void SerializeTo( GUtMemoryStream pStream )
		{
			bool b = pStream.IsEnableGuardByte();
			pStream.EnableGuardByte(false);
			
			pStream.Write(m_sFile, 0, m_bUnicode);
			pStream.Write(m_sTextExtName, 0, m_bUnicode);
			pStream.Write(m_sBinaryExtName, 0, m_bUnicode);
			pStream.Write(m_iFileMode, 32);
			
			_SerializeTo(pStream);
			
			pStream.EnableGuardByte(b);
		}
		
		private void _SerializeTo( GUtStream pStream )
		{
			pStream.Write((uint)(GetLabelSize()), 32);
			
			foreach (var it in m_pstrstrQmap) {
				string a = it.Key;
				
				pStream.Write(a, 0, m_bUnicode);
				
				pStream.Write((uint)it.Value.Count, 32); // lipCount
				foreach (string lip in it.Value) {
					pStream.Write(lip, 0, m_bUnicode);
				}
			}
		}
		
		/// <summary>
		/// An existing label has only its first value replaced and keeps the rest; a label with an
		/// empty list stays unchanged; a new label gets a one-value list.
		/// </summary>
		public void Set( string sLabel, string sParam )
		{
			string c;
			if (m_bUpperLabel)
				c = sLabel.ToUpper();
			else
				c = sLabel;
			// find it..

			List<string> sl;
			if (m_pstrstrQmap.TryGetValue(c, out sl))
			{
				if (sl.Count != 0)
					sl[0] = sParam;
			}
			else
			{
				List<string> cc =  new List<string>();
				cc.Add(sParam);
				m_pstrstrQmap.Add(c, cc);
			}
		}
		
		public string GetBlockName()
		{
			return m_sBlockName;
		}
		
		public void SelectBlock( string sBlockName )
		{
			m_sBlockName = sBlockName.ToUpper();
			SortedDictionary<string, List<string>> found;
			if (m_SubConfig.TryGetValue(m_sBlockName, out found))
			{
				m_pstrstrQmap = found;
			}
			else {
				m_pstrstrQmap = new SortedDictionary<string, List<string>>();
				m_SubConfig.Add(m_sBlockName, m_pstrstrQmap);
			}
		}
		
		public void GetAllBlockName( ref string[] sBlocks )
		{
			Array.Resize(ref sBlocks, m_SubConfig.Count);
			m_SubConfig.Keys.CopyTo(sBlocks, 0);
		}
		
		/// <summary>
		/// Appends characters to strOut until it reaches cNext or, when bCheckNewLine is set, a
		/// line break, and leaves ipos on the stopping character. For a two-character break such as
		/// \r\n it stops on the second character, so the caller's next increment moves past the
		/// whole break.
		/// </summary>
		private void _StrUntil( string str, ref int ipos, char cNext, ref string strOut, bool bCheckNewLine = false )
		{
			if (ipos >= str.Length)
				return;
			
			while (ipos < str.Length)
			{
				char el = str[ipos];
				
				if (el != cNext)
				{
					if (bCheckNewLine)
					{
						if (el == '\n' || el == '\r')
						{
							if (ipos + 1 < str.Length)
							{
								if (str[ipos+1] == '\r' || str[ipos+1] == '\n')
								{
									ipos += 1;
								}
							}
							break;
						}
					}
					strOut += el;
				}
				else
					break;

				++ipos;
			}
		}
		
		/// <summary>
		/// Moves to the next character and returns it, or '\0' once past the end.
		/// </summary>
		private char _StrNext(string str, ref int ipos )
		{
			if (ipos >= str.Length)
				return '\0';
			++ipos;
			if (ipos >= str.Length)
				return '\0';
			return str[ipos];
		}
		
		/// <summary>
		/// Parses text such as "[net] port = 80, 81; # note". '#' skips to the end of the line,
		/// [name] selects that block, and label = v1, v2; appends values to the label. Whitespace
		/// outside quotes is dropped, so an unquoted value a b becomes ab. Tracing the example
		/// gives block NET with PORT = [80, 81].
		/// </summary>
		public void	AppendString( string str )
		{
			if (str.Length == 0) return;
			
			int i = 0;
			int state = 0;
			// 0 : start
			// 3 : param case
			string a = string.Empty;
			
			string outparam = string.Empty;
			while (i < str.Length)
			{
				char ch = str[i];
				
				// ignore all space..
				if (ch == ' ' || ch == '\t' || ch == '\r' || ch == '\n')
				{
					++i;
					continue;
				}
				
				switch (state)
				{
				case 0:
					if (ch == '#')
					{
						_StrUntil(str, ref i, '\0', ref a, true);
						a = string.Empty;
					}
					else if (ch == '[')
					{
						ch = _StrNext(str, ref i);
						while (ch != '\0' && ch != ']')
						{
							a += ch;
							ch = _StrNext(str, ref i);
						}
						
						// A block header without ']' is reported and leaves the current block
						// unchanged.
						if (ch == ']')
						{
							SelectBlock(a);
						} else GUtDebug.Print("GUtConfiguration", "expect ']'");
						
						a = string.Empty;
					}
					else if (ch == '=')
					{
						outparam = a;
						a = string.Empty;
						state = 3;
					}
					else
					{
						a += ch;
					}
					break;
				// A ',' stores the value even when it is empty, while ';' stores only a non-empty
				// value and returns to label parsing. A value with no closing ';' or ',' before
				// the text ends is not stored.
				case 3:
					if (ch == ',')
					{
						if ( !m_pstrstrQmap.ContainsKey(outparam.ToUpper()) )
						{
							m_pstrstrQmap.Add(outparam.ToUpper(), new List<string>() );
						}
						
						m_pstrstrQmap[outparam.ToUpper()].Add(a);
						a = string.Empty;
					}
					else if (ch == '"')
					{
						// Quoted text replaces whatever the value held so far and keeps its
						// spaces; the loop's increment then steps over the closing quote.
						a = string.Empty;
						++i;
						_StrUntil(str, ref i, '"', ref a, true);
					}
					else if (ch == ';')
					{
						if (a != string.Empty)
						{
							if (!m_pstrstrQmap.ContainsKey(outparam.ToUpper()))
							{
								m_pstrstrQmap.Add(outparam.ToUpper(), new List<string>());
							}
							m_pstrstrQmap[outparam.ToUpper()].Add(a);
						}
						state = 0;
						a = string.Empty;
					}
					else if (ch == '#')
					{
						_StrUntil(str, ref i, '\0', ref a, true);
						a = string.Empty;
					}
					else
					{
						a += ch;
					}
					break;
				}
				
				++i;
			}
			
			// Ends with the root selected, whatever blocks the text chose.
			SelectBlock(string.Empty);
		}
		
		/// dbg
		public string DumpCurrentBlock()
		{
			string outp = string.Empty;
			foreach (var it in m_pstrstrQmap)
			{
				outp += it.Key;
				outp += " = ";
				
				bool first = true;
				foreach (string lip in it.Value)
				{
					if ( first == false )
						outp += ", ";
					first = false;
					outp += lip;
				}
				outp += ";\n";
			}
			return outp;
		}
		
		/// <summary>
		/// Lists every block in sorted name order, the root as "[]", in the same label = a, b;
		/// shape that AppendString reads.
		/// </summary>
		public string Dump()
		{
			string outp = string.Empty;
			
			// 모든 스텨이트를 출력한다.
			foreach (var it in m_SubConfig)
			{
				outp += string.Format("[{0}]\n", it.Key);

				foreach (var qt in it.Value)
				{
					outp += qt.Key;
					outp += " = ";
					
					bool first = true;
					foreach (string lip in qt.Value)
					{
						if ( first == false )
							outp += ", ";
						first = false;
						outp += lip;
					}
					outp += ";\n";
				}	
			}
			
			return outp;
		}
	}
}
