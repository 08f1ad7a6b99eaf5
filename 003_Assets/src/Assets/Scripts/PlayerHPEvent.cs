/*
 * Player HP callback target where only OnEnegyCharged acts: it spawns the shared JewelBoard's
 * HealHP effect slightly in front of this object, so JB must be set first.
 */
using System;
using UnityEngine;

public class PlayerHPEvent : MonoBehaviour ,HPBar.HPdelegate
{
	public static JewelBoard JB;
	public HPBar FrontHpBar;
	public float PercentPerMScecond=0.004f;
	UISlider FrontHp;
	
	void OnDestroy(){
		MRelease.ClearAllObjectPoint( this );
	}
	
	void OnEnegyCharged(){
		GameObject healeffet=UnityEngine.Object.Instantiate( JB.HealHP )as GameObject;
		healeffet.transform.position = gameObject.transform.position + new Vector3( 0,0,-0.1f );
	}

	void OnHpAnimationComplete(){

	}

	void Start () {
		FrontHp=FrontHpBar.GetComponent<UISlider>();
	}
	
	void Update () {
	
	}
	
	public void OnHPToZero(){
	}

	public void OnHPchangeComplete(float Value){
		
	}

	public void OnMaxHPChange(float Value){
	}
}
