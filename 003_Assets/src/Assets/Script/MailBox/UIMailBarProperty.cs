/*
 * Holds the widget references for one mail row and exposes write-only properties that push the
 * sender, time, title, new-mail mark and received state into them. Awake caches the required
 * UIMailBarControl and hides the received check mark. OnDestroy drops the references.
 */
using UnityEngine;

[RequireComponent(typeof(UIMailBarControl))]
public class UIMailBarProperty : MonoBehaviour
{
	/// <summary>
	/// control on this game object
	/// </summary>
	private UIMailBarControl m_UIControl;
	public virtual SPHeadIcon HeadIcon { get { return HeadIconRef; } }

	public SPHeadIcon HeadIconRef;
	public GameObject IsNewSprite = null;
	public GameObject ReceivedButton = null;
	public UISprite ReceivedPick = null;
	public UILabel SenderLabel = null;
	public UILabel SendTimeLabel = null;
	public UILabel TitleLabel = null;
	public GameObject animationObject = null;

	/// <summary>
	/// on awake
	/// </summary>
	void Awake()
	{
		m_UIControl = gameObject.GetComponent<UIMailBarControl>();
		if(ReceivedPick != null)
		{
			// The check mark stays hidden until Received is set to true.
			ReceivedPick.enabled = false;
		}
	}

	/// <summary>
	/// to clear all refrence
	/// </summary>
	void OnDestroy()
	{
		IsNewSprite = null;
		SenderLabel = null;
		SendTimeLabel = null;
		TitleLabel = null;
		MRelease.ClearAllObjectPoint(this);
	}

	#region UI access property
	public bool Received
	{
		set
		{
			// Received works one way only: assigning false returns at once, so a row that has been
			// marked received keeps its grayed look.
			if(value == false)
				return;
			if(ReceivedButton != null)
			{
				// Disabling every collider under the button stops it from taking further clicks.
				// Its widgets are grayed and its shadow label turned black so it looks inactive.
				Collider[] coliders = ReceivedButton.GetComponentsInChildren<Collider>();
				foreach(var col in coliders)
				{
					col.enabled = false;
				}

				UIWidget[] widgets = ReceivedButton.GetComponentsInChildren<UIWidget>();
				foreach(var spr in widgets)
				{
					spr.color = Color.gray;
				}

				NGUIShadowLabel label = ReceivedButton.GetComponent<NGUIShadowLabel>();
				if(label && label.ShadowLabel)
				{
					label.ShadowLabel.color = Color.black;
				}
			}
			if(ReceivedPick != null)
			{
				ReceivedPick.enabled = value;
			}
		}
	}
	public bool IsNew
	{
		set
		{
			if(IsNewSprite)
			{
				UISprite spr = IsNewSprite.GetComponent<UISprite>();
				spr.enabled = value;
			}
		}
	}
	public string Sender
	{
		set
		{
			if(SenderLabel)
			{
				SenderLabel.text = value;
			}
		}
	}
	public string SendTime
	{
		set
		{
			if(SendTimeLabel)
			{
				SendTimeLabel.text = value;
			}
		}
	}
	public string Title
	{
		set
		{
			if(TitleLabel)
			{
				TitleLabel.text = value;
			}
		}
	}
	#endregion

	#region component require
	public UIMailBarControl UIControl { get { return m_UIControl; } }
	#endregion
}
