/*
 * Actions run on a CharacterMotor; the completion event passes back the action.
 */
using UnityEngine;

public delegate void ActionComplete(Action obj);

public interface Action
{
    event ActionComplete OnActionComplete;
    string Tag { get; set; }
    void Act(CharacterMotor motor);
    bool Complete { get; }
}
