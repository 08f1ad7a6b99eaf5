/*
 * Does nothing when acted on; CharacterMotor.PlayActions waits waitSeconds and then calls
 * OnComplete, which marks the action complete and notifies handlers.
 */
using UnityEngine;

/**
 * @ingroup GSF
 */
public class Wait : ActionAdapter, PassiveComplete
{
    public float waitSeconds;

    public Wait()
    { }

    public Wait(float sec)
    {
        waitSeconds = sec;
    }

    public override void Act(CharacterMotor motor)
    { }

    public void OnComplete()
    {
        complete = true;
        
        foreach (ActionComplete handler in handlerList)
            handler(this);    
    }
}
