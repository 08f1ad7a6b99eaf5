/*
 * Lets the player pick a support contact before a mission. Showing the page asks
 * CGameContactManager for helper lists, and the reply handler merges friends and strangers, sorts
 * them by the current sort mode and adds one list item per contact. Clicking an item remembers
 * that contact, gathers the player's current team cards and shows them together with the contact's
 * card on the war-member page. The start button then hands the remembered contact to
 * MissionEventManager. m_CurrentPage tracks whichever of the support list and war-member page is
 * active, so switching hides the other. Changing the sort mode asks the server for the list again
 * instead of re-sorting the items already shown.
 */
using UnityEngine;
using System.Collections.Generic;
using Game;
using Definition;

using Game.Contact;

public class MissionSupport : MonoBehaviour {
	
	/// <summary>
	/// End is not a sort mode but the wrap point for OnSortButtonClick; the real modes run from 0
	/// to 3.
	/// </summary>
	public enum SupportSort {
		Element		=	0,
		Attack		= 1,
		HP					= 2,
		Heal				= 3,
		End					= 4,
	}
	
	/// <summary>
	/// Item payload passed to the list manager: the contact plus whether it came from the friend
	/// list.
	/// </summary>
	public sealed class SupportInfo {
        public CContactInfo contactInfo = null;
        public CContactSystem.EContactType type = CContactSystem.EContactType.undefined;
    }
	#region Serialized Field In Editor
	
	public MissionEventManager	manager						=	null;
	public GameObject suportList;
	public ListManager suportListManager;

	public GameObject warMember;
	#endregion
	
	#region Private Members

	private GameObject m_CurrentPage = null;
	List<CContactInfo> m_FriendList = null;
	List<CContactInfo> m_StrangerList = null;
	private SupportSort m_SortType;
	private CContactInfo m_Support = null;
	/// <summary>
	/// Rank of each element for ElementSort, where a higher number sorts earlier. Heal (5) comes
	/// first and Lightness (0) last among cards with these elements.
	/// </summary>
	private Dictionary<eElementType, int> _elementMap = null;
	
	#endregion
	
	#region Life Circle Function
	
	private void Start (){
		_elementMap = new Dictionary<eElementType, int>();
		_elementMap.Add(eElementType.Lightness, 0);
		_elementMap.Add(eElementType.Water, 1);
		_elementMap.Add(eElementType.Fire, 2);
		_elementMap.Add(eElementType.Wood, 3);
		_elementMap.Add(eElementType.Dark, 4);
		_elementMap.Add(eElementType.Heal, 5);
	}
	
	private void OnDestroy () {
		// The Unity object check is false once the manager is destroyed. Otherwise this removes
		// the handler the page may still have registered if it is destroyed before the helper list
		// arrives.
		if (CGameContactManager.Instance){
			CGameContactManager.Instance.UnRegisterGetHelperListHandler(new CGameContactManager.GetHelpersEventHandler(GetSupportsInfo));
		}
		MRelease.ClearAllObjectPoint(this);
	}
	
	#endregion
	
	#region With In Popedom Function

	private void OnPageShow(){

		NGUITools.SetActive(warMember,false);
		ShowSuportList();
	}

	private void ShowSuportList(){

		// Old items are cleared before the request, so a re-sort never leaves the previous order
		// on screen.
		suportListManager.ClearListItems();

		
		ServerMsgReciver.Instance.ShowWaitingPage();
		// The handler is registered before GetHelperList is sent. The timeout key "GetHelperList"
		// matches the one ended in GetSupportsInfo.
		CGameContactManager.Instance.RegisterGetHelperListHandler(new CGameContactManager.GetHelpersEventHandler(GetSupportsInfo));
		CGameContactManager.Instance.GetHelperList();
		ServerMsgReciver.Instance.TimeOutControler.StartTimeOutControler("GetHelperList");
	}

	private void ShowWarMember(){

		if (m_CurrentPage != null){
			NGUITools.SetActive(m_CurrentPage,false);
			
		}

		NGUITools.SetActive(warMember,true);
		m_CurrentPage = warMember;
	}

	private void GetSupportsInfo(CContactInfoListPack pack ){
		ServerMsgReciver.Instance.HideWaitingPage();
		ServerMsgReciver.Instance.TimeOutControler.EndTimeOutControler("GetHelperList");
		if (m_CurrentPage != null){
			NGUITools.SetActive(m_CurrentPage,false);
			
		}
		
		NGUITools.SetActive(suportList,true);
		m_CurrentPage =	suportList;
		
		m_FriendList = pack.GetContactInfoList(CContactSystem.EContactType.Friend).ToList();
		m_StrangerList = pack.GetContactInfoList(CContactSystem.EContactType.Stranger).ToList();
		
		// The handler is removed after one reply. ShowSuportList registers it again for each
		// request, so a sort change does not stack a second handler.
		CGameContactManager.Instance.UnRegisterGetHelperListHandler(new CGameContactManager.GetHelpersEventHandler(GetSupportsInfo));
		GenerateSupportItem();
	}
	
