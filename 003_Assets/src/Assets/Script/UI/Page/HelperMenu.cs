/*
 * Builds a scrollable help list and hands the picked item back through a delegate. Each
 * ShowHelperMenu overload takes either top-level HelperInfo items or sub-level HelperContentInfo
 * items. For each item it clones menuBtnRef into the grid, routes the clone's click to
 * OnButtonClick and collects its animObject for the entrance animation. A click or back press
 * plays the exit animation, waits TitleLeftMoveTime, invokes the matching delegate, and destroys
 * the menu. Callers assign the delegates before showing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HelperMenu : MonoBehaviour 
{
	public GameObject menuBtnRef;
	
	public GameObject titleLabel;
	
	public GameObject titleShadow;
	
	public GameObject uiGrid;
	
	public UIAnimationControler uiAnimControler;
	
	public ObjectStringManager stringManager;
	
	public delegate void CallBackDelegate();
	public CallBackDelegate OnBackFunction;
	
	public delegate void HelperInfoDelegate(HelperInfo info);
	/// <summary>
	/// Used by the HelperInfo overload; it receives the clicked top-level entry.
	/// </summary>
	public HelperInfoDelegate OnHelperInfoSelect;
	
	public delegate void HelperContentDelegate(HelperContentInfo info);
	/// <summary>
	/// Used by the HelperContentInfo overload; it receives the clicked sub entry.
	/// </summary>
	public HelperContentDelegate OnHelperContentSelect;
	
	// Use this for initialization
	void Start () {
		
	}
	
	void OnDestroy()
	{
		MRelease.ClearAllObjectPoint(this);
	}
	
	public void ShowHelperMenu(List<HelperInfo> infos, string title)
	{
		stringManager.ShowStringContent();
		
		UISceneManager.Instance.SetBackPage(gameObject,"OnBackBtnClick");
		
		titleLabel.GetComponent<UILabel>().text = title;
		titleShadow.GetComponent<UILabel>().text = title;
		
		List<GameObject> objectBuffer = new List<GameObject>();
		
		for(int i = 0; i < infos.Count; i++)
		{
			GameObject menuBtn = NGUITools.AddChild(uiGrid,menuBtnRef);
			// UIButtonMessage sends "OnButtonClick" to this menu, and UIDragPanelContents lets a
			// drag on a button scroll the panel.
			UIButtonMessage message = menuBtn.AddComponent<UIButtonMessage>();
			message.target = gameObject;
			message.functionName = "OnButtonClick";
			menuBtn.AddComponent<UIDragPanelContents>();
			MenuButton btn = menuBtn.GetComponent<MenuButton>();

			// The list follows the order of infos, so the entrance animation runs through the
			// buttons in menu order.
			objectBuffer.Add(btn.animObject);
			
			btn.ShowMenuButton(infos[i]);
		}
		
		// repositionNow is set and Reposition is also called at once, so the new buttons are laid
		// out in this frame.
		uiGrid.GetComponent<UIGrid>().repositionNow = true;
		uiGrid.GetComponent<UIGrid>().Reposition();
		
		// This replaces the controller's button list, so only these buttons animate.
		uiAnimControler.menuBtns = objectBuffer;
		uiAnimControler.PlayUIAnimation(true);
	}
	
	public void ShowHelperMenu(List<HelperContentInfo> infos, string title)
	{
		stringManager.ShowStringContent();
		
		UISceneManager.Instance.SetBackPage(gameObject,"OnBackBtnClick");
		
		titleLabel.GetComponent<UILabel>().text = title;
		titleShadow.GetComponent<UILabel>().text = title;
		
		List<GameObject> objectBuffer = new List<GameObject>();
		
		for(int i = 0; i < infos.Count; i++)
		{
			GameObject menuBtn = NGUITools.AddChild(uiGrid,menuBtnRef);
			UIButtonMessage message = menuBtn.AddComponent<UIButtonMessage>();
			message.target = gameObject;
			message.functionName = "OnButtonClick";
			menuBtn.AddComponent<UIDragPanelContents>();
			MenuButton btn = menuBtn.GetComponent<MenuButton>();

			objectBuffer.Add(btn.animObject);
			
			btn.ShowMenuButton(infos[i]);
		}
		
		uiGrid.GetComponent<UIGrid>().repositionNow = true;
		uiGrid.GetComponent<UIGrid>().Reposition();
		
		uiAnimControler.menuBtns = objectBuffer;
		uiAnimControler.PlayUIAnimation(true);
	}
	
	private void OnButtonClick(GameObject item)
	{
		// item is the button object passed along by UIButtonMessage.
		MenuButton btn = item.GetComponent<MenuButton>();
		if(btn != null)
		{
			// The HelperInfo case is checked first. A button filled by one overload has the other
			// field null, so only its own delegate can run; if that delegate is unset, the click
			// does nothing.
			if(btn.HelperInfomation != null && OnHelperInfoSelect != null)
				StartCoroutine(PageLeaveFunction(UIAnimationControler.TitleLeftMoveTime, OnHelperInfoSelect, btn.HelperInfomation));
			else if(btn.HelperContent != null && OnHelperContentSelect != null)
				StartCoroutine(PageLeaveFunction(UIAnimationControler.TitleLeftMoveTime, OnHelperContentSelect, btn.HelperContent));
		}
	}
	
	private void OnBackBtnClick()
	{
		if(OnBackFunction != null)
			StartCoroutine(PageLeaveFunction(UIAnimationControler.TitleLeftMoveTime, OnBackFunction));
		else
			StartCoroutine(PageLeaveFunction(UIAnimationControler.TitleLeftMoveTime));
	}
	
	/// <summary>
	/// The four PageLeaveFunction overloads differ only in the callback that runs after the wait,
	/// before self-destruction.
	/// </summary>
	private IEnumerator PageLeaveFunction(float waitSec, HelperContentDelegate leaveFunction, HelperContentInfo info)
	{
		uiAnimControler.PlayUIAnimation(false);
		yield return new WaitForSeconds(waitSec);
		if(leaveFunction != null)
			leaveFunction(info);
		SelfDestroyFunction();
	}
	
	private IEnumerator PageLeaveFunction(float waitSec, HelperInfoDelegate leaveFunction, HelperInfo info)
	{
		uiAnimControler.PlayUIAnimation(false);
		yield return new WaitForSeconds(waitSec);
		if(leaveFunction != null)
			leaveFunction(info);
		SelfDestroyFunction();
	}
	
	private IEnumerator PageLeaveFunction(float waitSec, CallBackDelegate leaveFunction)
	{
		uiAnimControler.PlayUIAnimation(false);
		yield return new WaitForSeconds(waitSec);
		if(leaveFunction != null)
			leaveFunction();
		SelfDestroyFunction();
	}
	
	private IEnumerator PageLeaveFunction(float waitSec)
	{
		uiAnimControler.PlayUIAnimation(false);
		yield return new WaitForSeconds(waitSec);
		SelfDestroyFunction();
	}
	
	/// <summary>
	/// Deactivation destroys the menu even without an exit animation.
	/// </summary>
	void OnDisable()
	{
		SelfDestroyFunction();
	}
	
	/// <summary>
	/// Leaves without any callback; for callers outside the menu.
	/// </summary>
	public void LeaveFunction()
	{
		StartCoroutine(PageLeaveFunction(UIAnimationControler.TitleLeftMoveTime));
	}
	private void SelfDestroyFunction()
	{
		Destroy(gameObject);
	}
}
