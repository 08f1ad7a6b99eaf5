/*
 * Shows a reward as an icon sprite and an element sprite over a background, and can cross-fade to
 * a second icon and element pair. A ShowRewardIcon overload must run first to store the sprite
 * names and enable the sprites. StartRewardAnnimationFirst then fades the icon out with a
 * TweenColor, and after the tween's duration a coroutine swaps to the second names and plays the
 * tween back. HideFirst and ShowSecond do the same switch by hand, and HideRewardIcon turns all
 * three sprites off.
 */
using UnityEngine;
using System.Collections;

/*==============================================================================
 * File - RewardIcon.cs (v 2.0.0)
 * Reward icon function.
 * 
 * Function Name				Comment
 * -----------------------------	------------------------------------
 * Start()						env ini.(private)
 * OnDestroy()                  object release.(private)
 * ShowRewardIcon()				顯示rewardIcon圖示。
 * StartRewardAnnimationFirst()	產生rewardIcon動態畫面效果。
 * ShowSecond()					頂層的rewardIcon圖示出現。
 * HideFirst()					底層的rewardIcon動態效果消失。
 * HideRewardIcon()				隱藏rewardIcon。
 * WaitForShowSecond()			獲取時間並呼叫出現頂層的rewardIcon效果。(coroutine function)
 * 
 * ==============================================================================
 * Version 2.0.0
 * 1. Re-editor the MonoBehaviour rule.
 * ==============================================================================
 * Version 1.8.9
 * 1. Create the first version for professional version.
 *============================================================================*/

public class RewardIcon : MonoBehaviour
{
	#region UI物件參照區

	public GameObject icon;
	public GameObject element;
	public GameObject background;
	#endregion

	/// <summary>
	/// Sprite names are kept between ShowRewardIcon and the later swap; the two-argument overload
	/// sets the second pair to string.Empty.
	/// </summary>
	private string m_FirstIconName;
	private string m_SecondIconName;
	private string m_FirstElementName;
	private string m_SecondElementName;

	#region MonoBehaviour functions
	private void Start ()
	{
	}

	private void OnDestroy ()
	{
		MRelease.ClearAllObjectPoint(this);
	}
	#endregion

	#region Programmer Defined Functions
	public void ShowRewardIcon (string firstIconName, string secondIconName, string firstElementName, string secondElementName)
	{
		m_FirstIconName = firstIconName;
		m_SecondIconName = secondIconName;
		m_FirstElementName = firstElementName;
		m_SecondElementName = secondElementName;
		UISprite tempUIS = icon.GetComponent<UISprite>();
		tempUIS.enabled = true;
		tempUIS.spriteName = m_FirstIconName;
		tempUIS = element.GetComponent<UISprite>();
		tempUIS.enabled = true;
		tempUIS.spriteName = m_FirstElementName;
		background.GetComponent<UISprite>().enabled = true;
	}

	public void ShowRewardIcon (string iconName, string elementName)
	{
		m_FirstIconName = iconName;
		m_SecondIconName = string.Empty;
		m_FirstElementName = elementName;
		m_SecondElementName = string.Empty;
		UISprite tempUIS = icon.GetComponent<UISprite>();
		tempUIS.enabled = true;
		tempUIS.spriteName = m_FirstIconName;
		tempUIS = element.GetComponent<UISprite>();
		tempUIS.enabled = true;
		tempUIS.spriteName = m_FirstElementName;
		background.GetComponent<UISprite>().enabled = true;
	}

	public void StartRewardAnnimationFirst ()
	{
		// The tween is reused if the icon already has one and added otherwise, and
		// StartRewardAnnimationSecond and ShowSecond look it up without adding one.
		TweenColor tempTC = icon.GetComponent<TweenColor>();
		
		if (tempTC == null)
		{
			tempTC = icon.AddComponent<TweenColor>();
		}
		
		tempTC.method = UITweener.Method.EaseInOut;
		// from is the sprite's current color and to keeps its RGB with alpha 0, so the icon fades
		// from whatever alpha it has now to fully transparent.
		tempTC.from = icon.GetComponent<UISprite>().color;
		tempTC.to = new Color(icon.GetComponent<UISprite>().color.r, icon.GetComponent<UISprite>().color.g, icon.GetComponent<UISprite>().color.b, 0);

		tempTC.Play(true);

		// Waits the tween's duration, the length of the forward fade, so the swap happens once the
		// icon is transparent; with a duration of 0.5 the second sprites start fading in from 0.5
		// seconds on.
		StartCoroutine(WaitForShowSecond(tempTC.duration));
	}

	public void HideFirst ()
	{
		icon.GetComponent<UISprite>().enabled = false;
	}

	public void StartRewardAnnimationSecond ()
	{
		UISprite tempUIS = icon.GetComponent<UISprite>();
		// Names are swapped while the icon is transparent, then Play(false) runs the same tween
		// backwards to fade the new icon in.
		tempUIS.spriteName = m_SecondIconName;
		tempUIS = element.GetComponent<UISprite>();
		tempUIS.spriteName = m_SecondElementName;
		TweenColor tempTC = icon.GetComponent<TweenColor>();
		tempTC.Play(false);
	}

	public void ShowSecond ()
	{
		// Re-enables the sprite that HideFirst disabled before swapping names and fading back in.
		icon.GetComponent<UISprite>().enabled = true;
		UISprite tempUIS = icon.GetComponent<UISprite>();
		tempUIS.spriteName = m_SecondIconName;
		tempUIS = element.GetComponent<UISprite>();
		tempUIS.spriteName = m_SecondElementName;
		TweenColor tempTC = icon.GetComponent<TweenColor>();
		tempTC.Play(false);
	}

	/// <summary>
	/// 等待一段時間才呼叫StartRewardAnnimationSecond()函式
	/// </summary>
	/// <param name="sec">
	/// 時間間隔
	/// </param>
	private IEnumerator WaitForShowSecond (float sec)
	{
		yield return new WaitForSeconds(sec);
		StartRewardAnnimationSecond();
	}
	/// <summary>
	/// 隱藏RewardIcon
	/// </summary>
	public void HideRewardIcon ()
	{
		// Disables rendering only; the stored names and the tween stay on the object.
		icon.GetComponent<UISprite>().enabled = false;
		element.GetComponent<UISprite>().enabled = false;
		background.GetComponent<UISprite>().enabled = false;
	}
	#endregion
}
