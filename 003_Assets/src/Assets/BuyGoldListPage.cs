/*
 * Builds the gold shop list. ShowBuyGoldList registers the back handler, asks the server for the
 * IAP item list and buy count, and shows a waiting page. UpdateGoldList replaces the static gold
 * amounts with the server's values sorted ascending and sets iapItemUpdate. OnBuyHistoryCallback
 * then stores the buy count, adds an optional offer-wall button and eight GoldButton rows,
 * repositions the grid and plays the entry animation.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuyGoldListPage : MonoBehaviour {
    public delegate void CallBackDelegate();
    public GameObject goldButtonRef;
    public GameObject OfferWallRef;
    public GameObject goldTableList;
    public string[] IAPItemName;
    public string[] IAPItemNameGooglePlay;
    public string[] IAPItemNameTWM;
    /// <summary>
    /// Tables indexed by row. Entry i of money, gold, PrevPrice and the IAP id arrays describe the
    /// same row, so their order must agree, and each needs at least eight entries.
    /// </summary>
    private string[] money = {"0.99","4.99","12.99","32.99","44.99","59.99","89.99","99.99"};
    /// <summary>
    /// This is static, so amounts written by UpdateGoldList stay in place for later pages and any
    /// other reader of BuyGoldListPage.gold.
    /// </summary>
    public  static string[] gold = {"6","30","82","227","315","425","649","734"};
    private string[] PrevPrice = {"6","30","78","198","270","358","537","597"};
    private string[] percent = {"0","0","5","13","14","15","17","18"};
    public ObjectStringManager stringManager;
    public float exchangeRate = 0.333f;

    public delegate void OnBack();
    public OnBack BackFunction = null;

    public bool iapItemUpdate; 
    public UIAnimationControler uiAnimControler;

	// Use this for initialization
	void Start () {
	
	}

    void OnDestroy() {
        MRelease.ClearAllObjectPoint(this);
    }

    public void ShowBuyGoldList() {       
        // The string must match the method name OnBuyGoldListBack below; renaming one without the
        // other breaks the back action.
        UISceneManager.Instance.SetBackPage(gameObject, "OnBuyGoldListBack");
        ServerMsgReciver.Instance.OnIAPItemListResultFunction = UpdateGoldList;
        ServerAssist.Instance.SendIAPGetItemListRequest();
        ServerMsgReciver.Instance.IAPHistoryCountRequestCallback = OnBuyHistoryCallback;
        ServerMsgReciver.Instance.ShowWaitingPage();
    }

    /// <summary>
    /// Unity passes false when the app returns to the foreground, so the reward-coins request is
    /// sent on each resume.
    /// </summary>
    void OnApplicationPause(bool pauseStatus) {
        if (!pauseStatus) {
            ServerAssist.Instance.SendGetRewardCoins();
        }
    }
    public void OnBuyGoldListItemCallback() {

    }
    public void OnBuyHistoryCallback(int buyCount) {
        // A history reply that arrives before UpdateGoldList has run is ignored, so rows are built
        // only after the server amounts are in place.
        if (!iapItemUpdate) {
            return;
        }
        Game.StaticData.Instance.PlayerBuyCount = buyCount;
        ServerMsgReciver.Instance.HideWaitingPage();
        stringManager.ShowStringContent();

        List<GameObject> animationList = new List<GameObject>();

        // Added before the gold rows, so its animation object is first in animationList.
        if (!UIPlayerManager.Instance.IsWithOfferWall) {
            GameObject tapJoybtn = NGUITools.AddChild(goldTableList, OfferWallRef);
            tapJoybtn.AddComponent<UIDragPanelContents>();
            OfferWallButton btnScript = tapJoybtn.GetComponent<OfferWallButton>();
            animationList.Add(btnScript.animationObject);
        }

        // The loop always builds eight rows, so a gold array shorter than eight after
        // UpdateGoldList would throw. Only the first five rows receive a TWM id.
        for (int i = 0; i < 8; ++i) {

            GameObject temp = NGUITools.AddChild(goldTableList, goldButtonRef);
            temp.AddComponent<UIDragPanelContents>();
            GoldButton btnScript = temp.GetComponent<GoldButton>();
            animationList.Add(btnScript.animationObject);
            UILabel tempLabel = btnScript.goldLabel.GetComponent<UILabel>();
            tempLabel.text = gold[i];
            UILabel tempPriceLabel = btnScript.priceLabel.GetComponent<UILabel>();
            btnScript.IAPItemID = IAPItemName[i];
            btnScript.GooglePlayItemID = IAPItemNameGooglePlay[i];
            if(i < 5){
                btnScript.TWMItemID = IAPItemNameTWM[i];
            }
            // The price is appended to the label's existing prefab text, keeping its prefix.
            tempPriceLabel.text = tempPriceLabel.text + money[i];
            btnScript.PrevPriceLabel.GetComponent<UILabel>().text = PrevPrice[i];
            // Integer arithmetic truncates. For row 2, 78*100/82 is 95, so the label shows 100-95
            // = "5%". For row 3, 19800/227 is 87, which gives "13%".
            int percentTemp = 100 - int.Parse(PrevPrice[i]) * 100 / int.Parse(gold[i]);
            btnScript.PercentLabel.GetComponent<UILabel>().text = percentTemp.ToString() + "%";
            
			// A buy count of zero or less marks every row with the first-purchase bonus.
			if(Game.StaticData.Instance.PlayerBuyCount <=0){
                btnScript.FirstBonus = true;
			}else{
                btnScript.FirstBonus = false;
			}     
        }

        // Repositioning after all children are added lays the new rows out in the grid.
        goldTableList.GetComponent<UIGrid>().repositionNow = true;
        goldTableList.GetComponent<UIGrid>().Reposition();


        // The controller receives the list built above before the entry animation plays.
        uiAnimControler.menuBtns = animationList;
        uiAnimControler.PlayUIAnimation(true);

    }

    private void OnBuyGoldListBack() {
        CallBackDelegate callback = new CallBackDelegate(BackFunction);
        StartCoroutine(PageLeaveFunction(UIAnimationControler.TitleLeftMoveTime,callback));
    }


    private System.Collections.IEnumerator PageLeaveFunction(float waitSec, CallBackDelegate leaveFunction) {
        uiAnimControler.PlayUIAnimation(false);
        yield return new WaitForSeconds(waitSec);
        if (leaveFunction != null) {
            leaveFunction();
        }
        SelfDestroyFunction();
    }

    private System.Collections.IEnumerator PageLeaveFunction(float waitSec) {
        uiAnimControler.PlayUIAnimation(false);
        yield return new WaitForSeconds(waitSec);
        SelfDestroyFunction();
    }

    private void SelfDestroyFunction() {
        Destroy(gameObject);
    }

    void OnDisable() {
        SelfDestroyFunction();
    }

    public void LeaveFunction() {
        StartCoroutine(PageLeaveFunction(UIAnimationControler.TitleLeftMoveTime));
    }

    /// <summary>
    /// Only the map's values are used. They are sorted ascending and replace gold, and the keys are
    /// dropped, so row i shows the i-th smallest amount. An empty map leaves gold unchanged but
    /// still sets iapItemUpdate.
    /// </summary>
    public void UpdateGoldList(Dictionary<string, int> mapItemList) {
        if (mapItemList.Count > 0) {
            int[] temp = new int[mapItemList.Count];
            int count = 0;
            foreach (KeyValuePair<string, int> pair in mapItemList) {
                temp[count] = pair.Value;
                count ++;
            }
            System.Array.Sort(temp);
            gold = null;
            gold = new string[temp.Length];
            for (int i = 0; i < temp.Length; i++) {
                gold[i] = temp[i].ToString();
            }
            
        }
		iapItemUpdate = true;
    }
}
