/*
 * Shows a confirmation popup that lists cards with their total buy price, filling the head icons
 * and the money label and scaling the panel in. OnSelling or OnCancel calls the matching callback.
 * LeaveFunction then scales the panel back and destroys it once the tween's duration has passed.
 */
using UnityEngine;
using System.Collections.Generic;
using Game;
using Debug = UnityEngine.Debug;
public class BuyCardinfoManager : MonoBehaviour
{
    public GameObject manager = null;
    public delegate void CallBackDelegate();
    public List<SPHeadIcon> headIcons;

    public GameObject saleTitle;
    public GameObject saleMoney;
    public GameObject saleInfo;
    public GameObject tweenObject;
    public CallBackDelegate OnConfirmSale;
    public CallBackDelegate OnCancelFunction;

    List<GameObject> m_SaleItem = null;
    List<Game.CardInfo>m_CardForSell = null;
    /// <summary>
    /// Total from the last ShowBuyItem call, returned by Getcost; it is 0 before any call.
    /// </summary>
    private int money = 0;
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
    public int Getcost()
    {
        return money ;
    }
    public void ShowBuyItem(List<Game.CardInfo> cardList)
    {
        {
            m_CardForSell = new List<Game.CardInfo>();
            int cost = 0;
            m_CardForSell = cardList;
            // Icons and cards pair by index, and only cards that get an icon are priced. For
            // example, 3 icons and two cards priced 100 and 250 show two icons, hide the third and
            // total 350.
            for (int i = 0; i < headIcons.Count; ++i)
            {

                if (i < m_CardForSell.Count)
                {

                    headIcons[i].ShowAsItem(m_CardForSell[i]);
                    cost += Game.StaticData.Instance.FindBuyPrice(m_CardForSell[i].ID);
                    
                }
                else
                {
                    headIcons[i].HideCardHeadIcon();
                }
            }
            bool showMore = false;
            
            money =  cost  ;
            for (int i = 0; i < m_CardForSell.Count; ++i)
            {
            }

            UILabel lable = saleTitle.GetComponent<UILabel>();
            if (showMore)
            {
                lable.color = Color.red;
                lable.text = StaticData.Instance.FindString(480);
            }
            else
            {
                lable.text = StaticData.Instance.FindString(480);
            }
            lable = saleInfo.GetComponent<UILabel>();
            if (showMore)
            {
                lable.text = string.Empty;
            }
            else
            {
                lable.text = string.Empty;
            }
            lable = saleMoney.GetComponent<UILabel>();
            lable.text = StaticData.Instance.FindString(481) +money.ToString()+ StaticData.Instance.FindString(609); ;
            // An existing TweenScale is reused; it is reset and played from zero to full size over
            // durationTween.
            TweenScale tween = tweenObject.GetComponent<TweenScale>();
            if(tween == null)
            {
                tween = tweenObject.AddComponent<TweenScale>();
            }
            tween.method = UITweener.Method.EaseOut;
            tween.duration = durationTween;
            tween.from = new Vector3(0,0,1);
            tween.to = new Vector3(1,1,1);
            tween.Reset();
            tween.Play(true);
        }
    }
    
    /// <summary>
    /// The confirm callback runs before the close animation starts.
    /// </summary>
    void OnSelling()
    {
        if (OnConfirmSale!= null)
        {
            OnConfirmSale();
        }
        LeaveFunction();
    }
    void OnCancel()
    {
        if (OnCancelFunction != null)
        {
            OnCancelFunction();
        }
        LeaveFunction();
    }
    public void LeaveFunction()
    {
        TweenScale tween = tweenObject.GetComponent<TweenScale>();
        if (tween != null)
        {
            tween.Play(false);
        }
        // Destruction waits durationTween so the reversed scale tween can finish first.
        Invoke("SelfDestroyFunction", durationTween);
    }
    void SelfDestroyFunction()
    {
        Destroy(gameObject);
    }
}
