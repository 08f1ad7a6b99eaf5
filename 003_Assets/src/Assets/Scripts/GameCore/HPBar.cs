/*
 * Keeps a current and maximum HP, writes them as "cur/max" to HPNumber, and in Update steps a
 * UISlider toward their ratio by a fixed amount per frame. Setting CURHP below its old value pops
 * a floating negative number with a shake and a sound. Setting it above the maximum raises the
 * maximum instead. Once the slider settles under a quarter, displayBar blinks until it settles at
 * a quarter or more again. Start caches the number label's look, and each pop restarts from that
 * cached look.
 */
using UnityEngine;

public class HPBar : MonoBehaviour {
	public interface HPdelegate
	{
		void OnHPToZero();
		void OnHPchangeComplete(float Value);
		void OnMaxHPChange(float Value);
	}
	
	public  UILabel HealNumber;
	
	public HPBar.HPdelegate hpDelegate;
	public  UILabel HPNumber;
	
	public UISlider Bar;
	
	public float _m_MaxHp = 0.0f;
	public float _m_CurHp = 0.0f;

	public GameObject displayBar;
	
	public float MAXHP{
		
		set{
			_m_MaxHp = value;
			// Lowering the maximum below the current HP goes through CURHP, so cutting 100/100 to
			// 80 also shows -20 and shakes the bar.
			if (_m_MaxHp < _m_CurHp){
				CURHP = _m_MaxHp;
			}
			
			if(hpDelegate != null)
				hpDelegate.OnMaxHPChange(_m_MaxHp);
			
			if (HPNumber != null)
				HPNumber.text = _m_CurHp.ToString() + "/" + _m_MaxHp.ToString();
		}
		get{return _m_MaxHp;}
	}

	public float CURHP{
		set{
			float ChangePoint = _m_CurHp;
			// A value above the maximum lifts the maximum to it and shows no number.
			if (value > _m_MaxHp){
				_m_MaxHp = value;
				_m_CurHp = _m_MaxHp;
			}else{
				// The difference is taken before the floor at zero: from 10, setting -5 shows -15
				// and stores 0.
				if (HealNumber != null){
					ShowHealNumber((int)(value - _m_CurHp));	// 顯示數字
				}
				_m_CurHp =  value;
			}
			if(_m_CurHp<0)
				_m_CurHp=0;
			if (HPNumber != null)
				HPNumber.text = _m_CurHp.ToString() + "/" + _m_MaxHp.ToString();
		}
		
		get{return _m_CurHp;}
	}
	protected bool OnChange = false;
	public void ShowHealNumber(int num)
	{
		// Only losses are displayed; zero and positive changes leave the label untouched.
		if (num < 0)
		{
			HealNumber.text = num.ToString();
			
			TweenColor tweenColor = HealNumber.gameObject.GetComponent<TweenColor>();
			
			if (tweenColor != null) GameObject.Destroy(tweenColor);
			
			// Any existing color tween is replaced so each hit restarts the fade, and the label is
			// reset to the position, scale and color cached in Start.
			tweenColor = HealNumber.gameObject.AddComponent<TweenColor>();
			
			Color cache = healcolor;
			
			HealNumber.gameObject.transform.position = healposition;
			HealNumber.gameObject.transform.localScale = healscale;
			HealNumber.color = healcolor;
			
			if (num < 0)
			{
				 cache = new Color(255.0f, 0.0f,0.0f, 1.0f);
				HPbarShake();
				CGameAudioManager.PlaySound("SP_PunchAttack_2");
				
				TweenPosition tweenPosition = HealNumber.gameObject.AddComponent<TweenPosition>();
				tweenPosition.from = HealNumber.gameObject.transform.localPosition;
				tweenPosition.to = HealNumber.gameObject.transform.localPosition + new Vector3(0.0f, 30.0f, -0.0f);
				tweenPosition.method = UITweener.Method.EaseIn;
				tweenPosition.duration = 1;

				TweenScale tweenScale = HealNumber.gameObject.AddComponent<TweenScale>();
				tweenScale.from = HealNumber.gameObject.transform.localScale;
				tweenScale.to = HealNumber.gameObject.transform.localScale + new Vector3(10.0f, 10.0f, 10.0f);
				tweenScale.method = UITweener.Method.EaseIn;
				tweenScale.duration = 1;

			}
			
			
			// The label fades from opaque to transparent over 1.3 s, while it rises 30 units and
			// grows over 1 s.
			tweenColor.from = new Color(cache.r, cache.g, cache.b, 1.0f);
			tweenColor.to = new Color(cache.r, cache.g, cache.b, 0.0f);
			tweenColor.duration = 1.3f;
			
		}

	}
	//感覺震動
	void HPbarShake()
	{
		ShakeObject shake = gameObject.GetComponent<ShakeObject>();
		if (shake != null)
		{
			shake.Duration = 0.4f;
			shake.Shake();
		}
	}

	protected Color healcolor;
	protected Vector3 healposition;
	protected Vector3 healscale;
	
	void Awake() {
	}
	
	// Use this for initialization
	void Start () {
		if(HealNumber != null) {
			healcolor = HealNumber.color;
			healposition = HealNumber.transform.position;
			healscale = HealNumber.transform.localScale;
		}
	}
	
	void Update ()
	{
		if(_m_MaxHp > 0)
		{
			// With max 100 and current going from 100 to 50, the slider drops 0.033 per frame for
			// about 15 frames and then snaps to exactly 0.5; the danger check runs only on that
			// settled branch.
			float data = Bar.sliderValue - (_m_CurHp / _m_MaxHp);

			if (data > PercentPerMScecond)
			{
				Bar.sliderValue -= PercentPerMScecond;
			}
			else if(data < -PercentPerMScecond)
			{
				Bar.sliderValue += PercentPerMScecond;
			}
			else
			{
				Bar.sliderValue = _m_CurHp / _m_MaxHp;
				if(Bar.sliderValue<0.25f)
				{
					Dangerous();
				}
				else
				{
					SafeNow();
				}
			}
		}
	}
	
	
	bool dangerousNow=false;
	void SafeNow()
	{
		// Fades back to opaque white only while a blink is running, using the TweenColor that
		// Dangerous attached.
		if(dangerousNow)
		{
			if(displayBar == null)
				return;

            TweenColor tweenC = displayBar.GetComponent<TweenColor>();
			tweenC.to = new Color(1,1,1,1);
			tweenC.duration = 0.2f;
			tweenC.Reset();
			tweenC.Play(true);
			dangerousNow=false;
		}

	}
	void Dangerous()
	{
		if(displayBar == null)
			return;

		// The flag makes the PingPong blink start once per entry into the danger zone instead of
		// restarting every frame.
		if(dangerousNow==true)
		{
			return;
		}
		TweenColor color = displayBar.GetComponent<TweenColor>();
		if(color == null)
			color = displayBar.AddComponent<TweenColor>();
		color.from = new Color(1,1,1,1);
		color.to = new Color(1,1,1,0);
		color.style = UITweener.Style.PingPong;
		color.method = UITweener.Method.EaseInOut;
		color.duration = 0.2f;
		color.Reset();
		color.Play(true);
		dangerousNow = true;
	}

	void OnDestroy()
    {
        MRelease.ClearAllObjectPoint(this);
	}
	public float PercentPerMScecond = 0.033f;
}
