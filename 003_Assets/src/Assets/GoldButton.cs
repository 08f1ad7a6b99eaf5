/*
 * One row of the gold shop. BuyGoldListPage fills its labels and store ids, and FirstBonus toggles
 * the first-purchase icon. A click shows the waiting page, passes this object to
 * ServerInterface.PurchaseItem, then notifies ButtonClickFunction if one is set.
 */
using UnityEngine;
using System.Timers;

public class GoldButton : MonoBehaviour {

    public GameObject priceLabel;
    public GameObject goldLabel;
    public GameObject PrevPriceLabel;
    public GameObject PercentLabel;
    public GameObject discountshow;
    public GameObject animationObject;

    public StringLoader confirmButton;

    public delegate void ButtonClick(GameObject go);
    public ButtonClick ButtonClickFunction;

    public GameObject firstBonusIcon;

    private bool m_firstBonus;
    public bool FirstBonus {
        get {
            return m_firstBonus;
        }
        set {
            m_firstBonus = value;
            // Activates or deactivates the icon and all its children to match the flag.
            firstBonusIcon.SetActiveRecursively(m_firstBonus);
        }       
    }

	// Use this for initialization
	void Start () {
        confirmButton.ShowString();
	}

    void OnDestroy() {
        MRelease.ClearAllObjectPoint(this);
    }

    /// <summary>
    /// Fills the labels from numbers. A percentOff of zero deactivates the children of
    /// discountshow, and any other value leaves them as they are.
    /// </summary>
    public void ShowGoldButton(int price,int gold,int prevPrice,int percentOff){
        UILabel label = priceLabel.GetComponent<UILabel>();
        label.text = price.ToString();
        label = goldLabel.GetComponent<UILabel>();
        label.text = gold.ToString();
        label = PrevPriceLabel.GetComponent<UILabel>();
        label.text = prevPrice.ToString();
        label = PercentLabel.GetComponent<UILabel>();
        label.text = percentOff.ToString() + "%";
        if(percentOff == 0){
            NGUITools.SetActiveChildren(discountshow,false);
        }
    }

    private string m_IAPItemID ;

    public string IAPItemID {
        get { return m_IAPItemID; }
        set { m_IAPItemID = value; }
    }

    private string m_GooglePlayItemID ;

    public string GooglePlayItemID {
        get { return m_GooglePlayItemID; }
        set { m_GooglePlayItemID = value; }
    }
    private string m_TWMItemID;
    public string TWMItemID {
        get { return m_TWMItemID; }
        set { m_TWMItemID = value; }
    }
    /// <summary>
    /// The waiting page is shown before the purchase call. The optional listener runs after it and
    /// receives the same GameObject.
    /// </summary>
    void OnButtonClick(GameObject go) {
        ServerMsgReciver.Instance.ShowWaitingPage();
        ServerInterface.PurchaseItem(gameObject);

        if (ButtonClickFunction != null) {
            ButtonClickFunction(gameObject);
        }
    }
}
