/*
 * Resolves a position or rotation from the ally or enemy formation tables, depending on the
 * constraint and on which side the actor is on.
 */
using UnityEngine;
public class SceneDataHelper {
    
    /// <summary>
    /// For an ally, "target" is its own id and "self" its target enemy; for an enemy it is the
    /// reverse. An ally with id 2 targeting enemy 1 gets ally slot 2 for TargetAlly and enemy slot
    /// 1 for TargetEnemy. Other constraints give Vector3.zero.
    /// </summary>
    public static Vector3 GetPosition(ConstrainPosition constrain, ActorData actorData, SceneData data, int formation) {
        int target = (actorData.enemy ? actorData.targetId : actorData.id);
        int self = (actorData.enemy ? actorData.id : actorData.targetId);
        switch (constrain) {
        case ConstrainPosition.TeamPositionTargetAlly:
            return data.allyPosition.GetPosition(formation, target);
        case ConstrainPosition.TeamPositionTargetEnemy:
            return data.enemyPosition.GetPosition(formation, self);
        default:
            return default(Vector3);
        }
    }
    
    /// <summary>
    /// Same index mapping as GetPosition, applied to the formation rotations.
    /// </summary>
    public static Vector3 GetRotation(ConstrainRotationAngle constrain, ActorData actorData, SceneData data, int formation) {
        int target = (actorData.enemy ? actorData.targetId : actorData.id);
        int self = (actorData.enemy ? actorData.id : actorData.targetId);
        switch (constrain) {
        case ConstrainRotationAngle.TeamRotationTargetAlly:
            return data.allyPosition.GetRotation(formation, target);
        case ConstrainRotationAngle.TeamRotationTargetEnemy:
            return data.enemyPosition.GetRotation(formation, self);
        default:
            return default(Vector3);
        }
    }
}
