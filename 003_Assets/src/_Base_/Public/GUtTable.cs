/*
 * Parses a text table line by line and passes each data row, already split into fields, to the
 * OnEntryUpdate callback. Lines starting with Table: or RawData: are skipped. A Dimension: line
 * fills m_iDimension, m_iRows and m_iNum from its first three comma-separated values.
 */
using GLib;

namespace GLib
{
	public class GUtTableLoader
	{
	public delegate bool FnUpdateEntry(string[] aRow);
	public FnUpdateEntry OnEntryUpdate;

	public int m_iDimension;
	public int m_iRows;
	public int m_iNum;

	//[构造函数]
	public GUtTableLoader()
	{
		OnEntryUpdate= null;
	}

	public bool ParseText(string data)
	{
		return ParseText(data,false);
	}

	public bool ParseText(string data, bool replace_comma)
	{
			// An empty string returns false; a null one throws.
			if (data.Length==0)
				return false;
			data=data.Replace( "\r", string.Empty);

			string[] lines = data.Split('\n');
			if(lines.Length >0 && lines[0].Length>0)
			{
				if(lines[0][0]!='T') //[字符传EXCEL转过来后第一个字符被换成0xfeff,因此这里通过过滤判断]
				{
					string _title=lines[0].Substring(1);
					lines[0]=_title;
				}
			}

			foreach(string _line in lines)
			{
				if(_line.StartsWith("Table:"))
				{
				}
				else if (_line.StartsWith("RawData:"))
				{
				}
				else if (_line.StartsWith("Dimension:"))
				{
					// Substring(10) drops the 10-character Dimension: prefix; fewer than three
					// values or a non-number throws.
					string dmstr=_line.Substring(10);
					string[] dm = Utility.StringSplit(dmstr, ',');
					m_iDimension = int.Parse(dm[0]);
					m_iRows = int.Parse(dm[1]);
					m_iNum = int.Parse(dm[2]);
				}
				else if (_line.Length > 0)
				{
					string[] row = Utility.StringSplit(_line, ',');
					for (int i = 0; i < row.Length; i++)
					{
						row[i] = row[i].Replace("\\n", "\n");
						if(replace_comma)
						{
							row[i] = row[i].Replace("，", ",");
						}
					}
					if ( null!=OnEntryUpdate)
					{
						OnEntryUpdate(row);
					}
				}
			}
		return true;
	}

	}	//class GUtTableLoader
}//namespace GLib
