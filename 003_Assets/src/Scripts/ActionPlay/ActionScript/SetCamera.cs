/*
 * Sets the field of view of the camera on the motor's object, then marks the action complete and
 * notifies handlers.
 */
using UnityEngine;

/**
 * @ingroup GSF
 */
public class SetCamera : ActionAdapter 
{
    public float fov;

    public SetCamera()
    {
        
    }

    public override void Act(CharacterMotor motor)
    {
        if (motor.camera == null)
        {
            Debug.LogWarning("SetCamera action was added to a non-camera object: " + motor.name);

            // Returns without marking the action complete or notifying handlers.
            return;
        }

        motor.camera.fov = fov;
        
        complete = true;
        foreach (ActionComplete handler in handlerList)
            handler(this);
    }
}
