/*
 * Starts an asynchronous load of the scene named by the SceneName label's current text.
 */
using UnityEngine;

public class EnterScene : MonoBehaviour {
		public UILabel SceneName;
    public void OnEnterScene()
    {
    	Application.LoadLevelAsync(SceneName.text);
    }
}
