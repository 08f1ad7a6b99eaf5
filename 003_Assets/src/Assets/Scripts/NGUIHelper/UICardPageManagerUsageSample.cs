/*
 * Example driver for UICardPageManager. Inspector booleans act as one-shot buttons, each cleared
 * and handled in the next Update. Create builds a child object with a new manager and initializes
 * it. Init collects IDs from UIPlayerManager's illustration map and lays out that many items.
 * PrePageShow then fills each page from the matching slice of that list.
 */
using UnityEngine;

using System.Collections.Generic;

/// <summary>
/// Attach this script to a component has been attached a collider
/// </summary>
public class UICardPageManagerUsageSample : MonoBehaviour 
{
	public UICardPageManager target;

	public GameObject Prefab;
	public UIGrid AlignmentPref;
	
	List< int > IllustrationIDList = new List<int>();

	//debug parameter: items count
	public int Debug_PageItemCount = 0;

	public bool Debug_Create;
	public bool Debug_Init;
	public bool Debug_Destroy;
	public bool Debug_PrevPage;
	public bool Debug_NextPage;
	void Update()
	{
		if(Debug_Create)
		{
			Debug_Create = false;
			_CreateManager();
		}
		if(Debug_Init)
		{
			Debug_Init = false;
			_InitPage();
		}

		if(Debug_PrevPage)
		{
			Debug_PrevPage = false;
			if(target)
			{
				target.PrevPage();
			}
		}
		if(Debug_NextPage)
		{
			Debug_NextPage = false;
			if(target)
			{
				target.NextPage();
			}
		}
		if(Debug_Destroy)
		{
			Debug_Destroy = false;
			// Destroys only the manager component, not its GameObject, which runs the manager's
			// OnDestroy cleanup.
			Destroy(target);
		}
	}

	#region MONO BEHAVIOR

	void OnDestroy()
	{
		MRelease.ClearAllObjectPoint(this);
	}

	#endregion

	#region CreateManager

	//create a manager
	void _CreateManager()
	{
		if(target)
		{
			Destroy(target.gameObject);
		}

		GameObject createdOne = NGUITools.AddChild(gameObject);

		target = createdOne.AddComponent< UICardPageManager >();

		target.CardPrefabRef = Prefab;
		target.AlignmentPref = AlignmentPref;
		target.PageRange = new Vector2(-1000.0f,1000.0f);
		
		target.InitManager();
	}
	
	#endregion
	
	#region InitPage
	
	/// <summary>
	/// Get card list then
	/// Init Page
	/// </summary>
	void _InitPage()
	{
		IllustrationIDList.Clear();
		
		//the userdata manager stores the illustration map
		IllustrationIDList.AddRange(UIPlayerManager.Instance.IllustrationMap.Keys);

		if(target)
		{
			// Set before InitPages so the handler is in place for the first page.
			target.OnPrePageShow = PrePageShow;
			target.InitPages(IllustrationIDList.Count);
		}
		
		Debug_PageItemCount = IllustrationIDList.Count;
	}
	
	//called before new presentation added
	void PrePageShow(int index, UICardPage page, UICardPageManager manager)
	{
		if(page == null || page.Items == null || manager == null)
			return;
		
		int cardPerPage = manager.CardPerPage;
		
		// Example: index 2 with 25 cards per page starts at list item 50 and takes one ID per page
		// item.
		int startIndex = index*cardPerPage;
		int length = page.Items.Length;
		List< int > showList = IllustrationIDList.GetRange(startIndex,length);
		
		for(int i = 0;i<length;++i)
		{
			//bind ondrag delegate
			CardSelectMessage SingleCardSelectMessage = page.Items[i].GetComponent< CardSelectMessage >();
			if(SingleCardSelectMessage != null)
			{
				// Forwards drags on each card to the manager, so swiping across cards changes
				// pages.
				SingleCardSelectMessage.OnCardDrag = manager.OnDrag;
			}
			
			Game.CardInfo info = Game.StaticData.Instance.FindCardInfo(showList[i]);
			
			// Cards with no static info or no CardStaterButton are left unchanged.
			if(info == null)
			{
				continue;
			}
			
			CardStaterButton btn = page.Items[i].GetComponent<CardStaterButton>();
			
			if(btn == null)
			{
				continue;
			}
			btn.ShowItemIllustrations(info,true);
		}
	}
	#endregion
}
