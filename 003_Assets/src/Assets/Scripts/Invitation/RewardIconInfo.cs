/*
 * Sets up the ten slots of the invitation reward panel. InitIcon hides every head icon, sets every
 * label to black and hides every tick sprite, then fills slots 0 to 4 and 5 to 9 in the same
 * pattern: the same two item codes followed by card 415 in the first row and card 416 in the
 * second. InvitationRewordManager calls InitIcon before it marks earned slots.
 */
using System.Collections.Generic;
using UnityEngine;
using Game;

public class RewardIconInfo : MonoBehaviour {
	public List<SPHeadIcon> RewardIconInfoRef;
	public List<UILabel> RewardLabelRef;
	public List<UISprite> RewardNikeRef;
	// Use this for initialization
	void Start () {
		
	}
	public void InitIcon()
	{
		CardInfo cardInfo;
		// The reset runs over RewardIconInfoRef.Count, so the label and tick lists must have at
		// least that many entries, and the fixed fill that follows needs ten of each.
		for(int i=0;i<RewardIconInfoRef.Count;i++)
		{
			RewardIconInfoRef[i].HideCardHeadIcon();
			RewardLabelRef[i].color=Color.black;
			RewardNikeRef[i].enabled=false;
		}
		cardInfo = StaticData.Instance.FindCardInfo(415);
		RewardIconInfoRef[0].ShowAsItem("900721");
		RewardIconInfoRef[1].ShowAsItem("900711");
		RewardIconInfoRef[2].ShowAsItem("900711");
		RewardIconInfoRef[3].ShowAsItem("900711");
		RewardIconInfoRef[4].ShowAsItem(cardInfo);
		
		cardInfo = StaticData.Instance.FindCardInfo(416);
		RewardIconInfoRef[5].ShowAsItem("900721");
		RewardIconInfoRef[6].ShowAsItem("900711");
		RewardIconInfoRef[7].ShowAsItem("900711");
		RewardIconInfoRef[8].ShowAsItem("900711");
		RewardIconInfoRef[9].ShowAsItem(cardInfo);
		
	}
}
