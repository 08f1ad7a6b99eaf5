/*
 * Fills a card detail panel with a card's head icon, name and stats, keeps that card, and passes
 * it to the owner's callbacks when the button or head icon is clicked. The second Show overload
 * puts a string-table label before each stat and labels every button child. It also stores and
 * plays a position tween, which LeaveFunction later plays backwards before destroying the panel.
 * Disabling the panel destroys it at once.
 */
using UnityEngine;

using Game;

public class CatHouseDetial : MonoBehaviour
{
	#region public delegate apis
	public delegate void CallBackDelegate (Card card);
	#endregion
	
	#region private value
	
	/// <summary>
	/// Card from the last Show call; the click handlers forward nothing while it is still null.
	/// </summary>
	private Card m_DetialCard;
	
	#endregion
	
	#region public value
	
	public GameObject spHeadIcon;
	public GameObject cardName;
	public GameObject cardHP;
	public GameObject cardAttack;
	public GameObject cardHeal;
	public GameObject button;
	
	public CallBackDelegate OnButtonClickFunction;
	public CallBackDelegate OnHeadClickFunction;
	
	#endregion
	
	#region private Button api
	
	private void Start ()
	{
	}
	
	void OnDestroy ()
	{
		MRelease.ClearAllObjectPoint(this);
	}
	
	/// <summary>
	/// Writes the bare numbers and leaves m_Tween unset, so LeaveFunction needs the overload that
	/// takes a tween.
	/// </summary>
	public void ShowCatHouseDetial (Card card)
	{
		m_DetialCard = card;
		spHeadIcon.GetComponent<SPHeadIcon>().ShowCardHeadIcon(card);
		cardName.GetComponent<UILabel>().text = StaticData.Instance.FindString(card.Info.m_NameStringID);
		cardHP.GetComponent<UILabel>().text = card.GetHealthPoint().ToString();
		cardAttack.GetComponent<UILabel>().text = card.GetAttackValue().ToString();
		cardHeal.GetComponent<UILabel>().text = card.GetHPRecovery().ToString();
		button.GetComponentInChildren<UILabel>().text = StaticData.Instance.FindString(403);
	}
	
	public void ShowCatHouseDetial (Card card, TweenPosition tween)
	{
		m_DetialCard = card;
		spHeadIcon.GetComponent<SPHeadIcon>().ShowCardHeadIcon(card);
		cardName.GetComponent<UILabel>().text = StaticData.Instance.FindString(card.Info.m_NameStringID);
		cardHP.GetComponent<UILabel>().text = StaticData.Instance.FindString(413) + (card.GetHealthPoint()).ToString();
		cardAttack.GetComponent<UILabel>().text = StaticData.Instance.FindString(415) + (card.GetAttackValue()).ToString();
		cardHeal.GetComponent<UILabel>().text = StaticData.Instance.FindString(414) + (card.GetHPRecovery()).ToString();
		
		// Every UILabel under the button gets the same text, while the first overload sets only
		// the first label found.
		UILabel[] labels = button.GetComponentsInChildren<UILabel>();
		foreach (UILabel label in labels)
		{
			label.text = StaticData.Instance.FindString(403);
		}
		
		
		m_Tween = tween;
		// Reset before Play so the tween starts again from its start position even if the panel
		// was shown before.
		tween.Reset();
		tween.Play(true);
	}
	
	/// <summary>
	/// Forwards the stored card only when both a handler and a card are present; otherwise the
	/// click does nothing.
	/// </summary>
	void OnButtonClick ()
	{
		if (OnButtonClickFunction!=null)
		{
			if (m_DetialCard!=null)
			{
				OnButtonClickFunction(m_DetialCard);
			}
		}
	}
	
	void OnHeadIconClick ()
	{
		if (OnHeadClickFunction!=null)
		{
			if (m_DetialCard!=null)
			{
				OnHeadClickFunction(m_DetialCard);
			}
		}
	}
	/// <summary>
	/// Disabling the object destroys it, so a panel hidden with SetActive(false) cannot be shown
	/// again.
	/// </summary>
	void OnDisable()
	{
		SelfDestroy();
	}
	
	#endregion
	
	#region public leave fuction
	
	private TweenPosition m_Tween;
	
	/// <summary>
	/// Plays the stored tween backwards and destroys the object once the tween's duration has
	/// passed, e.g. 0.3 s after this call for a 0.3 s tween.
	/// </summary>
	public void LeaveFunction ()
	{
		m_Tween.Play(false);
		Invoke("SelfDestroy",m_Tween.duration);
	}
	
	private void SelfDestroy ()
	{
		Destroy(this.gameObject);
	}
	
	#endregion
}
