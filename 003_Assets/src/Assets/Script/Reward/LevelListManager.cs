using UnityEngine;
using System.Collections.Generic;
using System;

public class LevelListManager : MonoBehaviour
{

    public GameObject manager;
    public GameObject targetList; //storage all of items in list (ex: duck mimick mission listBox)
    public string requireFunction; //the function when page show up let manager to call
    public string reciveSageFunction; //pass level id when you select
    List<MissionEventManager.SubMissionInfo> m_SubMissionList;

    void Start()
    {
    }

    /// <summary>
    /// to clear all refrence
    /// </summary>
    void OnDestroy()
    {
        MRelease.ClearAllObjectPoint(this);
    }

    /// <summary>
    /// the initial function when page show up
    /// </summary>
    void OnPageShow()
    {
        // SendMessage is synchronous. The manager is expected to call SetSubMissionList back here,
        // so m_SubMissionList is set before the list is cleared and refilled.
        manager.SendMessage(requireFunction, this, SendMessageOptions.DontRequireReceiver); //make manager push the subMission data in this list
        ClearAllItemFromList();
        AddItemToList();
    }

    void SetSubMissionList(List<MissionEventManager.SubMissionInfo> subMissionList)
    {
        m_SubMissionList = subMissionList;
    }

    #region communicate with manager
    void SendLevelIDOnSelect(int levelIDOnSelect)
    {
        manager.SendMessage(reciveSageFunction, levelIDOnSelect, SendMessageOptions.DontRequireReceiver); //pass the item of stage on the seleced object to manager
    }
    #endregion

    void ReciveStageItem(GameObject levelItem)
    {
        //get stage number from name
        string[] numbers = levelItem.name.Split('_');
        // Item names must look like "prefix_id", for example "Stage_12" sends 12. A name with no
        // underscore or a non-numeric part throws.
        SendLevelIDOnSelect(int.Parse(numbers[1]));
    }

    void AddItemToList()
    {
        // With no target list set, items are added to this object.
        if (targetList == null)
            targetList = this.gameObject;

        for (int i = 0; i < m_SubMissionList.Count; i++)
        {
            targetList.SendMessage("AddItemWithObject", m_SubMissionList[i], SendMessageOptions.DontRequireReceiver);
        }
    }

    void ClearAllItemFromList()
    {
        if (targetList == null)
            targetList = this.gameObject;

        targetList.SendMessage("ClearItems", this.gameObject, SendMessageOptions.DontRequireReceiver);
    }
}
