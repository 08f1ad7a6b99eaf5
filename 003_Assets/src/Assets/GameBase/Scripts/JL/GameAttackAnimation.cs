/*
 * Drives the team's pre-battle animation. It puts face sprites on the member and friend slots and
 * shows a fight label briefly. It then replays each slot's position tween backward, with every
 * tween reporting to eventReciver through callWhenFinish.
 */
using UnityEngine;
using System.Collections;

//チームの攻撃アニメーション（画面の左右から）
public class GameAttackAnimation : MonoBehaviour {
	
	public GameObject fightLabel;
	public GameObject[] TeamMember;
	public GameObject Friend;
	
	public UISprite[] memberSprite;
	public UISprite friendSprite;
	
	public GameObject eventReciver;
	
	//完了時に呼ばれる
	public string callWhenFinish;
	
	public float duration=1f;
	public float waitTime=0.5f;
	private GameObject m_FightLable;
	
	// Use this for initialization
	void Start () {
	}
	
	void OnDestroy(){
		MRelease.ClearAllObjectPoint(this);
	}
	
	//顔セット
	public void SetCharSprite(int[] memberheadID, int friendheadID){
		
		for(int i=0; i<memberSprite.Length; i++){
			
			// Sprite names are the head ID plus one, e.g. ID 4 selects sprite "5"; slots past the
			// end of memberheadID are hidden instead.
			if(i<memberheadID.Length)
				memberSprite[i].spriteName=(memberheadID[i]+1).ToString();
			else
				NGUITools.SetActive(memberSprite[i].gameObject,false);
		}
		
		friendSprite.spriteName=(friendheadID+1).ToString();
		
		// Resets every member's position tween so that LeaveCharAnimation can play it again.
		for(int i=0; i<TeamMember.Length; i++){	
			TweenPosition tp=TeamMember[i].GetComponent<TweenPosition>();
			tp.Reset();
		}
	}
	
	//ボス戦闘前モーション
	public void PlayCharAnimation(){
		
		m_FightLable = NGUITools.AddChild(gameObject,fightLabel);
		
		// The label is removed after a fixed 0.5 seconds, regardless of waitTime.
		StartCoroutine(WaitAnimationFinish(0.5f));
	}
	
	//通常戦闘前モーション
	public void LeaveCharAnimation(){
		
		for(int i=0; i<TeamMember.Length; i++){	
			TweenPosition tp=TeamMember[i].GetComponent<TweenPosition>();
			tp.duration=this.duration;
			tp.delay=waitTime;
			tp.eventReceiver= eventReciver;
			tp.callWhenFinished=callWhenFinish;
			// Play(false) runs the tween backward; the callback is set on every member tween and
			// on the friend tween, so the receiver can be called once per tween.
			tp.Play(false);
		}
		
		TweenPosition tp2=Friend.GetComponent<TweenPosition>();
		tp2.duration=this.duration;
		tp2.delay=waitTime;
		tp2.eventReceiver= eventReciver;
		tp2.callWhenFinished=callWhenFinish;		
		tp2.Play(false);
	}
		
	private IEnumerator waitFunction(){
		yield return new WaitForSeconds(waitTime);

		LeaveCharAnimation();
	}
	
	private IEnumerator WaitAnimationFinish(float second){
		yield return new WaitForSeconds(second);
		
		Destroy(m_FightLable);
	}
}
