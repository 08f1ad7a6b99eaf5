/*
 * Switches between a default page, exclusive pop-up Pages, FloatingPages shown over a
 * ClickPreventer blocker, and PopOut objects that toggle. Showing one kind first hides the others
 * through HideAllComponentEx. m_CurrentPage remembers the page made current last, so it can be
 * switched off when another page replaces it. Pop-up pages appear after
 * UIAnimationControler.TitleLeftMoveTime, and each page shown receives an "OnPageShow" message.
 * With defaultIsMenu set, the default page is sent "LeaveFunction" and is deactivated after that
 * same delay instead of at once.
 */
using UnityEngine;
using System.Collections;

public class UIPageManagerControl : MonoBehaviour
{	
	//---------Page Group
	
	//-Default Page
	
	public GameObject DefaultPage; // should be UIPageControl, but not used..
	
	//-Click Preventer
	public GameObject ClickPreventer;
	
	//-PopUp Page
	
	public GameObject[] Pages; // should be UIPageControl[] , but not used..
	
	//------Floating Page
	
	//-Floating Page
	public GameObject[] FloatingPages; // do not nned to lock screen
	
	//pop-out
	public GameObject[] PopOut;
	
	//--------------Private Member
	//state
	public bool defaultIsMenu = false;

	/// <summary>
	/// The page last made current by ShowPageDelay or ActivePageDict. It is switched off when a
	/// different page replaces it.
	/// </summary>
	GameObject m_CurrentPage;

	void OnDestroy()
	{
		MRelease.ClearAllObjectPoint(this);
	}

	/// <summary>
	/// Reached when a parent manager shows this object as a page, so a nested manager opens on its
	/// default page.
	/// </summary>
	void OnPageShow()
	{
		if(DefaultPage!=null)
		{
			ShowDefaultPage();
		}
	}
	
	// pop the object
	private void Pop(int popIndex)
	{
		// Toggles the entry's active state. A null entry is ignored.
		if( PopOut[popIndex] == null )return;
		
		if( PopOut[popIndex].active )
		{
			NGUITools.SetActive( PopOut[popIndex] , false );
		}
		else
		{
			NGUITools.SetActive( PopOut[popIndex] , true );
		}
		
	}
	
	//hide all components
	protected void HideALLCompoent()
	{
		// A default page that is a menu gets to play its leave animation before it disappears.
		if(!defaultIsMenu)
			HideDefaultPage();
		else
			HideDefaultPageDelay();
		
		HideAllPage();
		HideAllFloatingPage();
		HideClickPreventer();
	}
	
	public enum ExclusivePageType
	{
		undefine,
		eDefault,
		ePages,
		eFloatingPages,
		ePopOut
	}
	
	//hide all components
	protected void HideAllComponentEx( ExclusivePageType eType, int ExclusiveID )
	{
		
		// undefine hides everything, the default page included. For ePages with ExclusiveID 2, the
		// default page, every page except index 2 and all floating pages are hidden, and then the
		// blocker fades. With -1, no index is spared.
		if(eType == ExclusivePageType.undefine)
		{
			HideALLCompoent();
			return;
		}
		
		//-----------
		if(eType != ExclusivePageType.eDefault)
		{
			if(!defaultIsMenu)
				HideDefaultPage();
			else
				HideDefaultPageDelay();
		}
		
		//-----------
		if(eType != ExclusivePageType.ePages)
		{
			HideAllPage();
		}
		else for(int idx = 0 ; idx < Pages.Length ; idx++ )
		{
			if(idx == ExclusiveID)continue;
			
			if(Pages[idx]==null)continue;
			
			NGUITools.SetActive (Pages[idx], false);
		}
		
		//-----------
		if(eType != ExclusivePageType.eFloatingPages)
		{
			HideAllFloatingPage();
		}
		else for(int idx = 0 ; idx < FloatingPages.Length ; idx++ )
		{
			if(idx == ExclusiveID)continue;
			
			if(FloatingPages[idx]==null)continue;
			
			NGUITools.SetActive (FloatingPages[idx], false);
		}
		
		HideClickPreventer();
	}
	
	protected void HideDefaultPage()
	{
		if(DefaultPage==null)
		{
			return;
		}
		
		NGUITools.SetActive(DefaultPage , false);
	}
	public void HideDefaultPageDelay()
	{
		if(DefaultPage==null)
		{
			return;
		}
		
		// DontRequireReceiver lets the default page lack a LeaveFunction handler.
		DefaultPage.SendMessage("LeaveFunction" , this.gameObject , SendMessageOptions.DontRequireReceiver);
		
		StartCoroutine( HidePageDelay(UIAnimationControler.TitleLeftMoveTime, DefaultPage) );
	}
	
	
	protected void HideClickPreventer()
	{
		// Matches the wait in hideBlock, so the blocker is switched off when its fade ends.
		float fadeOut_time = 0.2f;
		
		//fade it
		if(ClickPreventer!=null && ClickPreventer.active)
		{
			// Without a child there is nothing to fade, so the blocker is switched off at once.
			if(ClickPreventer.transform.GetChildCount() == 0) 
			{
				NGUITools.SetActive (ClickPreventer, false);
				return;
			}
			
			TweenColor tempColor = ClickPreventer.transform.GetChild(0).gameObject.GetComponent<TweenColor>();
			if(tempColor!=null)
			{
				Destroy(tempColor);
			}
			// A fresh tween replaces any earlier one, so the fade restarts from full alpha to
			// zero.
			tempColor = ClickPreventer.transform.GetChild(0).gameObject.AddComponent<TweenColor>();
			tempColor.from = new Color(1,1,1, 1);
			tempColor.to = new Color(1,1,1, 0);
			tempColor.duration = fadeOut_time;
		
			StartCoroutine( hideBlock(fadeOut_time));
		}
	}

