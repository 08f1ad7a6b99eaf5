/*
 * Coordinates the shop with at most one menu (m_CurrentMenu) and one detail page (m_CurrentPage),
 * each created as a child from a prefab. It wires each child's delegates back to its own Show
 * methods and sends the marquee an ID for each view. The player's purchase count in StaticData
 * controls the menu's first-buy bonus. That count is cached in PlayerPrefs under the account
 * string plus a fixed suffix: it is fetched from the server on first show and incremented when the
 * server reports a purchase. Children are closed with a "LeaveFunction" message, which plays their
 * leave animation and destroys them.
 */
using UnityEngine;
using Game;

public class ShopPageManager : MonoBehaviour
{
    public GameObject shopMenuRef;
    public GameObject buyGoldListRef;
    public GameObject recoverStatminaRef;
    public GameObject addCardSpaceRef;
    public GameObject addFriendSpaceRef;
    public GameObject marquee;

    /// <summary>
    /// Holds the detail page last created: gold list, stamina, card space or friend space. Once
    /// that page is destroyed, Unity's overloaded null check treats this reference as null.
    /// </summary>
    GameObject m_CurrentPage;
    /// <summary>
    /// Holds the menu last created by ShowList. After that menu destroys itself, comparisons with
    /// null return true.
    /// </summary>
    GameObject m_CurrentMenu;

	// Use this for initialization
	void Start () {
        // Registered once at start, so every purchase the server reports bumps the cached count,
        // even while no shop page is shown.
        ServerMsgReciver.Instance.UpdatePlayerBuyHistoryCallback = new ServerMsgReciver.UpdatePlayerBuyHistoryDele(UpdatePlayerBuyCount);
	}
    void OnDestroy()
    {
        // Avoid dangling pointers
        MRelease.ClearAllObjectPoint(this);
    }

    void OnEnable()
    {
    }

    void OnPageShow()
    {
        // The callback is set before the request is sent, so the reply finds it.
        ServerMsgReciver.Instance.IAPHistoryCountRequestCallback = new ServerMsgReciver.IAPHistoryCountRequestDele(OnBuyHistoryCallback);
        // A missing key means this account's count was never cached on this device. The server is
        // then asked, and the list waits for OnBuyHistoryCallback; otherwise the cached count is
        // used at once.
        if (!PlayerPrefs.HasKey(UIPlayerManager.Instance.AccountStr + "ShopFirstBuyGot"))
        {
            ServerAssist.Instance.SendIAPHistoryCountRequest();
            // The waiting page stays up until OnBuyHistoryCallback hides it.
            ServerMsgReciver.Instance.ShowWaitingPage();
        }
        else
        {
			StaticData.Instance.PlayerBuyCount = PlayerPrefs.GetInt(UIPlayerManager.Instance.AccountStr +"ShopFirstBuyGot", 0);
			ShowList();
        }
    }

    public void UpdatePlayerBuyCount()
    {
		// Increments the count in memory and stores the new total. A cached 0 becomes 1, which
		// hides the first-buy bonus the next time ShowList builds the menu.
		Game.StaticData.Instance.PlayerBuyCount++;
		PlayerPrefs.SetInt(UIPlayerManager.Instance.AccountStr +"ShopFirstBuyGot", Game.StaticData.Instance.PlayerBuyCount);
    }

    /// <summary>
    /// Replaces the in-memory count with the server value and caches it so later visits skip the
    /// request. It then closes the waiting page and builds the menu.
    /// </summary>
    public void OnBuyHistoryCallback(int buyCount)
    {
		Game.StaticData.Instance.PlayerBuyCount = buyCount;
		PlayerPrefs.SetInt(UIPlayerManager.Instance.AccountStr +"ShopFirstBuyGot", Game.StaticData.Instance.PlayerBuyCount);
        ServerMsgReciver.Instance.HideWaitingPage();
        ShowList();
    }

