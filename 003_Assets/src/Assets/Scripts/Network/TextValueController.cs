using UnityEngine;

// 文字数值显示: 把字串或数字显示在 Value 物件的 UILabel 上 (等待页面提示, 状态栏数值等)
public class TextValueController : MonoBehaviour
{
    public GameObject Value = null;          // 显示数值的 label 物件
    public GameObject PercentValue = null;   // 显示百分比的 label 物件 (可不设)

    UILabel _GetLabel(GameObject target)
    {
        if (target != null)
            return target.GetComponent<UILabel>();
        return null;
    }

    public void SetValue(string value)
    {
        UILabel label = _GetLabel(Value);
        if (label != null)
            label.text = value;
    }

    public void SetValue(int value)
    {
        SetValue(value.ToString());
    }

    public string GetCurrentTextValue()
    {
        UILabel label = _GetLabel(Value);
        if (label != null)
            return label.text;
        return string.Empty;
    }

    public void SetPercent(int percent)
    {
        UILabel label = _GetLabel(PercentValue);
        if (label != null)
            label.text = percent.ToString() + "%";
    }

    void OnDestroy()
    {
        MRelease.ClearAllObjectPoint(this);
    }
}
