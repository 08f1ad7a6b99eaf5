/*
 * Moves through the help screens: a main list built from the static HelperInfoList, a sub list for
 * one HelperInfo, and a text page for one entry. Each step spawns a new page under this object at
 * z -2, and the old page destroys itself after its exit animation. m_CurrentHelperInfo remembers
 * the last main entry picked, so backing out of a text page reopens its sub list. Backing out of
 * the main list fires OnBackFunction and destroys this manager.
 */
using UnityEngine;
using System.Collections.Generic;

public class HelperPageManager : MonoBehaviour 
{
	public GameObject helperMenuRef;
	public GameObject helperInforationRef;
	
	private GameObject m_CurrentPage;
	private HelperInfo m_CurrentHelperInfo;
	
	public delegate void CallBackDelegate();
	public CallBackDelegate OnBackFunction;
	
	// Use this for initialization
	void Start () {
		
	}
	
	void OnDestroy()
	{
		MRelease.ClearAllObjectPoint(this);
	}
	
	public void StartHelperMenu()
	{
		ShowMainHelperList();
	}
		
	private void ShowMainHelperList()
	{
		GameObject menu = NGUITools.AddChild(gameObject, helperMenuRef);
		menu.transform.localPosition = new Vector3(0f,0f,-2f);
		HelperMenu s = menu.GetComponent<HelperMenu>();
		s.OnHelperInfoSelect = OnMainMenuBtnClick;
		// Only the main list's back button closes the whole helper.
		s.OnBackFunction = BackToMainMenu;
		
		List<HelperInfo> list = new List<HelperInfo>();
		// The menu order follows the order of the dictionary's Values.
		list.AddRange(Game.StaticData.Instance.HelperInfoList.Values);
		s.ShowHelperMenu(list ,Game.StaticData.Instance.FindString(706));
		
		m_CurrentPage = menu;
	}
	
	private void ShowSubHelperList(HelperInfo info)
	{
		GameObject menu = NGUITools.AddChild(gameObject, helperMenuRef);
		menu.transform.localPosition = new Vector3(0f,0f,-2f);
		HelperMenu s = menu.GetComponent<HelperMenu>();
		s.OnHelperContentSelect = OnSubMenuBtnClick;
		// Going back from a sub list reopens the main list; m_CurrentHelperInfo keeps its last
		// value.
		s.OnBackFunction = ShowMainHelperList;
		s.ShowHelperMenu(info.m_ContentInfo, info.m_MainContent);
		
		m_CurrentPage = menu;
	}
	
	private void ShowHelperInforation(string title, string info)
	{
		
		GameObject infoPanel = NGUITools.AddChild(gameObject, helperInforationRef);
		infoPanel.transform.localPosition = new Vector3(0f,0f,-2f);
		HelperInforation s = infoPanel.GetComponent<HelperInforation>();
		s.OnBackFunction = OnInforationBack;
		
		s.ShowHelperInforation(title,info);
		
		m_CurrentPage = infoPanel;
	}
	
	private void OnMainMenuBtnClick(HelperInfo info)
	{
		ShowSubHelperList(info);
		// Remembered for OnInforationBack.
		m_CurrentHelperInfo = info;
	}
	
	private void OnSubMenuBtnClick(HelperContentInfo info)
	{
		
		
		List<string> buffer = new List<string>();
		// Only the first value in m_SunInfo.Values is shown; an empty m_SunInfo makes buffer[0]
		// throw.
		buffer.AddRange(info.m_SunInfo.Values);
		
		ShowHelperInforation(info.m_Content, buffer[0]);
	}
	
	private void OnInforationBack()
	{
		// This is null only until a main entry has been picked.
		if(m_CurrentHelperInfo != null)
			ShowSubHelperList(m_CurrentHelperInfo);
		else
			ShowMainHelperList();
	}
	
	private void BackToMainMenu()
	{
		if(OnBackFunction != null)
			OnBackFunction();
		
		Destroy(gameObject);
	}
}
