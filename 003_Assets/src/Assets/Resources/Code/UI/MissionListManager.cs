/*
 * Bridges a list view and a manager object chosen in the Inspector. When the page is shown, it
 * asks the manager to supply items through the message named in requireFunction. The list is then
 * filled from a stored mission list or one object at a time. Selections go back to the manager
 * through the message named in reciveSageFunction.
 */
using UnityEngine;
using Definition;
using System.Collections;
using Game;

public class MissionListManager : MonoBehaviour {

	public GameObject manager;
	public ListManager targetList;
	public string requireFunction;
	public string reciveSageFunction;
	
	public GameObject titleLabel;
	public GameObject titleLabelShadow;
	
	private System.Collections.ArrayList m_MissionList;
	
	
	// Use this for initialization
	void Start () {
	
	}
	
	void OnDestroy()
	{
		MRelease.ClearAllObjectPoint(this);
	}
	
	void OnPageShow()
	{
		// Passes itself so the manager can call back into this component.
		manager.SendMessage(requireFunction, this, SendMessageOptions.DontRequireReceiver);
	}
	
	/// <param name="missionList">Mission list.</param>
	void SetMissionList(ArrayList missionList)
	{
		m_MissionList = missionList;
	}
	
	void SendIDOnSelect(int IDOnSelect)
	{
		// Both selection paths use the same message name, carrying either an ID or the item
		// object.
		manager.SendMessage(reciveSageFunction, IDOnSelect, SendMessageOptions.DontRequireReceiver);
	}
	
	void ReciveItem(GameObject Item)
	{
		string[] namePart = Item.name.Split('_');
		manager.SendMessage(reciveSageFunction, Item, SendMessageOptions.DontRequireReceiver);
	}
	
	void AddItemToList()
	{
		
		if (targetList != null)
		{
			// SetMissionList must have run first; entries are added in order without clearing what
			// the list already holds.
			for (int i = 0; i < m_MissionList.Count; i++)
			{
				
				targetList.AddItemWithObject(m_MissionList[i]);
			}
		}
		
	}
	
	/// <param name="itemObject">Item object.</param>
	public void AddObjectItemToList(object itemObject)
	{
		if (targetList != null)
		{
				
				targetList.AddItemWithObject(itemObject);
		}
	}
	
	public void ClearAllItemFromList()
	{
		// Requires targetList to be assigned; the add methods skip quietly when it is not.
		targetList.ClearListItems();
	}
	
	
	void SetTitleLabel(LevelGroupInfo levelGroupInfo)
	{
		// The same text goes to the label and its shadow; nothing changes if either label or the
		// info is missing.
		if (titleLabel != null && titleLabelShadow != null && levelGroupInfo != null)
		{
			UILabel tempText = titleLabel.GetComponent<UILabel>();
			tempText.text = StaticData.Instance.FindString(levelGroupInfo.m_NameStringID);
			tempText = titleLabelShadow.GetComponent<UILabel>();
			tempText.text = StaticData.Instance.FindString(levelGroupInfo.m_NameStringID);
		}
		
	}
	
	public void SetListTitle(string titleText)
	{
		if (titleLabel != null && titleLabelShadow != null)
		{
			UILabel tempText = titleLabel.GetComponent<UILabel>();
			tempText.text = titleText;
			tempText = titleLabelShadow.GetComponent<UILabel>();
			tempText.text = titleText;
		}
	}
	
}