    public void ShopPageStart()
    {
        // With a UIPageManager, the list is rebuilt only when that manager reports a non-default
        // page. Without one, the detail page is always hidden and the list rebuilt.
        if (gameObject.GetComponent<UIPageManager>() != null)
        {
            if (!gameObject.GetComponent<UIPageManager>().
                              CheckCurrentPageIsDefault())
            {
                if (m_CurrentPage != null)
                    NGUITools.SetActive(m_CurrentPage, false);
                ShowList();
            }
        }
        else
        {
            if (m_CurrentPage != null)
                NGUITools.SetActive(m_CurrentPage, false);
            ShowList();
        }
    }
    public void ShowBuyGoldList()
    {
		// Deactivating the menu triggers ShopMenu.OnDisable, which destroys it. This method is
		// reached from the menu and from the gold buttons of the stamina, card and friend pages.
		if (m_CurrentMenu != null)
			NGUITools.SetActive(m_CurrentMenu, false);
        
        m_CurrentPage = NGUITools.AddChild(gameObject, buyGoldListRef);
        // Every child page and menu is placed at the same local position, with z at -10.
        m_CurrentPage.transform.localPosition = new Vector3(0.0f, 0.0f, -10.0f);
        BuyGoldListPage page = m_CurrentPage.GetComponent<BuyGoldListPage>();
        // Going back from the gold list builds a fresh menu rather than reusing one.
        page.BackFunction = new BuyGoldListPage.OnBack(ShowList);
        page.ShowBuyGoldList();

        ShowMarquee(21);

        // Sent to this object's own components; DontRequireReceiver means nothing fails when no
        // component handles it.
        gameObject.SendMessage("HideALLCompoent", gameObject, SendMessageOptions.DontRequireReceiver);
    }
    /// <summary>
    /// Reached through the menu's OnRecoverStamina delegate, so the menu is not hidden here; it
    /// destroys itself after the delegate returns.
    /// </summary>
    void ShowRecoverStamina()
    {
        m_CurrentPage = NGUITools.AddChild(gameObject, recoverStatminaRef);
        m_CurrentPage.transform.localPosition = new Vector3(0.0f, 0.0f, -10.0f);
        RecoverStamina page = m_CurrentPage.GetComponent<RecoverStamina>();
        page.BackFunction = new RecoverStamina.OnBack(ShowList);
        page.BuyGoldFunction = new RecoverStamina.OnBuyGold(ShowBuyGoldList);

        // isTop is true once Stamina has reached MaxStamina: 60 of 60 gives true, 59 gives false.
        bool isTop = UIPlayerManager.Instance.SelfData.Stamina >= UIPlayerManager.Instance.SelfData.MaxStamina;

        int charge = 0;
        // charge is filled through the ref parameter and keeps its initial 0 if StaticData does
        // not set it.
        StaticData.Instance.GetRecoverStaminaCharge(ref charge);
        page.ShowRecoverStatminaPage(UIPlayerManager.Instance.SelfData.GoldCoin, charge, isTop);

        ShowMarquee(22);
        gameObject.SendMessage("HideALLCompoent", gameObject, SendMessageOptions.DontRequireReceiver);

    }
    /// <summary>
    /// Reached from the menu, which removes itself, like ShowRecoverStamina. Unlike the other
    /// views, it does not send HideALLCompoent.
    /// </summary>
    void ShowAddCardSpace()
    {
        m_CurrentPage = NGUITools.AddChild(gameObject, addCardSpaceRef);
        m_CurrentPage.transform.localPosition = new Vector3(0.0f, 0.0f, -10.0f);
        BuyCardSpace page = m_CurrentPage.GetComponent<BuyCardSpace>();
        page.BackFunction = new BuyCardSpace.OnBack(ShowList);
        page.BuyGoldFunction = new BuyCardSpace.OnBuyGold(ShowBuyGoldList);

        int charge = 0;
        StaticData.Instance.GetAddCardCapacityCharge(ref charge );

        int size = 0;
        StaticData.Instance.GetAddCardCapacitySize(ref size);

        int maximum = 0;
        StaticData.Instance.GetCardCapacityMaximum(ref maximum);
        // isTop is true when current capacity has reached the configured maximum: 200 against a
        // maximum of 200 gives true, 190 gives false.
        bool isTop = UIPlayerManager.Instance.SelfData.MaxCardCapacity >= maximum;

        page.ShowBuyCardSpacePage(UIPlayerManager.Instance.SelfData.GoldCoin,
                                  charge,
                                  isTop,
                                  size,
                                  UIPlayerManager.Instance.SelfData.MaxCardCapacity);
        ShowMarquee(23);

    }

