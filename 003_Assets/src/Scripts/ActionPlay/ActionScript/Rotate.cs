/*
 * Rotates the motor either by an offset or to an absolute orientation, instantly when time is 0
 * and as an iTween tween otherwise. In local To mode the angle is read in motor.parent's rotation
 * frame. A tweened rotation finishes through a coroutine that waits time plus 0.1 s and calls
 * motor.OnTweenComplete, which calls OnComplete.
 */
using UnityEngine;
using System.Collections;

/**
 * @ingroup GSF
 */
public class Rotate : ActionAdapter, PassiveComplete
{
    public enum RotateType
    {
        By,
        To
    }

    public RotateType type;
    public bool local = false;    // relative to parent's initial state range(0~360 degree) rotate
    public Vector3 angle;
    public float time = 0;    // 0 means won't perform tween animation
    public iTween.EaseType easeType;

    public Rotate()
    {
    }

    public override void Act(CharacterMotor motor)
    {
        if (time == 0)
        {
            if (type == RotateType.By)
            {
                // Transform.Rotate applies the Euler degrees in the object's own space; local
                // plays no part in By.
                motor.transform.Rotate(angle);
                
            }
            else if (!local || motor.parent == null)
            {
                motor.transform.eulerAngles = angle;
            }
            else
            {
                motor.transform.rotation = motor.parent.rotation * Quaternion.Euler(angle);
            }

            OnComplete();

            return;
        }


        Hashtable args = new Hashtable();
        args.Add("time", this.time);
        args.Add("easeType", this.easeType);

        switch (type)
        {
            case RotateType.By:
                // RotateBy takes whole turns, so 90 degrees becomes 0.25. The field itself is
                // overwritten, so a later Act starts from the divided value.
                angle.x /= 360;  angle.y /= 360; angle.z /= 360;

                args.Add("amount", angle);
                iTween.RotateBy(motor.gameObject, args);
                break;

            case RotateType.To:
                if (local && motor.parent != null)
                {
                    // The local angle is converted to world Euler angles and stored back into
                    // angle.
                    angle = (motor.parent.rotation * Quaternion.Euler(angle)).eulerAngles;
                }

                args.Add("rotation", angle);
                iTween.RotateTo(motor.gameObject, args);
                break;
        }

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
