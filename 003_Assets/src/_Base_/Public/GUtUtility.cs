/*
 * Collects string and system helpers used elsewhere, among them StringSplit, which GUtTableLoader
 * calls. StringSplit breaks a line into fields and reads quoted spans with StringReadUntil.
 * StringReadUntilEx reads up to a delimiter that lies outside any bracket or quote pair.
 */
using System.Net.NetworkInformation;
using System.Collections.Generic;

namespace GLib
{
	public static class Utility
	{
		public static void DictionaryGet<K,V>(Dictionary<K,V> d, K k, out V v)
		{
			v=default(V);
		}

		//[获取进程的CommandLine]
		public static string GetCommandLine()
		{
			return System.Environment.CommandLine;
		}

		//[获取指定IP的物理地址]
		public static string GetNetworkPhysicAddress(string sIP)
		{
			NetworkInterface[] _nfs = NetworkInterface.GetAllNetworkInterfaces();
			if(_nfs==null || _nfs.Length<1)
				return string.Empty;

			string _physical=string.Empty;

			// Every interface that carries sIP adds its hardware address as uppercase two-digit
			// hex bytes, so several matches are concatenated, and no match gives an empty string.
			foreach (NetworkInterface _nf in _nfs)
			{
				bool bFound=false;
				IPInterfaceProperties _ipp =_nf.GetIPProperties();
				foreach(UnicastIPAddressInformation _ip in _ipp.UnicastAddresses)
				{
					string _sip=_ip.Address.ToString();
					if(_sip==sIP)
					{
						bFound=true;
					}
				}
				if(!bFound)
					continue;



				PhysicalAddress address = _nf.GetPhysicalAddress();
				byte[] buff= address.GetAddressBytes();
				for (int i=0 ;i<buff.Length;i++) 
				{
					_physical+= buff[i].ToString("X2");
				}
			}
			return _physical;
		}

		/// <summary>
		/// 出口:iEndPos为关键字所在位置,从iStart到末尾没有找到关键字时为字符串长度
		/// </summary>
		/// <param name="s"></param>
		/// <param name="iStart"></param>
		/// <param name="sWord"></param>
		/// <param name="iEndPos"></param>
		/// <returns></returns>
		public static string StringReadUntil(string s, int iStart, char sWord, ref int iEndPos)
		{
			// read the string until we hit the WORD
			string _des=string.Empty;
			int idx=0;
			for(idx=iStart;idx<s.Length; ++idx)
			{
				if(s[idx]!=sWord) 
					_des=_des+s[idx];
				else 
					break;
			}
			// iEndPos is the index of the delimiter, or s.Length when none follows; example:
			// "ab,c" read from 0 with ',' returns "ab" and iEndPos 2.
			iEndPos=idx;
			return _des;
		} // end of StringReadUntil

		public static string StringReadUntilEx(string s,int iStart, char sWord,ref int iEndPos)
		{
			// automatically flag for the begin-end string pair.
			char[][] str_pairs = {
				new char[]{'"'  ,'"'  ,'\0' ,'\0','\0'},
				new char[]{'{'  ,'}'  ,'\0' ,'\0','\0'},
				new char[]{'['  ,']'  ,'\0' ,'\0','\0'},
				new char[]{'<'  ,'>'  ,'\0' ,'\0','\0'},
				new char[]{'('  ,')'  ,'\0' ,'\0','\0'},
			};
			int size_other= 5;

			// read the string until we hit the WORD outside of any pair
			string _des=string.Empty;
			int idx=0;
			for ( idx=iStart;idx<s.Length ; ++idx)
			{
				bool bInStringPair = false;
				char _ch= s[idx];
				// Column 4 of each row is that pair's nesting depth. A quote opens and closes with
				// the same character, so while a quote is open the opening test is disabled and
				// the next quote closes it.
				for(int i1=0; i1<size_other; ++i1)
				{
					bool bCanPair = true;
					if (i1==0 && str_pairs[i1][4] != 0) bCanPair = false;

					if( _ch == str_pairs[i1][0] && bCanPair)
					{
						str_pairs[i1][2] ++;
						str_pairs[i1][4] ++;
					}
					else if( _ch == str_pairs[i1][1])
					{
						str_pairs[i1][3] ++;
						str_pairs[i1][4] --;
					}

					if (str_pairs[i1][4] != 0)
					{
						bInStringPair = true;
					}
				}

				// Example: "a(b,c),d" with ',' returns "a(b,c)" and iEndPos 6, because the first
				// comma falls inside the parentheses.
				if(_ch==sWord)
				{
					if(!bInStringPair)
						break;
				}
				_des=_des+_ch;
			}
			iEndPos=idx;
			return _des;
		} // end of StringReadUntilEx

		/// <summary>
		/// 按分隔符分离字符串，单引号或双引号括起的内容作为一个整体，不解析其中的分隔符 eg: ["aa,bb",cc] -> [aa,bb],[cc]
		/// 空格被忽略
		/// </summary>
		/// <param name="s"></param>
		/// <param name="split_char"></param>
		/// <returns></returns>
		public static string[] StringSplit(string s, char split_char)
		{
			List<string> vec=new List<string>();

			int SID=0;
			string _tmp=string.Empty;
			bool bWaitWordEnd=false;
			while(SID < s.Length)
			{
				//如果是单引号和双引号则读取到下一个相同的标记
				if (s[SID]=='\"')
				{
					//查找到下一个相同的标记"
					int iEndPos=0;
					// The quoted text becomes one field even when empty, and SID moves past the
					// closing quote; an unclosed quote takes the rest of the line.
					_tmp=StringReadUntil(s,SID+1, '\"' ,ref iEndPos);
					vec.Add(_tmp);
					_tmp=string.Empty;
					bWaitWordEnd=false;

					SID=iEndPos+1;
				}
				else if (s[SID]=='\'')
				{
					//查找到下一个相同的标记'
					int iEndPos=0;
					_tmp=StringReadUntil(s,SID+1, '\'' ,ref iEndPos);
					vec.Add(_tmp);
					_tmp=string.Empty;
					bWaitWordEnd=false;

					SID=iEndPos+1;
				}
				else if (s[SID]==split_char)
				{
					// Only a started field is added, so empty fields vanish: "a,,b" gives [a][b].
					if(bWaitWordEnd)
					{
						bWaitWordEnd=false;
						vec.Add(_tmp );
					}
					_tmp=string.Empty;
					SID++;
				}
				//字符间的空格跳过
				else if (s[SID] == ' ')
				{
					// Spaces outside quotes are dropped anywhere, not just at field edges: "a b"
					// gives "ab".
					SID++;
				}
				else
				{
					bWaitWordEnd=true;
					_tmp= _tmp+s[SID];
					++SID;
				}
			}

			if (bWaitWordEnd) 
				vec.Add(_tmp);

			string[] _ret=new string[vec.Count];
			for(int _i=0;_i<vec.Count;++_i)
			{
				_ret[_i]=vec[_i];
			}

			return _ret;
		}
	}
}
