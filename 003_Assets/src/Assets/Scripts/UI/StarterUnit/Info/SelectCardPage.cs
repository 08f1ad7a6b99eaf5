using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Select card page.
/// </summary>
public class SelectCardPage : MonoBehaviour
{
	#region Public Value
	//For GameObject in UnityProject
	public UICardPageManager target;
	public GameObject cardInforationRef;
	public GameObject Counter;
	public GameObject sortLabel;		
	#endregion

	#region Private Value
	/// <summary>
	/// Keyed by card ID string, matching Game.Card.ID.
	/// </summary>
	private Dictionary<string,CardEnable> m_CardEnableList;
	private GameObject m_CardInforItem;
	private SortType m_sortType;
	private bool m_IsOnDrag;
	/// <summary>
	/// Starts true so the first sort click is accepted; DisableSortBtnClick clears it until the
	/// page tween ends.
	/// </summary>
	private bool m_EnableSort = true;
	#endregion 

	#region Properties

	/// <summary>
	/// Gets or sets the card enable list.
	/// </summary>
	/// <value>The card enable list.</value>
	public Dictionary<string, CardEnable> CardEnableList 
	{
		get{ return m_CardEnableList; }
		set { m_CardEnableList = value; }
	}

	/// <summary>
	/// Gets or sets a value indicating whether this instance is on drag.
	/// </summary>
	/// <value><c>true</c> if is on drag; otherwise, <c>false</c>.</value>
	public bool IsOnDrag
	{
		get{ return m_IsOnDrag; }
		set{ m_IsOnDrag = value;}
	}

	#endregion

	#region virtual functions
	/// <summary>
	/// Refreshes the page after the sort type changed.
	/// </summary>
	public virtual void UpdateCardPageSort()
	{
	}
	#endregion

	#region OnFunction
	void OnDestroy()
	{
		MRelease.ClearAllObjectPoint<SelectCardPage>(this);
	}
	#endregion

	#region Card Item function
	/// <summary>
	/// Shows the card information via CardItem.
	/// </summary>
	/// <param name="item">Item.</param>
	public void ShowCardInforation(GameObject item)
	{
		// The info popup opens only when a prefab is assigned and the player is not flagged as
		// NewPlayer.
		if(cardInforationRef != null && !UIPlayerManager.Instance.NewPlayer)
		{

			CardStaterButton state = item.GetComponent<CardStaterButton>();

			Game.Card card = UIPlayerManager.Instance.FindCardWithStringID(state.ItemInfo.card.ID);

			// Only one popup at a time: while m_CardInforItem exists, further long presses do
			// nothing. Unity's overloaded == treats a destroyed popup as null, so a new one can
			// open after the old one is destroyed.
			if(card != null && m_CardInforItem == null)
			{
				m_CardInforItem = NGUITools.AddChild(this.gameObject,cardInforationRef);
				m_CardInforItem.transform.localPosition = new Vector3(0f,0f,-200f);

				CardInformation info = m_CardInforItem.GetComponent<CardInformation>(); 

				info.ShowCardInfomation(card,0);				
			}
				
		}		
	}

	#endregion

	#region Easy Function
	/// <summary>
	/// Updates the sort label text.
	/// </summary>
	/// <param name="type">Type.</param>
	public void UpdateSortLabel(SortType type)
	{
		if( sortLabel != null )
		{
			UILabel title = sortLabel.GetComponent<UILabel>();

			// A sort type with no case here leaves the label text as it was.
			switch(type)
			{
				case SortType.NewCard:
				{
					title.text = Game.StaticData.Instance.FindString(421);
				}
				break;

				case SortType.Attack:
				{
					title.text = Game.StaticData.Instance.FindString(423);					
				}
				break;

				case SortType.Elements:
				{
					title.text = Game.StaticData.Instance.FindString(422);
				}
				break;

				case SortType.Heal:
				{
					title.text = Game.StaticData.Instance.FindString(425);
				}
				break;

				case SortType.HP:
				{
					title.text = Game.StaticData.Instance.FindString(424);
				}
				break;
				case SortType.LV:
				{
					title.text =Game.StaticData.Instance.FindString(423);
				}
				break;
                case SortType.Valuable:
                {
                        title.text = Game.StaticData.Instance.FindString(426);
                }
                break;

                case SortType.Materials:
                {
                        title.text = Game.StaticData.Instance.FindString(479);
                }
                break;
			}		
		}

	}

	
	/// <summary>
	/// Sets the counter.
	/// </summary>
	public void SetCounter()
	{
		if(Counter != null && Counter.GetComponent<UILabel>() != null)
		{
			Counter.GetComponent<UILabel>().text = 
				string.Concat(UIPlayerManager.Instance.CardList.Count.ToString(),"/",
				              UIPlayerManager.Instance.SelfData.MaxCardCapacity.ToString());

			// At or over capacity, for example 50/50, the counter pulses between red and white in
			// a PingPong loop. A TweenColor is added if none exists.
			if(UIPlayerManager.Instance.CardList.Count >= UIPlayerManager.Instance.SelfData.MaxCardCapacity)
			{
				TweenColor col = Counter.GetComponent<TweenColor>();

				if(col == null)
				{
					col = Counter.AddComponent<TweenColor>();
				}

				col.style = UITweener.Style.PingPong;
				col.method = UITweener.Method.EaseInOut;
				col.from = new Color(1f,0f,0f,1f);
				col.to = new Color(1f,1f,1f,1f);
				col.Reset();				
				col.Play(true);
			}
			else
			{
				// Below capacity the existing tween is not removed. It is re-set to
				// white-to-white, so it keeps running but shows plain white.
				TweenColor col = Counter.GetComponent<TweenColor>();

				if(col != null)
				{
					col.style = UITweener.Style.PingPong;
					col.method = UITweener.Method.EaseInOut;
					col.from = new Color(1f,1f,1f,1f);
					col.to = new Color(1f,1f,1f,1f);										
					col.Reset();					
					col.Play(true);
				}
			}
		}
	}

