/*
 * Wraps either a server reply or a local JSON string into one result. It holds both parsed JSON
 * forms, any binary body, the caller's custom infos, and a DBResultSet built from the reply's
 * DataSet entry.
 */
using System;
using System.Collections.Generic;

public class CWebServiceResult
{
    CJsonValue m_jsonValue;
    JSONObject m_jsonObject;
    DBResultSet m_dbResultSet;
    Object[] m_sCustomInfos;
    byte[] m_binaryData;

    public CWebServiceResult( CWebResponse resp )
    {
        _Create( resp.jsonValue, resp.BinaryData ,resp.jsonObject, resp.sCustomInfos );
    }

    public CWebServiceResult( string sJson, params object[] sCustomInfos )
    {
        // Local replies carry no binary data.
        _Create( new CJsonValue( sJson ),null, new JSONObject(sJson),sCustomInfos );
    }

    public CJsonValue jsonValue { get { return m_jsonValue; } }
    public JSONObject jsonObject { get { return m_jsonObject; } }
    public DBResultSet dbResultSet { get { return m_dbResultSet; } }
    public Object[] sCustomInfos { get { return m_sCustomInfos; } }
    public byte[] binaryData { get { return m_binaryData;} }
    void _Create( CJsonValue jsonValue, byte[] byteData, JSONObject jso, params object[] sCustomInfos )
    {
        m_jsonValue = ( jsonValue != null ) ? jsonValue : new CJsonValue();
        m_jsonObject = jso;
        // If DataSet is missing or not a list, the result set wraps null and reports zero results,
        // rows and columns.
        m_dbResultSet = new DBResultSet( m_jsonValue.Get<object>( "DataSet" ) as System.Collections.Generic.List<object> );
        m_sCustomInfos = sCustomInfos;
        m_binaryData = byteData;
    }

    public override string ToString()
    {
        return string.Format( "JSON={0}\nCustomInfos=[{1}]", m_jsonValue, m_sCustomInfos );
    }
}
