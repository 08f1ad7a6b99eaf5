/*
 * Drop behaviour for a bell item. The reference object is doubled in size when the drop starts,
 * and the open animation starts once the drop lands. When opening finishes, a sound and effect
 * play, a collecting effect moves toward CollectingPos and the container is destroyed.
 * storedWorldPosition carries the bone position found in OnOpenFinish over to OnCollecting.
 */
using UnityEngine;

public class CBDMethod_Bell : CBattleDroppingMethod
{
    /// <summary>
    /// Set only when OnOpenFinish, in the OnSelfSFX path, finds a matching bone. Otherwise
    /// OnCollecting uses whatever value it last held, starting at Vector3.zero.
    /// </summary>
    Vector3 storedWorldPosition = Vector3.zero;

    void OnDestroy()
    {
        MRelease.ClearAllObjectPoint(this);
    }

    public override void OnDropStart(CBattleDroppingContainer Sender)
    {
        // Checks DroppingContainer rather than Sender. Scale multiplies per axis, so a (1,1,1)
        // scale becomes (2,2,2), and each call doubles it again.
        if (DroppingContainer != null)
        {
            Vector3 scale = DroppingContainer.parameter.ReferenceGO.transform.localScale;
            scale.Scale(new Vector3(2.0f, 2.0f, 2.0f));
            DroppingContainer.parameter.ReferenceGO.transform.localScale = scale;
        }
        base.OnDropStart(Sender);
    }
    public override void OnDropFinish(CBattleDroppingContainer Sender)
    {
        if (Sender == null)
            return;

        Sender.PlayOpen();
    }

    public override void OnOpenFinish(CBattleDroppingContainer Sender)
    {
        if (Sender == null)
            return;

        GameObject SFX = GetOpenSFX(OnAnimationSFXID.FINISH);
        if(SFX != null && DroppingManager != null)
        {
            GameObject awakedSFX = null;
            CGameAudioManager.PlaySound("SP_GetItem");

            // Without OnSelfSFX the manager places the effect at the sender. With it, the effect
            // is instantiated directly, and each AttachBonePosition child has its target cleared
            // and is moved onto the sender's matching bone.
            if (!OnSelfSFX)
            {
                awakedSFX = DroppingManager.CreateSFX(SFX, Sender.transform.position);
            }
            else
            {
                awakedSFX = GameObject.Instantiate(SFX, Sender.transform.position, Quaternion.identity) as GameObject;

                AttachBonePosition[] abpArr = awakedSFX.GetComponentsInChildren<AttachBonePosition>();
                
                if (abpArr != null)
                {
                    foreach (AttachBonePosition abp in abpArr)
                    {
                        abp.target = null;
                        Transform parent = abp.SearchHierarchyForBone(Sender.transform, abp.BoneName);
                        if (parent)
                        {
                            abp.transform.position = parent.position;
                            storedWorldPosition = parent.position;
                        }
                    }
                }

                //If sender in UI layer, set awakedSFX to it
                GameUtility.SetLayerRecursively(awakedSFX, Sender.gameObject.layer);
            }
        }

        // OnCollecting runs before the destroy because it searches the sender's hierarchy for
        // bones. It runs even when no open effect was spawned.
        OnCollecting(Sender);
        GameObject.Destroy(Sender.gameObject);
    }

    protected override void OnCollecting(CBattleDroppingContainer Sender)
    {
        if (Sender == null)
            return;

        GameObject SFX = CollectingSFX;
        if (SFX != null)
        {
            // The effect spawns at the stored bone position, and each attached part is moved again
            // to the sender's bones. Then a 2 s ease-out tween moves it toward CollectingPos and
            // ends in PreMethodFinish.
            GameObject curSFXObj = DroppingManager.CreateSFX(SFX, storedWorldPosition);
            if (curSFXObj != null)
            {
                AttachBonePosition[] abpArr = curSFXObj.GetComponentsInChildren<AttachBonePosition>();
                if (abpArr != null)
                {
                    foreach (AttachBonePosition abp in abpArr)
                    {
                        Transform parent = abp.SearchHierarchyForBone(Sender.transform, abp.BoneName);
                        if (parent)
                        {
                            abp.transform.position = parent.position;
                        }
                    }
                }

                TweenPosition tp_sfx = curSFXObj.AddComponent<TweenPosition>();
                tp_sfx.duration = 2.0f;
                tp_sfx.from = curSFXObj.transform.localPosition;
                tp_sfx.to = CollectingPos;
                tp_sfx.method = UITweener.Method.EaseOut;
                tp_sfx.Reset();
                tp_sfx.Play(true);
                tp_sfx.onFinished = PreMethodFinish;
            }
        }
        else
        {
            // With no collecting effect the method finishes at once instead of after a tween.
            MethodFinish();
        }
    }
}
