/*
 * Shows a skill cut-in in one of two ways. ShowSkillAnimation clones a speed-line prefab chosen by
 * element, a character body textured from the asset keyed by headID + 1, a background and a skill
 * info screen. A coroutine then waits for the speed line's Animation to stop, fires
 * AnimationFinish and destroys those four clones. StartSkillAnimation instead chains NGUI tweens
 * by message name: a scale tween on this object, then a position tween on charBody, then
 * SkillAnimationEnd, which fires AnimationFinish and schedules this object's destruction.
 * RegisterScreenPanel must run before ShowSkillAnimation, because the skill screen is parented
 * under that panel.
 */
using UnityEngine;
using System.Collections;

public class GameSkillAnimation : MonoBehaviour {
	
	public GameObject charBody;
	public GameObject background;
	public GameObject speedLine_Fire;
	public GameObject speedLine_Earth;
	public GameObject speedLine_Water;
	public GameObject speedLine_Wind;
	public GameObject speedLine_Dark;
	public GameObject skillScreen;
	
	
	public UITweener.Method method;
	public float delay;
	/// <summary>
	/// Start and end local positions of the charBody position tween that PlayCharAnimation adds;
	/// duration and delay below time the same tween.
	/// </summary>
	public Vector3 From;
	public Vector3 To;
	
	public GameObject eventReciver;
	public string functionName;
	
	/// <summary>
	/// Length in seconds of the scale tween that opens the StartSkillAnimation path.
	/// </summary>
	public float speedLineDuration = 0.5f;
	public float duration = 1f;
	/// <summary>
	/// Seconds that SkillAnimationEnd waits before this object is destroyed; AnimationFinish fires
	/// at once and does not wait for it.
	/// </summary>
	public float destoryTime = 0.5f;
	
	
	public delegate void OnAnimationFinish();
	/// <summary>
	/// Raised by both paths: after the speed-line Animation stops, or when the charBody tween ends.
	/// </summary>
	public OnAnimationFinish AnimationFinish;
	
	/// <summary>
	/// Clones made by ShowSkillAnimation; WaitAnimationFinish destroys them.
	/// </summary>
	private GameObject m_SpeedLine;
	private GameObject m_CharBody;
	private GameObject m_Background;
	private GameObject m_SkillScreen;
	/// <summary>
	/// Parent of the skill screen clone, set by RegisterScreenPanel.
	/// </summary>
	private GameObject m_ScreenPanel;
	
	// Use this for initialization
	void Start () {
		
	}
	
	void OnDestroy()
	{
		MRelease.ClearAllObjectPoint(this);
	}
	
	public void RegisterScreenPanel(GameObject panel)
	{
		m_ScreenPanel = panel;
	}
	
	public void ShowSkillAnimation(int headID, Element element, int cardID, int skillID, int level, int skillCD)
	{
		// Each element picks one speed-line prefab, and some names differ: Wood uses
		// speedLine_Wind and Lightness uses speedLine_Earth.
		switch(element)
		{
		case Element.Fire:
			m_SpeedLine = Instantiate(speedLine_Fire) as GameObject;
			break;
		case Element.Wood:
			m_SpeedLine = Instantiate(speedLine_Wind) as GameObject;
			break;
		case Element.Water:
			m_SpeedLine = Instantiate(speedLine_Water) as GameObject;
			break;
		case Element.Lightness:
			m_SpeedLine = Instantiate(speedLine_Earth) as GameObject;
			break;
		case Element.Dark:
			m_SpeedLine = Instantiate(speedLine_Dark) as GameObject;
			break;
		}
		m_CharBody = Instantiate(charBody) as GameObject;
		// The asset key is one more than headID, so headID 4 loads asset "5".
		m_CharBody.renderer.material.mainTexture = AssetModel.Instance.GetAsset(
			(headID + 1).ToString()
			) as Texture;
		
		m_Background = Instantiate(background) as GameObject;
		
		m_SkillScreen = AddSkillScreen(cardID, skillID, level, skillCD);
		
		m_SpeedLine.transform.parent = transform;
		m_CharBody.transform.parent = transform;
		m_Background.transform.parent = transform;
		
		m_SpeedLine.transform.localPosition = new Vector3(0f, 0f, 0f);
		m_CharBody.transform.localPosition = new Vector3(0f, 0f, 0f);
		m_Background.transform.localPosition = new Vector3(0f, 0f, 0f);
		// The skill screen hangs under m_ScreenPanel, not under this transform, so this offset of
		// -500 in y and z is relative to that panel.
		m_SkillScreen.transform.localPosition = new Vector3(0f, -500f, -500f);
		
        CGameAudioManager.PlaySound("SP_SkillUsing_3");
		// m_SpeedLine must have an Animation component, because the coroutine polls it.
		StartCoroutine(WaitAnimationFinish(m_SpeedLine.animation));
	}
	private GameObject AddSkillScreen(int cardID, int skillID, int level, int skillCD)
	{
		GameObject skill = NGUITools.AddChild(m_ScreenPanel, skillScreen);
		GameSkillScreen script = skill.GetComponent<GameSkillScreen>();
		// The screen's BoxCollider is turned off so this screen neither blocks clicks nor hides
		// itself on press; -1 is passed as the attack value.
		script.EnablePreventer(false);
		script.ShowSkillInfo(cardID, skillID, level, skillCD, -1);
		return skill;
	}
	
	public void StartSkillAnimation(int headID)
	{
		// Sets the sprite on the charBody prefab reference itself, not on a clone.
		UISprite sprite = charBody.GetComponent<UISprite>();
		sprite.spriteName = (headID + 1).ToString();
		PlaySpeenLineAnimation();
	}
	
	
	
	
	private void PlayCharAnimation()
	{
		TweenPosition com = charBody.AddComponent<TweenPosition>();
		com.from = From;
        com.to = To;
		com.duration = duration;
		com.delay = delay;
		// When the tween ends, NGUI sends the message named in callWhenFinished to this object, so
		// SkillAnimationEnd must keep that exact name.
		com.eventReceiver = gameObject;
		com.callWhenFinished = "SkillAnimationEnd";
		com.Play(true);
	}
	
	private void PlaySpeenLineAnimation()
	{
		// Added to this object, so the whole hierarchy grows from 0.2 to full height in y before
		// PlayCharAnimation is messaged.
		TweenScale speenLine = gameObject.AddComponent<TweenScale>();
		speenLine.from = new Vector3(1f, 0.2f, 1f);
		speenLine.to = new Vector3(1f, 1f, 1f);
		speenLine.duration = speedLineDuration;
		speenLine.eventReceiver = gameObject;
		speenLine.callWhenFinished = "PlayCharAnimation";
		speenLine.Play(true);
	}
	
	private void SkillAnimationEnd()
	{
		Destroy(gameObject, destoryTime);
		OnDestory();
	}
	
	private void OnDestory()
	{
		if(AnimationFinish != null)
			AnimationFinish();
	}
	
	IEnumerator WaitAnimationFinish(Animation animation)
	{
		// The do-while yields one frame before it checks isPlaying, so the speed line gets a frame
		// to start playing.
		do
		{
			yield return null;
		}
		while(animation.isPlaying);
		if(AnimationFinish != null)
			AnimationFinish();
		Destroy(m_SpeedLine);
		Destroy(m_CharBody);
		Destroy(m_Background);
		Destroy(m_SkillScreen);
	}
}
