/*
 * Turns saved camera settings into a SetCamera action, choosing the field of view either as a
 * fixed value or from the camera team position table in SceneData. Serialize and Deserialize keep
 * the settings as one space-separated line led by a format version. Deserialize reads older
 * versions by skipping the fields they lack.
 */
using System;
using System.Text;
using UnityEngine;
[Serializable]
public class SetCameraScript : ActionScript {
    public string thisTag;
    
    public ConstrainCameraSetting constrainFov;
    public float fov;
    
    public int teamPositionIdx;
    
    public SetCameraScript() {
    }
    
    /// <summary>
    /// actorData is not read here; the Director passes null for camera scripts. If constrainFov
    /// matches neither case, only a warning is logged and action.fov keeps whatever SetCamera
    /// starts with.
    /// </summary>
    public Action MakeAction(ActorData actorData, SceneData data) {
        SetCamera action = new SetCamera();
        action.Tag = thisTag;
        switch (constrainFov) {
        case ConstrainCameraSetting.Absolute:
            action.fov = fov;
            break;
        case ConstrainCameraSetting.TeamPositionTargetCamera:
            action.fov = data.cameraPosition.GetFOV(teamPositionIdx);
            break;
        default:
            Debug.LogWarning("CameraScript was not set properly.");
            break;
        }
        return action;
    }
    
    public void SecondPassAdjust(Action action, ActorData actorData, SceneData data) {
    }
    
    public ASType GetASType() {
        return ASType.SetCamera;
    }
    
    /// <summary>
    /// Writes "version fov constraint index tag", with the constraint as its integer value, for
    /// example "4 45 &lt;constraint&gt; 2 CamA" for fov 45 and teamPositionIdx 2.
    /// </summary>
    public string Serialize() {
        int version = 4;
        StringBuilder builder = new StringBuilder();
        builder.Append(version);
        builder.Append(' ');
        builder.Append(fov);
        builder.Append(' ');
        builder.Append(((int)(constrainFov)));
        builder.Append(' ');
        builder.Append(teamPositionIdx);
        builder.Append(' ');
        builder.Append(thisTag);
        return builder.ToString();
    }
    
    /// <summary>
    /// Tokens are read in the order Serialize writes them, and each version adds one field: version
    /// 1 holds only fov, 2 adds the constraint, 3 the position index, 4 the tag. Fields that an
    /// older string lacks keep their current values.
    /// </summary>
    public void Deserialize(string serializedString) {
        int idx = 0;
        string[] param = serializedString.Split(" ".ToCharArray());
        int version = int.Parse(param[idx++]);
        fov = float.Parse(param[idx++]);
        if ((2 <= version)) {
            constrainFov = ((ConstrainCameraSetting)(int.Parse(param[idx++])));
        }
        if ((3 <= version)) {
            teamPositionIdx = int.Parse(param[idx++]);
        }
        if ((4 <= version)) {
            thisTag = param[idx++];
        }
    }
    
    public ActionScript Clone() {
        return new SetCameraScript();
    }
    
    public ASType ScriptType() {
        return ASType.SetCamera;
    }
}
