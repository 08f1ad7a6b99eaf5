/*
 * Shows a loading screen between scenes while game assets load, then switches scene when the
 * screen is clicked. Start begins loading assets and creates the loading screen. A click starts
 * WaitForLoadScene, which unloads unused resources, waits, and polls every half second until
 * OnAssetLoaded has set assetLoaded, then calls LoadScene. SceneState on UIPlayerManager picks the
 * target and is flipped each time, alternating GameScene and UIScene2.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Game;

public class UIRelaySceneLoader : MonoBehaviour {
    public float waitTime;
    public GameObject waittingPageRef;
    public GameObject grLoadingRef;

    GameAssetLoader assetLoader = new GameAssetLoader();
    bool assetLoaded = false;

    // Use this for initialization
    void Start() {
        ITapjoyAD.DisplayAD(TapjoyADStyle.UIController);
        assetLoader.LoadAssets(OnAssetLoaded);
        waitTime = 0;
        
        GameObject grLoading = NGUITools.AddChild(gameObject, grLoadingRef);
        GameUtility.SetLayerRecursively(grLoading, gameObject.layer);
        grLoading.transform.localPosition = new Vector3(0, 0, -300f);
        grLoading.GetComponent<GRLoadingScreen>().OnScreenClickEvent = GRLoadScene;

        // A random loading ID is picked only while the stored one is 0, so it stays fixed for
        // later visits. Integer Random.Range excludes its upper bound, so the index stays inside
        // the list.
        if(UIPlayerManager.Instance.GRLoadingID==0) {
            List<int> dataIDList = StaticData.Instance.GetGRLoadingIDList();
            int specialID = dataIDList[Random.Range(0, dataIDList.Count)];
            UIPlayerManager.Instance.GRLoadingID = specialID;
        }
        grLoading.GetComponent<GRLoadingScreen>().StartLoadingProcess();
    }
    void OnDestroy() {
        ITapjoyAD.HideADIfInstance();
        MRelease.ClearAllObjectPoint(this);
    }

    void OnAssetLoaded() {
        assetLoaded = true;
    }

    IEnumerator WaitForLoadScene() {
        yield return Resources.UnloadUnusedAssets();
        yield return new WaitForSeconds(waitTime);
        while(!assetLoaded)
            yield return new WaitForSeconds(0.5f);
        LoadScene();
    }

    void GRLoadScene() {
        StartCoroutine(WaitForLoadScene());
    }

    /// <summary>
    /// Only the GameScene branch keeps the object named UIRelaySceneObject alive across the load.
    /// </summary>
    void LoadScene() {
        if(!UIPlayerManager.Instance.SceneState) {
            GameObject DontDestroyObj = GameObject.Find("UIRelaySceneObject");
            DontDestroyOnLoad(DontDestroyObj);
            Application.LoadLevel("GameScene");
            UIPlayerManager.Instance.SceneState = true;
        }
        else {
            Application.LoadLevel("UIScene2");
            UIPlayerManager.Instance.SceneState = false;
        }
    }
}
