using UnityEngine;

// 系统画面的页面管理: 开关挡住点击的 blocker; 页面离开 (LeaveFunction) 时通知 OnPageOut
public class SystemPageManager : UIPageManager
{
    public delegate void PageOutEvent();
    public PageOutEvent OnPageOut;

    public void EnableBlocker(bool enable)
    {
        if (enable)
            ShowClickPreventer();
        else
            HideClickPreventer();
    }

    void LeaveFunction()
    {
        if (OnPageOut != null)
            OnPageOut();
    }
}
