/*
 * Drives a fill-bar timeline. Each frame it copies mainTimeLine's fillAmount to two colored
 * overlay bars and moves lightPoint to the end of the fill. It also resets the from/to alpha of
 * each overlay's TweenColor according to the fill band, so the colors cross-fade as the bar
 * empties. Start sets the tween durations and starts both tweens.
 */
using UnityEngine;

public class GameTimeLine : MonoBehaviour 
{
	public GameObject mainTimeLine;
	public GameObject FirstColorTimeLine;
	public GameObject SecondColorTimeLine;
	public GameObject lightPoint;
	
	public float duration = 1.0f;
	
	// Use this for initialization
	void Start () {
		
		TweenColor c = FirstColorTimeLine.GetComponent<TweenColor>();
		// At first the first overlay fades in from 0 to 1 and the second stays invisible.
		UpdateTweenAlpha(c,0.0f,1.0f);
		c.duration = duration;
		c.Play(true);
		
		c = SecondColorTimeLine.GetComponent<TweenColor>();
		UpdateTweenAlpha(c,0.0f,0.0f);
		c.duration = duration;
		c.Play(true);
	}
	
	void OnDestroy()
	{
		MRelease.ClearAllObjectPoint(this);
	}
	
	// Update is called once per frame
	void Update () {
		
		UpdateTimeLineFill();
		
		
		
		// Fill bands: between 0.25 and 0.5 the first overlay fades 0.5→0 while the second fades
		// 0→0.5. Below 0.25 only the second shows, 0→1. Anything else, including exactly 0.25 and
		// 0.5, keeps the second hidden and fades the first 1→0, or holds it at 1 when the bar is
		// full.
		if(mainTimeLine.GetComponent<UIFilledSprite>().fillAmount< 0.5f
			&& mainTimeLine.GetComponent<UIFilledSprite>().fillAmount > 0.25f)
		{
			TweenColor c = FirstColorTimeLine.GetComponent<TweenColor>();
			// Only from and to change here; the tweens keep the timing they were given in Start.
			UpdateTweenAlpha(c,0.5f,0.0f);
			
			c = SecondColorTimeLine.GetComponent<TweenColor>();
			UpdateTweenAlpha(c,0.0f,0.5f);
		}
		else if(mainTimeLine.GetComponent<UIFilledSprite>().fillAmount < 0.25f)
		{
			TweenColor c = FirstColorTimeLine.GetComponent<TweenColor>();
			UpdateTweenAlpha(c,0.0f,0.0f);
			
			c = SecondColorTimeLine.GetComponent<TweenColor>();
			UpdateTweenAlpha(c,0.0f,1.0f);
		}
		else
		{
			if(mainTimeLine.GetComponent<UIFilledSprite>().fillAmount != 1.0f)
			{
				TweenColor c = FirstColorTimeLine.GetComponent<TweenColor>();
				UpdateTweenAlpha(c,1.0f,0.0f);
			}
			else
			{
				TweenColor c = FirstColorTimeLine.GetComponent<TweenColor>();
				UpdateTweenAlpha(c,1.0f,1.0f);
			}
			
			TweenColor c2 = SecondColorTimeLine.GetComponent<TweenColor>();
			UpdateTweenAlpha(c2,0.0f,0.0f);
		}
		
		
		// Below 0.001 the bar counts as empty and the light point is hidden.
		if(mainTimeLine.GetComponent<UIFilledSprite>().fillAmount < 0.001f)
		{
			lightPoint.SetActiveRecursively(false);
		}
		else
		{
			lightPoint.SetActiveRecursively(true);
		}
	}
	
	private void UpdateTimeLineFill()
	{
		UIFilledSprite temp = mainTimeLine.GetComponent<UIFilledSprite>();
		float amount = temp.fillAmount;
		
		temp = FirstColorTimeLine.GetComponent<UIFilledSprite>();
		temp.fillAmount = amount;
		
		temp = SecondColorTimeLine.GetComponent<UIFilledSprite>();
		temp.fillAmount = amount;
		
		// The bar length is taken from the main timeline's x scale, not from a sprite size.
		float lengh = mainTimeLine.transform.localScale.x;
		
		UpdataLightPointPosition(lightPoint, lengh, amount);
	}
	
	private void UpdateTweenAlpha(TweenColor tween, float tweenFromAlpha, float tweenToAlpha)
	{
		// White, with only the alpha varying.
		tween.from = new Color(1f,1f,1f,tweenFromAlpha);
		tween.to = new Color(1f,1f,1f,tweenToAlpha);
	}
	
	private void UpdataLightPointPosition(GameObject point, float lengh, float amount)
	{
		// For example, a length of 400 and a fill of 0.5 put the point at x = 230: 30 units past
		// the fill end, at z -3.
		point.transform.localPosition = new Vector3(lengh*amount+30, 0f, -3f);
	}
}
