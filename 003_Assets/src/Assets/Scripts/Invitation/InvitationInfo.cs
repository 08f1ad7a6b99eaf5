/// <summary>
/// Plain field holder; strings start empty, every integer starts at -1 until assigned.
/// </summary>
public class InvitationInfo {
	
	public string Reward_Name = string.Empty;
	public string Reward_Tip = string.Empty;
	public int Reward_Coin = -1;
	public int Reward_Money = -1;
	public int Reward_Character = -1;
	public int LV = -1;
	public int Invite_People = -1;
}
