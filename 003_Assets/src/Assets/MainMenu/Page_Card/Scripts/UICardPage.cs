/*
 * Builds a page of cards cloned from a prefab under this object, laid out by an NGUI UIGrid and
 * moved by an NGUI TweenPosition, both added in Awake. Create builds every card in one call, while
 * CreateByTime spreads the same work over frames and then enables the card button on a
 * SubWindowManager seven parents up. PageReady is true only once Items holds the new cards, and
 * DisplayCards later narrows Items to a shown prefix. TweenTo slides the page and reports the end
 * through OnTweenFinish.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UICardPage : MonoBehaviour 
{
    public delegate void TweenFinishEvent(UICardPage sender);
    public TweenFinishEvent OnTweenFinish = null;

    public float yieldGap = 0;
    private float yieldTime = 0f;
    /// <summary>
    /// Snapshot of the cards for outside use: every created card after a build, only the shown ones
    /// after DisplayCards.
    /// </summary>
    public GameObject[] Items = null;

    private List<GameObject> cards = new List<GameObject>();

    private UICardPageManager       m_Manager = null;
    private GameObject              m_CardPrefabRef = null;

    private TweenPosition           m_TP = null;
    private UIGrid                     m_Grid = null;

    private bool m_bFunctionEnable = false;
    private bool m_bPageReady = false;

    public bool FunctionEnable
    {
        get { return m_bFunctionEnable; }
        set { m_bFunctionEnable = value; }
    }

    public UIGrid AlignmentGrid
    {
        get { return m_Grid; }
    }

    public GameObject CardPrefab
    {
        set { m_CardPrefabRef = value; }
    }

    public UICardPageManager CardPageManager
    {
        get { return m_Manager; }
        set { m_Manager = value; }
    }

    public int PageItemAvailable
    {
        get
        {
            if(cards == null) return 0;
            return cards.Count;
        }
    }
    
    public bool PageReady
    {
        get{return m_bPageReady;}
    }
    
    // privates
    protected bool _IsYieldTime
    { get {
        // Returns true at most once per yieldGap seconds and moves the next allowed time on; with
        // yieldGap 0.5 at Time.time 10 it returns true, then false until 10.5. yieldTime starts at
        // 0, so the first call succeeds.
        if(yieldTime > Time.time) 
            return false;
        yieldTime = Time.time + yieldGap;
        return true;
        }
    }
    
    void Awake()
    {
        m_TP = gameObject.AddComponent<TweenPosition>();
        m_TP.Reset();
        m_TP.enabled = false;

        m_Grid = gameObject.AddComponent<UIGrid>();

        cards = new List<GameObject>();
    }

    void OnDestroy()
    {
        CardPrefab = null;
        m_TP = null;
        m_Grid = null;

        if (cards != null)
        {
            foreach (GameObject card in cards)
            {
                Destroy(card);
            }
        }
        cards = null;
        
        MRelease.ClearAllObjectPoint(this);
    }

    public virtual void Create(int itemCount)
    {
        m_bPageReady = false;
        if (cards != null)
        {
            foreach (GameObject card in cards)
            {
                if (card != null){
                    // DestroyImmediate removes old cards now rather than at frame end as Destroy
                    // would, so they are gone before the new ones are added.
                    DestroyImmediate(card);
                }
            }
        }
        cards.Clear();
        if (itemCount <= 0)
        {
            // With no items the old cards are cleared, but Items keeps its previous array and
            // PageReady stays false.
            return;
        }

        for (int i = 0; i < itemCount; i++)
        {
            GameObject newItem = _CreateItem();
            if (newItem != null)
            {
                newItem.name = i.ToString();
                cards.Add(newItem);
            }
        }
        Items = cards.ToArray();
        m_bPageReady = true;
    }


    public virtual void CreateByTime(int itemCount){
        m_bPageReady = false;
        StartCoroutine(_CreateCoroutine(itemCount));
    }

    protected virtual IEnumerator _CreateCoroutine(int itemCount){
        m_bPageReady = false;
        if(cards != null){
            foreach(GameObject go in cards){
                if(go != null){
                    DestroyImmediate(go);
                }
            }
        }
        cards.Clear();
        if(itemCount <= 0){
            yield break;
        }
        for(int i = 0; i < itemCount; i++){
            GameObject newItem = _CreateItem();
            if(newItem != null){
                newItem.name = i.ToString();
                cards.Add(newItem);
            }
			if(_IsYieldTime){
				yield return null;
			}
        }
        Items = cards.ToArray();
        m_bPageReady = true;
		
		
		GameObject grandpa = gameObject;
		// Climbs exactly seven parent levels to reach the object holding SubWindowManager, whose
		// ShowPage2 accepts clicks only while CardBtnEnable is true.
		for(int i = 0; i < 7; i++)
			grandpa = grandpa.transform.parent.gameObject;
		
		if(grandpa != null && grandpa.GetComponent<SubWindowManager>())
			grandpa.GetComponent<SubWindowManager>().CardBtnEnable = true;

    }

    public virtual void DisplayCards(int itemCount)
    {
        List<GameObject> HideCards = new List<GameObject>();
        List<GameObject> ActiveCards = new List<GameObject>();

        int CardCount = cards.Count;
        if(itemCount > cards.Count)
            itemCount = cards.Count;

        // Cards keep their order: with 10 cards and itemCount 4, cards 0–3 are shown and 4–9
        // hidden; itemCount 12 is clamped to 10 and hides none.
        ActiveCards = cards.GetRange(0, itemCount);
        HideCards = cards.GetRange(itemCount, CardCount - itemCount);

        foreach(GameObject card in HideCards)
        {
            card.SetActive(false);
        }
        foreach(GameObject card in ActiveCards)
        {
            card.SetActive(true);
        }

        Items = ActiveCards.ToArray();
        HideCards = null;
        ActiveCards = null;
        AlignmentGrid.repositionNow = true;
    }

    private GameObject _CreateItem()
    {
        GameObject newItem = Instantiate(m_CardPrefabRef) as GameObject;
        Transform root = newItem.transform;
        root.parent = transform;
        root.localPosition = Vector3.zero;
        root.localRotation = Quaternion.identity;
        root.localScale = Vector3.one;

        return newItem;
    }

    public virtual void TweenTo(Vector3 v3, float duration)
    {
        m_TP.from = transform.localPosition;
        m_TP.to = v3;
        m_TP.duration = duration;
        m_TP.method = UITweener.Method.EaseOut;
        m_TP.Reset();
        m_TP.Play(true);
        // The handler is attached after Play and removed in TweenFinish, so OnTweenFinish fires
        // once per TweenTo.
        m_TP.onFinished = TweenFinish;
    }

    private void TweenFinish(UITweener tweener)
    {
        m_TP.onFinished = null;
	    if (OnTweenFinish != null) OnTweenFinish(this);
    }
}
