using UnityEngine;
using System.Collections.Generic;

// 本地推播通知: 记录已排程的通知种类 (没有装置时只保留排程记录)
public static class LocalNotificationManager
{
    public enum NotificationType
    {
        Stamina,    // 体力回满
        Activity,   // 活动
        DailyGift,  // 每日登入奖励
        NoLogin,    // 太久没有登入
    }

    static List<NotificationType> m_Scheduled = new List<NotificationType>();

    public static void PushNotificationByType(NotificationType type)
    {
        if (m_Scheduled.Contains(type))
            return;
        m_Scheduled.Add(type);
        Debug.Log("LocalNotification push : " + type);
    }

    public static void CancelNotificationByType(NotificationType type)
    {
        if (m_Scheduled.Remove(type))
            Debug.Log("LocalNotification cancel : " + type);
    }

    public static void CancelAllNotification()
    {
        m_Scheduled.Clear();
        Debug.Log("LocalNotification cancel all");
    }
}
