/*
 * On click, sets the Tapjoy user id to the player's account id, then opens the Tapjoy offer wall.
 */
using UnityEngine;

public class OfferWallButton : MonoBehaviour {

    public delegate void ButtonClick(GameObject go);
    public GameObject animationObject;
    public ButtonClick ButtonClickFunction;

	// Use this for initialization
	void Start () {
		
	}
    void OnButtonClick(GameObject go) {
        TapjoyPlugin.SetUserID(ServerAssist.Instance.GameAdaptor.SelfData.AccountID);
        ITapjoyAD.ShowOffers();
    }
}
