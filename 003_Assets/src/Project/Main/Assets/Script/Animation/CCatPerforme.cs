/*
 * Drives a legacy Animation component through two idle modes and handles NGUI clicks and drags. In
 * the cycle mode, _PlayOnce cross-fades a clip once and a coroutine waits for it to stop.
 * _PlayOnceFinish then loops the waiting clip and arms _LoopInvokeTrigger, which after a random
 * delay from RandomTimeRange calls _InvokeLoopAnimate to play the random clip and restart the
 * cycle. FullRandomPlay instead moves through the checked AnimationClipNames list, looping each
 * pick for up to five seconds. Set the clip-name properties and AnimationClipNames before playing,
 * since a missing clip makes _PlayOnce and _PlayOnceFinish do nothing.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(Animation))]
public class CCatPerformer : MonoBehaviour
{
    /// <summary>
    /// Handlers receive this performer's CatIndex.
    /// </summary>
    public delegate void CatPerformerClickEvent(int CatIndex);
    public CatPerformerClickEvent OnCatPerformerClick;
    /// <summary>
    /// Fired from OnClick on the first click of each one-second window, not on a second click; see
    /// EnableDubclick.
    /// </summary>
    public CatPerformerClickEvent OnCatPerformerDoubleClick;

        
    /// <summary>
    /// The clip _PlayOnceFinish loops between one-shot clips.
    /// </summary>
    private string m_WaitingClipName;
    public string WaitingClipName
    {
        get { return m_WaitingClipName; }
        set { m_WaitingClipName = value; }
    }

    /// <summary>
    /// The clip the idle loop plays once when _InvokeLoopAnimate decides to play.
    /// </summary>
    private string m_RandomClipName;
    public string RandomClipName
    {
        get { return m_RandomClipName; }
        set { m_RandomClipName = value; }
    }

    /// <summary>
    /// The clip Action plays once.
    /// </summary>
    private string m_ActionClipName;
    public string ActionClipName
    {
        get { return m_ActionClipName; }
        set { m_ActionClipName = value; }
    }

    /// <summary>
    /// Write-only: clears the stored list, then keeps only the names GetClip finds on the Animation
    /// component, in input order and with duplicates kept; null leaves the list empty.
    /// </summary>
    public List<string> AnimationClipNames
    {
        set
        {
            animationClipNames.Clear();

            List<string> valueList = value;

            if (valueList == null)
            {
                return;
            }

            int count = valueList.Count;

            foreach (string clipName in valueList)
            {
                AnimationClip clip = animation.GetClip(clipName);
            
                // 해당 클립이 없는 경우는 리스트 추가 하지 않음
                if (clip != null)
                {
                    animationClipNames.Add(clipName);
                }
            }
        }
    }

    /// <summary>
    /// Seconds as (min, max); both ends go to Random.Range for the idle wait and for the
    /// full-random pause.
    /// </summary>
    private Vector2 m_RandomTimeRange = new Vector2(5.0f, 8.0f);
    public Vector2 RandomTimeRange
    {
        set
        {
            m_RandomTimeRange = value;

            // The swap keeps x <= y, e.g. (8, 5) is stored as (5, 8).
            if (m_RandomTimeRange.x > m_RandomTimeRange.y)
            {
                float cache  = m_RandomTimeRange.x;
                m_RandomTimeRange.x = m_RandomTimeRange.y;
                m_RandomTimeRange.y = cache;
            }
        }
    }

    /// <summary>
    /// Decides whether _InvokeLoopAnimate plays the random clip; see there for how its sign and
    /// size are read.
    /// </summary>
    private int m_RandomPlayRange;
    public int RandomPlayRange
    {
        set
        {
            m_RandomPlayRange = value;
        }
    }

    private float m_doubleClickThreshold = 0.33f;
    private float m_lastTouchTime = -1f;

    private float m_touchTime = -1f;

    /// <summary>
    /// Absolute Time.time deadline, set by _PlayOnceFinish and polled by _LoopInvokeTrigger.
    /// </summary>
    private float m_invokeTriggerTime;

    private List<string> animationClipNames = new List<string>();

    /// <summary>
    /// Index into animationClipNames of the clip last chosen by _InvokeFullRandomAnimate.
    /// </summary>
    private int currentIndex;

    /// <summary>
    /// True from _PlayOnce or PlayAt until _PlayOnceFinish; _LoopInvokeTrigger does not fire while
    /// it is set.
    /// </summary>
    private bool isAnimating;

    /// <summary>
    /// Makes OnClick fall back to FullRandomPlay and makes full-random mode step through the list
    /// in order.
    /// </summary>
    public bool debug_mode;

    private int catIndex;
    public int CatIndex
    {
        get
        {
            return catIndex;
        }
        set
        {
            catIndex = value;
        }
    }

    /// <summary>
    /// Gate for OnCatPerformerDoubleClick; a click clears it and EnableDubclick restores it one
    /// second later.
    /// </summary>
    private bool m_DubClickState = true;

    void OnDestroy()
    {
        animationClipNames = null;

        OnCatPerformerClick = null;

        MRelease.ClearAllObjectPoint(this);
    }

	// Update is called once per frame
	void Update ()
    {
	}

    private delegate void AnimationFinishEvent();

    public void PlayAnimationOnce(string clipName)
    {
        _PlayOnce(clipName);
    }

    /// <summary>
    /// Replays whatever clip animation.clip holds, once, starting at the given time in seconds. No
    /// finish coroutine is started, so isAnimating stays true until _PlayOnceFinish runs by another
    /// path.
    /// </summary>
    public void PlayAt(float time)
    {
        animation.cullingType = AnimationCullingType.AlwaysAnimate;

        AnimationState state = animation[animation.clip.name];
        state.wrapMode = WrapMode.Once;
        state.time = time;

        animation.CrossFade(animation.clip.name);

        isAnimating = true;
    }

    //맨 뒤의 WatingClip에 해당돼는 AnimationClip을 Loop하게 만들어 준다.
    public void LoopPlay()
    {
        // The coroutine was started by name, so it can be stopped by name; stopping it first keeps
        // two idle timers from running together once _PlayOnceFinish arms a new one.
        StopCoroutine("_LoopInvokeTrigger");

        _PlayOnceFinish();
    }

    public void Action()
    {
        // Cancels the pending idle trigger so it cannot fire during the action clip; _PlayOnce's
        // finish arms it again.
        StopCoroutine("_LoopInvokeTrigger");

        _PlayOnce(m_ActionClipName);
    }

    // 무한 애니메이션 실행 
    private void _InvokeLoopAnimate()
    {
        // Nothing plays unless AnimationClipNames holds at least one clip, even though the random
        // clip is played by its own name.
        if (animationClipNames == null || animationClipNames.Count == 0)
        {
            return;
        }

        int rand = 0;

        // The sign picks the rule. With -4, Random.Range(0, 4) gives 0..3 and any nonzero result
        // becomes -4, so the clip plays three times in four; -1 always gives 0 and always waits.
        // With a positive value every result ends nonzero, so the clip always plays. Zero always
        // waits.
        if (m_RandomPlayRange < 0)
        {
            rand = UnityEngine.Random.Range(0, m_RandomPlayRange * -1);

            if (rand != 0)
            {
                rand = m_RandomPlayRange;
            }

        }
        else if (m_RandomPlayRange > 0)
        {
            rand = UnityEngine.Random.Range(0, m_RandomPlayRange); 

            if (rand == 0)
            {
                rand = m_RandomPlayRange;
            }
        }

        if (rand != 0)
        {
            // If m_RandomClipName is not on the component, _PlayOnce returns early and no further
            // idle step is scheduled.
            _PlayOnce(m_RandomClipName);
        }
        else
        {
            float invokeTime = UnityEngine.Random.Range(m_RandomTimeRange.x, m_RandomTimeRange.y);
            // Reschedules this method by name, so the idle loop continues until a play happens.
            Invoke("_InvokeLoopAnimate", invokeTime);
        }
    }

    /// <summary>
    /// Cross-fades a named clip once and stores it in animation.clip, which PlayAt then replays. It
    /// then hands off to _OnAnimationPlayOnce, which calls _PlayOnceFinish when playback stops. An
    /// unknown name returns without changing any state.
    /// </summary>
    private void _PlayOnce(string clipName)
    {
        animation.cullingType = AnimationCullingType.AlwaysAnimate;

        AnimationClip clipToPlay = animation.GetClip(clipName);

        if (clipToPlay == null)
        {
            return;
        }

        AnimationState state = animation[clipName];
        state.wrapMode = WrapMode.Once;
        animation.CrossFade(clipName);

        isAnimating = true;

        animation.clip = clipToPlay;

        StartCoroutine(_OnAnimationPlayOnce(animation, state, _PlayOnceFinish));
    }

    /// <summary>
    /// Returns to the waiting clip on loop and arms the idle trigger with a deadline
    /// Random.Range(x, y) seconds from now, 5 to 8 by default. If the waiting clip is missing, no
    /// trigger is armed and the cycle ends here.
    /// </summary>
    private void _PlayOnceFinish()
    {
        isAnimating = false;

        animation.cullingType = AnimationCullingType.AlwaysAnimate;

        AnimationClip waitingClip = animation.GetClip(m_WaitingClipName);
        if (waitingClip != null)
        {
            AnimationState state = animation[m_WaitingClipName];
            state.wrapMode = WrapMode.Loop;
            animation.CrossFade(m_WaitingClipName);
            
            animation.clip = waitingClip;

            float invokeTime = UnityEngine.Random.Range(m_RandomTimeRange.x, m_RandomTimeRange.y);
            m_invokeTriggerTime = Time.time + invokeTime;
            // Started by string name so LoopPlay and Action can stop it by name.
            StartCoroutine("_LoopInvokeTrigger");
        }
    }

    private IEnumerator _LoopInvokeTrigger()
    {
        // Waits, checking once per frame, until the deadline has passed and no one-shot clip is
        // playing.
        while (Time.time < m_invokeTriggerTime || isAnimating)
        {
            yield return null;
        }

        _InvokeLoopAnimate();
    }

    /// <summary>
    /// Polls once per frame until the component stops playing, then runs onFinish. A looping state
    /// or a null component skips the wait, so onFinish runs at once.
    /// </summary>
    private IEnumerator _OnAnimationPlayOnce(Animation _animation, AnimationState _animationState, AnimationFinishEvent onFinish)
    {
        if(_animation != null && _animationState.wrapMode != WrapMode.Loop)
        {
            while(_animation.isPlaying)
            {
                yield return null;
            }
        }

        if(onFinish != null)
        {
            onFinish();
        }
    }

    //애니메이션을 Random으로 플레이하는 함수
    public void FullRandomPlay()
    {
        // Orders the range before the first pause is drawn from it.
        if (m_RandomTimeRange.x > m_RandomTimeRange.y)
        {
            float cache             = m_RandomTimeRange.x;
            m_RandomTimeRange.x     = m_RandomTimeRange.y;
            m_RandomTimeRange.y     = cache;
        }

        // Starts the full-random loop through Invoke with no delay; after that the loop schedules
        // itself.
        Invoke("_InvokeFullRandomAnimate", 0f);
    }

    //등록된 모든 Clip을 Randomly Play시킨다.
    private void _InvokeFullRandomAnimate()
    {
        // An empty list ends the loop, because nothing is rescheduled.
        if (animationClipNames == null || animationClipNames.Count == 0)
        {
            return;
        }

        int index = currentIndex;

        // In debug mode the clip at the current index plays and the counter then advances with
        // wrap-around, e.g. with 3 clips the order is 0, 1, 2, 0.
        if (debug_mode)
        {
            currentIndex++;
            if (currentIndex >= animationClipNames.Count)
                currentIndex = 0;
        }
        else
        {
            // Redraws until the pick differs from the last one, so no clip plays twice in a row.
            // On the first call currentIndex is 0, so clip 0 cannot open when there are several
            // clips; with a single clip the last index is reused.
            while (index == currentIndex && animationClipNames.Count > 1)
            {
                index = UnityEngine.Random.Range(0, animationClipNames.Count);
            }
            currentIndex = index;
        }
       

        string clipName = animationClipNames[index];

        animation.cullingType = AnimationCullingType.AlwaysAnimate;

        AnimationClip clipToPlay = animation.GetClip(clipName);

        if (clipToPlay == null)
        {
            // Drops a clip GetClip no longer finds and retries after one second; each miss shrinks
            // the list by one.
            animationClipNames.RemoveAt(index);

            Invoke("_InvokeFullRandomAnimate", 1f);
            return;
        }

        AnimationState state = animation[clipName];
        // Loops the pick so it keeps playing through the pause that follows.
        state.wrapMode = WrapMode.Loop;
        animation.CrossFade(clipName);

        StartCoroutine(_OnAnimationFullRandom(animation, state));
    }
    
    //애니메이션 타임이 5초이상인 경우 애니메이션을 끊고 다시 플레이
    private IEnumerator _OnAnimationFullRandom(Animation _animation, AnimationState _animationState)
    {
        // Because the state loops, playback normally continues and the 5-second mark on state.time
        // ends the wait; a stop by other code ends it sooner. Null arguments skip the wait.
        if (_animation != null && _animationState != null)
        {
            while (_animation.isPlaying && _animationState.time < 5)
            {
                yield return null;
            }
        }

        // Waits a random x..y seconds before the next pick while the current clip keeps looping.
        float invokeTime = UnityEngine.Random.Range(m_RandomTimeRange.x, m_RandomTimeRange.y);
        Invoke("_InvokeFullRandomAnimate", invokeTime);
    }

    #region NGUIEvent
    /// <summary>
    /// NGUI click: a registered click handler comes first, then debug mode starts full-random play,
    /// and otherwise the action clip plays.
    /// </summary>
    void OnClick()
    {
        if (OnCatPerformerClick != null)
        {
            OnCatPerformerClick(CatIndex);
        }
        else if (debug_mode)
        {
            FullRandomPlay();
        }
        else
        {
            this.Action();
        }

        // Runs after the click routing on every click; the double-click event fires on the first
        // click and is then blocked for one second.
        if (m_DubClickState == true)
        {
            m_DubClickState = false;
            Invoke("EnableDubclick", 1f);

            if(OnCatPerformerDoubleClick != null)
            {
                OnCatPerformerDoubleClick(CatIndex);
            }
        }
   }

    void EnableDubclick()
    {
        m_DubClickState = true;
    }

    /// <summary>
    /// A horizontal drag turns the object about its local Y axis by -0.6 degrees per unit of
    /// delta.x, so delta.x 10 gives -6 degrees; this is skipped while a click handler is
    /// registered.
    /// </summary>
    void OnDrag(Vector2 delta)
    {
        if (OnCatPerformerClick == null)
        {
            Vector3 euler   = gameObject.transform.localEulerAngles;
            float rotationY = delta.x * 0.6f * -1f;
            euler.y         += rotationY;
            gameObject.transform.localEulerAngles = euler;
        }
    }

    #endregion
}
