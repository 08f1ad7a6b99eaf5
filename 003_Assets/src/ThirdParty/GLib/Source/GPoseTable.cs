/*
 * Builds a pose table from tab-separated text. GUtTableLoader reports each row to OnUpdateEntry.
 * Its first call reads the character-type IDs from the header row; each later call adds one pose
 * per character type for a single pose type. Serializer writes and reads a Vector3 as three
 * space-separated numbers.
 */
using GLib;
using System.Collections.Generic;

public class PoseTableLoader
{
    private PoseTable               table;
    private List<int>               charTypeID;
    private GUtTableLoader          tableLoader = new GUtTableLoader();

    public PoseTableLoader()
    {
    }

    public PoseTable LoadFromFile(string path)
    {
        // Always returns null; only LoadFromString parses data.
        return null;
    }

    public PoseTable LoadFromString(string fileContents)
    {
        // A fresh table and header list on each call, so the loader can be reused for another
        // text.
        table = new PoseTable();
        table.table = new Dictionary<PoseTable.Type, Dictionary<int, PoseTable.Pose>>();
        charTypeID = new List<int>();

        tableLoader.OnEntryUpdate = new GUtTableLoader.FnUpdateEntry(OnUpdateEntry);
        tableLoader.ParseText(fileContents);

        return table;
    }

    public bool OnUpdateEntry(string[] aRow)
    {
        if (charTypeID.Count == 0)
        {
            // The 0 placeholder keeps charTypeID[i] aligned with column i of later rows.
            charTypeID.Add(0);
            for (int i = 1; i < aRow.Length; ++i)
            {
                int id;
                if (int.TryParse(aRow[i], out id))
                {
                    charTypeID.Add(int.Parse(aRow[i]));
                }
            }
            return true;
        }

        try
        {
            // Column 0 is the pose type. For a header "x 1 2" and a row "3 idleA idleB",
            // table[(Type)3] maps 1 to a pose named idleA and 2 to idleB.
            PoseTable.Type type = (PoseTable.Type)int.Parse(aRow[0]);
            table.table.Add(type, new Dictionary<int, PoseTable.Pose>());

            for (int i = 1; i < charTypeID.Count; ++i)
            {
                PoseTable.Pose pose = new PoseTable.Pose();
                pose.type = type;
                pose.charType = charTypeID[i];
                pose.bscName = aRow[i];
                table.table[pose.type].Add(pose.charType, pose);
            }
            return true;
        }
        catch
        {
            // A parse failure, a short row, or a duplicate type or character ID returns false;
            // entries added before the failure stay in the table.
            return false;
        }
    }
}

public class Serializer
{
    public static void SerializeVector3( System.Text.StringBuilder builder, UnityEngine.Vector3 v )
    {
        // Uses the current culture's number format, which the float.Parse calls in
        // DeserializeVector3 also use.
        builder.Append(v.x);
        builder.Append(' ');
        builder.Append(v.y);
        builder.Append(' ');
        builder.Append(v.z);
    }

    /// <summary>
    /// Reads data[idx] to data[idx+2] as x, y, z and returns the index after them, e.g. idx 2
    /// returns 5.
    /// </summary>
    public static int DeserializeVector3( out UnityEngine.Vector3 v, string[] data, int idx )
    {
        v = new UnityEngine.Vector3();
        v.x = float.Parse( data[idx++] );
        v.y = float.Parse( data[idx++] );
        v.z = float.Parse( data[idx++] );

        return idx;
    }
}
