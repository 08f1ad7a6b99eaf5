/*
 * Action script kinds, with Num as their count, and the contract for scripts that build and adjust
 * an Action, serialize to a string and clone.
 */
using UnityEngine;

public enum ASType
{
    Empty,
	Wait,
    PlayAnimation,
    Move,
    Rotate,
    Parent,
    SetCamera,
    CreateModel,
    GameObjectAction,
    Num
}

public interface ActionScript
{
    Action MakeAction(ActorData actorData, SceneData data);

    void SecondPassAdjust(Action action, ActorData actorData, SceneData data);

    string Serialize();
    void Deserialize(string serializedString);

    ActionScript Clone();

    ASType GetASType();
}
