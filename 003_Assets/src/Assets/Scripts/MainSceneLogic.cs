/*
 * Scene component whose Start, Update and SetupPoseTable bodies are all empty.
 */
using monsterBuff;
using Game;
using UnityEngine;

public class MainSceneLogic : MonoBehaviour
{

	void Start () {
	}
	
	void Update () {
	}
	
	void SetupPoseTable(){
	
	}
}
