/*
 * Holds the inspector references UIMailBoxMainControl needs (mail list, page manager and pop-up
 * content) and exposes them read-only. RequireComponent keeps the control on the same GameObject,
 * and Awake caches it.
 */
using UnityEngine;

[RequireComponent(typeof(UIMailBoxMainControl))]
public class UIMailBoxMainProperty : MonoBehaviour
{
	private UIMailBoxMainControl m_UIControl = null;

	public UIMailListControl m_MailListControl;
	
	public UIPageManagerControl m_PageManagerControl;
	
	public UIMailContentProperty m_PopInfoProperty;
	
	void Awake()
	{
		m_UIControl = gameObject.GetComponent<UIMailBoxMainControl>();
	}
	
	public UIMailContentProperty PopInfoProperty
	{
		get{
			return m_PopInfoProperty;
		}
	}
	
	public UIMailListControl MailListControl
	{
		get{
			return m_MailListControl;
		}
	}
	
	public UIPageManagerControl PageManagerControl
	{
		get{
			return m_PageManagerControl;
		}
	}

	public UIMailBoxMainControl UIControl
	{
		get{
			return m_UIControl;
		}
	}

	void OnDestroy()
	{
		MRelease.ClearAllObjectPoint(this);
	}
}
