using UnityEngine;

// UI 背景画面 (UIManager 持有的背景物件组件)
public class UIBackgroundManager : MonoBehaviour
{
}
