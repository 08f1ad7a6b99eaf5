/*
 * Shows the gacha type menu with an entry animation. On a friendship, gold or GR choice, it plays
 * the exit animation, waits TitleLeftMoveTime, invokes that type's callback and destroys itself. A
 * single flag keeps the friendship and gold buttons from starting a second exit while one is
 * running.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Game;

public class GachaMenu : MonoBehaviour {

    public delegate void FriendShipGacha();
    public delegate void GoldGacha();
    public delegate void GRGacha();

    public FriendShipGacha OnFriendShipGacha;
    public GoldGacha OnGoldGacha;
    public GRGacha OnGRGacha;
    public UIAnimationControler uiAnimControler;

    public ObjectStringManager stringManager;
    /// <summary>
    /// Shared by the friendship and gold buttons; the GR button neither checks nor sets it.
    /// </summary>
    private bool GoldGachaBtnEnable = true;

	// Use this for initialization
	void Start () {
	
	}

    void OnDestroy()
    {
        MRelease.ClearAllObjectPoint(this);
    }

    /// <summary>
    /// stringManager may be unassigned here, but uiAnimControler must be assigned.
    /// </summary>
    public void ShowGachaMenu()
    {
        if (stringManager != null)
            stringManager.ShowStringContent();
        uiAnimControler.PlayUIAnimation(true);
    }

    private void OnFriendShipGachaClick() 
    {
        if (GoldGachaBtnEnable)
        {
            GoldGachaBtnEnable = false;
            CallBackDelegate callBack = new CallBackDelegate(OnFriendShipGacha);
            StartCoroutine(PageLeaveFunction(UIAnimationControler.TitleLeftMoveTime, callBack));
        }
    }

    private void OnGoldGachaClick() 
    {
        if (GoldGachaBtnEnable)
        {
            GoldGachaBtnEnable = false;
            CallBackDelegate callBack = new CallBackDelegate(OnGoldGacha);
            StartCoroutine(PageLeaveFunction(UIAnimationControler.TitleLeftMoveTime, callBack));
        }
    }

    private void OnGRGachaClick() 
    {
        CallBackDelegate callBack = new CallBackDelegate(OnGRGacha);
        StartCoroutine(PageLeaveFunction(UIAnimationControler.TitleLeftMoveTime, callBack));
    }

    public delegate void CallBackDelegate();

    IEnumerator PageLeaveFunction(float waitSec, CallBackDelegate leaveFunction)
    {
        uiAnimControler.PlayUIAnimation(false);

        yield return new WaitForSeconds(waitSec);

        // The flag is restored before the callback runs, though the menu is destroyed right after.
        GoldGachaBtnEnable = true;

        if (leaveFunction != null)
        {
            leaveFunction.Invoke();
        }

        SelfDestroyFunction();
    }

    IEnumerator PageLeaveFunction(float waitSec)
    {
        uiAnimControler.PlayUIAnimation(false);
        yield return new WaitForSeconds(waitSec);
        SelfDestroyFunction();
    }

    private void SelfDestroyFunction()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// Disabling the menu destroys it, as with the purchase page.
    /// </summary>
    void OnDisable()
    {
        SelfDestroyFunction();
    }

    private void LeaveFunction()
    {
        StartCoroutine(PageLeaveFunction(UIAnimationControler.TitleLeftMoveTime));
    }
}