	IEnumerator hideBlock( float delay_time )
	{	
		yield return new WaitForSeconds(delay_time);
		NGUITools.SetActive (ClickPreventer, false);
	}
	
	protected void HideAllPage()
	{	
		for(int idx = 0 ; idx < Pages.Length ; idx++ )
		{	
			if(Pages[idx]==null)continue;
			
			NGUITools.SetActive (Pages[idx], false);
		}
	}
	
	protected void HideAllFloatingPage()
	{
		for(int idx = 0 ; idx < FloatingPages.Length ; idx++ )
		{	
			if(FloatingPages[idx]==null)continue;
			
			NGUITools.SetActive (FloatingPages[idx], false);
		}
		
		HideClickPreventer();
	}
	
	public void HideFloatPages()
	{
		HideAllFloatingPage();
	}
	
	//needed to be Activated one
	public void ShowDefaultPage()
	{
		if(DefaultPage==null)
		{
			return;
		}
		
		// eDefault keeps the default page out of the hiding, and -1 matches no page index.
		HideAllComponentEx (ExclusivePageType.eDefault, -1);
		
		ActivePageDict ( DefaultPage );
	}
	
	// change the page
	public void ShowPage(int pageNumber)
	{
		// pageNumber must be inside Pages. A null entry shows nothing and hides nothing.
		if(Pages[pageNumber]==null)
		{
			return;
		}
		
		// The other pages are hidden now, and the target appears after the title animation delay.
		HideAllComponentEx( ExclusivePageType.ePages ,pageNumber );
		
		//waiting title ask mailBox show first, and wait it done before new mailBox show
		StartCoroutine( ShowPageDelay(UIAnimationControler.TitleLeftMoveTime, Pages[pageNumber]) );
	}
	
	//Floating page Show
	public void ShowFloatingPage(int pageNumber)
	{
		//check if is valid
		if(FloatingPages[pageNumber]==null)
		{
			return;
		}
		
		HideAllFloatingPage();
		ShowClickPreventer();
		
		//show
		NGUITools.SetActive (FloatingPages[pageNumber], true);
		
		// Sent with the manager's GameObject as argument, and the page need not handle it.
		FloatingPages[pageNumber].SendMessage("OnPageShow" , this.gameObject , SendMessageOptions.DontRequireReceiver);
	}
	
	//hide all pages
	public void HideAllPages()
	{
		HideAllComponentEx ( ExclusivePageType.undefine, -1 );
	}
	
	//-------------------
	
	protected void ShowClickPreventer()
	{
		//fade it
		if(ClickPreventer!=null && !ClickPreventer.active)
		{
			NGUITools.SetActive (ClickPreventer, true);
			// Only the blocker's first child is faded, from alpha 0 to 1 over 0.2 seconds.
			if(ClickPreventer.transform.GetChildCount() == 0) return;
			TweenColor tempColor = ClickPreventer.transform.GetChild(0).gameObject.GetComponent<TweenColor>();
			if(tempColor!=null)
			{
				Destroy(tempColor);
			}
			tempColor = ClickPreventer.transform.GetChild(0).gameObject.AddComponent<TweenColor>();
			tempColor.from = new Color(1,1,1, 0);
			tempColor.to = new Color(1,1,1, 1);
			tempColor.duration = 0.2f;
		}
	}
	
	IEnumerator HidePageDelay( float waitSec ,GameObject gameObject)
	{
		yield return new WaitForSeconds(waitSec);
		
		NGUITools.SetActive (gameObject, false);
	}
	
	IEnumerator ShowPageDelay( float waitSec ,GameObject gameObject)
	{
		yield return new WaitForSeconds(waitSec);
		
		// Only the direct parent is reactivated, not higher ancestors.
		GameObject compo_parent = gameObject.transform.parent.gameObject;
		if( compo_parent != null && !compo_parent.activeInHierarchy )
		{
			compo_parent.SetActive(true);
		}
		
		//set and Activate CurrentPage
		if(m_CurrentPage != null && m_CurrentPage.active)
		{
			NGUITools.SetActive (m_CurrentPage, false);
		}
		
		if(gameObject!=null && !gameObject.active )
		{
			NGUITools.SetActive (gameObject, true);
		}
		
		// Recorded even when the page was already active, so the next page change switches it off.
		m_CurrentPage = gameObject;
		gameObject.SendMessage ("OnPageShow",gameObject, SendMessageOptions.DontRequireReceiver);
	}
	
	/// <summary>
	/// For a different page, the previous current page is switched off before the new one is
	/// activated. For the same page, it is only re-enabled. In both cases it receives "OnPageShow".
	/// </summary>
	void ActivePageDict ( GameObject gameObject )
	{
		if(gameObject!=m_CurrentPage)
		{
			//set and Activate CurrentPage
			if(m_CurrentPage != null)
			{
				if(gameObject!=m_CurrentPage && m_CurrentPage.active)
				{
					NGUITools.SetActive (m_CurrentPage, false);
				}
			}
			
			if(gameObject!=null && !gameObject.active )
			{
				NGUITools.SetActive (gameObject, true);
			}
			m_CurrentPage = gameObject;
		}else{
			NGUITools.SetActive (gameObject, true);
		}
		
		gameObject.SendMessage ("OnPageShow",gameObject, SendMessageOptions.DontRequireReceiver);
	}
}
