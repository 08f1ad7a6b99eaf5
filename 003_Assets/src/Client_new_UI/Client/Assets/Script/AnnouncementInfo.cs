/*
 * Holds one announcement parsed from a string row, with its start and end times kept as raw
 * strings.
 */
using System;
using UnityEngine;

public class AnnouncementInfo
{
    public int m_type;
    public string m_Announcement = string.Empty;
    
    public string m_StartTime = string.Empty;
    public string m_EndTime = string.Empty;

    /// <summary>
    /// Updates from entry.
    /// </summary>
    /// <param name="row">Row.</param>
    public void UpdateFromEntry(string[] row)
    {
        // Pre-increment reads columns 0 to 3 in order: text, type, start, end.
        int index = -1;

        m_Announcement = row[++index];

        m_type = Convert.ToInt32(row[++index]);
        
        m_StartTime = row[++index];
        m_EndTime = row[++index];
    }
}
