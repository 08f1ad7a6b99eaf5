/*
 * Describes one move step for a scene actor or the camera and turns it into a Move action.
 * MakeAction resolves the destination, look target, path and time from the constraint enums
 * against the scene data. SecondPassAdjust runs once all actions exist and can set the time from
 * an animation entry in the actor's action list. Serialize and Deserialize use one space-separated
 * line led by a version number; newer versions append isLocal and then thisTag, so older lines
 * still load. Clone returns a new script with default fields.
 */
using System;

using UnityEngine;

[Serializable]
public class MoveScript : ActionScript
{
    public string thisTag;
    public ConstrainPosition constrainPosition;
    public Vector3 absPosition;
    public int teamPositionIdx;
    public bool isLocal;
    public ConstrainTime constrainTime;
    public float absTime;
    public int timeIdx;
    public ConstrainLookTarget constrainLookTarget;
    public Vector3 absLookPosition;
    public int allyTargetIdx;
    public ConstrainMovePath constrainMovePath;
    public Vector3[] absMovePath = new Vector3[0];
    public iTween.EaseType easeType;

    public MoveScript()
    {
    }

    // Builds and returns an Action using serialized data and current scene's master data
    public Action MakeAction(ActorData actorData, SceneData data)
    {
        Move action = new Move();
        action.Tag = thisTag;
        CharacterMotor actor = ActorData.GetActor(actorData, data);
        
        // The first two ConstrainPosition values both take absPosition as the literal destination.
        if ((int) constrainPosition <= 1) {
            action.positionToMove = absPosition;
        }
        else if (constrainPosition == ConstrainPosition.TargetEnemy)
        {
            // For TargetEnemy, absPosition is an offset in a frame built on the actor-to-enemy
            // direction: x along that direction, y straight up, and z along their cross product.
            // For example, x = -2 stops two units short of the enemy. This case reads
            // actorData.targetId, so it needs an actor.
            action.positionToMove = data.enemies[actorData.targetId].transform.position;
            // If the actor already stands at the enemy's position, the direction normalizes to
            // zero, and the x and z offsets then add nothing.
            Vector3 dir = (action.positionToMove - actor.gameObject.transform.position).normalized;
            Vector3 up = new Vector3(0, 1, 0);
            Vector3 right = Vector3.Cross(dir, up);
            action.positionToMove = action.positionToMove + dir * absPosition.x + up * absPosition.y + right * absPosition.z;
        }
        else if (constrainPosition == ConstrainPosition.TeamPositionTargetCamera)
        {
            // teamPositionIdx packs two indices: divided by 5 it gives the first and modulo 5 the
            // second, so 12 asks for (2, 2).
            action.positionToMove = data.cameraPosition.GetPosition(teamPositionIdx / 5, teamPositionIdx % 5);
        }
        else {
            // The remaining constraints are ally or enemy positions resolved from the actor; a
            // null actorData means the camera, and this is logged before the lookup.
            if (actorData == null) {
				UnityEngine.Debug.LogError("Camera cannot use Ally or Enemy position!");
			}
			action.positionToMove = SceneDataHelper.GetPosition(constrainPosition, actorData, data, teamPositionIdx);
        }

        action.local = isLocal;
        
        // Team-position look targets reuse teamPositionIdx with the matching position constraint.
        // The Target cases store a transform, so the look follows a live object, and
        // FollowDirection only sets a flag.
        switch (constrainLookTarget)
        {
            case ConstrainLookTarget.TeamPositionTargetAlly:
                action.lookTarget = SceneDataHelper.GetPosition(ConstrainPosition.TeamPositionTargetAlly, actorData, data, teamPositionIdx);
                break;
            case ConstrainLookTarget.TeamPositionTargetEnemy:
                action.lookTarget = SceneDataHelper.GetPosition(ConstrainPosition.TeamPositionTargetEnemy, actorData, data, teamPositionIdx);
                break;
            case ConstrainLookTarget.FollowDirection:
                action.followDirection = true;
                break;
            case ConstrainLookTarget.TargetEnemy:
                action.lookTargetTrans = data.enemies[actorData.targetId].transform;
                break;
            case ConstrainLookTarget.TargetEnemyOfAllyTarget:
                action.lookTargetTrans = data.enemies[data.targetEnemy].transform;
                break;
            case ConstrainLookTarget.TargetAlly:
                action.lookTargetTrans = data.allies[data.targetAlly].transform;
                break;
        }
        
        // Every look constraint except 0 and the two team-position ones also sets lookTarget to
        // absLookPosition, so the Target and FollowDirection cases end with both a transform or
        // flag and a fixed point.
        if ((int) constrainLookTarget != 0 && constrainLookTarget != ConstrainLookTarget.TeamPositionTargetAlly && constrainLookTarget != ConstrainLookTarget.TeamPositionTargetEnemy) {
            action.lookTarget = absLookPosition;
        }

        // Only the Absolute path constraint copies absMovePath; otherwise movePath keeps whatever
        // Move starts with.
        if (constrainMovePath == ConstrainMovePath.Absolute) {
            action.movePath = absMovePath;
        }

        action.easeType = easeType;

        // The time is fixed here only for Absolute. TargetAnimationLength is filled in by
        // SecondPassAdjust, after the actor's action list is complete.
        if (constrainTime == ConstrainTime.Absolute) {
            action.time = absTime;
        }

        return action;
    }

