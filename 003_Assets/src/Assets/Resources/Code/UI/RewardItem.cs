/*
 * Fills one reward cell: a card ID label and an item sprite that is shown with a given sprite name
 * or hidden.
 */
using UnityEngine;

public class RewardItem : MonoBehaviour {

	public GameObject cardIDLabel;
	public UISprite itemSprite;
	// Use this for initialization
	void Start () {
	
	}
	
	void OnDestroy()
	{
		MRelease.ClearAllObjectPoint(this);
	}
	
	/// <param name="cardID">Card I.</param>
	public void ShowCardID(int cardID)
	{
		UILabel tempLabel = cardIDLabel.GetComponent<UILabel>();
		tempLabel.text = cardID.ToString();
		// An ID of 0 shows an empty label instead of "0".
		if (cardID == 0)
		{
			tempLabel.text = string.Empty;
		}
	}
	
	public void ShowSprite(string spriteName)
	{
		itemSprite.enabled = true;
		itemSprite.spriteName = spriteName;
	}
	
	public void HideSprite()
	{
		itemSprite.enabled = false;
	}
}
