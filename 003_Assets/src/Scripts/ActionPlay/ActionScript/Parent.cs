/*
 * Sets motor.parent, the frame that Move and Rotate use in local mode, then at once marks the
 * action complete and notifies handlers.
 */
using UnityEngine;

/**
 * @ingroup GSF
 */
public class Parent : ActionAdapter 
{
    public Transform parentTarget;


    public Parent()
    {
        
    }

    public Parent(Transform target)
    {
        parentTarget = target;
    }

    public override void Act(CharacterMotor motor)
    {
        motor.parent = parentTarget;
        
        complete = true;
        foreach (ActionComplete handler in handlerList)
            handler(this);
    }


}
