using UnityEngine;
using System.Collections.Generic;

/**
 * @ingroup GSF
 * Base of the opera actions: keeps the complete handlers, the completed flag and the tag of an Action.
 */
public abstract class ActionAdapter : Action
{
    protected List<ActionComplete> handlerList = new List<ActionComplete>();
    protected bool complete = false;
    private string tag;

    public event ActionComplete OnActionComplete
    {
        add { handlerList.Add(value); }
        remove { handlerList.Remove(value); }
    }

    public string Tag
    {
        get { return tag; }
        set { tag = value; }
    }

    public abstract void Act(CharacterMotor motor);

    public virtual bool Complete
    {
        get { return complete; }
    }
}
