/*
 * Fills the player reward panel with the experience and coin amounts, each after its string-table
 * label, and shows the level-up sprite only when isLVUp is true.
 */
using UnityEngine;
using Game;

public class ExplorePlayerInfo : MonoBehaviour
{

	public GameObject moneyInfo;
	public GameObject expIngo;	
	public GameObject lvUpSprite;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	void OnDestroy ()
	{
		MRelease.ClearAllObjectPoint(this);
	}
	
	public void ShowExplorePlayerInfo (int moneyReward, int expReward, bool isLVUp)
	{
		string title = StaticData.Instance.FindString(220);
		expIngo.GetComponent<UILabel>().text = title + expReward;
		title = StaticData.Instance.FindString(221);
		moneyInfo.GetComponent<UILabel>().text = title + moneyReward;
		// The sprite component is toggled instead of its object, so only the sprite is hidden.
		lvUpSprite.GetComponent<UISprite>().enabled = isLVUp;
	}
}
