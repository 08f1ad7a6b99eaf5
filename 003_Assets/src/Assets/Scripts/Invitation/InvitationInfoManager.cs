/*
 * Holds a member count given through SetMemberCount and uses it to build the reward panel.
 * ShowRewardInfo adds RewardInfoRef as a sibling under this object's parent, places it at z -400
 * and passes the count on to InvitationRewordManager.setRewardLabelColor. While MemberCount is
 * still -1, no count-based reward is marked.
 */
using UnityEngine;
using Game;

public class InvitationInfoManager : MonoBehaviour {
	
    public delegate void setRewardLabelColor(int count);
	
	public GameObject BackBtnRef;
	public GameObject RewardInfoRef;
	public UITexture CardTexture;
	public UILabel sInviteCodeRef;
	public UILabel iInvitePlayerCountsRef;
	public int MemberCount = -1;
	private GameObject m_RewardInfoRef;

	public ObjectStringManager stringManager;
    
    private InvitationInfoManager.setRewardLabelColor OnsetRewardLabelColor;
	// Use this for initialization
	void Start () {
		stringManager.ShowStringContent();
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public void SetMemberCount(int count)
	{
		MemberCount = count;
	}
	
	private void ShowRewardInfo()
	{
		m_RewardInfoRef = NGUITools.AddChild(gameObject.transform.parent.gameObject, RewardInfoRef);
		m_RewardInfoRef.transform.localPosition = new Vector3(0,0,  -400);
		m_RewardInfoRef.GetComponent<InvitationRewordManager>().setRewardLabelColor(MemberCount);	
	}
}
