// Page indices of the contact page's UIPageManagerControl (UIContactMainControl.ShowFriendPage / ShowInviterPage)
public enum EUIFriendPageManager
{
	UIFriendPageManager = 0,
	UIInviterPageManager = 1,
}
