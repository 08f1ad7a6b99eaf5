using UnityEngine;
/// <summary>
/// enemy picks the team and id the slot. Director sets targetId to -1 for enemies.
/// </summary>
public class ActorData {
    
    public bool enemy;
    public int id;
    public int targetId;
    
    public ActorData() {
    }
    
    public CharacterMotor GetActor(SceneData data) {
        if ((this == null)) {
            return data.camera;
        }
        return (this.enemy ? data.enemies[this.id] : data.allies[this.id]);
    }
}
