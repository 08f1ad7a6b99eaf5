/*
 * Shared scene state that the Director and each script read; targetMap[ally][enemy] is non-zero
 * where that ally targets that enemy.
 */
using UnityEngine;
public class SceneData {
    
    public PositionTeam allyPosition;
    public PositionTeam enemyPosition;
    public PositionTeam cameraPosition;
    public int targetAlly;
    public int targetEnemy;
    public int[][] targetMap;
    public CharacterMotor[] allies;
    
    public CharacterMotor[] enemies;
    
    public CharacterMotor camera;
    
    public PoseTable poseTable;
}
