/*
 * Fills a stage list when its page is shown. It asks the manager object for missions, using the
 * method named in requireFunction, then clears targetList and sends it one AddItemWithObject
 * message per mission. A stage item reported back through ReciveStageItem has its ID read from its
 * object name and sent to the manager under reciveSageFunction.
 */
using UnityEngine;
using Definition;
using System.Collections.Generic;

public class StageListManager : MonoBehaviour {

	public GameObject manager;
	public GameObject targetList;
	public string requireFunction;
	public string reciveSageFunction;
	
	private List<MissionEventManager.MissionInfo> m_MissionList;

	// Use this for initialization
	void Start () {
	
	}
	
	void OnDestroy()
	{
		MRelease.ClearAllObjectPoint(this);
	}

	void OnPageShow()
	{
		// SendMessage runs the receiver at once, so a list the manager hands back through
		// SetMissionList is in place before the items are rebuilt.
		manager.SendMessage(requireFunction, this, SendMessageOptions.DontRequireReceiver);
		ClearAllItemFromList();
		AddItemToList();
	}
	
	/// <param name="missionList">Mission list.</param>
	void SetMissionList(List<MissionEventManager.MissionInfo> missionList)
	{
		m_MissionList = missionList;
	}
	
	void SendStageIDOnSelect(int stageIDOnSelect)
	{
		manager.SendMessage(reciveSageFunction, stageIDOnSelect, SendMessageOptions.DontRequireReceiver);
	}
	
	void ReciveStageItem(GameObject stageItem)
	{
		// Expects names such as "Stage_12", where the part after the first underscore is parsed to
		// give 12. A name with no underscore, or with a non-number in that part, throws.
		string[] namePart = stageItem.name.Split('_');
		SendStageIDOnSelect(int.Parse(namePart[1]));
	}
	
	void AddItemToList()
	{
		if (targetList == null)
		{
			targetList = gameObject;
		}
		
		for (int i = 0; i < m_MissionList.Count; i++)
		{
			targetList.SendMessage("AddItemWithObject", m_MissionList[i],SendMessageOptions.DontRequireReceiver);
		}
		
	}
	
	void ClearAllItemFromList()
	{
		if (targetList == null)
		{
			targetList = gameObject;
		}
		
		targetList.SendMessage("ClearItems", gameObject, SendMessageOptions.DontRequireReceiver);
	}
}
