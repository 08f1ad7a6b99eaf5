/*
 * Shop menu page that shows a first-purchase bonus when the player has no recorded purchases and
 * then plays its enter animation. Each of its four button handlers plays the leave animation,
 * waits out the title move time, runs the delegate its owner assigned, and then destroys the menu.
 * BuyCardBtn is shared by all four handlers, so only the first click starts a leave and later
 * clicks are ignored until the wait ends. Disabling the object also destroys it, so hiding the
 * menu removes it for good.
 */
using UnityEngine;
using System.Collections;

public class ShopMenu : MonoBehaviour {

    public delegate void ButtonClickDelegate();
    public delegate void CallBackDelegate();
    public ObjectStringManager stringManager;
    public ButtonClickDelegate OnBuyGold;
    public ButtonClickDelegate OnRecoverStamina;
    public ButtonClickDelegate OnBuyCardSpace;
    public ButtonClickDelegate OnBuyFriendSpace;
    public GameObject Discount;
    public UIAnimationControler uiAnimControler;
    public GameObject FirstBuyBonus;

    /// <summary>
    /// True while no leave is running; each click handler clears it and PageLeaveFunction sets it
    /// back after the wait.
    /// </summary>
    bool BuyCardBtn = true;
    
    
	// Use this for initialization
	void Start () {
    }
    void OnDestroy()
    {
        // Avoid dangling pointers
        MRelease.ClearAllObjectPoint(this);
    }

    /// <summary>
    /// ShowShopMenu
    /// </summary>
    public void ShowShopMenu()
    {   
        // Shown only while PlayerBuyCount is zero or less: 0 shows the bonus, 1 hides it.
        FirstBuyBonus.SetActiveRecursively(Game.StaticData.Instance.PlayerBuyCount <= 0);
        stringManager.ShowStringContent();
        uiAnimControler.PlayUIAnimation(true);
    }

    void OnBuyGoldClick()
    {
        if (BuyCardBtn)
        {
            BuyCardBtn = false;
            // The owner's delegate is wrapped so that PageLeaveFunction runs it only after the
            // leave animation.
            CallBackDelegate callBack = new CallBackDelegate(OnBuyGold);
            StartCoroutine(PageLeaveFunction(UIAnimationControler.TitleLeftMoveTime, callBack));
        }
    }
    void OnRecoverStaminaClick()
    {
        if (BuyCardBtn)
        {
            BuyCardBtn = false;
            CallBackDelegate callBack = new CallBackDelegate(OnRecoverStamina);
            StartCoroutine(PageLeaveFunction(UIAnimationControler.TitleLeftMoveTime, callBack));
        }
    }
    void OnBuyCardSpaceClick()
    {
        if (BuyCardBtn)
        {
            BuyCardBtn = false;
            CallBackDelegate callBack = new CallBackDelegate(OnBuyCardSpace);
            StartCoroutine(PageLeaveFunction(UIAnimationControler.TitleLeftMoveTime, callBack));
        }
    }
    void OnBuyFriendSpaceClick()
    {
        if (BuyCardBtn)
        {
            BuyCardBtn = false;
            CallBackDelegate callBack = new CallBackDelegate(OnBuyFriendSpace);
            StartCoroutine(PageLeaveFunction(UIAnimationControler.TitleLeftMoveTime, callBack));
        }
    }

    IEnumerator PageLeaveFunction(float waitSec, CallBackDelegate leaveFunction)
    {
        uiAnimControler.PlayUIAnimation(false);
        // Waiting TitleLeftMoveTime lets the leave animation finish before the next page is
        // created by the callback.
        yield return new WaitForSeconds(waitSec);
        BuyCardBtn = true;
        if (leaveFunction != null)
            leaveFunction();
        // The menu is destroyed after the callback, so the owner builds the next page before this
        // one goes away.
        SelfDestroyFunction();
    }
    IEnumerator PageLeaveFunction(float waitSec)
    {
        uiAnimControler.PlayUIAnimation(false);
        yield return new WaitForSeconds(waitSec);
        SelfDestroyFunction();
    }
    void SelfDestroyFunction()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// Any deactivation destroys the menu instead of keeping it for reuse. This includes the page
    /// manager calling NGUITools.SetActive(menu, false).
    /// </summary>
    void OnDisable()
    {
        SelfDestroyFunction();
    }

    /// <summary>
    /// Called by name through SendMessage from the page manager. It plays the leave animation and
    /// destroys the menu without running a delegate or touching BuyCardBtn.
    /// </summary>
    public void LeaveFunction()
    {
        StartCoroutine(PageLeaveFunction(UIAnimationControler.TitleLeftMoveTime));
    }

}
