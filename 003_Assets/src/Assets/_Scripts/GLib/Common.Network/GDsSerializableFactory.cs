/*
 * Registry of prototype objects keyed by GetTypeID. Construct finds the prototype for an ID,
 * copies it with MakeNew and, when given a stream, fills the copy from it. Factories can be merged
 * entry by entry, and existing keys are kept in merge mode.
 */
using System.Collections.Generic;
namespace GLib.Network
{
public class GDsSerializableFactory
{
	protected delegate GDsSerializable FnNewGDsSerializable();

    //消息注册
	protected Dictionary<int, GDsSerializable> m_mapRegistry;

	protected int m_iMaxRegistryType;

	protected int m_iMinRegistryType;

	protected int m_iMaxRegistryID;

	protected int m_iMinRegistryID;

	public GDsSerializableFactory()
	{
		m_mapRegistry = new Dictionary<int, GDsSerializable>();
	}

	~GDsSerializableFactory()
	{
		m_mapRegistry = null;
	}

	/// <summary>
	/// An unknown ID is logged and returns null. A null stream returns a blank copy of the
	/// prototype. A stream that is not a GUtMemoryStream makes the cast throw. Guard bytes are on
	/// only while UnSerializeEx runs.
	/// </summary>
	public GDsSerializable Construct(int iID, GUtStream pStream)
	{
		GDsSerializable value = null;
		if (!m_mapRegistry.TryGetValue(iID, out value))
		{
			string content = $"Msg Construct fail: ID {iID}";
			GUtDebug.Print(content);
			return null;
		}
		GDsSerializable gDsSerializable = value.MakeNew();
		if (pStream != null)
		{
			GUtMemoryStream stream = (GUtMemoryStream)pStream;
			pStream.EnableGuardByte(true);
            //从Stream(char[] 流) 中构建一个社会化对象
			gDsSerializable.UnSerializeEx(stream);
			pStream.EnableGuardByte(false);
		}
		return gDsSerializable;
	}

	/// <summary>
	/// Stored for callers. Nothing in this class checks keys against these bounds.
	/// </summary>
	public void SetRegistryKeyBoundary(int iMinRegistryType, int iMaxRegistryType, int iMinRegistryID, int iMaxRegistryID)
	{
		m_iMaxRegistryType = iMaxRegistryType;
		m_iMinRegistryType = iMinRegistryType;
		m_iMaxRegistryID = iMaxRegistryID;
		m_iMinRegistryID = iMinRegistryID;
	}

	public int GetMaxRegistryType()
	{
		return m_iMaxRegistryType;
	}

	public int GetMinRegistryType()
	{
		return m_iMinRegistryType;
	}

	public int GetMaxRegistryID()
	{
		return m_iMaxRegistryID;
	}

	public int GetMinRegistryID()
	{
		return m_iMinRegistryID;
	}

	public void MergeFactory(GDsSerializableFactory factory)
	{
		_InsertFactory(factory, bMerge: true);
	}

	public void InsertFactoryEntry(GDsSerializable entry)
	{
		_RegisterFactoryEntry(entry, bMerge: true);
	}

	public void EraseFactoryEntry(int iEntryTypeID)
	{
		_EraseFactoryEntry(iEntryTypeID);
	}

	/// <summary>
	/// When merging, an existing entry with the same type ID wins and the new one is dropped.
	/// Without merging, the new entry replaces it.
	/// </summary>
	protected bool _RegisterFactoryEntry(GDsSerializable pEntry, bool bMerge)
	{
		if (!bMerge)
		{
			m_mapRegistry.Remove(pEntry.GetTypeID());
			m_mapRegistry.Add(pEntry.GetTypeID(), pEntry);
		}
		else if (!m_mapRegistry.ContainsKey(pEntry.GetTypeID()))
		{
			m_mapRegistry.Add(pEntry.GetTypeID(), pEntry);
		}
		return true;
	}

	private void _EraseFactoryEntry(int iEntryTypeID)
	{
		if (m_mapRegistry != null)
		{
			GDsSerializable value = null;
			m_mapRegistry.TryGetValue(iEntryTypeID, out value);
			m_mapRegistry.Remove(iEntryTypeID);
			value = null;
		}
	}

	private void _InsertFactory(GDsSerializableFactory factory, bool bMerge)
	{
		// The loop variable named m_mapRegistry is each entry of the other factory, not this
		// field.
		foreach (KeyValuePair<int, GDsSerializable> m_mapRegistry in factory.m_mapRegistry)
		{
			_RegisterFactoryEntry(m_mapRegistry.Value, bMerge);
		}
	}

	public void Dump()
	{
		int num = 0;
		foreach (KeyValuePair<int, GDsSerializable> entry in m_mapRegistry)
		{
			// Splits each key into the part above the low 9 bits and the low 9 bits. For example,
			// key 1030 prints as 2:6.
			int arg = entry.Key >> 9;
			int arg2 = 511 & entry.Key;
			GUtDebug.Print($"{num:###}  - {arg:###}:{arg2:###}    {entry.Value.MsgName()}");
			num++;
		}
	}
}
}
