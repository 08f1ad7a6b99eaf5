using UnityEngine;

// UI 文字管理: 重新显示画面下所有 StringLoader 的字串
public class UIStringManager : MonoBehaviour
{
    public void ShowAllLabelString()
    {
        foreach (StringLoader loader in GetComponentsInChildren<StringLoader>(true))
        {
            loader.ShowString();
        }
    }

    void OnDestroy()
    {
        MRelease.ClearAllObjectPoint(this);
    }
}
