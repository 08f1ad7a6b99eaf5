/*
 * Confirmation popup for selling a batch of cards. ShowSellingItem fills the head icons, totals
 * the sale price, switches title and info text to warning strings when any card has rank 3 or
 * more, and scales the popup in. OnSelling and OnCancel run their callback if set, then
 * LeaveFunction plays the scale tween in reverse and destroys the object once the same duration
 * has passed.
 */
using UnityEngine;

public class SellingInfoManager : MonoBehaviour
{
    public delegate void CallBackDelegate();

    public GameObject manager;

    public System.Collections.Generic.List<SPHeadIcon> headIcons;
    public GameObject saleTitle;
    public GameObject saleMoney;
    public GameObject saleInfo;

    public GameObject tweenObject;

    public CallBackDelegate OnConfirmSale;
    public CallBackDelegate OnCancelFunction;

    System.Collections.Generic.List<GameObject> m_SaleItem;
    System.Collections.Generic.List<Game.Card> m_CardForSell;

    /// <summary>
    /// Shared by the opening tween and the destroy delay in LeaveFunction, so the close waits
    /// exactly as long as the shrink.
    /// </summary>
    float durationTween = 0.2f;

    // Use this for initialization
    void Awake()
    {
    }
    void Start()
    {
    }
    void OnDestroy()
    {
        MRelease.ClearAllObjectPoint(this);
    }
    //========================================
    public void ShowSellingItem(System.Collections.Generic.List<Game.Card> cardList)
    {

        m_CardForSell = new System.Collections.Generic.List<Game.Card>();
        m_CardForSell = cardList;

        // Icons are filled in list order and extra icons are hidden; cards beyond the icon count
        // get no icon but are still priced below.
        for (int i = 0; i < headIcons.Count; i++)
        {
            if (i < m_CardForSell.Count)
            {
                headIcons[i].ShowCardHeadIcon(m_CardForSell[i]);
            }
            else
            {
                headIcons[i].HideCardHeadIcon();
            }
        }

        bool isAlert = false;
        int price = 0;
        for (int i = 0; i < m_CardForSell.Count; i++)
        {
            // A single card of rank 3 or above switches title and info to the warning strings and
            // turns the title red. E.g. sale prices 100 and 250 total 350, shown after string 444.
            if (m_CardForSell[i].Info.m_Rank >= 3)
                isAlert = true;
            price += m_CardForSell[i].SalePrice;
        }

        UILabel title = saleTitle.GetComponent<UILabel>();
        if (isAlert)
        {
            title.color = Color.red;
            title.text = Game.StaticData.Instance.FindString(436);
        }
        else
        {
            title.text = Game.StaticData.Instance.FindString(405);
        }

        title = saleInfo.GetComponent<UILabel>();
        if (isAlert == true)
        {
            title.text = Game.StaticData.Instance.FindString(446);
        }
        else
        {
            title.text = Game.StaticData.Instance.FindString(445);
        }

        title = saleMoney.GetComponent<UILabel>();
        title.text = Game.StaticData.Instance.FindString(444) + price.ToString();

        // Scales the popup from zero to full size in durationTween seconds, adding a TweenScale on
        // first use.
        TweenScale tween_component = tweenObject.GetComponent<TweenScale>();
        if (tween_component == null)
            tween_component = tweenObject.AddComponent<TweenScale>();

        tween_component.method = UITweener.Method.EaseOut;
        tween_component.duration = durationTween;
        tween_component.from = new Vector3(0.0f, 0.0f, 1.0f);
        tween_component.to = new Vector3(1.0f, 1.0f, 1.0f);
        tween_component.Reset();
        tween_component.Play(true);


    }

    /// <summary>
    /// Confirm and cancel each run their callback, if set, before the popup closes.
    /// </summary>
    private void OnSelling()
    {
        if (OnConfirmSale != null)
            OnConfirmSale();

        LeaveFunction();
    }

    private void OnCancel()
    {
        if (OnCancelFunction != null)
            OnCancelFunction();
        LeaveFunction();
    }

    public void LeaveFunction()
    {
        // Plays the scale tween backwards and destroys the object after durationTween; without a
        // TweenScale it is destroyed after the same delay with no animation.
        TweenScale tween_component = tweenObject.GetComponent<TweenScale>();
        if (tween_component != null)
            tween_component.Play(false);

        Invoke("SelfDestroyFunction", durationTween);
    }

    private void SelfDestroyFunction()
    {
        Destroy(this.gameObject);
    }
}
