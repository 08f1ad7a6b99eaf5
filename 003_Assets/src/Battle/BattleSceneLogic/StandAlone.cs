using UnityEngine;

// Stand-alone test switch of the battle scene: while its GameObject is active,
// BattleSceneLogic loads SceneName instead of the stage's scene (and BattleSceneUI skips the game menu)
public class StandAlone : MonoBehaviour
{
	public string SceneName = string.Empty;
}
