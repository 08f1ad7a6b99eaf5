/*
 * Runs a list of actions on this object as one sequence through the PlayActions coroutine, and
 * only one run at a time gets past the lock. Plain actions are started with Act and not awaited,
 * so they overlap until a Wait, WaitActionComplete or WaitAnimationComplete step holds the loop.
 * Actions that finish later call back OnAnimationComplete or OnTweenComplete, and each action's
 * completion marks its slot in actionCompleted.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CharacterMotor : MonoBehaviour
{
    public string actionSetName;
    public string[] actionNames;
    public bool[] actionCompleted;
    private List<Action> actionList;

    public Transform parent;

    private bool playActionLock = false;

    public CharacterMotor()
    {

    }

    private void _OnActionComplete(Action action)
    {
        for (int i = 0; i < actionList.Count; i++)
        {
            if (actionList[i] == action)
            {
                actionCompleted[i] = true;

                break;
            }
        }
    }


    #region Properties

    public List<Action> ActionList
    {
        get
        {
            return actionList;
        }
        set
        {
            actionList = value;
        }
    }

    public IEnumerator PlayActions(float delay)
    {
        yield return new WaitForSeconds(delay);

        // While another PlayActions run holds the lock, this one polls each frame until that run
        // ends.
        while (playActionLock)
        {
            yield return null;
        }

        playActionLock = true;

        List<Action> currentActionList = actionList;

        // actionNames and actionCompleted share indices with actionList, and _OnActionComplete
        // relies on that.
        actionNames = new string[actionList.Count];
        for (int i = 0; i < actionList.Count; ++i)
        {
            actionNames[i] = actionList[i].GetType().ToString();
            actionList[i].OnActionComplete += this._OnActionComplete;
        }
        actionCompleted = new bool[actionList.Count];

        foreach (Action action in currentActionList)
        {
            if (action is Wait)
            {
                yield return new WaitForSeconds((action as Wait).waitSeconds);

                (action as Wait).OnComplete();
            }
            else if (action is WaitActionComplete || action is WaitAnimationComplete)
            {
                // The condition is polled once per frame until it holds.
                while (!action.Complete)
                {
                    yield return null;
                }

                (action as PassiveComplete).OnComplete();
            }
            else
            {
                action.Act(this);
            }
        }

        playActionLock = false;
    }

    public void OnAnimationComplete(Action action)
    {
        // Only actions in the current list are forwarded, so a callback from an action of a list
        // that has since been replaced is dropped.
        foreach (Action a in actionList)
        {
            if (a == action)
            {
                (action as PassiveComplete).OnComplete();

                break;
            }
        }        
    }

    public void OnTweenComplete(Action action)
    {
        foreach (Action a in actionList)
        {
            if (a == action)
            {
                (action as PassiveComplete).OnComplete();

                break;
            }
        }
    }
    #endregion

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }


    void OnDestroy()
    {
        MRelease.ClearAllObjectPoint(this);
    }
}
