/*
 * Holds one keyframe's parameters: a frame time plus five ints, five floats and five strings,
 * round-tripped as sixteen newline-separated values. Serialize writes them in field order and
 * Deserialize reads them back in the same order, which is how AnimationHandler reads frames from
 * animation event strings. BscData groups frames under a BscDataType, and BscFullData groups those
 * under an action name.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class BscFrameData
{
	public float Frame;

	public int IP1;
	public int IP2;
	public int IP3;
	public int IP4;
	public int IP5;

	public float FP1;
	public float FP2;
	public float FP3;
	public float FP4;
	public float FP5;

	public string SP1;
	public string SP2;
	public string SP3;
	public string SP4;
	public string SP5;

    public string Serialize()
    {
        StringBuilder sb = new StringBuilder();
        sb.Append(Frame); sb.Append("\n");
        sb.Append(IP1); sb.Append("\n");
        sb.Append(IP2); sb.Append("\n");
        sb.Append(IP3); sb.Append("\n");
        sb.Append(IP4); sb.Append("\n");
        sb.Append(IP5); sb.Append("\n");
        sb.Append(FP1); sb.Append("\n");
        sb.Append(FP2); sb.Append("\n");
        sb.Append(FP3); sb.Append("\n");
        sb.Append(FP4); sb.Append("\n");
        sb.Append(FP5); sb.Append("\n");
        sb.Append(SP1); sb.Append("\n");
        sb.Append(SP2); sb.Append("\n");
        sb.Append(SP3); sb.Append("\n");
        sb.Append(SP4); sb.Append("\n");
        sb.Append(SP5); sb.Append("\n");
        return sb.ToString();
    }

    /// <summary>
    /// Needs at least sixteen fields, and fewer throws IndexOutOfRangeException. Numbers parse with
    /// the current culture, as Serialize formats them. A string field containing a newline would
    /// shift every later field.
    /// </summary>
    public void Deserialize(string str)
    {
        string[] arr = str.Split("\n".ToCharArray());
        int idx = 0;
        Frame = float.Parse(arr[idx++]);
        IP1 = int.Parse(arr[idx++]);
        IP2 = int.Parse(arr[idx++]);
        IP3 = int.Parse(arr[idx++]);
        IP4 = int.Parse(arr[idx++]);
        IP5 = int.Parse(arr[idx++]);
        FP1 = float.Parse(arr[idx++]);
        FP2 = float.Parse(arr[idx++]);
        FP3 = float.Parse(arr[idx++]);
        FP4 = float.Parse(arr[idx++]);
        FP5 = float.Parse(arr[idx++]);
        SP1 = arr[idx++];
        SP2 = arr[idx++];
        SP3 = arr[idx++];
        SP4 = arr[idx++];
        SP5 = arr[idx++];
    }
}

public class ErrorLog
{
	public int BscFullDataIndex;
	public string CurrentBscFileName = string.Empty;
}

public class BscData
{
	public BscDataType mDataType;
	public List<BscFrameData> mFrameDataList = new List<BscFrameData>();
}
public class BscFullData
{
	public string mActionName;
	public List<BscData> mDataList = new List<BscData>();
	public string STakeName
	{
		get
		{
			return mActionName;
		}
	}
	public string TakeName
	{
        get
		{
            // Reads SP1 of the first frame of the first data entry, and throws if either list is
            // empty.
            return mDataList[0].mFrameDataList[0].SP1;
        }
    }
}
