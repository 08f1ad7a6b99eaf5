/*
 * A timer component that calls OnTime each time the elapsed time exceeds TriggerDuration. It stays
 * idle until Run is called, and it stops after the first firing unless Loop is set.
 */
using UnityEngine;
[AddComponentMenu("Opera/TimeCount")]
public class TimeCount : MonoBehaviour {
    public float TriggerDuration = 1f;
    
    public float percent;
    
    public bool Loop = true;
    private bool m_bStop = true;
    private float m_fCurrentTime;
    
    public TimeCount.OnTimeDelegate OnTime;
    
    public void Run() {
        this.m_bStop = false;
    }
    
    /// <summary>
    /// Besides zeroing the time and percent, Reset also stops the timer.
    /// </summary>
    public void Reset() {
        this.m_fCurrentTime = 0f;
        this.percent = 0f;
        this.m_bStop = true;
    }
    
    public void Stop() {
        this.m_bStop = true;
    }
    
    private void Update() {
        if (!this.m_bStop) {
            this.m_fCurrentTime = this.m_fCurrentTime + Time.deltaTime;
            // The counter is reset to zero rather than reduced by the duration, so any overshoot
            // is dropped: with a duration of 1, a value of 1.02 becomes 0.
            if (this.m_fCurrentTime > this.TriggerDuration) {
                this.m_fCurrentTime = 0;
                if (this.OnTime != null) {
                    this.OnTime();
                }
                // m_bStop is checked because the OnTime handler may already have called Stop.
                if (!this.Loop && !this.m_bStop) {
                    this.m_bStop = true;
                }
            }
            // percent runs from 0 up to about 1 within each period, for example 0.5 s into a 2 s
            // duration gives 0.25.
            this.percent = this.m_fCurrentTime / this.TriggerDuration;
        }
    }
    
    private void OnDestroy() {
        MRelease.ClearAllObjectPoint(this);
    }
    
    public delegate void OnTimeDelegate();
}
