/*
 * Opens the card menu whenever its page is shown and routes each of the menu's five buttons to the
 * matching page of the manager object's UIPageManager.
 */
using UnityEngine;

public class CardMenuControler : MonoBehaviour
{
    public GameObject manager = null;
    public GameObject cardMenuRef;
    /// <summary>
    /// Looked up on every access; with no manager assigned it is null and the button callbacks do
    /// nothing.
    /// </summary>
    UIPageManager PageManager
    {
        get
        {
            if (manager != null)
            {
                return manager.GetComponent<UIPageManager>();
            }
            return null;
        }
    }
    void Start ()
    {
    }
	void OnDestroy()
	{
        MRelease.ClearAllObjectPoint(this);
	}
	void OnPageShow()
	{
		ShowCardMenu();
	}

    void ShowCardMenu()
    {
        // Deactivating and reactivating the parent runs the disable and enable callbacks of it and
        // its children before a new menu instance is added at z -10.
        gameObject.transform.parent.gameObject.SetActive(false);
        gameObject.transform.parent.gameObject.SetActive(true);
        GameObject cardMenu = NGUITools.AddChild(gameObject, cardMenuRef);
        cardMenu.transform.localPosition = new Vector3(0,0,-10f);
        CardMenu cardMenuCtrl = cardMenu.GetComponent<CardMenu>();
        cardMenuCtrl.OnCardGroup = ShowCardGroup;
        cardMenuCtrl.OnCardTraining = ShowCardTraining;
        cardMenuCtrl.OnCardRankUp = ShowCardRankUp;
        cardMenuCtrl.OnCardSale = ShowCardSale;
        cardMenuCtrl.OnCardSpace = ShowCardSpace;
        cardMenuCtrl.ShowCardMenu();
    }

    void ShowCardGroup()
    {
        if (PageManager!= null)
        {
            PageManager.ShowPage((int)MenuType.CARD_GROUP);
        }
    }
    void ShowCardTraining()
    {
         if (PageManager!= null)
        {
            PageManager.ShowPage((int)MenuType.CARD_TRAINING);
        }
    }
    void ShowCardRankUp()
    {
         if (PageManager!= null)
        {
            PageManager.ShowPage((int)MenuType.CARD_RANKUP);
        }
    }
    void ShowCardSale()
    {
         if (PageManager!= null)
        {
            PageManager.ShowPage((int)MenuType.CARD_SALE);
        }
    }
    void ShowCardSpace()
    {
         if (PageManager!= null)
        {
            PageManager.ShowPage((int)MenuType.CARD_SPACE); 
        }
    }
}
