/*
 * Plays a training result popup in timed stages. ShowTraningResult starts a coroutine that shows
 * the exp ratio, then optionally a level-up and a skill-up banner, pausing waitTime after each,
 * and finally destroys the object. Each stage toggles the same set of sprites and replays NGUI
 * position and colour tweens, adding the tween components when absent. Clicking, when enabled,
 * runs OnResultClick and destroys the popup early, which also ends the coroutine;
 * StartAlphaDisapear gives a faded exit instead.
 */
using UnityEngine;
using System.Collections;
using System.Timers;

public class TrainingResult : MonoBehaviour 
{
	public delegate void ResultClick();
	
	public GameObject resultContent;
	
	public GameObject resultLabel;
	public GameObject resultMainSprite;
	public GameObject resultMainSprite_lv;
	public GameObject earnSprite;
	public GameObject expSprite;
	public GameObject ratioIntSingle;
	public GameObject ratioInt;
	public GameObject ratioPoint;
	public GameObject ratioFloat;
	
	public GameObject resultSFX;
	
	/// <summary>
	/// Called from OnClick just before the popup destroys itself; may be null.
	/// </summary>
	public ResultClick OnResultClick;
	/// <summary>
	/// Indexed by success_idx, which is 3 for languages other than zh-Hans and zh-Hant, so it needs
	/// at least four entries.
	/// </summary>
	public Texture[] success;
	
	
	/// <summary>
	/// Seconds held after each stage before the next one or destruction.
	/// </summary>
	public float waitTime = 3f;

	private bool m_EnableClick = true;
	

	// Use this for initialization
	void Start () 
	{
		// Everything starts hidden; each Show method enables only what its stage needs.
		resultMainSprite.GetComponent<UITexture>().enabled = false;
		earnSprite.GetComponent<UISprite>().enabled = false;
		resultMainSprite_lv.GetComponent<UISprite>().enabled = false;
		expSprite.GetComponent<UISprite>().enabled = false;
		ratioInt.GetComponent<UISprite>().enabled = false;
		ratioPoint.GetComponent<UISprite>().enabled = false;
		ratioFloat.GetComponent<UISprite>().enabled = false;
		ratioIntSingle.GetComponent<UISprite>().enabled = false;
	}
	
	void OnDestroy()
	{
		MRelease.ClearAllObjectPoint(this);	
	}
	
	public void ShowTraningResult(float expRatio, bool isLVUp, bool isSkillUp)
	{
		StartCoroutine(StartShowResult(expRatio, isLVUp, isSkillUp));
	}
	
	public void ShowExpRatio(int type, float expRatio)
	{
		resultMainSprite.GetComponent<UITexture>().enabled = true;
		
		int success_idx = 0;
		// Chinese (zh-Hans, zh-Hant) uses entry 0, every other language entry 3.
		if( ServerInterface.GetLanguage() != "zh-Hans" && ServerInterface.GetLanguage() != "zh-Hant" )
		{
			success_idx = 3;
		}
		
		// Types 0 to 2 all pick the same entry; any other type leaves the texture unchanged but
		// still enabled.
		switch(type)
		{
		case 0:
			resultMainSprite.GetComponent<UITexture>().mainTexture = success[success_idx];
			break;
		case 1:
			resultMainSprite.GetComponent<UITexture>().mainTexture = success[success_idx];
			break;
		case 2:
			resultMainSprite.GetComponent<UITexture>().mainTexture = success[success_idx];
			break;
		}

		earnSprite.GetComponent<UISprite>().enabled = true;
		expSprite.GetComponent<UISprite>().enabled = true;
		
		// Splits the ratio into a whole part and one tenths digit: 2.5 gives 2 and 5, shown as
		// train_2, point and train_5; 3.0 gives a zero digit, so only the single sprite train_3 is
		// shown. Convert.ToInt32 rounds the tenths rather than truncating them.
		int expInt = System.Convert.ToInt32(System.Math.Floor(expRatio));
		int expFloat = System.Convert.ToInt32((expRatio - expInt) * 10);
		string resultSpriteName = "train_";
		if(expFloat != 0)
		{
			ratioInt.GetComponent<UISprite>().enabled = true;
			ratioPoint.GetComponent<UISprite>().enabled = true;
			ratioFloat.GetComponent<UISprite>().enabled = true;
			ratioIntSingle.GetComponent<UISprite>().enabled = false;
			ratioInt.GetComponent<UISprite>().spriteName = resultSpriteName + expInt.ToString();
			
			ratioFloat.GetComponent<UISprite>().spriteName = resultSpriteName + expFloat.ToString();
		}
		else
		{
			ratioInt.GetComponent<UISprite>().enabled = false;
			ratioPoint.GetComponent<UISprite>().enabled = false;
			ratioFloat.GetComponent<UISprite>().enabled = false;
			ratioIntSingle.GetComponent<UISprite>().enabled = true;
			ratioIntSingle.GetComponent<UISprite>().spriteName = resultSpriteName + expInt.ToString();
		}
		
		TweenPosition tp = resultContent.GetComponent<TweenPosition>();
		if(tp == null)
			tp = resultContent.AddComponent<TweenPosition>();

		// Slides in horizontally from x = -500 to wherever the content already sits, keeping y and
		// z.
		tp.to = resultContent.transform.localPosition;
		
		tp.from = new Vector3(-500, resultContent.transform.localPosition.y, resultContent.transform.localPosition.z);

		tp.method = UITweener.Method.EaseInOut;
		tp.duration = 0.5f;
		// Reset rewinds the tween so replaying starts again from its from value.
		tp.Reset();
		tp.Play(true);
	}
	
