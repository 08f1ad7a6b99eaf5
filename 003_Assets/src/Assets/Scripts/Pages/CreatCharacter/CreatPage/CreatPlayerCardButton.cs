/*
 * Shows one selectable starter card: the texture looked up by sprite name fills both the card and
 * its shadow, each resized pixel-perfect, and the label shows the name. The element icon comes
 * from the first element of the card's static data, and the card ID is kept so GetCardID can
 * return it.
 */
using UnityEngine;
using System.Collections.Generic;
using Game;

public class CreatPlayerCardButton : MonoBehaviour {

	public GameObject cardSprite = null;
	public GameObject cardShadow = null;
	public GameObject elementSprite = null;
	public UILabel cardName = null;
	public GameObject charObject = null;
	public List<GameObject> charAnimObject = null;
	private int m_cardID = 0;
	
	// Use this for initialization
	void Start () {
		
	}
	
	void OnDestroy(){
		MRelease.ClearAllObjectPoint(this);
	}

	public void ShowCardInfo(int cardID,string srpiteName, string name){
		m_cardID = cardID;
		if(cardSprite != null){
			cardSprite.GetComponent<UITexture>().mainTexture = AssetModel.Instance.GetAsset(srpiteName) as Texture;
		}
		if(cardShadow != null){
			cardShadow.GetComponent<UITexture>().mainTexture = AssetModel.Instance.GetAsset(srpiteName) as Texture;
		}
		
		if(cardSprite != null){
			cardSprite.GetComponent<UITexture>().MakePixelPerfect();
		}
		if(cardShadow != null){
			cardShadow.GetComponent<UITexture>().MakePixelPerfect();
		}
		cardName.text = name;
		Game.CardInfo cardInfo = StaticData.Instance.FindCardInfo(cardID);
		if(elementSprite != null){
			elementSprite.GetComponent<UISprite>().spriteName = ElementRelatedData.SupportIconName[(int)cardInfo.GetFistElement()];
		}
	}
	
	public int GetCardID(){
		return m_cardID;
	}
}
