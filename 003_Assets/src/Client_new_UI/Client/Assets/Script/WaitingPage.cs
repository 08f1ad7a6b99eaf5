/*
 * Loading overlay that ShowLoadingPage instantiates under a parent from the prefab held by
 * ServerMsgReciver. The page is filled with offline strings 2 and 3 and can pop in with a scale
 * tween. RemoveWaitingPage destroys it, and ChangeWaitingPageInfo replaces its text.
 */
using UnityEngine;

public class WaitingPage: MonoBehaviour
{
    public GameObject titleLabel;
    public GameObject infoLabel;
    public GameObject tweenObject;
     
	// Use this for initialization
	void Start () 
    {
	
	}
    void OnDestroy()
    {
        MRelease.ClearAllObjectPoint(this);
    }

    public static WaitingPage ShowLoadingPage(GameObject parent, Vector3 localPostion, bool hasTween)
    {
        // Returns null instead of building a page when the receiver or its prefab is missing, so
        // callers must check the result.
        if (ServerMsgReciver.Instance == null || ServerMsgReciver.Instance.waitingPage == null)
            return null; 

        //add waiting page in to parent
        GameObject waitingPageObj = NGUITools.AddChild(parent, ServerMsgReciver.Instance.waitingPage);
        // Expects the prefab to carry a WaitingPage component; the position is set after
        // parenting, so it is relative to the parent.
        WaitingPage _waitingPag = waitingPageObj.GetComponent<WaitingPage>();
        waitingPageObj.transform.localPosition = localPostion;
        _waitingPag.ShowWaitingPage(hasTween);

        return _waitingPag; 
    }

    /// <summary>
    /// show the waiting page
    /// </summary>
    public void ShowWaitingPage()
    {
        //set label info
        titleLabel.GetComponent<UILabel>().text = Game.StaticData.Instance.FindStringOffline(2);
        infoLabel.GetComponent<UILabel>().text = Game.StaticData.Instance.FindStringOffline(3);
        
        TweenScale tween = tweenObject.GetComponent<TweenScale>();
        if (tween == null)
        {
            tween = tweenObject.AddComponent<TweenScale>();
        }

        // Scales from zero to full size in 0.2 seconds with ease-out; Reset comes before Play so a
        // reused tween starts again from zero.
        tween.method = UITweener.Method.EaseOut;
        tween.duration = 0.2f;
        tween.from = new Vector3(0.0f, 0.0f, 1.0f);
        tween.to = new Vector3(1.0f, 1.0f, 1.0f);
        tween.Reset();
        tween.Play(true);
    }

    public void ShowWaitingPage(bool hasTween)
    {
         //set label info
        titleLabel.GetComponent<UILabel>().text = Game.StaticData.Instance.FindStringOffline(2);
        infoLabel.GetComponent<UILabel>().text = Game.StaticData.Instance.FindStringOffline(3);
        
        // Without the tween, the page appears at once at its prefab scale.
        if (hasTween == true)
        {
            TweenScale tween = tweenObject.GetComponent<TweenScale>();
            if (tween == null)
            {
                tween = tweenObject.AddComponent<TweenScale>();
            }

            tween.method = UITweener.Method.EaseOut;
            tween.duration = 0.2f;
            tween.from = new Vector3(0.0f, 0.0f, 1.0f);
            tween.to = new Vector3(1.0f, 1.0f, 1.0f);
            tween.Reset();
            tween.Play(true);
        }
    }

    /// <summary>
    /// Removes the waiting page.
    /// </summary>
    public void RemoveWaitingPage()
    {
        //show disapearing tween
        TweenScale tween = tweenObject.GetComponent<TweenScale>();
        // Destroy takes effect at the end of the frame, so the reverse tween runs for at most that
        // frame before the page disappears.
        if (tween != null)
        {
            tween.Play(false);
        }
        
        Destroy(gameObject);
    }

    /// <summary>
    /// Changes the waiting page info.
    /// </summary>
    /// <param name='titleStr'>
    /// Title string.
    /// </param>
    /// <param name='infoStr'>
    /// Info string.
    /// </param>
    public void ChangeWaitingPageInfo(string titleStr, string infoStr)
    {
        // An empty argument keeps the current text, so one label can be changed alone; null is not
        // treated as empty.
        if (titleStr != string.Empty)
        {
            titleLabel.GetComponent<UILabel>().text = titleStr;
        }

        if (infoStr != string.Empty)
        {
            infoLabel.GetComponent<UILabel>().text = infoStr;
        }
    }
}
