/*
 * Remembers the card picked in a warehouse list and relays removal requests by Unity SendMessage.
 * OnCardSelect stores an "index_name" key and the matching entry of uiplayerManager.CardList;
 * OnCardImportant and OnCardCancel, called by message name, need that key set first.
 */
using UnityEngine;

public class WarehouseInfoManager : MonoBehaviour 
{
	public UIPlayerManager uiplayerManager;
	public GameObject messageReciver;
	public GameObject itemTable;
	
	Game.Card m_CardSelected;
	string m_itemName;
	
	// Use this for initialization
	void Start () 
	{
		
	}
	
	void OnDestroy()
	{
		MRelease.ClearAllObjectPoint(this);
	}
	
	public void OnCardSelect(int index,string cardName)
	{
		m_itemName = index.ToString()+'_'+cardName;
		m_CardSelected= uiplayerManager.CardList[index];
		ShowCardInfo();
		Debug.Log("On Card Select!");
	}
	
	public void OnCardRemove(int index, string cardName)
	{
		Debug.Log("On Card Remove!");
	}
	
	void OnCardImportant()
	{
		// Only the first field is parsed, so index 3 with name "A_B" gives key "3_A_B" and still
		// yields row 3 of itemTable.
		string[] str = m_itemName.Split('_');
		GameObject item = itemTable.transform.GetChild(int.Parse(str[0])).gameObject;
		
		item.SendMessage("ShowStaterIcon",this.gameObject, SendMessageOptions.DontRequireReceiver);
		messageReciver.SendMessage("CardRemove",m_itemName,SendMessageOptions.DontRequireReceiver);
	}
	
	void OnCardCancel()
	{
		messageReciver.SendMessage("CardRemove",m_itemName,SendMessageOptions.DontRequireReceiver);
	}
	
	void ShowCardInfo()
	{
		
	}
}
