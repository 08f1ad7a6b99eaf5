/*
 * Marks which invitation rewards are earned on the reward panel and closes the panel with a tween.
 * setRewardLabelColor first resets every slot through RewardIconInfo.InitIcon, then turns labels
 * green and shows the tick sprite for each slot that has been reached. OnOkClick shrinks the panel
 * and destroys it 0.2 seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Game;

public class InvitationRewordManager : MonoBehaviour {
	
	public GameObject tweenObject;
	public GameObject RewardInfo;
   	public ObjectStringManager stringManager;

	/// <summary>
	/// The dark green used for earned labels; InitIcon resets labels to black.
	/// </summary>
	private Color GetRewardLabelColor = new Color(0, 0.6f, 0, 1);	
	
	// Use this for initialization
	void Start () {
		stringManager.ShowStringContent();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	void OnOkClick()
	{
		StartCoroutine(PageLeaveFunction(0.2f));
	}
	
	
	public void setRewardLabelColor(int count)
	{		
		RewardInfo.GetComponent<RewardIconInfo>().InitIcon();
		// Any non-empty InvitationCodeUsed, such as the "finish" set by InvitationCodeManager,
		// earns slot 0, and level 15 or higher earns slot 5 as well.
		if(UIPlayerManager.Instance.SelfData.InvitationCodeUsed!=string.Empty)
		{
			RewardInfo.GetComponent<RewardIconInfo>().RewardLabelRef[0].color=GetRewardLabelColor;
			RewardInfo.GetComponent<RewardIconInfo>().RewardNikeRef[0].enabled=true;
			if(UIPlayerManager.Instance.SelfData.Level>14)
			{
				RewardInfo.GetComponent<RewardIconInfo>().RewardLabelRef[5].color=GetRewardLabelColor;
				RewardInfo.GetComponent<RewardIconInfo>().RewardNikeRef[5].enabled=true;
			}
		}
		
		// The count thresholds are cumulative, and each nested check also marks every lower slot:
		// more than 0 marks slot 1, more than 2 marks slot 2, more than 4 slot 3, more than 9 slot
		// 4, more than 14 slot 6, more than 19 slot 7, more than 24 slot 8 and more than 29 slot
		// 9. For example, a count of 12 marks slots 1 to 4, and -1 or 0 marks none.
		if(count>0)
		{
			RewardInfo.GetComponent<RewardIconInfo>().RewardLabelRef[1].color=GetRewardLabelColor;
			RewardInfo.GetComponent<RewardIconInfo>().RewardNikeRef[1].enabled=true;
			if(count>2)
			{
				RewardInfo.GetComponent<RewardIconInfo>().RewardLabelRef[2].color=GetRewardLabelColor;
				RewardInfo.GetComponent<RewardIconInfo>().RewardNikeRef[2].enabled=true;
				if(count>4)
				{
					RewardInfo.GetComponent<RewardIconInfo>().RewardLabelRef[3].color=GetRewardLabelColor;
					RewardInfo.GetComponent<RewardIconInfo>().RewardNikeRef[3].enabled=true;
					if(count>9)
					{
						RewardInfo.GetComponent<RewardIconInfo>().RewardLabelRef[4].color=GetRewardLabelColor;
						RewardInfo.GetComponent<RewardIconInfo>().RewardNikeRef[4].enabled=true;
						if(count>14)
						{
							RewardInfo.GetComponent<RewardIconInfo>().RewardLabelRef[6].color=GetRewardLabelColor;
							RewardInfo.GetComponent<RewardIconInfo>().RewardNikeRef[6].enabled=true;
							if(count>19)
							{
								RewardInfo.GetComponent<RewardIconInfo>().RewardLabelRef[7].color=GetRewardLabelColor;
								RewardInfo.GetComponent<RewardIconInfo>().RewardNikeRef[7].enabled=true;
								if(count>24)
								{
									RewardInfo.GetComponent<RewardIconInfo>().RewardLabelRef[8].color=GetRewardLabelColor;
									RewardInfo.GetComponent<RewardIconInfo>().RewardNikeRef[8].enabled=true;
									if(count>29)
									{
										RewardInfo.GetComponent<RewardIconInfo>().RewardLabelRef[9].color=GetRewardLabelColor;
										RewardInfo.GetComponent<RewardIconInfo>().RewardNikeRef[9].enabled=true;
									}
								}
							}
						}
					}
				}
			}
		}
	}
	
	private IEnumerator PageLeaveFunction(float waitSec)
    {
        TweenScale tween = tweenObject.GetComponent<TweenScale>();
        // The wait and the Destroy sit inside this check, so without a TweenScale on tweenObject
        // the panel is not destroyed.
        if (tween != null)
        {
			tween.Play(false);
        	yield return new WaitForSeconds(waitSec);
            Destroy(this.gameObject);
        }
    }
	
}
