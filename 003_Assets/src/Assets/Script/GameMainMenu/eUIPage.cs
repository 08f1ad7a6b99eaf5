// OtherListManager 的 UIPageManager.Pages 页面编号 (Pages[0] 是好友/邀请者页面, 信件页面接在其后)
public enum eUIPage
{
    Mail = 1,
}
