/*
 * Describes one animation step and turns it into a PlayAnimation action. With the Absolute
 * constraint, the stored name is used as given. Otherwise the pose and the actor's general
 * animation id select a pose entry, whose bscName selects BSC data that supplies the take name
 * and, unless disabled, an event name. Serialize writes a space-separated line led by a version.
 * Because the animation name may contain spaces, Deserialize counts the fixed fields from the end
 * of the line.
 */
using System;

using UnityEngine;

[Serializable]
public class PlayAnimationScript : ActionScript
{
    public string thisTag;
    public ConstrainAnimationType constrainAnimationType;
    public string animationName;
    public bool STakeEventDisable;
    public PoseTable.Type pose;
    public WrapMode mode;

    public PlayAnimationScript()
    {
    }

    // Builds and returns an Action using serialized data and current scene's master data
    public Action MakeAction(ActorData actorData, SceneData data)
    {
        PlayAnimation playAnimation = new PlayAnimation();
        playAnimation.Tag = thisTag;
        if (constrainAnimationType == ConstrainAnimationType.Absolute)
        {
            playAnimation.animationName = this.animationName;
        }
        else
        {
            CharacterMotor motor;
            // This branch needs a non-null actorData. enemy picks the scene's enemies array and
            // otherwise the allies array, both indexed by actorData.id.
            if (actorData.enemy) {
                motor = data.enemies[actorData.id];
            } else {
                motor = data.allies[actorData.id];
            }
            CharacterLogic logic = motor.GetComponent<CharacterLogic>();
            PoseTable.Pose poseData = null;
            // A missing pose or animation id is caught and logged with both keys, which leaves
            // poseData null.
            try
            {
              poseData = data.poseTable.table[this.pose][logic.General.animationID];
            }
            catch (System.Collections.Generic.KeyNotFoundException e)
            {
                UnityEngine.Debug.LogError(e.Message + " (" + this.pose.ToString() + ", " + logic.General.animationID.ToString() + ")");
            }
            
            BscFullData full = null;
            // A missing bscName key is caught and logged in the same way, which leaves full null.
            try
            {
              full = AnimationData.mBSCData.mFullDataList[poseData.bscName];
            }
            catch (System.Collections.Generic.KeyNotFoundException e)
            {
              UnityEngine.Debug.LogError(e.Message + " (" + poseData.bscName + ")");
            }
            
            playAnimation.animationName = full.TakeName;
            if (!STakeEventDisable)
            {
                // The event name is the STake name plus _event, so an STake named Attack01 gives
                // Attack01_event.
                playAnimation.eventName = full.STakeName + "_event";
            }
        }

        // The wrap mode is copied in both branches.
        playAnimation.mode = this.mode;
        return playAnimation;
    }
    
    // This function will be called on the second round of making actions.
    // This function tells the script that all scripts have been serialized,
    // and the scripts depending on snapshot time can apply their action.
    public void SecondPassAdjust(Action action, ActorData actorData, SceneData data)
    {
    }

    // Returns the type of this script.
    public ASType GetASType()
    {
        return ASType.PlayAnimation;
    }

    public string Serialize()
    {
        const int VERSION = 2;
        System.Text.StringBuilder s = new System.Text.StringBuilder();
        s.Append(VERSION);
        s.Append(' ');
        s.Append((int) constrainAnimationType);
        s.Append(' ');
        s.Append(animationName);
        s.Append(' ');
        s.Append(STakeEventDisable);
        s.Append(' ');
        s.Append((int) pose);
        s.Append(' ');
        s.Append((int) mode);
        s.Append(' ');
        s.Append(thisTag);
        return s.ToString();
    }

    public void Deserialize(string serializedString)
    {
        int index = 0;
        string[] ss = serializedString.Split(" ".ToCharArray());
        int version = int.Parse(ss[index++]);
        
        constrainAnimationType = (ConstrainAnimationType) int.Parse(ss[index++]);
        // After the name come STakeEventDisable, pose, mode and, from version 2, thisTag, so the
        // name is every token between index 2 and that count from the end. For example, version 2
        // with 9 tokens gives nameEnd 5, and tokens 2 to 4 joined with spaces form the name.
        int nameEnd = ss.Length - (version >= 2 ? 4 : 3);
        animationName = string.Join(" ", ss, index, nameEnd - index);
        index = nameEnd;
        STakeEventDisable = bool.Parse(ss[index++]);
        pose = (PoseTable.Type) int.Parse(ss[index++]);
        mode = (WrapMode) int.Parse(ss[index++]);
        if (version >= 2) {
            // thisTag must be a single token, because the name is found by counting back from the
            // end of the line.
            thisTag = ss[index++];
        }
    }

    public ActionScript Clone()
    {
        return new PlayAnimationScript();
    }

    public ASType ScriptType()
    {
        return ASType.PlayAnimation;
    }
}
