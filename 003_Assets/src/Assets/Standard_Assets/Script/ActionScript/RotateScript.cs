/*
 * Describes one rotation step and turns it into a Rotate action. The angle comes from absRotation,
 * a camera team position or a scene helper, depending on the constraint. The time is either fixed
 * or set in SecondPassAdjust from an animation entry in the actor's action list. The serialized
 * line is space-separated and led by a version; versions 2, 3 and 4 appended rotateType, isLocal
 * and thisTag in that order, and Deserialize reads only the fields its version has.
 */
using System;

using UnityEngine;

[Serializable]
public class RotateScript : ActionScript
{
    public string thisTag;
    public Rotate.RotateType rotateType;
    public ConstrainRotationAngle constrainRotationAngle;
    public Vector3 absRotation;
    public int teamPositionIdx;
    public bool isLocal;
    public ConstrainTime constrainTime;
    public float absTime;
    public int timeIdx;
    public iTween.EaseType easeType;

    public RotateScript()
    {
    }

    // Builds and returns an Action using serialized data and current scene's master data
    public Action MakeAction(ActorData actorData, SceneData data)
    {
        Rotate rotate = new Rotate();
        rotate.Tag = thisTag;
        rotate.type = this.rotateType;
        // The first two ConstrainRotationAngle values take absRotation as the literal angle.
        if ((int) constrainRotationAngle <= 1)
        {
            rotate.angle = absRotation;
        }
        else if (constrainRotationAngle == ConstrainRotationAngle.TeamPositionTargetCamera)
        {
            // teamPositionIdx splits as index/5 and index%5, so 7 asks the camera for rotation (1,
            // 2).
            rotate.angle = data.cameraPosition.GetRotation(teamPositionIdx / 5, teamPositionIdx % 5);
        }
        else
        {
            // All other constraints resolve through SceneDataHelper with the actor and the same
            // packed index.
            rotate.angle = SceneDataHelper.GetRotation(constrainRotationAngle, actorData, data, teamPositionIdx);
        }
        
        rotate.easeType = easeType;

        rotate.local = isLocal;

        // Only Absolute fixes the time here; TargetAnimationLength is set later, in
        // SecondPassAdjust.
        if (constrainTime == ConstrainTime.Absolute)
        {
            rotate.time = absTime;
        }

        return rotate;
    }
    
    // This function will be called on the second round of making actions.
    // This function tells the script that all scripts have been serialized,
    // and the scripts depending on snapshot time can apply their action.
    public void SecondPassAdjust(Action action, ActorData actorData, SceneData data)
    {
        if (constrainTime == ConstrainTime.TargetAnimationLength)
        {
            CharacterMotor actor = ActorData.GetActor(actorData, data);
            // timeIdx must index an existing entry in the actor's built ActionList. An entry that
            // is not a PlayAnimation leaves the time unchanged.
            Action animationAction = actor.ActionList[timeIdx];
            if (animationAction is PlayAnimation)
            {
                (action as Rotate).time = actor.animation.GetClip((animationAction as PlayAnimation).animationName).length;
            }
        }
    }

    // Returns the type of this script.
    public ASType GetASType()
    {
        return ASType.Rotate;
    }

    public string Serialize()
    {
        // Any new field must be appended after thisTag with a higher VERSION, matching the version
        // checks in Deserialize.
        const int VERSION = 4;
        System.Text.StringBuilder s = new System.Text.StringBuilder();
        s.Append(VERSION);
        s.Append(' ');
        s.Append((int) constrainRotationAngle);
        s.Append(' ');
        Serializer.SerializeVector3(s, absRotation);
        s.Append(' ');
        s.Append(teamPositionIdx);
        s.Append(' ');
        s.Append((int) constrainTime);
        s.Append(' ');
        s.Append(absTime);
        s.Append(' ');
        s.Append(timeIdx);
        s.Append(' ');
        s.Append((int) easeType);
        s.Append(' ');
        // rotateType sits after easeType rather than near the angle fields because it was added in
        // version 2, and the write order must match the read order.
        s.Append((int) rotateType);
        s.Append(' ');
        s.Append(isLocal);
        s.Append(' ');
        s.Append(thisTag);
        return s.ToString();
    }

    public void Deserialize(string serializedString)
    {
        int index = 0;
        string[] ss = serializedString.Split(" ".ToCharArray());
        int version = int.Parse(ss[index++]);
        constrainRotationAngle = (ConstrainRotationAngle) int.Parse(ss[index++]);
        index = Serializer.DeserializeVector3(out absRotation, ss, index);
        teamPositionIdx = int.Parse(ss[index++]);
        constrainTime = (ConstrainTime) int.Parse(ss[index++]);
        absTime = float.Parse(ss[index++]);
        timeIdx = int.Parse(ss[index++]);
        easeType = (iTween.EaseType) int.Parse(ss[index++]);
        // Fields that an older version does not hold keep whatever values the object already has.
        if (version >= 2)
        {
            rotateType = (Rotate.RotateType) int.Parse(ss[index++]);
        }
        if (version >= 3)
        {
            isLocal = bool.Parse(ss[index++]);
        }
        if (version >= 4)
        {
            thisTag = ss[index++];
        }
    }

    public ActionScript Clone()
    {
        // Clone returns a new script with default fields, not a copy of this one.
        return new RotateScript();
    }

    public ASType ScriptType()
    {
        return ASType.Rotate;
    }
}
