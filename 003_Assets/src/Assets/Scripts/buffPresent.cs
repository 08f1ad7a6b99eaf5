/*
 * Shows or hides child buff sprites by name and keeps the visible ones ordered in a UIGrid.
 * Initial must run first: it collects the sprites, inactive ones included, and starts with all of
 * them hidden.
 */
using Game;
using UnityEngine;
using System;

public class buffPresent : MonoBehaviour {
	UISlicedSprite[] buffs=null;
	bool[] buffenable=null;
	bool bInitial=false;
	public void Initial(){
		buffs=GetComponentsInChildren<UISlicedSprite>(true);
		buffenable=new bool[gameObject.transform.GetChildCount()];
		bInitial=true;
		//initial to no buffs
		SetUp();
	}
	
	void SetUp(){
		for( int i=0;i<buffs.Length;i++){
			if( buffenable[i] ){
				buffs[i].gameObject.GetComponent<UISlicedSprite>().color=new Color(1,1,1,1);
				// The 00-plus-index prefix makes the grid's name sort follow child order, so index
				// 2 named Shield becomes 002Shield; ActiveEffectUI strips it before comparing
				// names.
				buffs[i].gameObject.name="00"+i+buffs[i].gameObject.name;
				buffs[i].gameObject.SetActive(true);
			}else{
				buffs[i].gameObject.GetComponent<UISlicedSprite>().color=new Color(1,1,1,0);
				buffs[i].gameObject.SetActive(false);
			}
		}
		if(gameObject.GetComponent<UIGrid>()!=null){
			gameObject.GetComponent<UIGrid>().sorted=true;
			gameObject.GetComponent<UIGrid>().repositionNow=true;
		}
	}
	
	public void ActiveEffectUI(string name , bool enable){
		for(int i=0;i<buffs.Length;i++){
			string temp;
			temp="00"+i;
			buffs[i].gameObject.name=buffs[i].gameObject.name.Replace(temp , string.Empty);
			if(buffs[i].gameObject.name==name)
					buffenable[i]=enable;
		}	
		SetUp();
	}
	
	void OnDestroy(){
		MRelease.ClearAllObjectPoint( this );
	}
}
