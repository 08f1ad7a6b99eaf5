/*
 * Fills a list with the illustration entries held by UIPlayerManager and lets the player open a
 * detail panel or leave. ShowIllustrationPage first refreshes the page's text through its
 * ObjectStringManager, then activates each stored entry, refreshes it and adds it to the grid.
 * Leaving by OnIllustrationBack, or by disabling, destroys the whole page object.
 */
using UnityEngine;
using Game;

public class IllustrationPage : MonoBehaviour 
{
    public delegate void OnBack();

	public GameObject targetList;
    public GameObject cardInforationRef;
    public ObjectStringManager stringManager;

    public OnBack BackFunction;

	// Use this for initialization
	void Start () 
    {
	}

    void OnDestroy()
    {
        MRelease.ClearAllObjectPoint(this);
    }

    void OnDisable()
    {
        LeaveFunction();
    }

    public void ShowIllustrationPage()
    {
        stringManager.ShowStringContent();
        AddIllustrationItemToList();
    }

	public void AddIllustrationItemToList()
	{
		// With no list assigned, the page's own object is used, so that object must then carry a
		// ListManager.
		if (targetList == null)
		{
			targetList = this.gameObject;
		}
		ListManager listManager = targetList.GetComponent<ListManager>();

		foreach (GameObject go in UIPlayerManager.Instance.IllustrationMap.Values)
		{
            NGUITools.SetActive(go, true);
            CardStaterButton item = go.GetComponent<CardStaterButton>();
            item.UpdateIllustration();
            listManager.AddGameObjectToGrid(go);
        }
        // Sent once, after all entries are in the grid. A list without a TableReposition receiver
        // ignores it.
        targetList.SendMessage("TableReposition", this.gameObject, SendMessageOptions.DontRequireReceiver);
	}

	void ShowCardInfo( GameObject member)
	{
        CardStaterButton script = member.GetComponent<CardStaterButton>();
        // Entries without card info open nothing.
        if (script.ItemCardInfo != null)
        {
            GameObject cardInfoRef = NGUITools.AddChild(gameObject, cardInforationRef);
            cardInfoRef.transform.localPosition = new Vector3(0, 0, -190);
            CardInformation cardInfo = cardInfoRef.GetComponent<CardInformation>();
            cardInfo.ShowCardInfomation(script.ItemCardInfo);
        }
	}

    void OnIllustrationBack()
    {
        // The callback runs before the page destroys itself.
        if (BackFunction != null)
        {
            BackFunction.Invoke();
        }
        LeaveFunction();
    }

    void LeaveFunction()
    {
        // OnDisable also calls this, so disabling the page destroys it too.
        Destroy(this.gameObject);
    }
}