    // This function will be called on the second round of making actions.
    // This function tells the script that all scripts have been serialized,
    // and the scripts depending on snapshot time can apply their action.
    public void SecondPassAdjust(Action action, ActorData actorData, SceneData data)
    {
        if (constrainTime == ConstrainTime.TargetAnimationLength) {
            CharacterMotor actor = ActorData.GetActor(actorData, data);
            // timeIdx indexes the actor's already-built ActionList. If that entry is a
            // PlayAnimation, the move lasts as long as its clip; any other entry leaves the time
            // unchanged.
            Action animationAction = actor.ActionList[timeIdx];
            if (animationAction is PlayAnimation) {
                (action as Move).time = actor.animation.GetClip((animationAction as PlayAnimation).animationName).length;
            }
        }
    }

    // Returns the type of this script.
    public ASType GetASType()
    {
        return ASType.Move;
    }

    public string Serialize()
    {
        // Raise VERSION whenever a field is appended, and add a matching version check at the end
        // of Deserialize so older lines keep loading.
        const int VERSION = 3;
        System.Text.StringBuilder s = new System.Text.StringBuilder();
        s.Append(VERSION);
        s.Append(' ');
        s.Append((int) constrainPosition);
        s.Append(' ');
        // DeserializeVector3 reads the matching tokens and returns the next index, so the field
        // order here must mirror Deserialize exactly.
        Serializer.SerializeVector3(s, absPosition);
        s.Append(' ');
        s.Append(teamPositionIdx);
        s.Append(' ');
        s.Append((int) constrainTime);
        s.Append(' ');
        s.Append(absTime);
        s.Append(' ');
        s.Append(timeIdx);
        s.Append(' ');
        s.Append((int) constrainLookTarget);
        s.Append(' ');
        Serializer.SerializeVector3(s, absLookPosition);
        s.Append(' ');
        s.Append((int) constrainMovePath);
        s.Append(' ');
        // The point count comes before the points so Deserialize can size the array first; an
        // empty path writes 0 and no points.
        s.Append(absMovePath.Length);
        for (int i = 0; i < absMovePath.Length; ++i) {
            s.Append(' ');
            Serializer.SerializeVector3(s, absMovePath[i]);
        }
        s.Append(' ');
        s.Append((int) easeType);
        s.Append(' ');
        // bool appends as True or False, which bool.Parse reads back.
        s.Append(isLocal);
        s.Append(' ');
        // thisTag is last and must hold no space, since Deserialize reads a single token for it.
        s.Append(thisTag);
        return s.ToString();
    }

    public void Deserialize(string serializedString)
    {
        int index = 0;
        string[] ss = serializedString.Split(" ".ToCharArray());
        // The version decides which trailing fields exist. Version 1 lines stop after easeType,
        // and version 2 lines stop after isLocal; fields that are not read keep their current
        // values.
        int version = int.Parse(ss[index++]);
        constrainPosition = (ConstrainPosition) int.Parse(ss[index++]);
        index = Serializer.DeserializeVector3(out absPosition, ss, index);
        teamPositionIdx = int.Parse(ss[index++]);
        constrainTime = (ConstrainTime) int.Parse(ss[index++]);
        absTime = float.Parse(ss[index++]);
        timeIdx = int.Parse(ss[index++]);
        constrainLookTarget = (ConstrainLookTarget) int.Parse(ss[index++]);
        index = Serializer.DeserializeVector3(out absLookPosition, ss, index);
        constrainMovePath = (ConstrainMovePath) int.Parse(ss[index++]);
        // The stored count sizes the array, and the loop then reads exactly that many vectors.
        absMovePath = new Vector3[int.Parse(ss[index++])];
        for (int i = 0; i < absMovePath.Length; ++i) {
            index = Serializer.DeserializeVector3(out absMovePath[i], ss, index);
        }
        easeType = (iTween.EaseType) int.Parse(ss[index++]);
        if (version >= 2)
        {
            isLocal = bool.Parse(ss[index++]);
        }
        if (version >= 3)
        {
            thisTag = ss[index++];
        }
    }

    public ActionScript Clone()
    {
        return new MoveScript();
    }

    public ASType ScriptType()
    {
        return ASType.Move;
    }

    /// <summary>
    /// Returns the index of the first nonzero entry in targetMap, or -1 when the array is empty or
    /// all zeros. For example, {0, 0, 3} gives 2.
    /// </summary>
    private int GetTarget(int[] targetMap)
    {
        for (int i = 0; i < targetMap.Length; ++i)
        {
            if (targetMap[i] != 0)
            {
                return i;
            }
        }
        return -1;
    }
}
