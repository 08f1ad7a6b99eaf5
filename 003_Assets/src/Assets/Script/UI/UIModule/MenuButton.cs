/*
 * One entry of the help menu. It holds either a HelperInfo or a HelperContentInfo and shows that
 * item's text; HelperMenu reads the two getters to decide which callback a click runs.
 */
using UnityEngine;

public class MenuButton : MonoBehaviour 
{
	public GameObject menuLabel;
	/// <summary>
	/// HelperMenu collects this object for its entrance animation.
	/// </summary>
	public GameObject animObject;
	
	private HelperInfo m_HelperInfo;
	private HelperContentInfo m_HelperContentInfo;
	
	public HelperInfo HelperInfomation
	{
		get{return m_HelperInfo;}
	}
	
	public HelperContentInfo HelperContent
	{
		get{return m_HelperContentInfo;}
	}
	
	// Use this for initialization
	void Start () {
		
	}
	
	void OnDestroy()
	{
		MRelease.ClearAllObjectPoint(this);
	}
	
	public void ShowMenuButton(HelperInfo info)
	{
		// Each overload sets only its own field, so the other getter stays null.
		m_HelperInfo = info;
		menuLabel.GetComponent<UILabel>().text = info.m_MainContent;
	}
	
	public void ShowMenuButton(HelperContentInfo info)
	{
		m_HelperContentInfo = info;
		menuLabel.GetComponent<UILabel>().text = info.m_Content;
	}
}
