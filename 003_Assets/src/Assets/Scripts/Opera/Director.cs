/*
 * Plays one Opera on the actors in sceneData: it builds one Action per script for the camera, each
 * ally and each enemy, then lets the scripts adjust those actions. It counts every action and
 * subscribes to its completion, then starts the action coroutines. playCount links
 * RegisterComplete, OnPlayEnds and Play. When the last action reports completion, the ally targets
 * are cleared and playEnds is invoked. sceneData must be assigned before PlayOpera is called.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
[AddComponentMenu("Opera/Director")]
public class Director : MonoBehaviour {
    public SceneData sceneData;
    
    public Director.PlayEnds playEnds;
    
    /// <summary>
    /// Number of registered actions that have not yet reported completion; it reaches zero when the
    /// whole opera has finished.
    /// </summary>
    private int playCount;
    
    private void OnDestroy() {
        MRelease.ClearAllObjectPoint(this);
    }
    
    /// <summary>
    /// The order matters: SecondPass reads the ActionLists that GenerateActions writes,
    /// RegisterComplete counts those lists, and Play relies on the count to decide whether anything
    /// runs.
    /// </summary>
    public void PlayOpera(Opera opera) {
        this.SetupAnimationHandler();
        this.GenerateActions(opera);
        this.SecondPass(opera);
        this.RegisterComplete();
        this.Play();
    }

    /// <summary>
    /// Ally i targets each enemy j whose targetMap[i][j] is non-zero, while every enemy targets all
    /// allies. For example, targetMap[0] = {0,1,0} gives ally 0 only enemy 1. Existing lists are
    /// cleared so repeated plays do not add duplicates.
    /// </summary>
    private void SetupAnimationHandler() {
        for (int i = 0; (i < this.sceneData.allies.Length); i = (i + 1)) {
            AnimationHandler ally = this.sceneData.allies[i].GetComponent<AnimationHandler>();
            if ((ally.targetGeneral == null)) {
                ally.targetGeneral = new List<AnimationHandler>();
            } else {
                ally.targetGeneral.Clear();
            }
            for (int j = 0; (j < this.sceneData.enemies.Length); j = (j + 1)) {
                if ((0 != this.sceneData.targetMap[i][j])) {
                    ally.targetGeneral.Add(this.sceneData.enemies[j].GetComponent<AnimationHandler>());
                }
            }
        }
        for (int i = 0; (i < this.sceneData.enemies.Length); i = (i + 1)) {
            AnimationHandler enemy = this.sceneData.enemies[i].GetComponent<AnimationHandler>();
            if ((enemy.targetGeneral == null)) {
                enemy.targetGeneral = new List<AnimationHandler>();
            } else {
                enemy.targetGeneral.Clear();
            }
            for (int j = 0; (j < this.sceneData.allies.Length); j = (j + 1)) {
                enemy.targetGeneral.Add(this.sceneData.allies[j].GetComponent<AnimationHandler>());
            }
        }
    }
    
    /// <summary>
    /// Only ally lists are cleared; enemy lists stay until the next SetupAnimationHandler.
    /// </summary>
    private void CleanAnimationHandler() {
        for (int i = 0; (i < this.sceneData.allies.Length); i = (i + 1)) {
            AnimationHandler ally = this.sceneData.allies[i].GetComponent<AnimationHandler>();
            ally.targetGeneral.Clear();
        }
    }
    
    /// <summary>
    /// A single ActorData object is reused, with id and targetId overwritten per actor and enemy
    /// set to true only after the allies. An ally's targetId is its first targeted enemy, and
    /// enemies get -1. Actors beyond the opera's script lists get an empty ActionList. Set names
    /// are assigned only where the opera supplies one, so otherwise the previous name stays.
    /// </summary>
    private void GenerateActions(Opera opera) {
        this.sceneData.camera.ActionList = new List<Action>(opera.cameraAS.Count);
        for (int i = 0; (i < opera.cameraAS.Count); i = (i + 1)) {
            this.sceneData.camera.ActionList.Add(opera.cameraAS[i].MakeAction(null, this.sceneData));
        }
        // An empty name leaves the camera's previous actionSetName in place.
        if ((opera.cameraAssName.Length != 0)) {
            this.sceneData.camera.actionSetName = opera.cameraAssName;
        }
        ActorData actorData = new ActorData();
        for (int i = 0; (i < this.sceneData.allies.Length); i = (i + 1)) {
            if ((opera.characterASs.Count <= i)) {
                this.sceneData.allies[i].ActionList = new List<Action>();
                continue;
            }
            actorData.id = i;
            actorData.targetId = GetTargetID(sceneData.targetMap[i]);
            List<ActionScript> scripts = opera.characterASs[i];
            List<Action> result = new List<Action>(scripts.Count);
            for (int j = 0; (j < scripts.Count); j = (j + 1)) {
                result.Add(scripts[j].MakeAction(actorData, this.sceneData));
            }
            this.sceneData.allies[i].ActionList = result;
            if ((opera.characterAssNames.Count > i)) {
                this.sceneData.allies[i].actionSetName = opera.characterAssNames[i];
            }
        }
        actorData.enemy = true;
        for (int i = 0; (i < this.sceneData.enemies.Length); i = (i + 1)) {
            if ((opera.enemyASs.Count <= i)) {
                this.sceneData.enemies[i].ActionList = new List<Action>();
                continue;
            }
            actorData.id = i;
            actorData.targetId = -1;
            List<ActionScript> scripts = opera.enemyASs[i];
            List<Action> result = new List<Action>(scripts.Count);
            for (int j = 0; (j < scripts.Count); j = (j + 1)) {
                result.Add(scripts[j].MakeAction(actorData, this.sceneData));
            }
            this.sceneData.enemies[i].ActionList = result;
            if ((opera.enemyAssNames.Count > i)) {
                this.sceneData.enemies[i].actionSetName = opera.enemyAssNames[i];
            }
        }
    }
    
    /// <summary>
    /// Script j is paired with ActionList[j], which relies on GenerateActions adding exactly one
    /// action per script in the same order. The ActorData values are rebuilt the same way as in
    /// GenerateActions.
    /// </summary>
    private void SecondPass(Opera opera) {
        for (int i = 0; (i < opera.cameraAS.Count); i = (i + 1)) {
            opera.cameraAS[i].SecondPassAdjust(this.sceneData.camera.ActionList[i], null, this.sceneData);
        }
        ActorData actorData = new ActorData();
        for (int i = 0; (i < opera.characterASs.Count); i = (i + 1)) {
            if ((this.sceneData.allies.Length <= i)) {
                break;
            }
            actorData.id = i;
            actorData.targetId = GetTargetID(sceneData.targetMap[i]);
            List<ActionScript> scripts = opera.characterASs[i];
            List<Action> actions = this.sceneData.allies[i].ActionList;
            for (int j = 0; (j < scripts.Count); j = (j + 1)) {
                scripts[j].SecondPassAdjust(actions[j], actorData, this.sceneData);
            }
        }
        actorData.enemy = true;
        for (int i = 0; (i < opera.enemyASs.Count); i = (i + 1)) {
            if ((this.sceneData.enemies.Length <= i)) {
                break;
            }
            actorData.id = i;
            actorData.targetId = -1;
            List<ActionScript> scripts = opera.enemyASs[i];
            List<Action> actions = this.sceneData.enemies[i].ActionList;
            for (int j = 0; (j < scripts.Count); j = (j + 1)) {
                scripts[j].SecondPassAdjust(actions[j], actorData, this.sceneData);
            }
        }
    }
    
    /// <summary>
    /// Each action adds one to playCount and calls OnPlayEnds when it completes. For example, 2
    /// camera actions plus 3 per actor on 2 allies gives 8.
    /// </summary>
    private void RegisterComplete() {
        this.playCount = 0;

        foreach (Action action in this.sceneData.camera.ActionList) {
            this.playCount += 1;
            action.OnActionComplete += new ActionComplete(this.OnPlayEnds);
        }

        foreach (CharacterMotor motor in this.sceneData.allies) {
            foreach (Action action in motor.ActionList) {
                this.playCount += 1;
                action.OnActionComplete += new ActionComplete(this.OnPlayEnds);
            }
        }

        foreach (CharacterMotor motor in this.sceneData.enemies) {
            foreach (Action action in motor.ActionList) {
                this.playCount += 1;
                action.OnActionComplete += new ActionComplete(this.OnPlayEnds);
            }
        }
    }
    
    /// <summary>
    /// The decrement runs on every call; cleanup and the callback run only when the count hits zero
    /// and a callback is set.
    /// </summary>
    private void OnPlayEnds(Action action) {
        if ((((playCount -= 1) == 0) && (playEnds != null))) {
            CleanAnimationHandler();
            playEnds();
        }
    }
    
    /// <summary>
    /// With no actions at all, nothing would ever complete, so the end is signalled right away and
    /// synchronously.
    /// </summary>
    private void Play() {
        if ((0 == this.playCount)) {
            CleanAnimationHandler();
            playEnds();
            return;
        }

        StartCoroutine(this.sceneData.camera.PlayActions(0f));
        foreach (CharacterMotor motor in this.sceneData.allies) {
            StartCoroutine(motor.PlayActions(0f));
        }
        float offset = 0f;
        // Each enemy gets an offset 0.001 larger than the one before: 0, 0.001, 0.002, and so on.
        foreach (CharacterMotor motor in this.sceneData.enemies) {
            StartCoroutine(motor.PlayActions(offset));
            offset += 0.001f;
        }
    }
    
    /// <summary>
    /// Returns the index of the first non-zero entry, for example {0,0,1} gives 2; a row of all
    /// zeros gives -1.
    /// </summary>
    public static int GetTargetID(int[] targetMap) {
        for (int i = 0; (i < targetMap.Length); i = (i + 1)) {
            if ((0 != targetMap[i])) {
                return i;
            }
        }
        return -1;
    }
    
    public delegate void PlayEnds();
}