    /// <summary>
    /// Public, and can reactivate this object, so it opens the friend-space page even while the
    /// shop is inactive. The existing menu is then deactivated, which destroys it.
    /// </summary>
    public void ShowAddFriendSpace()
    {
		if (gameObject.activeSelf == false)
			gameObject.SetActive(true);

        if (m_CurrentMenu != null)
            NGUITools.SetActive(m_CurrentMenu, false);
        m_CurrentPage = NGUITools.AddChild(gameObject, addFriendSpaceRef);
        m_CurrentPage.transform.localPosition = new Vector3(0.0f, 0.0f, -10.0f);
        BuyFriendSpace page = m_CurrentPage.GetComponent<BuyFriendSpace>();
        page.BackFunction = new BuyFriendSpace.OnBack(ShowList);
        page.BuyGoldFunction = new BuyFriendSpace.OnBuyGold(ShowBuyGoldList);

        int charge = 0;
        StaticData.Instance.GetAddFriendCapacityCharge(ref charge);

        int size = 0;
        StaticData.Instance.GetAddFriendCapacitySize(ref size);

        int maximum = 0;
        StaticData.Instance.GetFriendCapacityMaximum(ref maximum);
        bool isTop = UIPlayerManager.Instance.SelfData.MaxFriendNum >= maximum;

        page.ShowBuyFriendSpacePage(UIPlayerManager.Instance.SelfData.GoldCoin,
                                  charge,
                                  isTop,
                                  size,
                                  UIPlayerManager.Instance.SelfData.MaxFriendNum);

        ShowMarquee(24);
    }
    /// <summary>
    /// Always instantiates a new menu from the prefab and wires its four delegates to this
    /// manager's Show methods; no earlier menu is reused.
    /// </summary>
    void ShowList()
    {
        m_CurrentMenu = NGUITools.AddChild(gameObject, shopMenuRef);
        m_CurrentMenu.transform.localPosition = new Vector3(0.0f, 0.0f, -10.0f);
        ShopMenu page = m_CurrentMenu.GetComponent<ShopMenu>();
        page.OnBuyGold = new ShopMenu.ButtonClickDelegate(ShowBuyGoldList);
        page.OnRecoverStamina = new ShopMenu.ButtonClickDelegate(ShowRecoverStamina);
        page.OnBuyCardSpace = new ShopMenu.ButtonClickDelegate(ShowAddCardSpace);
        page.OnBuyFriendSpace = new ShopMenu.ButtonClickDelegate(ShowAddFriendSpace);
        page.ShowShopMenu();
        ShowMarquee(20);
	}
    void BuyGold()
    {

    }
    /// <summary>
    /// Shows the waiting page, then sends a purchase request for recovering all stamina.
    /// </summary>
    void RecoverStatmina()
    {
        ServerMsgReciver.Instance.ShowWaitingPage();
        ServerAssist.Instance.SendPurchaseProductMsg(eProductType.RecoverAllStamina);
    }
    /// <summary>
    /// Shows the waiting page, then sends a purchase request for extending card capacity.
    /// </summary>
    void AddCardSpace()
    {
        ServerMsgReciver.Instance.ShowWaitingPage();
        ServerAssist.Instance.SendPurchaseProductMsg(eProductType.ExtendCardCapacity);
    }
    /// <summary>
    /// Each view passes its own ID: 20 for the menu and 21 to 24 for the detail pages.
    /// </summary>
    void ShowMarquee(int id)
    {
        marquee.SendMessage("SetMarqueeStringWithID", id, SendMessageOptions.DontRequireReceiver);
    }
    /// <summary>
    /// Acts only when no menu exists. The current page is told to leave, and ShowList is scheduled
    /// by name after TitleLeftMoveTime, so the new menu appears once the leave animation ends.
    /// Renaming ShowList would break this Invoke without a compile error.
    /// </summary>
    public void BackToShopMenu()
    {
        if (m_CurrentMenu == null)
        {
			if (m_CurrentPage != null)
            	m_CurrentPage.SendMessage("LeaveFunction", gameObject, SendMessageOptions.DontRequireReceiver);
            Invoke("ShowList", UIAnimationControler.TitleLeftMoveTime);
        }
               
    }

    /// <summary>
    /// Asks both the detail page and the menu to play their leave animation and destroy themselves.
    /// </summary>
    public void EndCurrentPage()
    {
        if (m_CurrentPage != null)
            m_CurrentPage.SendMessage("LeaveFunction", gameObject, SendMessageOptions.DontRequireReceiver);
        if (m_CurrentMenu != null)
            m_CurrentMenu.SendMessage("LeaveFunction", gameObject, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// With isSamePage true the menu is kept. The result is true when at least one child was asked
    /// to leave: only a menu present with isSamePage true returns false.
    /// </summary>
    public bool EndCurrentPage(bool isSamePage)
    {
        bool PushPage = false;
        if (m_CurrentPage != null)
        {
            m_CurrentPage.SendMessage("LeaveFunction", gameObject, SendMessageOptions.DontRequireReceiver);
            PushPage = true;
        }
        if (m_CurrentMenu != null && isSamePage == false)
        {
            m_CurrentMenu.SendMessage("LeaveFunction", gameObject, SendMessageOptions.DontRequireReceiver);
            PushPage = true;
        }
        return PushPage;
    }
}
