/*
 * Plays an animation clip on an actor and spawns a time-ordered series of effect prefabs while it
 * runs. Start picks the actor, either a child copy of Prefab or this object itself, and _Init
 * registers the clip, builds a queue from the three parallel inspector arrays sorted by time, and
 * adds a collider so clicks can reach OnClick. Play starts the clip and schedules _CreateSFX,
 * which spawns one effect per call and reschedules itself by the gap to the next entry. After the
 * last entry it adds a SelfDestroy to this object, and OnDestroy then raises OnFinish.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CAnimationSFXQueuePerformer : MonoBehaviour
{
    /// <summary>
    /// One queued effect: the prefab to spawn, its delay in seconds measured from Play, and a
    /// position copied from the inspector.
    /// </summary>
    private class SFXQueueData
    {
        public GameObject invokeSfx;
        public float invokeTime;
        public Vector3 invokePos;
    }

    public delegate void FinishEvent(CAnimationSFXQueuePerformer sender);
    /// <summary>
    /// Raised from OnDestroy, so subscribers learn that the performer object is gone rather than
    /// that the clip ended.
    /// </summary>
    public FinishEvent OnFinish;

    public GameObject Prefab;
    public AnimationClip animationClip;
    /// <summary>
    /// invokeSFXs, invokeSFXTimes and invokeSFXPositions are matched by index; when the times or
    /// positions array is shorter, the missing entries become 0 and Vector3.zero.
    /// </summary>
    public GameObject[] invokeSFXs;
    public float[] invokeSFXTimes;
    public Vector3[] invokeSFXPositions;
    /// <summary>
    /// Seconds handed to the SelfDestroy that is added once the last queued effect has spawned.
    /// </summary>
    public float selfDestroyTime;

    /// <summary>
    /// Object whose Animation component plays the clip; subclasses also search its hierarchy for
    /// bones.
    /// </summary>
    protected GameObject actor;

    private List<SFXQueueData> m_sfxQueue = new List<SFXQueueData>();
    private bool m_bIsPlaying = false;
    /// <summary>
    /// Position in m_sfxQueue of the next effect to spawn.
    /// </summary>
    private int m_iInvokeIndex = 0;
    #region UNITY CALLBACK
    private void Start()
    {
        if (Prefab)
        {
            actor = Instantiate(Prefab) as GameObject;
            // Parenting makes the spawned actor move with this object and get destroyed along with
            // it.
            actor.transform.parent = transform;
        }
        else
        {
            actor = gameObject;
        }
        _Init();
    }

    virtual protected void _Init()
    {
        // Without an actor or an Animation component nothing is queued, so Play later returns
        // early on the empty queue.
        if (actor == null || actor.animation == null)
        {
            return;
        }
        actor.animation.AddClip(animationClip, animationClip.name);
        //init sfx queue
        int count = invokeSFXs == null? 0: invokeSFXs.Length;
        for (int i = 0; i < count; i++)
        {
            GameObject sfx = invokeSFXs[i];
            // Null slots are skipped but i still advances, so each time and position stay paired
            // with their effect by original slot.
            if (sfx != null)//just make sure array size is equal on editor
            {
                SFXQueueData data = new SFXQueueData();
                data.invokeSfx = sfx;
                data.invokeTime = invokeSFXTimes == null || i >= invokeSFXTimes.Length? 0: invokeSFXTimes[i];
                data.invokePos = invokeSFXPositions == null || i >= invokeSFXPositions.Length? Vector3.zero: invokeSFXPositions[i];
                m_sfxQueue.Add(data);
            }
        }
        //sort queue by invoke time
        m_sfxQueue.Sort(_SortingRule);

        //add default capsulecollider to trigger click event
        gameObject.AddComponent<CapsuleCollider>();
    }

    /// <summary>
    /// Comparison for List.Sort: null entries come first, otherwise ascending invokeTime, e.g. 0.8
    /// and 0.2 are reordered to 0.2, 0.8; entries with equal times may come out in any order.
    /// </summary>
    private int _SortingRule(SFXQueueData lhs, SFXQueueData rhs)
    {
        if (lhs == null && rhs == null)
        {
            return 0;
        }
        else if (lhs == null && rhs != null)
        {
            return -1;
        }
        else if (lhs != null && rhs == null)
        {
            return 1;
        }

        return lhs.invokeTime.CompareTo(rhs.invokeTime);
    }
    #endregion
    #region PUBLIC METHODS
    /// <summary>
    /// Ignored while a run is already in progress or when the queue is empty; the first delay is
    /// the entry's absolute time because the clip starts at this moment.
    /// </summary>
    virtual public void Play()
    {
        if (m_bIsPlaying)
        {
            return;
        }
        if (m_sfxQueue.Count == 0)
        {
            return;
        }
        m_iInvokeIndex = 0;
        m_bIsPlaying = true;
        SFXQueueData data = m_sfxQueue[0];
        // StopSameLayer stops any other clip playing on the same layer before this one starts.
        actor.animation.Play(animationClip.name, PlayMode.StopSameLayer);
        Invoke("_CreateSFX", data.invokeTime);
    }
    #endregion
    #region PRIVATE METHODS
    private void _CreateSFX()
    {
        if (!m_bIsPlaying)
        {
            return;
        }

        // An out-of-range index ends the run and resets the state instead of indexing past the
        // queue.
        if (m_iInvokeIndex < 0 || m_iInvokeIndex > m_sfxQueue.Count - 1)
        {
            m_iInvokeIndex = 0;
            m_bIsPlaying = false;
            return;
        }
        SFXQueueData data = m_sfxQueue[m_iInvokeIndex];
        GameObject sfx = Instantiate(data.invokeSfx) as GameObject;
        // Matches the spawned effect's layer to this object so it is drawn by the same cameras.
        GameUtility.SetLayerRecursively(sfx, gameObject.layer);
        SelfDestroy sfxDestroy = sfx.GetComponent<SelfDestroy>();
        //update sfx attach position and destroy time
        AttachBonePosition[] attachList = sfx.GetComponentsInChildren<AttachBonePosition>();
        if (attachList != null)
        {
            // Each AttachBonePosition child gets its target cleared, its own SelfDestroy with the
            // root effect's timings, and a move to the same-named bone found under this object.
            foreach (AttachBonePosition attach in attachList)
            {
                attach.target = null;
                if (sfxDestroy != null)
                {
                    SelfDestroy dest = attach.gameObject.AddComponent<SelfDestroy>();
                    dest.timeToDestroy = sfxDestroy.timeToDestroy;
                    dest.timeToStopEmit = sfxDestroy.timeToStopEmit;
                }
                Transform bonseTransform = attach.SearchHierarchyForBone(transform, attach.BoneName);
                if (bonseTransform != null)
                {
                    attach.transform.position = bonseTransform.position;
                }
            }
        }
        // Past the last entry the object schedules its own destruction instead of another spawn;
        // m_bIsPlaying stays true, so Play cannot restart it.
        m_iInvokeIndex++;
        if (m_iInvokeIndex > m_sfxQueue.Count - 1)
        {
            SelfDestroy dest = gameObject.AddComponent<SelfDestroy>();
            dest.timeToDestroy = selfDestroyTime;
            return;
        }
        float prevTime = data.invokeTime;
        data = m_sfxQueue[m_iInvokeIndex];
        // Stored times are absolute, so each delay is a difference: times 0.2, 0.5 and 1.5 give
        // delays of 0.2, 0.3 and 1.0.
        Invoke("_CreateSFX", data.invokeTime - prevTime);
    }
    #endregion
    #region UNITY_EVENT
    /// <summary>
    /// References are cleared before OnFinish is raised, then MRelease runs last.
    /// </summary>
    private void OnDestroy()
    {
        Prefab = null;
        animationClip = null;
        invokeSFXs = null;
        invokeSFXTimes = null;
        invokeSFXPositions = null;
        if (OnFinish != null)
        {
            OnFinish(this);
        }

        MRelease.ClearAllObjectPoint(this);
    }
    #endregion
    #region UNITY_MOUSE_EVENT
    /// <summary>
    /// Virtual hook so a subclass can intercept a click instead of playing at once.
    /// </summary>
    virtual protected void ClickAction()
    {
        Play();
    }

    /// <summary>
    /// Click message handler; the CapsuleCollider added in _Init is what lets this object receive
    /// it.
    /// </summary>
    private void OnClick()
    {
        ClickAction();
    }
    #endregion
}
