/*
 * Shows a description popup while this object is pressed. Start adds windowref as a hidden child
 * once. On press, the popup title comes from the StringLoader's stringID under rewardInfo, and the
 * description comes from InvitationRewardData at stringID + 20. For example, stringID 100 looks up
 * key 120. On release the popup hides again.
 */
using UnityEngine;
using Game;

public class InvitationPress : MonoBehaviour {

    public GameObject windowref;
	public GameObject rewardInfo;
    private GameObject thisPanel;
    
	// Use this for initialization
	void Start () {
		thisPanel = NGUITools.AddChild(this.gameObject,windowref);
		thisPanel.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnPress(bool isPress)
	{
		if(isPress)
		{
			thisPanel.SetActive(true);
			StringLoader loader=rewardInfo.GetComponentInChildren<StringLoader>();
			thisPanel.GetComponent<InvitationDescript>().title.text=StaticData.Instance.FindString(loader.stringID);
			// If the key is missing, the description keeps whatever text it had before.
			if(StaticData.Instance.InvitationRewardData.ContainsKey(loader.stringID+20))
			{
				InvitationReward invitationReward = StaticData.Instance.InvitationRewardData[loader.stringID+20];
				thisPanel.GetComponent<InvitationDescript>().Descript.text=StaticData.Instance.FindString(invitationReward.RewardContent);
			}
		}else{
			thisPanel.SetActive(false);
		}
				
	}
}
