using UnityEngine;

// 特效物件自我销毁: 加上后 timeToDestroy 秒后由 selfDestroy.Kill() 销毁所在物件
// timeToStopEmit 是销毁前停止粒子发射的时间 (引擎 stand-in 没有粒子组件, 这里只保存数值)
public class SelfDestroy : selfDestroy
{
    public float timeToDestroy = 1f;
    public float timeToStopEmit = 0f;

    void Start()
    {
        Invoke("Kill", timeToDestroy);
    }
}
