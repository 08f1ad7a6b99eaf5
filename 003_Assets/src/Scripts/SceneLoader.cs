using UnityEngine;

// For UIButton          Event Receiver , Functionn Name : OnLoadScene
// UIButton GameObject , Script : SceneLoader
//                        Scene Name   : BehaviorTree
public class SceneLoader : MonoBehaviour {

    public string SceneName;

    public void OnLoadScene() {
        // SceneName must match a scene in the build settings.
        Application.LoadLevel(SceneName);
    }
    void OnDestroy() {
        MRelease.ClearAllObjectPoint(this);
    }
}
