/*
 * Help entries are keyed by numeric IDs that pack a parent category and an index as parent * 100 +
 * n.
 */
using System;
using System.Collections.Generic;

public class HelperInfo
{
    public int m_ID;
    public String m_MainContent;
    public List<HelperContentInfo> m_ContentInfo;
    //預設每個類別最高100組內容
    static public int m_MaxID = 100;
    //由ID取得類別ID
    static public int MakeParentID(int id)
    {
        // Integer division drops the index, for example 305 / 100 = 3. The index has to stay below
        // m_MaxID for this to hold.
        return id / m_MaxID;
    }
}

public class HelperContentInfo
{
    public int m_ID;
    public String m_Content;
    public Dictionary<int, String> m_SunInfo;
    //由ID取得類別ID
    static public int MakeParentID(int id)
    {
        return id / m_MaxID;
    }
    //預設每個類別最高100組內容
    static public int m_MaxID = 100;
    //由ID與子事件編號做成完整ID
    static public int MakeID(int id, int n)
    {
        // The inverse of MakeParentID: MakeID(3, 5) = 305, and MakeParentID(305) gives back 3.
        return id * m_MaxID + n;
    }
}
