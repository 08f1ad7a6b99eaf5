/*
 * Acts as a gate whose Complete turns true once the named animation is no longer playing on its
 * own motor field, which must be set before PlayActions polls it; Act does nothing.
 */
using UnityEngine;

/**
 * @ingroup GSF
 */
public class WaitAnimationComplete : ActionAdapter, PassiveComplete
{
    public CharacterMotor motor;
    public string animationName;


    public WaitAnimationComplete()
    {

    }

    public override void Act(CharacterMotor motor)
    {

    }

    public override bool Complete
    {
        get
        {
            return !motor.animation.IsPlaying(animationName);
        }
    }


    public void OnComplete()
    {
        foreach (ActionComplete handler in handlerList)
            handler(this);
    }
}
