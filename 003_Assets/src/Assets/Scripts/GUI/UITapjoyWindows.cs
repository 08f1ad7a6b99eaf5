using UnityEngine;

// Tapjoy 广告视窗: 进入主画面时以玩家帐号显示 Tapjoy 广告
public class UITapjoyWindows : MonoBehaviour
{
    public void StartTapjoyPage()
    {
        TapjoyPlugin.SetUserID(ServerAssist.Instance.GameAdaptor.SelfData.AccountID);
        ITapjoyAD.DisplayAD(TapjoyADStyle.UIController);
    }
}
