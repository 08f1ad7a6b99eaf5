/*
 * Plays a page's title and menu-button tweens forward or reversed, giving every tween the shared
 * TitleLeftMoveTime as its duration. Forward play staggers the buttons by their index, while
 * reversed play starts them all together.
 */
using UnityEngine;
using System.Collections.Generic;

// 页面进出场动画: 标题左移进场, 菜单按钮依序飞入; 离场时全部倒播. 时间常数各页面共用
public class UIAnimationControler : MonoBehaviour
{
    public static float TitleLeftMoveTime = 0.3f;    // 标题移动时间 (页面离场时等待这么久再销毁)
    public static float PageDurationTime = 0.3f;     // 弹出页面缩放时间
    public static float MenuBtnIntervalTime = 0.05f; // 菜单按钮依序飞入的间隔

    public GameObject title = null;                             // 标题 (挂 UITweener)
    public List<GameObject> menuBtns = new List<GameObject>();  // 菜单按钮 (各挂 UITweener)

    public void PlayUIAnimation(bool forward)
    {
        PlayTitleAnimation(forward);
        PlayMenuBtns(forward);
    }

    public void PlayTitleAnimation(bool forward)
    {
        _PlayTweens(title, forward, 0f);
    }

    public void PlayMenuBtns(bool forward)
    {
        if (menuBtns == null)
            return;

        for (int i = 0; i < menuBtns.Count; i++)
        {
            // Forward delays grow with the index: with the default 0.05, the button at index 3
            // starts 0.15 seconds in. Reversed, every button starts at once.
            _PlayTweens(menuBtns[i], forward, forward ? i * MenuBtnIntervalTime : 0f);
        }
    }

    void _PlayTweens(GameObject target, bool forward, float delay)
    {
        if (target == null)
            return;

        foreach (UITweener tween in target.GetComponents<UITweener>())
        {
            // Overwrites each tween's own duration and delay, so values set on the component are
            // replaced.
            tween.duration = TitleLeftMoveTime;
            tween.delay = delay;
            tween.Play(forward);
        }
    }

    void OnDestroy()
    {
        MRelease.ClearAllObjectPoint(this);
    }
}
