/*
 * Holds an ID, a type and start and end time strings read from one row of string columns.
 */
using UnityEngine;


public class ShowPhotoInfo {
    public int m_CardInfoID = 0;
    public int m_Type = 0;
    public int m_OpenType;
    public string m_StartTime = string.Empty;
    public string m_EndTime = string.Empty;
    
    /// <summary>
    /// Reads the first four columns in order: ID and type as integers, then start and end time as
    /// raw strings; m_OpenType is left untouched.
    /// </summary>
    public void UpdateFromEntry(string[] row) {
        int index = -1;
        m_CardInfoID = System.Convert.ToInt32(row[++index]);
        m_Type = System.Convert.ToInt32(row[++index]);
        m_StartTime = row[++index];
        m_EndTime = row[++index];
    }
}
