/*
 * Moves a CharacterMotor to a target position, either snapping there at once when time is 0 or
 * tweening with iTween along a straight line or a waypoint path, and can turn it to face a point
 * or a transform. In local mode the target and the waypoints are read in the frame of
 * motor.parent, rotated by its rotation and then offset by its position. A tweened move starts a
 * coroutine on the motor that waits the tween time plus 0.1 s and then calls
 * motor.OnTweenComplete, which calls OnComplete to notify handlers and mark the action complete.
 */
using UnityEngine;
using System.Collections;

/**
 * @ingroup GSF
 */
public class Move : ActionAdapter, PassiveComplete
{
    /// <summary>
    /// An x of 10000 means there is no look point; any other value is a world point, or an offset
    /// from lookTargetTrans when that is set.
    /// </summary>
    public Vector3 lookTarget = new Vector3(10000, 0 , 0);
    public Vector3 positionToMove;
    public bool local = false;
    public float time = 0;
    public Vector3[] movePath = null;
    public Transform lookTargetTrans = null;
    public bool followDirection = false;
    public iTween.EaseType easeType = iTween.EaseType.linear;

    public override void Act(CharacterMotor motor)
    {
        Hashtable args = new Hashtable();

        Vector3 moveTarget = this.positionToMove;

        if (lookTargetTrans != null)
        {
            // A non-zero offset is added to the transform's position once, here, so the look point
            // does not follow later movement of the transform; otherwise the transform itself is
            // followed.
            if(lookTarget.x != 10000 && lookTarget.sqrMagnitude != 0)
                args.Add("lookTarget", lookTargetTrans.position + lookTarget);
            else
                args.Add("lookTarget", lookTargetTrans);
        }
        else if (lookTarget.x != 10000)
            args.Add("lookTarget", lookTarget);

        if (time == 0)
        {
            if (!local || motor.parent == null)
                motor.transform.position = moveTarget;
            else
                motor.transform.position = motor.parent.rotation * moveTarget + motor.parent.position;

            if (args.ContainsKey("lookTarget"))
            {
                if (args["lookTarget"] is Transform)
                    motor.transform.LookAt((Transform)args["lookTarget"]);
                else
                    motor.transform.LookAt((Vector3)args["lookTarget"]);
            }

            OnComplete();

            return;
        }

        Vector3 parentPosition = new Vector3();
        Quaternion parentRotation = new Quaternion(0,0,0,0);
        // Outside local mode the parent offset stays zero.
        if (local && motor.parent != null)
        {
            parentPosition = motor.parent.position;
            parentRotation = motor.parent.rotation;
        }
        
        if (movePath != null)
        {
            // One extra slot holds positionToMove, so the path always ends at the target; for
            // example, two waypoints give a three-point path.
            Vector3[] path = new Vector3[movePath.Length + 1];
            for (int i = 0; i < movePath.Length; i++)
            {
                path[i] = parentRotation * movePath[i] + parentPosition;
            }
            path[path.Length - 1] = parentRotation * positionToMove + parentPosition;
            
            args.Add("path", path);
         }
         else
             args.Add("position", parentRotation * moveTarget + parentPosition);

         args.Add("time", this.time);

        if (followDirection)
        {
            args.Add("orienttopath", true);
            
             // Turning toward the path lasts 1.5 times the move time, for example 3 s for a 2 s
             // move.
             args.Add("lookTime", time * 1.5f);
         }

        args.Add("easeType", easeType);

         iTween.MoveTo(motor.gameObject, args);

        motor.StartCoroutine(this._OnComplete(motor, time + 0.1f));
    }

    public void OnComplete()
    {
        foreach (ActionComplete handler in handlerList)
            handler(this);

        complete = true;
    }

    private IEnumerator _OnComplete(CharacterMotor motor, float time)
    {
        yield return new WaitForSeconds(time);
        
        motor.OnTweenComplete(this);
    }

}
