/*
 * Wraps a JSON text that MiniJSON parses once in the constructor, and reads values by array index
 * or object key, converting each to the requested type. Lookups go through GetList or GetMap,
 * which return an empty collection when the parsed root is not of that shape. A missing index, a
 * missing key or a root of the wrong shape therefore yields null, and then default(T) or the given
 * fallback. ToString returns the text exactly as it was passed in.
 */
using System;
using System.Collections.Generic;

public class CJsonValue
{
	public CJsonValue()
	{
        m_sJson = "{}";
        m_sJsonObj = MiniJSON.Json.Deserialize(m_sJson);
	}

	public CJsonValue(string sJson)
	{
        m_sJson = sJson;
		m_sJsonObj = MiniJSON.Json.Deserialize(m_sJson);
	}

	public T Get<T>(int index) 
	{
		return Cast<T>(_GetValue(index));
	}

    public T Get<T>(string key)
    {
        return Cast<T>(_GetValue(key));
    }

    /// <summary>
    /// def is returned only when the key is absent or its value is null; a present value that
    /// cannot be converted still throws from Cast.
    /// </summary>
    public T Get<T>(string key, T def)
    {
        object o = _GetValue(key);
        T t = Cast<T>(o);
        if(o == null)
        {
            return def;
        }

        return t;
    }

    public List<object> GetList()
    {
        return GetList(m_sJsonObj);
    }

    static public List<object> GetList(object jsonObj)
    {
        if (jsonObj != null && jsonObj is List<object>)
        {
            return jsonObj as List<object>;
        }

        return new List<object>();
    }

    public Dictionary<string, object> GetMap()
    {
        return GetMap(m_sJsonObj);
    }

    static public Dictionary<string, object> GetMap(object jsonObj)
    {
        if (jsonObj != null && jsonObj is Dictionary<string, object>)
        {
            return jsonObj as Dictionary<string, object>;
        }

        return new Dictionary<string, object>();
    }

	private object _GetValue(int index)
    {
        List<object> lst = GetList();

        if(index < lst.Count)
        {
            return lst[index];
        }
        
        return null;
    }

    private object _GetValue(string key)
    {
        Dictionary<string, object> donary = GetMap();
        if (donary.ContainsKey(key))
        {
            return donary[key];
        }

        return null;
    }

    public object this[string key] { get { return _GetValue(key); } }

    /// <summary>
    /// Switches on the type's short name: the five listed types go through Convert, so a JSON
    /// number parsed as long or double can be read as Int32 or Double. Any other T needs the parsed
    /// object to already be of that type, or the cast throws.
    /// </summary>
    private T Cast<T>(object obj)
    {
        if (obj == null)
        {
            return default(T);
        }
        
        switch (typeof(T).Name)
        {
    		case "Int32":
				return (T)(object)Convert.ToInt32(obj);
			case "Int64":
				return (T)(object)Convert.ToInt64(obj);
			case "Double":
				return (T)(object)Convert.ToDouble(obj);
			case "Boolean":
				return (T)(object)Convert.ToBoolean(obj);
			case "String":
				return (T)(object)(obj.ToString());
            default:
                return (T)obj;
        }
    }

    public override string ToString()
    {
        return m_sJson;
    }

    private string m_sJson;
    private object m_sJsonObj;
    private static Dictionary<string, int> ov;
}