	public void ShowLVUP()
	{
		resultMainSprite.GetComponent<UITexture>().enabled = false;

		resultMainSprite_lv.GetComponent<UISprite>().enabled = true;
		CGameAudioManager.PlaySound("SP_PlayerLevelUp");
		
		// The effect copy is parented to this object, so it goes away when the popup is destroyed.
		GameObject resultSFX_LVUP = (GameObject)GameObject.Instantiate(resultSFX);
		resultSFX_LVUP.transform.parent = this.transform;
		resultSFX_LVUP.transform.localPosition = new Vector3(20, 20, 0);
		
		// Pins the banner at x = -145 before its position is taken as the tween target.
		resultMainSprite_lv.transform.localPosition = new Vector3(-145, resultMainSprite_lv.transform.localPosition.y,
																resultMainSprite_lv.transform.localPosition.z);
		
		ratioInt.GetComponent<UISprite>().enabled = false;
		ratioPoint.GetComponent<UISprite>().enabled = false;
		ratioFloat.GetComponent<UISprite>().enabled = false;
		ratioIntSingle.GetComponent<UISprite>().enabled = false;
		earnSprite.GetComponent<UISprite>().enabled = false;
		expSprite.GetComponent<UISprite>().enabled = false;
		
		resultMainSprite_lv.GetComponent<UISprite>().spriteName = "train_levelup";
		resultMainSprite_lv.GetComponent<UISprite>().MakePixelPerfect();
		Localize.Inst().AtlasReplacer("train_levelup", resultMainSprite_lv);
		
		TweenPosition tp = resultMainSprite_lv.GetComponent<TweenPosition>();
		if(tp == null)
			tp = resultMainSprite_lv.AddComponent<TweenPosition>();
		
		tp.to = resultMainSprite_lv.transform.localPosition;
		
		// Rises 100 units into place while the colour tween fades alpha from 0.2 to 1, both over
		// 0.5 seconds.
		tp.from = new Vector3(resultMainSprite_lv.transform.localPosition.x,
								resultMainSprite_lv.transform.localPosition.y - 100,
								resultMainSprite_lv.transform.localPosition.z);
		
		tp.method = UITweener.Method.EaseInOut;
		tp.duration = 0.5f;
		tp.Reset();
		tp.Play(true);
		
		TweenColor tc = resultMainSprite_lv.GetComponent<TweenColor>();
		if(tc == null)
			tc = resultMainSprite_lv.AddComponent<TweenColor>();
		
		tc.to = new Color(1, 1, 1, 1);
		
		tc.from = new Color(1, 1, 1, 0.2f);
		
		tc.method = UITweener.Method.EaseInOut;
		tc.duration = 0.5f;
		tc.Reset();
		tc.Play(true);
	}
	
