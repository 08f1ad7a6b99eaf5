using System;

using UnityEngine;

[Serializable]
public class GameObjectActionScript : ActionScript
{
    public string thisTag;
    public GameObjectAction.Function function;

    public GameObjectActionScript()
    {
    }

    // Builds and returns an Action using serialized data and current scene's master data
    public Action MakeAction(ActorData actorData, SceneData data)
    {
        GameObjectAction newAction = new GameObjectAction(function);
        return newAction;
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
        return ASType.GameObjectAction;
    }

    /// <summary>
    /// Space-separated version, tag and function as its integer; a tag containing a space shifts
    /// the fields on read.
    /// </summary>
    public string Serialize()
    {
        const int VERSION = 1;
        System.Text.StringBuilder s = new System.Text.StringBuilder();
        s.Append(VERSION);
        s.Append(' ');
        s.Append(thisTag);
        s.Append(' ');
        s.Append((int) function);
        return s.ToString();
    }

    public void Deserialize(string serializedString)
    {
        int index = 0;
        string[] ss = serializedString.Split(" ".ToCharArray());
        // Version is parsed and discarded; only one layout exists.
        int.Parse(ss[index++]);
        thisTag = ss[index++];
        function = (GameObjectAction.Function) int.Parse(ss[index++]);
    }

    /// <summary>
    /// Returns a blank script; tag and function are not copied.
    /// </summary>
    public ActionScript Clone()
    {
        return new GameObjectActionScript();
    }

    public ASType ScriptType()
    {
        return ASType.GameObjectAction;
    }
}
