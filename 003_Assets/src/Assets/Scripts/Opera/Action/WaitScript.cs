/*
 * Builds a wait action from editor-set fields and then links it to the actions it waits on.
 * MakeAction returns one of three kinds of action, chosen by constrainWaitType: a fixed-time wait,
 * a wait for an animation clip looked up in the scene's pose table, or a wait for other actions.
 * SecondPassAdjust is called later with that returned action. For the action-index and tag types,
 * it casts the action to WaitActionComplete and registers matching actions from the scene's action
 * lists as conditions. Serialize and Deserialize turn the settings into a space-separated token
 * string and back.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
[Serializable]
public class WaitScript : ActionScript {
    public string thisTag;
    
    public ConstrainWaitType constrainWaitType;
    public float second;
    /// <summary>
    /// Indexed by ally slot: entry i is an index into data.allies[i].ActionList, and a negative
    /// entry means that ally is not awaited.
    /// </summary>
    public int[] allyWaitActionIndices = new int[0];
    public int[] enemyWaitActionIndices = new int[0];
    /// <summary>
    /// Minus one means no camera action is awaited, since SecondPassAdjust only accepts indices
    /// from zero upward.
    /// </summary>
    public int cameraActionIndex = -1;
    public int selfActionIndex = -1;
    public string waitTag;
    
    public PoseTable.Type waitPose;
    
    public WaitScript() {
    }
    
    public Action MakeAction(ActorData actorData, SceneData data) {
        Action action;
        // Every type other than Absolute and AnimationPose gets a WaitActionComplete, which
        // SecondPassAdjust later fills with conditions.
        switch (this.constrainWaitType) {
        case ConstrainWaitType.Absolute:
            action = new Wait(this.second);
            break;
        case ConstrainWaitType.AnimationPose:
            action = new WaitAnimationComplete();
            // A null actorData resolves to the scene camera through ActorData.GetActor.
            CharacterMotor motor = ActorData.GetActor(actorData, data);
            (action as WaitAnimationComplete).motor = motor;
            CharacterLogic logic = motor.GetComponent<CharacterLogic>();
            PoseTable.Pose pose = null;
            try {
                // The pose table is keyed first by pose type, then by the actor's animation ID; a
                // missing key is logged with both keys.
                pose = data.poseTable.table[waitPose][logic.General.animationID];
            } catch (KeyNotFoundException ex) {
                Debug.LogError(ex.Message + " (" + waitPose.ToString() + ", " + logic.General.animationID.ToString() + ")");
            }
            (action as WaitAnimationComplete).animationName = pose.clipName;
            break;
        default:
            action = new WaitActionComplete();
            break;
        }
        // Every action gets this tag, so tag-based waits in SecondPassAdjust can find it.
        action.Tag = thisTag;
        return action;
    }
    
    public void SecondPassAdjust(Action action, ActorData actorData, SceneData data) {
        switch (this.constrainWaitType) {
        case ConstrainWaitType.OtherActions: {
                WaitActionComplete wait = ((WaitActionComplete)(action));
                for (int i = 0; (i < this.allyWaitActionIndices.Length); i = (i + 1)) {
                    // An ally slot is skipped if its index is negative, if the scene has no ally
                    // at that slot, or if the index is past that ally's action list; for example,
                    // {2, -1} waits only on ally 0's third action.
                    if ((((0 <= this.allyWaitActionIndices[i]) 
                                && ((i < data.allies.Length) 
                                && (this.allyWaitActionIndices[i] < data.allies[i].ActionList.Count)))
                                == false)) {
                        continue;
                    }
                    wait.AddConditionAct(data.allies[i].ActionList[this.allyWaitActionIndices[i]]);
                }
                for (int i = 0; (i < this.enemyWaitActionIndices.Length); i = (i + 1)) {
                    if ((((0 <= this.enemyWaitActionIndices[i]) 
                                && ((i < data.enemies.Length) 
                                && (this.enemyWaitActionIndices[i] < data.enemies[i].ActionList.Count)))
                                == false)) {
                        continue;
                    }
                    wait.AddConditionAct(data.enemies[i].ActionList[this.enemyWaitActionIndices[i]]);
                }
                if (((0 <= this.cameraActionIndex) && (this.cameraActionIndex < data.camera.ActionList.Count))) {
                    wait.AddConditionAct(data.camera.ActionList[this.cameraActionIndex]);
                }
                // With null actorData no self condition is added, so selfActionIndex is ignored.
                if ((actorData != null)) {
                    CharacterMotor actor = ActorData.GetActor(actorData, data);
                    if (((0 <= this.selfActionIndex) && (this.selfActionIndex < actor.ActionList.Count))) {
                        wait.AddConditionAct(actor.ActionList[this.selfActionIndex]);
                    }
                }
            }
            break;
        case ConstrainWaitType.AllyTags:
        case ConstrainWaitType.EnemyTags: {
                WaitActionComplete wait = ((WaitActionComplete)(action));
                // Every action in the chosen team whose tag equals waitTag becomes a condition, so
                // zero matches add nothing.
                CharacterMotor[] team = ((this.constrainWaitType == ConstrainWaitType.AllyTags) ? data.allies : data.enemies);
                foreach (CharacterMotor motor in team) {
                    foreach (Action a in motor.ActionList) {
                        if ((a.Tag == waitTag)) {
                            wait.AddConditionAct(a);
                        }
                    }
                }
            }
            break;
        case ConstrainWaitType.CameraTag:
        case ConstrainWaitType.SelfTag: {
                WaitActionComplete wait = ((WaitActionComplete)(action));
                // For SelfTag, a null actorData resolves to the camera through GetActor.
                CharacterMotor motor = ((this.constrainWaitType == ConstrainWaitType.CameraTag) ? data.camera : ActorData.GetActor(actorData, data));
                foreach (Action a in motor.ActionList) {
                    if ((a.Tag == waitTag)) {
                        wait.AddConditionAct(a);
                    }
                }
            }
            break;
        }
    }
    
    public ASType GetASType() {
        return ASType.Wait;
    }
    
    public string Serialize() {
        // Version 2 adds waitPose as the last token; Deserialize reads that token only when the
        // version is at least 2.
        int version = 2;
        StringBuilder builder = new StringBuilder();
        builder.Append(version);
        builder.Append(' ');
        builder.Append(((int)(constrainWaitType)));
        builder.Append(' ');
        builder.Append(second);
        builder.Append(' ');
        // Each array is written as its length followed by its entries, so Deserialize knows how
        // many tokens to read.
        builder.Append(allyWaitActionIndices.Length);
        for (int i = 0; (i < allyWaitActionIndices.Length); i = (i + 1)) {
            builder.Append(' ');
            builder.Append(allyWaitActionIndices[i]);
        }
        builder.Append(' ');
        builder.Append(enemyWaitActionIndices.Length);
        for (int i = 0; (i < enemyWaitActionIndices.Length); i = (i + 1)) {
            builder.Append(' ');
            builder.Append(enemyWaitActionIndices[i]);
        }
        builder.Append(' ');
        builder.Append(cameraActionIndex);
        builder.Append(' ');
        builder.Append(selfActionIndex);
        builder.Append(' ');
        builder.Append(thisTag);
        builder.Append(' ');
        builder.Append(waitTag);
        builder.Append(' ');
        builder.Append(((int)(waitPose)));
        return builder.ToString();
    }
    
    public void Deserialize(string serializedString) {
        int idx = 0;
        // Tokens are read in the exact order Serialize writes them, and each count token sizes a
        // new array before its entries are read.
        string[] param = serializedString.Split(" ".ToCharArray());
        int version = int.Parse(param[idx++]);
        constrainWaitType = ((ConstrainWaitType)(int.Parse(param[idx++])));
        second = float.Parse(param[idx++]);
        allyWaitActionIndices = new int[int.Parse(param[idx++])];
        for (int i = 0; (i < allyWaitActionIndices.Length); i = (i + 1)) {
            allyWaitActionIndices[i] = int.Parse(param[idx++]);
        }
        enemyWaitActionIndices = new int[int.Parse(param[idx++])];
        for (int i = 0; (i < enemyWaitActionIndices.Length); i = (i + 1)) {
            enemyWaitActionIndices[i] = int.Parse(param[idx++]);
        }
        cameraActionIndex = int.Parse(param[idx++]);
        selfActionIndex = int.Parse(param[idx++]);
        thisTag = param[idx++];
        waitTag = param[idx++];
        // A version 1 string ends after waitTag, so waitPose keeps its current value.
        if ((2 <= version)) {
            waitPose = ((PoseTable.Type)(int.Parse(param[idx++])));
        }
    }
    
    public ActionScript Clone() {
        return new WaitScript();
    }
    
    public ASType ScriptType() {
        return ASType.Wait;
    }
}
