/*
 * Drop behaviour for a carton item. Every drop and open stage spawns its effect at the container
 * with a 5 s self-destruct. Landing starts the open animation, the open invoke starts collecting
 * and the open finish destroys the container. Collecting chains two moves on one TweenPosition: a
 * 1 s rise, then a 3 s move to CollectingPos, after which PreMethodFinish runs.
 */
using UnityEngine;

public class CBDMethod_Carton : CBattleDroppingMethod
{

    public override void OnDropStart(CBattleDroppingContainer Sender)
    {
        if (Sender == null)
            return;

        // Each hook skips its effect when either the effect or DroppingManager is missing. Later
        // steps such as PlayOpen or Destroy still happen.
        GameObject SFX = GetDropSFX(OnAnimationSFXID.START);
        if (SFX != null && DroppingManager != null)
        {
            GameObject awakedSFX = DroppingManager.CreateSFX(SFX, Sender.transform.position);
            SelfDestroy SF = awakedSFX.AddComponent<SelfDestroy>();
            SF.timeToDestroy = 5;
        }
    }
    public override void OnDropFinish(CBattleDroppingContainer Sender)
    {
        if (Sender == null)
            return;

        GameObject SFX = GetDropSFX(OnAnimationSFXID.FINISH);
        if (SFX != null && DroppingManager != null)
        {
            GameObject awakedSFX = DroppingManager.CreateSFX(SFX, Sender.transform.position);
            SelfDestroy SF = awakedSFX.AddComponent<SelfDestroy>();
            SF.timeToDestroy = 5;
        }

        // Landing is what moves the container into its open stage.
        Sender.PlayOpen();
    }
    public override void OnDropInvoke(CBattleDroppingContainer Sender)
    {
        if (Sender == null)
            return;

        GameObject SFX = GetDropSFX(OnAnimationSFXID.INVOKE);
        if (SFX != null && DroppingManager != null)
        {
            GameObject awakedSFX = DroppingManager.CreateSFX(SFX, Sender.transform.position);
            SelfDestroy SF = awakedSFX.AddComponent<SelfDestroy>();
            SF.timeToDestroy = 5;
        }
    }

    public override void OnOpenStart(CBattleDroppingContainer Sender)
    {
        if (Sender == null)
            return;

        GameObject SFX = GetOpenSFX(OnAnimationSFXID.START);
        if (SFX != null && DroppingManager != null)
        {
            GameObject awakedSFX = DroppingManager.CreateSFX(SFX, Sender.transform.position);
            SelfDestroy SF = awakedSFX.AddComponent<SelfDestroy>();
            SF.timeToDestroy = 5;
        }
    }

    public override void OnOpenFinish(CBattleDroppingContainer Sender)
    {
        if (Sender == null)
            return;

        GameObject SFX = GetOpenSFX(OnAnimationSFXID.FINISH);
        if (SFX != null && DroppingManager != null)
        {
            GameObject awakedSFX = DroppingManager.CreateSFX(SFX, Sender.transform.position);
            SelfDestroy SF = awakedSFX.AddComponent<SelfDestroy>();
            SF.timeToDestroy = 5;
        }
        // The finish effect is spawned before the container goes, and it carries its own 5 s
        // lifetime, so it outlives the container.
        GameObject.Destroy(Sender.gameObject);
    }

    public override void OnOpenInvoke(CBattleDroppingContainer Sender)
    {
        if (Sender == null)
            return;

        OnCollecting(Sender);
    }

    protected override void OnCollecting(CBattleDroppingContainer Sender)
    {
        if (Sender == null)
            return;

        GameObject SFX = CollectingSFX;
        if (SFX != null)
        {
            // The spawn point is 0.2 world units above the container. The first tween then lifts
            // it 50 local units over 1 s, for example from (0,0,0) to (0,50,0).
            Vector3 pos = Sender.transform.position + new Vector3(0f, 0.2f);
            GameObject curObj = DroppingManager.CreateSFX(SFX, pos);

            if (curObj != null)
            {
                TweenPosition tp = curObj.AddComponent<TweenPosition>();
                tp.duration = 1.0f;
                tp.from = curObj.transform.localPosition;
                tp.to = tp.from + new Vector3(0f, 50f, 0f);
                tp.method = UITweener.Method.EaseInOut;
                tp.Reset();
                tp.Play(true);
                tp.onFinished = PreMethodFinish1;
            }
        }
    }

    /// <summary>
    /// Reuses the finished tween instead of adding a second component. If the sender is not a
    /// TweenPosition, it skips the second move and goes straight to PreMethodFinish.
    /// </summary>
    private void PreMethodFinish1(UITweener Sender)
    {
        if (Sender == null)
            return;

        TweenPosition tpt = (Sender as TweenPosition);
        if (tpt == null)
        {
            PreMethodFinish(Sender);
            return;
        }

        tpt.duration = 3.0f;
        // The second leg starts from where the first ended, read from the cached transform, so it
        // continues without a jump.
        tpt.from = tpt.cachedTransform.localPosition;
        tpt.to = CollectingPos;
        tpt.method = UITweener.Method.EaseInOut;
        tpt.Reset();
        tpt.Play(true);
        tpt.onFinished = PreMethodFinish;
    }
}
