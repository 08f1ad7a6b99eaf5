/*
 * Fills one contact row's head icon and labels from a contact info object. AssignContactInfo reads
 * the main contact screen's current sort rule, when that screen exists, to choose the icon style
 * and which card stat to show. It then writes the name, level, offline time and new flag through
 * virtual setters. Those setters skip labels left unassigned, and subclasses can override them.
 * Awake caches the required bar control.
 */
using UnityEngine;

[RequireComponent(typeof(UIContactInfoBarControl))]
public class UIContactInfoBarProperty : MonoBehaviour {
	
	public SPHeadIcon HeadIconRef;

	public NGUIControlLabel NumberValueLabel;
	
	public NGUIControlLabel NameLabel;
	
	public NGUIControlLabel LvLabel;
	
	public NGUIControlLabel OfflineTimeLabel;

	public GameObject animationObject;

	protected UIContactInfoBarControl m_UIControl;

	void OnDestroy()
	{
		MRelease.ClearAllObjectPoint(this);
	}

	public virtual void AssignContactInfo(Game.Contact.CContactInfo _info) {

		if (_info == null) {
			return;
		}

		if (NumberValueLabel != null) {
			// Cleared first so that rows under the element rule, the undefined rule, or no main
			// screen show no stat left over from earlier use.
			NumberValueLabel.text = string.Empty;
		}
		if (UIContactMainControl.Instance != null) {
			HeadIcon.ShowCardHeadIcon(_info.ContactCardInfo, UIContactMainControl.Instance.SortingRule);
			if (UIContactMainControl.Instance.SortingRule != CGameContactManager.SortRule.ByElement && 
				UIContactMainControl.Instance.SortingRule != CGameContactManager.SortRule.undefined) {

				Game.Card card = _info.ContactCardInfo.ToGameCard();
				int value = 0;
				if (UIContactMainControl.Instance.SortingRule == CGameContactManager.SortRule.ByAttack) {
					value = card.GetAttackValue();
				} else if (UIContactMainControl.Instance.SortingRule == CGameContactManager.SortRule.ByHP) {
					value = card.GetHealthPoint();
				} else if (UIContactMainControl.Instance.SortingRule == CGameContactManager.SortRule.ByRecovery) {
					value = card.GetHPRecovery();
				}
				NumberValue = value.ToString();
			}
		} else {
			HeadIcon.ShowCardHeadIcon(_info.ContactCardInfo);
		}
		ContactName = _info.ContactName;
		// Level text is the lookup string with the number appended.
		ContactLv = Game.StaticData.Instance.FindString(201) + _info.ContactLevel.ToString();

		// Under one day, whole hours are shown and 0 becomes 1: 20 minutes shows 1, and 3.5 hours
		// shows 3. From one day on, days are capped: 45 days shows 30.
		System.TimeSpan span = System.DateTime.Now - _info.ContactOfflineTime;
		string tstring = "";
		if (span.TotalDays < 1) {
			tstring = Game.StaticData.Instance.FindString(747);
			string hour = span.Hours < 1 ? "1" : span.Hours.ToString();
			tstring = tstring.Replace("<$t>", hour);
		} else {
			tstring = Game.StaticData.Instance.FindString(748);
			string day = span.Days > 30 ? "30" : span.Days.ToString();
			tstring = tstring.Replace("<$t>", day);
		}
		OfflineTime = tstring;
		IsNew = _info.IsNew;
	}
	
	public virtual SPHeadIcon HeadIcon {
		get {
			return HeadIconRef;
		}
	}
	
	public virtual string NumberValue {
		set {
			if (NumberValueLabel) {
				NumberValueLabel.text = value;
			}
		}
	}
	
	public virtual string ContactName {
		set {
			if (NameLabel) {
				NameLabel.text = value;
			}
		}
	}
	
	public virtual string ContactLv {
		set {
			if (LvLabel) {
				LvLabel.text = value;
			}
		}
	}
	
	public virtual string OfflineTime {
		set {
			if (OfflineTimeLabel) {
				OfflineTimeLabel.text = value;
			}
		}
	}

	/// <summary>
	/// Plain stored flag that overriding classes can hook.
	/// </summary>
	public virtual bool IsNew { get; set; }
	
	void Awake() {
		m_UIControl = GetComponent<UIContactInfoBarControl>();
	}
}
