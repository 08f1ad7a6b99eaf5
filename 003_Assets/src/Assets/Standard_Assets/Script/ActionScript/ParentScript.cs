using System;

using UnityEngine;

[Serializable]
public class ParentScript : ActionScript
{
    public string thisTag;
    public ConstrainParentType type;
    public int idx;

    public ParentScript()
    {
    }

    // Builds and returns an Action using serialized data and current scene's master data
    public Action MakeAction(ActorData actorData, SceneData data)
    {
        Parent parent = new Parent();
        parent.Tag = thisTag;
        switch (type)
        {
            case ConstrainParentType.Ally:
                parent.parentTarget = data.allies[idx].transform;
                break;
            case ConstrainParentType.Enemy:
                parent.parentTarget = data.enemies[idx].transform;
                break;
            case ConstrainParentType.NotAvaliable:
                // Set to null explicitly rather than left at its default.
                parent.parentTarget = null;
                break;
            case ConstrainParentType.TargetEnemy:
                // With an actor, its own target enemy is used; without one, the scene's shared
                // targetEnemy.
                if (actorData != null) {
                    parent.parentTarget = data.enemies[actorData.targetId].transform;
                } else {
                    parent.parentTarget = data.enemies[data.targetEnemy].transform;
                }
                break;
            case ConstrainParentType.TargetAlly:
                parent.parentTarget = data.allies[data.targetAlly].transform;
                break;
        }
        return parent;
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
        return ASType.Parent;
    }

    public string Serialize()
    {
        // Version 2 appends the tag; only its first space-separated word is read back.
        const int VERSION = 2;
        System.Text.StringBuilder s = new System.Text.StringBuilder();
        s.Append(VERSION);
        s.Append(' ');
        s.Append((int) type);
        s.Append(' ');
        s.Append(idx);
        s.Append(' ');
        s.Append(thisTag);
        return s.ToString();
    }

    public void Deserialize(string serializedString)
    {
        int index = 0;
        string[] ss = serializedString.Split(" ".ToCharArray());
        int version = int.Parse(ss[index++]);
        
        type = (ConstrainParentType) int.Parse(ss[index++]);
        idx = int.Parse(ss[index++]);
        // Version 1 data has no tag, so thisTag keeps its current value.
        if (version >= 2) {
            thisTag = ss[index++];
        }
    }

    public ActionScript Clone()
    {
        // Returns a blank script; no field is copied.
        return new ParentScript();
    }

    public ASType ScriptType()
    {
        return ASType.Parent;
    }
}
