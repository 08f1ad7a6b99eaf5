/*
 * Walks tabular query results held as nested lists: a list of result sets, each a list of rows,
 * each a list of field values. Row 0 of each result set holds the column names used for lookup by
 * name. A cursor made of a result index and a row index starts on row 0 of the first result, and
 * every read goes through it. FetchRow moves down the rows and HasMoreResult moves to the next
 * result set.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Access sql query result data.
/// </summary>
public class DBResultSet
{
    List<object> m_resultSet;
    int m_iResultIdx;
    int m_iRowIdx;

    public DBResultSet()
    {
    }

    public DBResultSet( List<object> resultSet )
    {
        m_resultSet = resultSet;
    }

    public bool FetchRow()
    {
        // The first call moves from the header row to row 1. At the last row it returns false
        // without moving, so a header plus two data rows gives two successes and then a failure.
        if( m_resultSet != null && m_iResultIdx < m_resultSet.Count )
        {
            List<object> rows = m_resultSet[m_iResultIdx] as List<object>;
            if( m_iRowIdx + 1 < rows.Count )
            {
                ++m_iRowIdx;
                return true;
            }
        }

        return false;
    }

    public T GetField<T>( int iIndex )
    {
        object field = _GetField( iIndex );

        // A null value, a bad index or a missing row all yield default(T).
        if( field == null )
            return default(T);

        // Convertible primitives go through Convert, so a string "42" read as int gives 42. Other
        // types are cast directly and throw InvalidCastException on a mismatch.
        switch( typeof( T ).Name )
        {
            case "Int32":
                return (T)(object)Convert.ToInt32( field );

            case "Int64":
                return (T)(object)Convert.ToInt64( field );

            case "Double":
                return (T)(object)Convert.ToDouble( field );

            case "Boolean":
                return (T)(object)Convert.ToBoolean( field );

            case "String":
                return (T)(object)field.ToString();

            default:
                return (T)(object)field;
        }
    }

    public T GetField<T>( string sColumnName )
    {
        // An unknown column name gives index -1, so the result is default(T).
        return GetField<T>( _GetFieldIndexByName( sColumnName ) );
    }

    object _GetField( int iIndex )
    {
        if( m_resultSet != null && m_iResultIdx < m_resultSet.Count )
        {
            List<object> rows = m_resultSet[m_iResultIdx] as List<object>;
            if( m_iRowIdx < rows.Count )
            {
                List<object> fields = rows[m_iRowIdx] as List<object>;
                if( iIndex >= 0 && iIndex < fields.Count )
                {
                    return fields[iIndex];
                }
            }
        }

        return null;
    }

    int _GetFieldIndexByName( string sColumnName )
    {
        if( this.m_resultSet != null && m_iResultIdx < m_resultSet.Count )
        {
            List<object> rows = m_resultSet[m_iResultIdx] as List<object>;
            if( m_iRowIdx < rows.Count )
            {
                List<object> fields = rows[0] as List<object>;
                return fields.FindIndex( delegate( object name ) { return (string)name == sColumnName; } );
            }
        }

        return -1;
    }

    public bool HasMoreResult()
    {
        if( m_resultSet != null && m_iResultIdx + 1 < m_resultSet.Count )
        {
            // Moving to a new result resets the cursor to its header row, so FetchRow is needed
            // before reading data.
            ++m_iResultIdx;
            m_iRowIdx = 0;
            return true;
        }

        return false;
    }

    public int RowCount()
    {
        if( m_resultSet != null && m_iResultIdx < m_resultSet.Count )
        {
            List<object> rows = m_resultSet[m_iResultIdx] as List<object>;
            // The count includes the header row.
            return rows.Count;
        }

        return 0;
    }

    public int ColumnCount()
    {
        if( m_resultSet != null && m_iResultIdx < m_resultSet.Count )
        {
            List<object> rows = m_resultSet[m_iResultIdx] as List<object>;
            if( 0 < rows.Count )
            {
                List<object> fields = rows[0] as List<object>;
                return fields.Count;
            }
        }

        return 0;
    }

    public int ResultCount()
    {
        return m_resultSet != null ? m_resultSet.Count : 0;
    }
}
