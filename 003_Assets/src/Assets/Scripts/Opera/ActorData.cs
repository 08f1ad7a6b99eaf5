/*
 * Identifies a scene actor; GetActor resolves it to an ally or enemy motor by index, or to the
 * camera when null.
 */
using UnityEngine;
public class ActorData {
    
    public bool enemy;
    public int id;
    public int targetId;
    
    public ActorData() {
    }
    
    public static CharacterMotor GetActor(ActorData actorData, SceneData data) {
        if ((actorData == null)) {
            return data.camera;
        }
        return (actorData.enemy ? data.enemies[actorData.id] : data.allies[actorData.id]);
    }
}