	private void GenerateSupportItem(){
	
  		List<CContactInfo> combineList = new List<CContactInfo>();
		// Strangers are added before friends, but Sort then reorders everything by the current
		// mode. List.Sort is not stable, so contacts that compare equal may come out in either
		// order.
		combineList.AddRange(m_StrangerList);
		combineList.AddRange(m_FriendList);
		combineList.Sort(_SupportCompare);
		
		for(int i = 0; i < combineList.Count; i++ ){

			SupportInfo support = new SupportInfo();
			support.contactInfo = combineList[i];
			// A contact equal to one in the friend list is tagged Friend, even if it also appears
			// among strangers.
			if (m_FriendList.Exists(x =>{return x.Equals(combineList[i]);})){
				 support.type = CContactSystem.EContactType.Friend;
			}
			else{
				support.type = CContactSystem.EContactType.Stranger;
			}

			suportListManager.AddItemWithObject(support);
			
		}

	}
	
	private void OnSortButtonClick() {
		// Cycles through Element, Attack, HP and Heal, and goes back to Element once the value
		// reaches End.
		m_SortType ++;
		if (m_SortType >= SupportSort.End) {
			m_SortType = SupportSort.Element;
		}
		// Requests the helper list again; _SupportCompare uses the new m_SortType when the reply
		// is sorted.
		ShowSuportList();
	}
	
	private void OnSupportButtonClick(GameObject item) {
		SupportButton button		=	item.GetComponent<SupportButton>();
        CContactInfo supportInfo	=	button.SupportInfo.contactInfo;
        m_Support = supportInfo;
        
		List<Card> cardList = new List<Card>();
		
		// Collects the cards in the player's current group and skips empty slots. An ID missing
		// from CardAlbum leaves ccardInfo at its default value, and that value is still added.
		for (int i = 0; i < UIPlayerManager.Instance.CardGroupID.Count; i++){
			if (UIPlayerManager.Instance.CardGroupID[i] != string.Empty){
				Card ccardInfo;
				UIPlayerManager.Instance.SelfData.CardAlbum.TryGetValue(UIPlayerManager.Instance.CardGroupID[i], out ccardInfo);
				cardList.Add(ccardInfo);
			}
		}
		MissionMember memberManager = warMember.GetComponent<MissionMember>();
		memberManager.ShowTeamInfo(cardList, supportInfo.ContactCardInfo);
		
		ShowWarMember();
	
	
	}
	
	private void OnStartMissionClick() {
		// m_Support is the contact last clicked in the list, or null if none was clicked.
		manager.StartMission(m_Support);
	}
	
	
    /// <summary>
    /// Returns a negative value when x should come first. The attack, HP and heal modes put the
    /// highest value first, e.g. attack 1200 against 900 gives -1, and equal values give 0.
    /// </summary>
    private int _SupportCompare(CContactInfo x, CContactInfo y){
		int	ret		= 0;
		CardInfo cardInfoX = StaticData.Instance.FindCardInfo(x.ContactCardInfo.InfoID);
		CardInfo cardInfoY = StaticData.Instance.FindCardInfo(y.ContactCardInfo.InfoID);
		switch(m_SortType) {
			case SupportSort.Element:
				ret = ElementSort(cardInfoX, cardInfoY);
				break;
			case SupportSort.Attack:
				ret = cardInfoX.m_AttackValue > cardInfoY.m_AttackValue ? -1 : 1;
				ret = cardInfoX.m_AttackValue == cardInfoY.m_AttackValue ? 0 : ret;
				break;
			case SupportSort.HP:
				ret = cardInfoX.m_HealthPoint > cardInfoY.m_HealthPoint ? -1 : 1;
				ret = cardInfoX.m_HealthPoint == cardInfoY.m_HealthPoint ? 0 : ret;
				break;
			case SupportSort.Heal:
				ret = cardInfoX.m_HPRecovery > cardInfoY.m_HPRecovery ? -1 : 1;
				ret = cardInfoX.m_HPRecovery == cardInfoY.m_HPRecovery ? 0 : ret;
				break;
			default:
				ret = ElementSort(cardInfoX, cardInfoY);
				break;
		}
		return ret;
	}
	
	private int ElementSort(CardInfo cardOne, CardInfo cardTwo){
		// Cards whose first element is None go after all others, and two such cards compare equal.
		if (cardOne.m_ElementTypes[0] == eElementType.None || cardTwo.m_ElementTypes[0] == eElementType.None){
			if (cardOne.m_ElementTypes[0] == eElementType.None){
				return cardTwo.m_ElementTypes[0] == eElementType.None ? 0 : 1;
			}else if (cardTwo.m_ElementTypes[0] == eElementType.None){
				return -1;
			}
		}
		
		// Only the first element of each card decides the order, e.g. Fire (2) against Dark (4)
		// returns 1, which places Dark first.
		int eleOne = _elementMap[cardOne.m_ElementTypes[0]];
		int eleTwo = _elementMap[cardTwo.m_ElementTypes[0]];
		
		if(eleOne < eleTwo) {
			return 1;
		}
		if(eleOne > eleTwo) {
			return -1;
		}
		return 0;
	}
		#endregion
}
