/*
 * Drives an opera test scene. Start builds SceneData from inspector fields and loads the pose
 * table synchronously from urlBase. It then creates every enemy and ally model with a motor, logic
 * and animation handler, loads the named operas and connects to the Director on this GameObject.
 * The Play button starts the first opera. Each time the Director signals the end, Update plays the
 * next one, until the list runs out.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
[AddComponentMenu("Opera/OperaEditorLogic")]
public class OperaEditorLogic : MonoBehaviour {
    
    public PositionTeam teamPosition;
    public PositionTeam enemyPosition;
    public PositionTeam cameraPosition;
    /// <summary>
    /// One entry per ally, each an index into enemyModelName.
    /// </summary>
    public int[] targetToAttack;
    public string[] myModelName;
    public string[] enemyModelName;
    public int motionID;
    public int myTeamFormation;
    public int enemyTeamFormation;
    public string[] operaNames;
    /// <summary>
    /// Set by the Director's end callback and consumed in Update, so the next PlayOpera starts on a
    /// later frame rather than inside that callback.
    /// </summary>
    private bool playNextOpera;
    private int playIdx;
    
    private Opera[] currentOpera;
    private CharacterMotor[] myModel;
    
    private CharacterMotor[] enemyModel;
    
    public string urlBase;
    private Director director;
    private SceneData sceneData = new SceneData();
    
    private void Start() {
        #region Templete to get asset
        AssetModel.Instance.Initialize(new Dictionary<string, string>(), new Dictionary<string, int>());
        AnimationData.Initial();
        CrossSceneDataModel.Instance.stringTable.Add("URLBase", urlBase);
        #endregion
        sceneData.allyPosition = teamPosition;
        sceneData.enemyPosition = enemyPosition;
        sceneData.cameraPosition = cameraPosition;
        // Builds one row per ally and one column per enemy, with a single 1 in each row. For
        // example, targetToAttack {1,0} with three enemies gives {0,1,0} and {1,0,0}.
        int[][] target = new int[targetToAttack.Length][];
        for (int i = 0; (i < target.Length); i = (i + 1)) {
            target[i] = new int[enemyModelName.Length];
            target[i][targetToAttack[i]] = 1;
        }
        sceneData.targetMap = target;
        sceneData.poseTable = this.CreatePoseTable();
        // The camera is driven as a CharacterMotor found on Camera.main.
        sceneData.camera = (Camera.main.GetComponent<CharacterMotor>() as CharacterMotor);
        enemyModel = new CharacterMotor[enemyModelName.Length];
        for (int i = 0; (i < enemyModelName.Length); i = (i + 1)) {
            GameObject enemy = ((GameObject)(Instantiate(AssetModel.Instance.GetAsset(enemyModelName[i]))));
            CharacterLoader enemyLoader = (enemy.GetComponent<CharacterLoader>() as CharacterLoader);
            if (enemy.name.Contains("spc")) {
                enemyLoader.partNames = new string[1];
                enemyLoader.partNames[0] = "mt_001_c";
            }

            List<string> enemyTake = new List<string>();
            // One take name per pose type, using that type's pose for motionID; a type lacking
            // that motionID throws KeyNotFoundException.
            foreach (KeyValuePair<PoseTable.Type, Dictionary<int, PoseTable.Pose>> pairA in this.sceneData.poseTable.table) {
                enemyTake.Add(pairA.Value[motionID].bscName);
            }
            enemyLoader.STakeNames = enemyTake.ToArray();
            enemyLoader.LoadCharacter();
            // Components are added after LoadCharacter has run on the instance.
            enemyModel[i] = (enemy.AddComponent<CharacterMotor>() as CharacterMotor);
            CharacterLogic enemyLogic = (enemy.AddComponent<CharacterLogic>() as CharacterLogic);
            enemyLogic.General = new General();
            enemyLogic.General.Motion_ID = motionID;
            AnimationHandler enemyAnim = (enemy.AddComponent<AnimationHandler>() as AnimationHandler);
            enemyAnim.poseTable = sceneData.poseTable;
        }
        // Enemies are created before allies because each ally looks up its target's
        // AnimationHandler in enemyModel.
        sceneData.enemies = enemyModel;
        myModel = new CharacterMotor[myModelName.Length];
        for (int i = 0; (i < myModelName.Length); i = (i + 1)) {
            GameObject me = ((GameObject)(Instantiate(AssetModel.Instance.GetAsset(myModelName[i]))));
            CharacterLoader myLoader = (me.GetComponent<CharacterLoader>() as CharacterLoader);
            if (me.name.Contains("spc")) {
                myLoader.partNames = new string[1];
                myLoader.partNames[0] = "mt_001_c";
            }
            List<string> myTake = new List<string>();
            foreach (KeyValuePair<PoseTable.Type, Dictionary<int, PoseTable.Pose>> pairA in this.sceneData.poseTable.table) {
                myTake.Add(pairA.Value[motionID].bscName);
            }
            myLoader.STakeNames = myTake.ToArray();
            myLoader.LoadCharacter();
            myModel[i] = (me.AddComponent<CharacterMotor>() as CharacterMotor);
            CharacterLogic myLogic = (me.AddComponent<CharacterLogic>() as CharacterLogic);
            myLogic.General = new General();
            myLogic.General.Motion_ID = motionID;
            AnimationHandler myAnim = (me.AddComponent<AnimationHandler>() as AnimationHandler);
            myAnim.poseTable = sceneData.poseTable;
            // The Director's SetupAnimationHandler rebuilds this list from targetMap on every
            // play.
            myAnim.targetGeneral = new List<AnimationHandler>();
            myAnim.targetGeneral.Add(enemyModel[targetToAttack[i]].GetComponent<AnimationHandler>());
        }
        sceneData.allies = myModel;
        currentOpera = new Opera[operaNames.Length];
        for (int i = 0; (i < operaNames.Length); i = (i + 1)) {
            // Loads from "Opera/<name>.opera"; a missing resource leaves a null entry, since
            // Opera.Load returns null.
            currentOpera[i] = Opera.Load("Opera/" + operaNames[i] + ".opera");
        }
        // The Director must be on the same GameObject, and it receives the shared sceneData and
        // the end callback.
        this.director = base.GetComponent<Director>();
        this.director.sceneData = this.sceneData;
        this.director.playEnds = new Director.PlayEnds(this.OnPlayEnds);
    }
    
    private void Update() {
        if (this.playNextOpera) {
            this.playNextOpera = false;
            // When playIdx passes the last opera, the flag is just cleared and playback stops.
            if ((this.playIdx < this.currentOpera.Length)) {
                this.director.PlayOpera(this.currentOpera[this.playIdx++]);
            }
        }
    }
    
    private void OnDestroy() {
        MRelease.ClearAllObjectPoint(this);
    }
    
    private void OnGUI() {
        // Pressing Play always restarts from the first opera.
        if (GUI.Button(new Rect(0f, 0f, 100f, 50f), "Play")) {
            if ((0 != this.currentOpera.Length)) {
                this.playIdx = 0;
                this.director.PlayOpera(this.currentOpera[this.playIdx++]);
                return;
            }
        }
    }
    
    private void OnDrawGizmos() {
    }
    
    /// <summary>
    /// Spins until the download finishes, blocking the frame, then decodes the bytes as UTF-16 with
    /// Encoding.Unicode before parsing.
    /// </summary>
    private PoseTable CreatePoseTable() {
        WWW wwwPose = new WWW(CrossSceneDataModel.Instance.stringTable["URLBase"] + "tables/pose.txt");
        while (!wwwPose.isDone) {
        }
        PoseTableLoader loader = new PoseTableLoader();
        string poseData = System.Text.Encoding.Unicode.GetString(wwwPose.bytes);
        wwwPose.Dispose();
        return loader.LoadFromString(poseData);
    }
    
    public void OnPlayEnds() {
        this.playNextOpera = true;
    }
}
