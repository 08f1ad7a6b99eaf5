/*
 * Plays a named legacy Animation clip on the motor, and optionally a second clip named eventName
 * with the same wrap mode. It then reports completion through motor.OnAnimationComplete, which
 * calls OnComplete to notify handlers and set complete.
 */
using UnityEngine;
using System.Collections;
using System.Runtime.InteropServices;

/**
 * @ingroup GSF
 */
public class PlayAnimation : ActionAdapter, PassiveComplete
{
    private float startTime = 0;
    public string animationName;
    public WrapMode mode = WrapMode.Default;
    public string eventName;

    public PlayAnimation() 
    {
    
    }

    public PlayAnimation(string name, [Optional, DefaultParameterValue(null)] string eName, [Optional, DefaultParameterValue(WrapMode.Default)] WrapMode wrapMode)
    {
        animationName = name;
        mode = wrapMode;
        eventName = eName;
    }

    public override void Act(CharacterMotor motor)
    {
        try
        {
            // AlwaysAnimate keeps the clip advancing even while the object is off screen.
            motor.animation.cullingType = AnimationCullingType.AlwaysAnimate;
            
            AnimationState anim = motor.animation[animationName];
            anim.wrapMode = mode;
            motor.animation.Play(animationName);

            if (eventName != null)
            {
                motor.animation[eventName].wrapMode = mode;
                motor.animation.Play(eventName);
            }

            startTime = Time.time;

            // A looping clip reports completion with no delay; otherwise the delay is the first
            // clip's length plus 0.1 s, for example 1.6 s for a 1.5 s clip. The event clip's
            // length is not considered.
            motor.StartCoroutine(this._OnComplete(motor, mode == WrapMode.Loop ? 0 : (anim.length + 0.1f)));
        }
        catch
        {
            // A missing clip makes the indexer return null, so setting wrapMode throws; the error
            // is logged here and no completion is scheduled.
            Debug.LogError("Animation not found: " + animationName + "(" + eventName + "): Maybe the BSC in pose table doesn't exist.");
        }
    }

    private IEnumerator _OnComplete(CharacterMotor motor, float time)
    {
        yield return new WaitForSeconds(time);
        
        motor.OnAnimationComplete(this);
    }

    public void OnComplete()
    {
        foreach (ActionComplete handler in handlerList)
            handler(this);

        complete = true;
    }
}