	/// <summary>
	/// Moves the cards named in groupIDs to the front of cardList, in groupIDs order, and removes
	/// them from their old places. Example: [A,B,C,D] with groupIDs [C,"",A] becomes [C,A,B,D].
	/// </summary>
	public void InsertGroupCardToFront(List<Game.Card> cardList, List<string> groupIDs)
	{
		//upadte group card 
		List<Game.Card> groupCard = new List<Game.Card>();

		for(int i=0;i<groupIDs.Count;i++)
		{
			// Empty entries and IDs the player manager cannot resolve are skipped.
			if(groupIDs[i] != string.Empty)
			{
				Game.Card card = UIPlayerManager.Instance.FindCardWithStringID(groupIDs[i]);
				if(card != null)
					groupCard.Add(card);
			}
		}

		// List.Remove drops only the first match. A repeated ID therefore leaves that card twice
		// at the front. A card found by ID but absent from cardList is still inserted.
		for(int i=0;i<groupCard.Count;i++)
		{
			cardList.Remove(groupCard[i]);
		}  		

		cardList.InsertRange(0,groupCard);		
	}
	#endregion


	#region Sort Function
	/// <summary>
	/// Raises the sort button click event.
	/// </summary>
	public void OnSortButtonClick()
	{
		// Ignores clicks while the previous sort's page tween is still running.
		if(m_EnableSort)
		{
			m_sortType = UIPlayerManager.Instance.CurrentSort;

			// Steps to the next SortType by integer value. When the next value would be 7 or more,
			// the cycle restarts at LV, so the order follows the enum's declared numbers.
			m_sortType = ( (int)(m_sortType) + 1 < 7 ? (SortType)((int)(m_sortType) + 1)  : SortType.LV );

			Debug.Log(m_sortType.ToString());
				
			UIPlayerManager.Instance.SortCardList(m_sortType);
				
			UpdateCardPageSort();
			
			StartCoroutine(DisableSortBtnClick());
		}
	}

	
	/// <summary>
	/// Disables the sort button click until tween is end.
	/// </summary>
	/// <returns>The sort button click.</returns>
	private IEnumerator DisableSortBtnClick()
	{
		m_EnableSort = false;
		
		// do-while waits at least one frame before testing target.bTween, even if it is already
		// false.
		do
		{
			yield return null;
		}
		while(target.bTween);					
		
		m_EnableSort = true;
	}
	#endregion

	#region Drag Fucntion
	/// <summary>
	/// Raises the drag function event.
	/// </summary>
	public void OnDragFunction()
	{
		// Stays true until target.bTween turns false; other code reads it through IsOnDrag.
		m_IsOnDrag = true;
		StartCoroutine(DisableItemClick());
	}


	/// <summary>
	/// Disables the item click until tween end.
	/// </summary>
	/// <returns>The item click.</returns>
	private IEnumerator DisableItemClick()
	{
		do
		{
			yield return null;
		}		
		while(target.bTween);
		
		m_IsOnDrag = false;		
	}
	#endregion

	#region PageChange Function
	/// <summary>
	/// Called when user click the next page button on the screen.
	/// </summary>
	private void OnNextClick()
	{		
		target.NextPage();
	}

	/// <summary>
	/// Called when user click the previous page button on the screen.
	/// </summary>
	private void OnPrevClick()
	{
		target.PrevPage();
	}
	#endregion

	/// <summary>
	/// Raises the page ends event.
	/// </summary>
	public void OnPageEnds()
	{
		// Clears NewGot on every card locally and collects their IDs for the server.
		List<string> ids = new List<string>();
		
		foreach(Game.Card card in UIPlayerManager.Instance.CardList)
		{
			if(card.NewGot)
			{
				card.NewGot = false;
				
				ids.Add(card.ID);
			}
		}
		
		// The server is contacted only if at least one flag changed; a second call in a row sends
		// nothing.
		if(ids.Count > 0)
		{
			ServerAssist.Instance.SendClearCardNewGot(ids);
		}

		// Runs whether or not anything was cleared.
		UIStaterUnit.RefreshAll();
	}
}
