/*
 * Drop behaviour for a coin box. The drop stages spawn 5 s effects, and landing starts the open
 * animation. At the open invoke it plays a coin sound and spawns the coin effect plus a label
 * showing coinValue that rises and then fades. At open finish it stores the container, and after
 * selfDestroyTime seconds PreCoinBoxFinish ends the method and destroys the coin effect, the
 * label, this object and the container.
 */
using UnityEngine;
using System.Collections;

public class CBDMethod_CoinBox : CBattleDroppingMethod
{
    public int coinValue;
    public float selfDestroyTime = 2f;
    public GameObject CoinValuePrefab;
    private GameObject coinValueSFX;
    private GameObject coinSFX;

    /// <summary>
    /// Shared with the _CoinLoop coroutine. It is set true to start the loop, and cleared either by
    /// the loop after one sound or by PreCoinBoxFinish.
    /// </summary>
    private bool coinLoopFlag;
    /// <summary>
    /// Minimum spacing between coin sounds, in seconds. coinSoundTime holds the earliest time the
    /// next one may play.
    /// </summary>
    private float coinSoundGap = 0.03300f;
    private float coinSoundTime;
    /// <summary>
    /// Set in OnOpenFinish and read by the delayed PreCoinBoxFinish, so that call must come after
    /// OnOpenFinish.
    /// </summary>
    private CBattleDroppingContainer used_container;

    public override void OnDropStart(CBattleDroppingContainer Sender)
    {
        if (Sender == null)
            return;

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

    public override void OnOpenInvoke(CBattleDroppingContainer Sender)
    {
        if (Sender == null)
            return;

        GameObject SFX = GetOpenSFX(OnAnimationSFXID.INVOKE);

        // The coin sound, coin effect and label only happen when the INVOKE open effect and the
        // manager both exist.
        if (SFX != null && DroppingManager != null)
        {
            coinLoopFlag = true;
            StartCoroutine(_CoinLoop());

            GameObject awakedSFX = null;

            if (!OnSelfSFX)
            {
                awakedSFX = DroppingManager.CreateSFX(SFX, Sender.transform.position);
            }
            else
            {
                // In the OnSelfSFX case only the AttachBonePosition on the effect's root is moved
                // onto the sender's bone. The layer is then copied from the sender.
                awakedSFX = GameObject.Instantiate(SFX) as GameObject;
                AttachBonePosition abp = awakedSFX.GetComponent<AttachBonePosition>();

                if (abp != null)
                {
                    abp.target = null;
                    Transform parent = abp.SearchHierarchyForBone(Sender.transform, abp.BoneName);
                    if (parent)
                    {
                        abp.transform.position = parent.position;
                    }
                }
                //If sender in UI layer, set awakedSFX to it
                GameUtility.SetLayerRecursively(awakedSFX, Sender.gameObject.layer);
            }

            coinSFX = awakedSFX;

            Vector3 pos = Sender.transform.position + new Vector3(0f, 0.2f);
            coinValueSFX = DroppingManager.CreateSFX(CoinValuePrefab, pos);
            // The Vector2 converts to a Vector3 with z set to 0.
            coinValueSFX.transform.localScale = new Vector2(32, 32);

            //Set text to coinValue
            UILabel label = coinValueSFX.GetComponent<UILabel>();
            if (label)
            {
                label.text = coinValue.ToString();
            }

            //Do animation
            Vector3 fromPos = coinValueSFX.transform.localPosition;
            // Zeroing x and z keeps only the label's local height, so it rises straight up 50
            // units. For example, local (12,5,3) starts at (0,5,0) and ends at (0,55,0).
            fromPos.x = 0;
            fromPos.z = 0;
            Vector3 toPos = fromPos + new Vector3(0f, 50f, 0f);
            TweenPosition tt = coinValueSFX.AddComponent<TweenPosition>();
            if (tt != null)
            {
                tt.method = UITweener.Method.EaseOut;
                tt.from = fromPos;
                tt.to = toPos;
                tt.Reset();
                tt.Play(true);
                tt.onFinished = _OnTweenPosFinish;
            }
        }
    }

    /// <summary>
    /// Runs after the rise and fades the label's alpha from 1 to 0 over 0.5 s. The label object
    /// itself is removed later in PreCoinBoxFinish.
    /// </summary>
    void _OnTweenPosFinish(UITweener tweener)
    {
        TweenAlpha ta = coinValueSFX.AddComponent<TweenAlpha>();
        if(ta != null)
        {
            ta.method = UITweener.Method.EaseOut;
            ta.from = 1f;
            ta.to = 0f;
            ta.duration = 0.5f;
            ta.Reset();
            ta.Play(true);
        }
    }

    IEnumerator _CoinLoop()
    {
        // coinSoundTime starts at 0, so the first frame plays the sound at once. The loop then
        // sets the next allowed time 0.033 s ahead and clears the flag, so each start plays one
        // sound and the coroutine exits at the next check.
        while(coinLoopFlag)
        {
            if (coinSoundTime < Time.time)
            {
                coinSoundTime = Time.time + coinSoundGap;
                CGameAudioManager.PlaySound("Coin_Sound");
                coinLoopFlag = false;
            }

            yield return null;            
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
            SF.timeToDestroy = 2f;
        }

        used_container = Sender;
        // Invoke finds the method by its name as a string, so renaming PreCoinBoxFinish stops the
        // cleanup without any compile error. The delay defaults to 2 s.
        Invoke("PreCoinBoxFinish", selfDestroyTime);
    }

    void PreCoinBoxFinish()
    {
        coinLoopFlag = false;
        // MethodFinish runs before the destroys. Unity's Destroy takes effect at the end of the
        // frame, so all four objects still exist during this call.
        MethodFinish();
        GameObject.Destroy(coinSFX);
        GameObject.Destroy(coinValueSFX);
        GameObject.Destroy(base.gameObject);
        GameObject.Destroy(used_container.gameObject);
    }
}
