/*
 * Relays one selected card to manager: depending on recive, reciveFunction gets either the card's
 * ID, read from its CardStaterButton, or the card GameObject itself; no selection state is kept.
 */
using UnityEngine;

public class SingleCardSelectManager : MonoBehaviour {
	public GameObject manager;
	public string reciveFunction;
	
	public reciveType recive;
	
	public enum reciveType
	{
		cardID,
		item
	}

	// Use this for initialization
	void Start () { }

	void OnDestroy()
	{
		MRelease.ClearAllObjectPoint(this);
	}

	void OnCardSelect (GameObject item)
	{
		CardStaterButton statr = item.GetComponent<CardStaterButton>();
		
		if(recive == reciveType.cardID)
		{
			manager.SendMessage(reciveFunction, statr.ItemInfo.card.ID, SendMessageOptions.DontRequireReceiver);
		}
		else if(recive == reciveType.item)
		{
			manager.SendMessage(reciveFunction, item, SendMessageOptions.DontRequireReceiver);
		}
	}
}
