using UnityEngine;

/// <summary>
/// Base of the battle loot-drop methods (bell, box, coin box, coin), kept on a prefab with the drop item,
/// its animation clips (drop, wait, open) and SFX. CBattleDroppingManager clones the method for each drop and
/// routes the container's animation events to the On* handlers. By default each event shows its SFX, the drop
/// is opened when it has landed, and when it is open the collecting SFX flies to CollectingPos; then the method finishes.
/// </summary>
public class CBattleDroppingMethod : MonoBehaviour
{
    public CBattleDroppingManager DroppingManager = null;
    public CBattleDroppingContainer DroppingContainer = null;
    public GameObject DropItemPrefab = null;
    public AnimationClip[] AnimationClips = null;
    // SFX of the drop and open animations, indexed by OnAnimationSFXID (START, INVOKE, FINISH); any may be null.
    public GameObject[] DropSFX = new GameObject[3];
    public GameObject[] OpenSFX = new GameObject[3];
    public GameObject CollectingSFX = null;
    public Vector3 CollectingPos = Vector3.zero;
    // Open SFX is placed on the drop item itself instead of the GUI.
    public bool OnSelfSFX = false;
    public float invokeDropTime = 0f;
    public float invokeOpenTime = 0f;

    private const float SFXLifeTime = 5f;

    void OnDestroy()
    {
        MRelease.ClearAllObjectPoint(this);
    }

    public GameObject GetDropSFX(OnAnimationSFXID id)
    {
        return _GetSFX(DropSFX, id);
    }
    public GameObject GetOpenSFX(OnAnimationSFXID id)
    {
        return _GetSFX(OpenSFX, id);
    }

    public virtual void OnDropStart(CBattleDroppingContainer Sender)
    {
        _ShowSFX(GetDropSFX(OnAnimationSFXID.START), Sender);
    }
    public virtual void OnDropInvoke(CBattleDroppingContainer Sender)
    {
        _ShowSFX(GetDropSFX(OnAnimationSFXID.INVOKE), Sender);
    }
    public virtual void OnDropFinish(CBattleDroppingContainer Sender)
    {
        _ShowSFX(GetDropSFX(OnAnimationSFXID.FINISH), Sender);
        if (Sender != null)
            Sender.PlayOpen();
    }
    public virtual void OnOpenStart(CBattleDroppingContainer Sender)
    {
        _ShowSFX(GetOpenSFX(OnAnimationSFXID.START), Sender);
    }
    public virtual void OnOpenInvoke(CBattleDroppingContainer Sender)
    {
        _ShowSFX(GetOpenSFX(OnAnimationSFXID.INVOKE), Sender);
    }
    public virtual void OnOpenFinish(CBattleDroppingContainer Sender)
    {
        if (Sender == null)
            return;

        _ShowSFX(GetOpenSFX(OnAnimationSFXID.FINISH), Sender);
        OnCollecting(Sender);
        GameObject.Destroy(Sender.gameObject);
    }

    protected virtual void OnCollecting(CBattleDroppingContainer Sender)
    {
        if (Sender == null)
            return;

        GameObject curSFXObj = null;
        if (CollectingSFX != null && DroppingManager != null)
            curSFXObj = DroppingManager.CreateSFX(CollectingSFX, Sender.transform.position);
        if (curSFXObj == null)
        {
            MethodFinish();
            return;
        }

        TweenPosition tp = curSFXObj.AddComponent<TweenPosition>();
        tp.duration = 2.0f;
        tp.from = curSFXObj.transform.localPosition;
        tp.to = CollectingPos;
        tp.method = UITweener.Method.EaseOut;
        tp.Reset();
        tp.Play(true);
        tp.onFinished = PreMethodFinish;
    }

    // The collecting SFX has arrived: remove it and finish.
    public void PreMethodFinish(UITweener Sender)
    {
        if (Sender != null)
            GameObject.Destroy(Sender.gameObject);
        MethodFinish();
    }

    // Tells the manager that this drop is collected (it destroys the method).
    public void MethodFinish()
    {
        if (DroppingManager != null)
            DroppingManager.OnMethodFinish(this);
    }

    private GameObject _GetSFX(GameObject[] list, OnAnimationSFXID id)
    {
        if (list == null || (int)id >= list.Length)
            return null;
        return list[(int)id];
    }

    private void _ShowSFX(GameObject SFX, CBattleDroppingContainer Sender)
    {
        if (SFX == null || Sender == null || DroppingManager == null)
            return;

        GameObject awakedSFX = DroppingManager.CreateSFX(SFX, Sender.transform.position);
        SelfDestroy SF = awakedSFX.AddComponent<SelfDestroy>();
        SF.timeToDestroy = SFXLifeTime;
    }
}
