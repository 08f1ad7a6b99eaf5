/*
 * Sets or clears a "DisableDebug" marker in the cross-scene int table on Start, according to the
 * disable flag. MsgDisable reports whether the marker is present.
 */
using UnityEngine;

public class DisableDebugMsg : MonoBehaviour {

    public bool disable;
    public static bool MsgDisable
    {
        get
        {
            return CrossSceneDataModel.Instance.intTable.ContainsKey("DisableDebug");
        }
    }
    
	// Use this for initialization
	void Start () {
        if (disable)
        {
            // The presence check keeps the key from being added twice.
            if (!MsgDisable)
            {
                CrossSceneDataModel.Instance.intTable.Add("DisableDebug", 1);
            }
        }
        else
        {
            if(MsgDisable)CrossSceneDataModel.Instance.intTable.Remove("DisableDebug");
        }
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnDestroy()
    {
        MRelease.ClearAllObjectPoint(this);
    }
}
