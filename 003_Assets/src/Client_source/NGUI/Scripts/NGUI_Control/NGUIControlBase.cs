/*
 * Base for NGUI controls that turns Unity's Start and Update into the virtual hooks OnControlStart
 * and OnControlUpdate. Per-frame calls can be switched off through ControlUpdateEnabled. The
 * control also stores a language tag that OnLocalization checks against.
 */
using UnityEngine;

public class NGUIControlBase : MonoBehaviour {

    public NGUIControlBase ParentControl;
    /// <summary>
    /// When false, Update skips OnControlUpdate; Unity keeps calling Update itself.
    /// </summary>
    protected bool m_bEnableUpdate = true;
    protected string m_sLocalizeLanguage = string.Empty;

    public bool ControlUpdateEnabled
    {
        get { return m_bEnableUpdate; }
        set { m_bEnableUpdate = value; }
    }

    public string ControlLanguage
    {
        get { return m_sLocalizeLanguage; }
        set { m_sLocalizeLanguage = value; }
    }

    void Start()
    {
        OnControlStart();
    }

    void Update()
    {
        if (m_bEnableUpdate)
        {
            OnControlUpdate();
        }
    }

    //DestroyManager
    void OnDestroy()
    {
        MRelease.ClearAllObjectPoint(this);
    }

    /// <summary>
    /// 瞬間呼叫，開始正常更新物件前！
    /// </summary>
    protected virtual void OnControlStart()
    {
        
    }

    /// <summary>
    /// 自己的Update()
    /// </summary>
    protected virtual void OnControlUpdate()
    {

    }

    /// <summary>
    /// 控制語言。
    /// </summary>
    public virtual void OnLocalization(NGUIControlLocalization localization)
    {
        if (localization == null)
            return ;
        // The base returns early for a null argument or an unchanged language and does nothing
        // else; ControlLanguage is not changed here.
        if (localization.CurrentLanguage == ControlLanguage)
        {
            // no need to redo same language
            return ;
        }
    }
}
