/*
 * Splits a count of items into pages of CardPerPage cards and slides between pages when a
 * horizontal drag passes DragRange or when PrevPage and NextPage are called. Setup runs as a
 * coroutine, started from Awake when SelfInitialize is set or from InitManager. It copies
 * CardPrefabRef, puts a UICardPageTweener on this object and, depending on CreateMethod, builds
 * two reusable pages or an inactive page template. InitPages waits for setup to finish, fills
 * PageCardCount and shows page 0. Each swap sets m_bTweening, raises OnPrePageShow, slides the
 * panel and then resets page, panel and collider.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

/// <summary>
/// Swap page with "Drag" action
/// </summary>
public class UICardPageManager:MonoBehaviour
{
	/// <summary>
	/// Raised at the end of _InitManager, after m_bManagerReady is set, so a listener can call
	/// InitPages without it having to wait.
	/// </summary>
	public delegate void ManagerReadyEvent(UICardPageManager Manager);

	public delegate void DragDelegate();
	/// <summary>
	/// Invoked by OnDrag whenever a drag crosses a DragRange bound, even when the index is already
	/// at the first or last page and no swap happens.
	/// </summary>
	public DragDelegate OnDragDelegate;

	/// <summary>
	/// DualClone reuses two pages and swaps their roles. UsingPool clones an inactive template for
	/// each swap and destroys the outgoing page. None builds a new page each swap and also destroys
	/// the old one.
	/// </summary>
	public enum PageCreateMethod
	{
		None,
		UsingPool,
		DualClone,
	}

	/// <summary>
	/// To change the behavior while page will be create
	/// </summary>
	public delegate void UICardPageManagerEvent(int PageIndex,UICardPage Page,UICardPageManager Manager);
	/// <summary>
	/// Called with the new page index just before the incoming page moves. In the panel-tween path
	/// it runs after DisplayCards, so the page already shows the right card count.
	/// </summary>
	public UICardPageManagerEvent OnPrePageShow;
	public ManagerReadyEvent OnManagerReady;

	/// <summary>
	/// How to create a page while sliding?
	/// </summary>
	public PageCreateMethod CreateMethod = PageCreateMethod.DualClone;

	/// <summary>
	/// How many card in a page
	/// </summary>
	public int CardPerPage = 25;
	/// <summary>
	/// A time param of page persentage update;
	/// </summary>
	public float SwapPageDuration = 0.75f;

	/// <summary>
	/// Page Range;
	/// X for Left, Y for Right
	/// </summary>
	public Vector2 PageRange = new Vector2(-800.0f, 800.0f);

	/// <summary>
	/// Drag Range
	/// X for Left, Y for Right
	/// </summary>
	public Vector2 DragRange = new Vector2(-8.0f, 8.0f);

	/// <summary>
	/// Page item count
	/// count of element in every page
	/// </summary>
	private List< int > PageCardCount = new List< int >();
	
	/// <summary>
	/// Tells the current page index
	/// this value can be a negitive!
	/// </summary>
	private int m_CurrentPageIndex;
	/// <summary>
	/// Current Page
	/// </summary>
	private UICardPage m_CurrentPage;
	/// <summary>
	/// The card will be instantiated in the page
	/// </summary>
	private GameObject m_CardPrefab;

	/// <summary>
	/// Self collider
	/// To disable while page is swapping
	/// </summary>
	private BoxCollider m_Collider;
	/// <summary>
	/// Original z of the collider center, recorded when _SelfCollider creates the collider. A swap
	/// moves the center back to this depth, and the end of a swap sets it to 0 again.
	/// </summary>
	private float m_fColliderDepth;

	/// <summary>
	/// if a tweeing is doing
	/// </summary>
	private bool m_bTweening;
	/// <summary>
	/// Turns false only in the tween finish handlers or in _PageIn.
	/// </summary>
	public bool bTween
	{
		get
		{
			return m_bTweening;
		}
	}

	#region MONO_BEHAVIOR

	//init manager first
	void Awake()
	{
		// With SelfInitialize off, InitManager must be called, or _InitPages keeps waiting for
		// m_bManagerReady.
		if(SelfInitialize)
		{
			StartCoroutine(_InitManager());
		}
	}
	#endregion

	#region Create_Pages

	/// <summary>
	/// Gets or adds the tweener on this same object, so the manager and all its pages slide
	/// together. basePosition keeps the resting local position that tween offsets are added to.
	/// </summary>
	public void InitTweener()
	{
		m_PageTweener = UICardPageTweener.Accquire(gameObject);

		m_PageTweener.CachedPanel.clipping = UIDrawCall.Clipping.AlphaClip;
		// The clip window starts centered on the panel origin. The tweener shifts its x and y
		// opposite to the panel, so the window stays in place while the content slides.
		m_PageTweener.CachedPanel.clipRange = new Vector4(0,0,640,960);
		m_PageTweener.basePosition = gameObject.transform.localPosition;

		m_PageTweener.enabled = false;
	}

	/// <summary>
	/// A public Function to init manager
	/// And it must be called before page is created
	/// </summary>
	public void InitManager()
	{
		StartCoroutine(_InitManager());
	}
	
	/// <summary>
	/// In DualClone and None modes there is no yield, so the whole routine, including
	/// OnManagerReady, completes inside the StartCoroutine call. Only UsingPool waits one frame.
	/// </summary>
	IEnumerator _InitManager()
	{
		m_bManagerReady = false;
		// DestroyImmediate removes a previous run's objects at once, before their replacements are
		// built below.
		_RemovePrefabs();
		InitTweener();

		// Pages build cards from this inactive copy, exposed as CardPrefab, not from CardPrefabRef
		// itself.
		m_CardPrefab = Instantiate(CardPrefabRef) as GameObject;
		m_CardPrefab.SetActive(false);
		_UnitAttachParent(m_CardPrefab,gameObject);
		m_CardPrefab.name = "CardPageItemPrefab";

		//To make sure that Range[1] is bigger than Range[0];
		if(PageRange[0] > PageRange[1])
		{
			// Example: a PageRange of (800, -800) becomes (-800, 800), so index 0 is the left
			// edge.
			float temp = PageRange[0];
			PageRange[0] = PageRange[1];
			PageRange[1] = temp;
		}

		//dual clone method : to create two clone in the scene
		if(CreateMethod == PageCreateMethod.DualClone)
		{

			// The enter page waits at the right edge and the leave page at the left. After the
			// first page, _CreatePage swaps these roles on every change.
			GameObject enterPage = new GameObject();
			_UnitAttachParent(enterPage,gameObject);
			enterPage.transform.localPosition = new Vector3(PageRange[1],0.0f,0.0f);
			m_EnterPage = enterPage.AddComponent< UICardPage >();
			
			m_EnterPage.CardPageManager = this;
			m_EnterPage.CardPrefab = CardPrefab;
			if(AlignmentPref)
			{
				m_EnterPage.AlignmentGrid.arrangement = AlignmentPref.arrangement;
				m_EnterPage.AlignmentGrid.cellHeight = AlignmentPref.cellHeight;
				m_EnterPage.AlignmentGrid.cellWidth = AlignmentPref.cellWidth;
				m_EnterPage.AlignmentGrid.maxPerLine = AlignmentPref.maxPerLine;
			}

			// Both pages get a full page of cards. DisplayCards later limits a page to the count
			// it needs.
			m_EnterPage.CreateByTime(CardPerPage);
			m_EnterPage.AlignmentGrid.repositionNow = true;

			GameObject leavePage = new GameObject();
			_UnitAttachParent(leavePage,gameObject);
			leavePage.transform.localPosition = new Vector3(PageRange[0],0.0f,0.0f);
			m_LeavePage = leavePage.AddComponent< UICardPage >();

			m_LeavePage.CardPageManager = this;
			m_LeavePage.CardPrefab = CardPrefab;
			if(AlignmentPref)
			{
				m_LeavePage.AlignmentGrid.arrangement = AlignmentPref.arrangement;
				m_LeavePage.AlignmentGrid.cellHeight = AlignmentPref.cellHeight;
				m_LeavePage.AlignmentGrid.cellWidth = AlignmentPref.cellWidth;
				m_LeavePage.AlignmentGrid.maxPerLine = AlignmentPref.maxPerLine;
			}
			m_LeavePage.CreateByTime(CardPerPage);
			m_LeavePage.AlignmentGrid.repositionNow = true;
		}
		//using pool: create a prefab and instiante them in the scene
		else if(CreateMethod == PageCreateMethod.UsingPool)
		{
			// The template holds CardPerPage cards and is deactivated; _CreatePage clones it for
			// each new page.
			m_CardPagePrefab = new GameObject();
			_UnitAttachParent(m_CardPagePrefab,gameObject);
			UICardPage cardPage = m_CardPagePrefab.AddComponent< UICardPage >();
			cardPage.CardPageManager = this;
			cardPage.CardPrefab = CardPrefab;
			if(AlignmentPref)
			{
				cardPage.AlignmentGrid.arrangement = AlignmentPref.arrangement;
				cardPage.AlignmentGrid.cellHeight = AlignmentPref.cellHeight;
				cardPage.AlignmentGrid.cellWidth = AlignmentPref.cellWidth;
				cardPage.AlignmentGrid.maxPerLine = AlignmentPref.maxPerLine;
				cardPage.AlignmentGrid.repositionNow = true;
			}
			cardPage.gameObject.name = "CardPagePrefab";
			cardPage.Create(CardPerPage);
			m_CardPagePrefab.SetActive(false);
			yield return null;
		}

		m_bManagerReady = true;
		if(OnManagerReady != null)
		{
			OnManagerReady(this);
		}
	}

	/// <summary>
	/// Remove All if exist
	/// </summary>
	void _RemovePrefabs()
	{
		if(m_EnterPage)
		{
			DestroyImmediate(m_EnterPage.gameObject);
			m_EnterPage = null;
		}
		if(m_LeavePage)
		{
			DestroyImmediate(m_LeavePage.gameObject);
			m_LeavePage = null;
		}
		if(m_CurrentPage)
		{
			DestroyImmediate(m_CurrentPage.gameObject);
			m_CurrentPage = null;
		}
		DestroyImmediate(m_CardPrefab);
		DestroyImmediate(m_CardPagePrefab);
	}
	#endregion 

	#region MONO_BEHAVIOR
	/// <summary>
	/// Destroy defers removal to the end of the frame. The inspector references are then dropped.
	/// </summary>
	void OnDestroy()
	{

		if(m_EnterPage)
		{
			Destroy(m_EnterPage.gameObject);
			m_EnterPage = null;
		}
		if(m_LeavePage)
		{
			Destroy(m_LeavePage.gameObject);
			m_LeavePage = null;
		}
		
		Destroy(m_CardPagePrefab);
		Destroy(m_CardPrefab);
		
		if(m_CurrentPage)
		{
			Destroy(m_CurrentPage.gameObject);
			m_CurrentPage = null;
		}

		CardPrefabRef = null;
		AlignmentPref = null;

		MRelease.ClearAllObjectPoint(this);
	}
	#endregion

	#region USAGE

	/// <summary>
	/// Safe to call before setup finishes, because the coroutine polls once per frame until
	/// m_bManagerReady is true.
	/// </summary>
	public void InitPages(int itemCount)
	{
		StartCoroutine(_InitPages(itemCount));
	}

	protected virtual IEnumerator _InitPages(int itemCount)
	{
		while(!m_bManagerReady)
		{
			yield return null;
		}

		// DualClone keeps its two pages, one of which is the current page. The other modes destroy
		// the page left from a previous call.
		if(CreateMethod != PageCreateMethod.DualClone)
		{
			if(m_CurrentPage)
			{
				Destroy(m_CurrentPage.gameObject);
				m_CurrentPage = null;
			}
		}

		PageCardCount.Clear();
		// With no items, PageCardCount stays empty, TotalPageCount is 0 and no page is shown.
		if(itemCount <= 0)
		{
			yield break;
		}

		// Example: 60 items at 25 per page give mul 2 and left 10, so PageCardCount is [25, 25,
		// 10]. 50 items give [25, 25].
		int mul = itemCount/CardPerPage;
		int left = itemCount%CardPerPage;

		for(int i = 0;i<mul;++i)
		{
			PageCardCount.Add(CardPerPage);
		}
		if(left > 0)
		{
			PageCardCount.Add(left);
		}

		// Starting at -1 lets NextPage's own check and increment bring the index to 0.
		m_CurrentPageIndex = -1;
		NextPage();
	}

	//Swap to last page;
	public void PrevPage()
	{
		// At page 0 nothing happens. This check comes first, so a rejected call changes no state.
		if(m_CurrentPageIndex - 1 < 0)
		{
			return;
		}

		if(m_bTweening)
		{
			return;
		}
		
		// Set before any page work, so OnDrag and further Prev/Next calls are ignored until a
		// finish handler clears it.
		m_bTweening = true;
		// Moves the collider center to its recorded depth for the length of the swap. This is
		// skipped if _SelfCollider has not created the collider yet.
		if(m_Collider != null)
		{
			Vector3 colliderCenter = m_Collider.center;
			colliderCenter.z = m_fColliderDepth;
			m_Collider.center = colliderCenter;
		}

		m_CurrentPageIndex--;

		// InitTweener assigns m_PageTweener, so after setup the panel-tween branch is taken. This
		// branch instead moves each page with its own TweenTo, with _PageOut and _PageIn handling
		// the ends.
		if(m_PageTweener == null)
		{
			UICardPage nextPage = _CreatePage();
			nextPage.transform.localPosition = new Vector3(PageRange[0],0.0f,0.0f);

			UICardPage leavePage = m_CurrentPage;
			if(leavePage != null)
			{
				leavePage.FunctionEnable = false;
				leavePage.OnTweenFinish = _PageOut;
				leavePage.TweenTo(new Vector3(PageRange[1],0.0f,0.0f),SwapPageDuration);
			}
			m_CurrentPage = nextPage;

			if(OnPrePageShow != null)
			{
				OnPrePageShow(m_CurrentPageIndex,m_CurrentPage,this);
			}

			m_CurrentPage.OnTweenFinish = _PageIn;
			m_CurrentPage.TweenTo(Vector3.zero,SwapPageDuration);
		}
		else
		{
			// In DualClone this returns the reused page, which still holds its earlier cards; the
			// callback sets the count.
			UICardPage nextPage = _CreatePage();

			UICardPage leavePage = m_CurrentPage;
			if(leavePage != null )
			{
				leavePage.FunctionEnable = false;
			}
			m_CurrentPage = nextPage;

			// Waits until the new page has PageCardCount[index] items available, then positions it
			// and starts the slide.
			StartCoroutine
				(
				_WaitPageReadyDisplay
				(
					m_CurrentPage,PageCardCount[m_CurrentPageIndex],
					delegate(UICardPage cardPage) 
				{
					m_CurrentPage.DisplayCards(PageCardCount[m_CurrentPageIndex]);
					// The page sits at the left edge and the panel slides right. With (-800, 800),
					// the page at -800 plus the panel at +800 lands at 0.
					m_CurrentPage.transform.localPosition = new Vector3(PageRange[0],0.0f,0.0f);
					if(OnPrePageShow != null)
					{
						OnPrePageShow(m_CurrentPageIndex,m_CurrentPage,this);
					}

					m_PageTweener.from = Vector3.zero;
					m_PageTweener.to = new Vector3(PageRange[1],0.0f,0.0f);
					m_PageTweener.Reset();
					m_PageTweener.duration = SwapPageDuration;
					m_PageTweener.method = UITweener.Method.EaseOut;
					m_PageTweener.StartTween(true);
					// Assigning onFinished after StartTween still catches the end, because
					// StartTween waits three frames before Play.
					m_PageTweener.onFinished = delegate(UITweener tween) 
					{
						if(CreateMethod == PageCreateMethod.DualClone)
						{
							// The page moves to 0 and the panel back to its base in the same step,
							// so nothing shifts on screen. Draw-call updates are paused meanwhile.
							m_PageTweener.CachedPanel.disableUpdateDrawcall = true;
							if(leavePage != null)
							{
								// Parks the outgoing page at the right edge for reuse.
								leavePage.transform.localPosition = new Vector3(PageRange[1],0.0f,0.0f);
							}

							m_CurrentPage.FunctionEnable = true;

							m_CurrentPage.transform.localPosition = Vector3.zero;

							Vector3 colliderCenter = _SelfCollider.center;
							colliderCenter.z = 0.0f;
							_SelfCollider.center = colliderCenter;
							m_bTweening = false;
							m_PageTweener.onFinished = null;
							m_PageTweener.position = Vector3.zero;
							m_PageTweener.enabled = false;
							m_PageTweener.CachedPanel.disableUpdateDrawcall = false;
						}
						else
						{
							if(leavePage != null)
							{
								// The other modes create a separate page per swap, so the outgoing
								// one is destroyed.
								Destroy(leavePage.gameObject);
							}

							m_CurrentPage.FunctionEnable = true;
							m_CurrentPage.transform.localPosition = Vector3.zero;
							m_PageTweener.position = Vector3.zero;

							Vector3 colliderCenter = _SelfCollider.center;
							colliderCenter.z = 0.0f;
							_SelfCollider.center = colliderCenter;
							m_bTweening = false;
							m_PageTweener.onFinished = null;
							m_PageTweener.position = Vector3.zero;
						}
					};
				})
				);

		}
	}
	
	//Swap to next page
	public void NextPage()
	{
		// At the last page, or with an empty PageCardCount (where Count - 1 is -1), nothing
		// happens.
		if(m_CurrentPageIndex + 1 > PageCardCount.Count - 1)
		{
			return;
		}
		
		if(m_bTweening)
		{
			return;
		}
		
		m_bTweening = true;
		if(m_Collider != null)
		{
			Vector3 colliderCenter = m_Collider.center;
			colliderCenter.z = m_fColliderDepth;
			m_Collider.center = colliderCenter;
		}

		m_CurrentPageIndex++;

		if(m_PageTweener == null)
		{
			// Mirror of PrevPage: the new page enters from the right and the current one leaves to
			// the left.
			UICardPage nextPage = _CreatePage();
			nextPage.transform.localPosition = new Vector3(PageRange[1],0.0f,0.0f);

			UICardPage leavePage = m_CurrentPage;
			if(leavePage != null)
			{
				leavePage.FunctionEnable = false;
				leavePage.OnTweenFinish = _PageOut;
				leavePage.TweenTo(new Vector3(PageRange[0],0.0f,0.0f),SwapPageDuration);
			}
			m_CurrentPage = nextPage;

			if(OnPrePageShow != null)
			{
				OnPrePageShow(m_CurrentPageIndex,m_CurrentPage,this);
			}

			m_CurrentPage.OnTweenFinish = _PageIn;
			m_CurrentPage.TweenTo(Vector3.zero,SwapPageDuration);
		}
		else
		{
		UICardPage nextPage = _CreatePage();
		
		UICardPage leavePage = m_CurrentPage;
		if(leavePage != null )
		{
			leavePage.FunctionEnable = false;
		}
		m_CurrentPage = nextPage;
			
			StartCoroutine
				(
					_WaitPageReadyDisplay
					(
						m_CurrentPage,PageCardCount[m_CurrentPageIndex],
						delegate(UICardPage cardPage) 
				{
					m_CurrentPage.DisplayCards(PageCardCount[m_CurrentPageIndex]);
					// With (-800, 800), the page at +800 plus the panel sliding to -800 lands at
					// 0.
					m_CurrentPage.transform.localPosition = new Vector3(PageRange[1],0.0f,0.0f);
					if(OnPrePageShow != null)
					{
						OnPrePageShow(m_CurrentPageIndex,m_CurrentPage,this);
					}

					m_PageTweener.from = Vector2.zero;
					m_PageTweener.to = new Vector3(PageRange[0],0.0f,0.0f);
					m_PageTweener.Reset();
					m_PageTweener.duration = SwapPageDuration;
					m_PageTweener.method = UITweener.Method.EaseOut;
					m_PageTweener.StartTween(true);
					m_PageTweener.onFinished = delegate(UITweener tween) 
					{
						if(CreateMethod == PageCreateMethod.DualClone)
						{
							m_PageTweener.CachedPanel.disableUpdateDrawcall = true;
							if(leavePage != null)
							{
								// Parks the outgoing page at the left edge for reuse.
								leavePage.transform.localPosition = new Vector3(PageRange[0],0.0f,0.0f);
							}
							
							m_CurrentPage.FunctionEnable = true;

							m_CurrentPage.transform.localPosition = Vector3.zero;

							Vector3 colliderCenter = _SelfCollider.center;
							colliderCenter.z = 0.0f;
							_SelfCollider.center = colliderCenter;
							m_bTweening = false;
							m_PageTweener.onFinished = null;
							m_PageTweener.position = Vector3.zero;
							m_PageTweener.enabled = false;
							m_PageTweener.CachedPanel.disableUpdateDrawcall = false;
						}
						else
						{
							if(leavePage != null)
							{
								Destroy(leavePage.gameObject);
							}
							
							m_CurrentPage.FunctionEnable = true;

							m_CurrentPage.transform.localPosition = Vector3.zero;
							m_PageTweener.position = Vector3.zero;

							Vector3 colliderCenter = _SelfCollider.center;
							colliderCenter.z = 0.0f;
							_SelfCollider.center = colliderCenter;
							m_bTweening = false;
							m_PageTweener.onFinished = null;
						}
					};
				})
			);
		}
	}

	delegate void onPageCreateCallback(UICardPage cardPage);

	/// <summary>
	/// Polls each frame until the page reports at least displayCount available items, then calls
	/// back. A null page, or a count of 0 or less, calls back at once.
	/// </summary>
	IEnumerator _WaitPageReadyDisplay(UICardPage waitingPage ,int displayCount ,onPageCreateCallback callback)
	{
		if(waitingPage == null)
		{
			if(callback != null)
			{
				callback(null);
			}
			yield break;
		}

		if(displayCount <= 0)
		{
			if(callback != null)
			{
				callback(waitingPage);
			}
			yield break;
		}

		//wait until the page has enough items available
		while(waitingPage.PageItemAvailable < displayCount)
		{
			yield return null;
		}

		if(callback != null)
		{
			callback(waitingPage);
		}
	}
	
	/// <summary>
	/// Unhooks itself, re-enables the page, returns the collider z to 0 and clears m_bTweening so
	/// input works again.
	/// </summary>
	void _PageIn(UICardPage sender)
	{
		if(sender != null)
		{
			sender.OnTweenFinish = null;

			sender.FunctionEnable = true;
		}
		Vector3 colliderCenter = _SelfCollider.center;
		colliderCenter.z = 0.0f;
		_SelfCollider.center = colliderCenter;
		m_bTweening = false;
	}
	
	/// <summary>
	/// Unhooks itself and destroys the page that left.
	/// </summary>
	void _PageOut(UICardPage sender)
	{
		if(sender != null)
		{
			sender.OnTweenFinish = null;

			Destroy(sender.gameObject);
		}
	}
	
	//create a page whatever it's needed
	UICardPage _CreatePage()
	{
		if(CreateMethod == PageCreateMethod.DualClone)
		{
			//reswap page
			if(m_CurrentPage != null)
			{
				// After the first page, swapping makes the page now showing m_LeavePage and
				// returns the other page for reuse.
				UICardPage swaper = m_EnterPage;
				m_EnterPage = m_LeavePage;
				m_LeavePage = swaper;
			}

			m_EnterPage.gameObject.name =  "Page" + m_CurrentPageIndex.ToString();
			return m_EnterPage;
		}
		else if(CreateMethod == PageCreateMethod.UsingPool)
		{

		//Create a page by instantiating 
			GameObject createdPage = Instantiate(m_CardPagePrefab) as GameObject;
			_UnitAttachParent(createdPage,gameObject);
			UICardPage page = createdPage.GetComponent< UICardPage >();
			
			page.gameObject.name = "Page" + m_CurrentPageIndex.ToString();
			// Example: on the last page of 60 items this shows 10 of the template's 25 cards.
			page.DisplayCards(PageCardCount[m_CurrentPageIndex]);

			createdPage.SetActiveRecursively(true);

			return page;
		}
		else{

		//Create a page by instantiating 
		GameObject createdPage = new GameObject();

		_UnitAttachParent(createdPage,gameObject);

		// None mode: a fresh page built with exactly this page's card count.
		UICardPage page = createdPage.AddComponent< UICardPage >();
		page.CardPageManager = this;
		page.CardPrefab = CardPrefab;
		if(AlignmentPref)
		{
			page.AlignmentGrid.arrangement = AlignmentPref.arrangement;
			page.AlignmentGrid.cellHeight = AlignmentPref.cellHeight;
			page.AlignmentGrid.cellWidth = AlignmentPref.cellWidth;
			page.AlignmentGrid.maxPerLine = AlignmentPref.maxPerLine;
		}
		
		page.gameObject.name = "Page" + m_CurrentPageIndex.ToString();

		page.Create(PageCardCount[m_CurrentPageIndex]);

		return page;
	}
	}

	#endregion

	#region DRAG ACTION

	void _UnitAttachParent(GameObject child,GameObject parent)
	{
		// Does nothing if either object is null. Otherwise it resets the child's local transform
		// and copies the parent's layer.
		if(child == null || parent == null)
			return;
		
		Transform tf = child.transform;
		tf.parent = parent.transform;
		tf.localPosition = Vector3.zero;
		tf.localRotation = Quaternion.identity;
		tf.localScale = Vector3.one;
		child.layer = parent.layer;
	}

	/// <summary>
	/// Example with DragRange (-8, 8): a delta x of 12 calls PrevPage, -12 calls NextPage, and
	/// values from -8 to 8 are ignored.
	/// </summary>
	public void OnDrag(Vector2 v2)
	{
		if(m_bTweening)
		{
			return;
		}

		if(v2.x > DragRange.y)
		{
			PrevPage();
			if(OnDragDelegate != null)
			{
				OnDragDelegate();
			}
		}
		else if(v2.x < DragRange.x)
		{
			NextPage();
			if(OnDragDelegate != null)
			{
				OnDragDelegate();
			}
		}
	}
	
	#endregion

	#region Properties

	/// <summary>
	/// On first use this creates the trigger collider, records its center z and sets that z to 0.
	/// Later reads return the same collider.
	/// </summary>
	private BoxCollider _SelfCollider
	{
		get
		{
			if(m_Collider == null)
			{
				m_Collider = NGUITools.AddWidgetCollider(gameObject);
				m_Collider.isTrigger = true;
				Vector3 colliderCenter = m_Collider.center;
				m_fColliderDepth = colliderCenter.z;
				colliderCenter.z = 0.0f;
				m_Collider.center = colliderCenter;
			}
			return m_Collider;
		}
	}
	
	public GameObject CardPrefabRef;
	/// <summary>
	/// Optional grid whose arrangement, cell size and maxPerLine are copied onto every page's grid.
	/// </summary>
	public UIGrid AlignmentPref;
	public bool SelfInitialize;

	protected GameObject m_CardPagePrefab;

	protected UICardPageTweener m_PageTweener;

	/// <summary>
	/// The two reusable DualClone pages; these stay null in the other modes.
	/// </summary>
	UICardPage m_EnterPage;
	UICardPage m_LeavePage;

	/// <summary>
	/// Returns the instantiated copy, which is null until _InitManager runs.
	/// </summary>
	public GameObject CardPrefab
	{
		get
		{
			return m_CardPrefab;
		}
	}

	/// <summary>
	/// Changes at the start of a swap, before the page finishes moving.
	/// </summary>
	public int CurrentPageIndex
	{
		get
		{
			return m_CurrentPageIndex;
		}
	}

	public int TotalPageCount
	{
		get
		{
			return PageCardCount.Count;
		}
	}

	private bool m_bManagerReady;

	#endregion
}
