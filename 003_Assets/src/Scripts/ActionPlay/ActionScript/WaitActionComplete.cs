/*
 * Acts as a gate that becomes complete once every action registered through AddConditionAct has
 * reported completion, with actionNum counting the ones still pending.
 */
using UnityEngine;

/**
 * @ingroup GSF
 */
public class WaitActionComplete : ActionAdapter, PassiveComplete
{
    int actionNum = 0;
    
    public WaitActionComplete()
    {
        complete = true;
    }

    public override void Act(CharacterMotor motor)
    { }

    public void AddConditionAct(Action act)
    {
        complete = false;
        actionNum ++;
        
        act.OnActionComplete += this.CompleteCallback;
    }

    public void CompleteCallback(Action obj)
    {
        actionNum--;
        
        // For example, with two added actions the first callback leaves 1 and the gate still
        // blocks, and the second reaches 0 and releases it.
        if (actionNum <= 0)
            complete = true;
    }

    public void OnComplete()
    {
        foreach (ActionComplete handler in handlerList)
            handler(this);    
    }
}
