/*
 * Keeps one persistent object that, in the LateUpdate after ForceReload is set, asks each found
 * UILabel's dynamic font to load the characters of its current text. Instance creates the object
 * on first use, and OnDestroy clears it so a later access makes a new one.
 */
using UnityEngine;

namespace ProjectCommon
{
    // 字型需求监控 (单例): ForceReload 设为 true 后, 下一帧把画面上所有 UILabel 的文字向其动态字型重新要求载入字元
    public class MonitorFontRequire : MonoBehaviour
    {
        static MonitorFontRequire m_Instance = null;

        public static MonitorFontRequire Instance
        {
            get
            {
                if (m_Instance == null)
                {
                    GameObject go = new GameObject("_MonitorFontRequire");
                    DontDestroyOnLoad(go);
                    m_Instance = go.AddComponent<MonitorFontRequire>();
                }
                return m_Instance;
            }
        }

        public bool ForceReload = false;

        void LateUpdate()
        {
            if (!ForceReload)
                return;

            // Cleared before the scan, so one request does one pass.
            ForceReload = false;
            foreach (UILabel label in FindObjectsOfType(typeof(UILabel)))
            {
                if (label.font != null && label.font.dynamicFont != null)
                    label.font.dynamicFont.RequestCharactersInTexture(label.text);
            }
        }

        void OnDestroy()
        {
            if (m_Instance == this)
                m_Instance = null;
        }
    }
}