	/// <summary>
	/// Same as ShowLVUP except there is no sound, no x repositioning, and the effect is placed at
	/// (100, 0, 0), so the banner animates from wherever the previous stage left its x.
	/// </summary>
	public void ShowSkillLVUP()
	{
		resultMainSprite.GetComponent<UITexture>().enabled = false;
		
		resultMainSprite_lv.GetComponent<UISprite>().enabled = true;
		
		GameObject resultSFX_SKLVUP = (GameObject)GameObject.Instantiate(resultSFX);
		resultSFX_SKLVUP.transform.parent = this.transform;
		resultSFX_SKLVUP.transform.localPosition = new Vector3(100, 0, 0);
		 
		
		ratioInt.GetComponent<UISprite>().enabled = false;
		ratioPoint.GetComponent<UISprite>().enabled = false;
		ratioFloat.GetComponent<UISprite>().enabled = false;
		ratioIntSingle.GetComponent<UISprite>().enabled = false;
		earnSprite.GetComponent<UISprite>().enabled = false;
		expSprite.GetComponent<UISprite>().enabled = false;
		
		resultMainSprite_lv.GetComponent<UISprite>().spriteName = "train_skillup";
		resultMainSprite_lv.GetComponent<UISprite>().MakePixelPerfect();
		Localize.Inst().AtlasReplacer("train_skillup", resultMainSprite_lv);
		
		TweenPosition tp = resultMainSprite_lv.GetComponent<TweenPosition>();
		if(tp == null)
			tp = resultMainSprite_lv.AddComponent<TweenPosition>();
		
		tp.to = resultMainSprite_lv.transform.localPosition;
		
		tp.from = new Vector3(resultMainSprite_lv.transform.localPosition.x,
								resultMainSprite_lv.transform.localPosition.y - 100,
								resultMainSprite_lv.transform.localPosition.z);
		
		tp.method = UITweener.Method.EaseInOut;
		tp.duration = 0.5f;
		tp.Reset();
		tp.Play(true);
		
		TweenColor tc = resultMainSprite_lv.GetComponent<TweenColor>();
		if(tc == null)
			tc = resultMainSprite_lv.AddComponent<TweenColor>();
		
		tc.to = new Color(1, 1, 1, 1);
		
		tc.from = new Color(1, 1, 1, 0.2f);
		
		tc.method = UITweener.Method.EaseInOut;
		tc.duration = 0.5f;
		tc.Reset();
		tc.Play(true);
	}
	
	/// <summary>
	/// Total life is waitTime times the number of stages shown: with the default 3 seconds and both
	/// flags true it lasts 9 seconds.
	/// </summary>
	IEnumerator StartShowResult(float expRatio, bool isLVUp, bool isSkillUp)
	{
		ShowExpRatio(0, expRatio);
		yield return new WaitForSeconds(waitTime);
		if(isLVUp)
		{
			ShowLVUP();
			yield return new WaitForSeconds(waitTime);
		}
		if(isSkillUp)
		{
			ShowSkillLVUP();
			yield return new WaitForSeconds(waitTime);
		}
		
		SelfDestroy();
	}
	
	public void StartAlphaDisapear()
	{
		// Fades resultMainSprite from the level banner's current colour to transparent white over
		// 0.5 seconds; destruction waits 0.6 seconds so the fade can finish.
		TweenColor tc = resultMainSprite.GetComponent<TweenColor>();
		if(tc == null)
			tc = resultMainSprite.AddComponent<TweenColor>();
		
		tc.method = UITweener.Method.EaseIn;
		tc.duration = 0.5f;
		tc.from = resultMainSprite_lv.GetComponent<UISprite>().color;
		tc.to = new Color(1, 1, 1, 0);
		tc.Reset();
		tc.Play(true);
		
		Invoke("SelfDestroy", 0.6f);
	}
	
	void SelfDestroy()
	{
		Destroy(gameObject);
	}
	
	public void DestoryResult()
	{
		SelfDestroy();
	}
	
	/// <summary>
	/// Ignored while EnableClick(false) is in effect.
	/// </summary>
	void OnClick()
	{
		if(m_EnableClick)
		{
			if(OnResultClick != null)
				OnResultClick();
			
			SelfDestroy();
		}
	}
	
	public void EnableClick(bool enable)
	{
		m_EnableClick = enable;
	}
}
