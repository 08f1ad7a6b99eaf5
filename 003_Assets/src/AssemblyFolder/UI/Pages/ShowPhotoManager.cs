/*
 * Cycles random card portraits in photoSprite: each card slides in from the right, stays for
 * waitTime seconds, slides out to the left, and is swapped for another random card from
 * StaticData's photo list for photoType. Two TweenPosition components, in group 0 for the slide in
 * and group 1 for the slide out, are driven by a UITweenPlayer this class creates. The loop
 * continues through a chain of coroutines. The button is hidden while the sprite moves; clicking
 * it reports the shown card through OnPhotoShowClick and stops the cycle. ReStartPhotoShow resumes
 * the cycle, but StartPhotoShow must run first because it creates the tween player and loads the
 * list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Game;

public class ShowPhotoManager : MonoBehaviour
{
    public delegate void CallBackDelegate(CardInfo cardInfo);

    public GameObject photoSprite;
    
    public GameObject button;
    public int photoType = 1;
    public float waitTime = 5.0f;
    public float duration = 0.5f;
    public CallBackDelegate OnPhotoShowClick;

    UITweenPlayer               m_TweenPlayer;
    List<ShowPhotoInfo>         m_PhotoInfos;
    /// <summary>
    /// The card whose portrait is on screen now; it is passed to OnPhotoShowClick.
    /// </summary>
    CardInfo m_CurrentCard;

    // Use this for initialization
    void Start()
    {
    }
    void OnDestroy()
    {
        // Avoid dangling pointers
        MRelease.ClearAllObjectPoint(this);
    }

    public void StartPhotoShow()
    {
        AddTweenPostion(photoSprite);
        // Any earlier UITweenPlayer is removed, so the new one is the player bound to photoSprite.
        if (gameObject.GetComponent<UITweenPlayer>() != null)
        {
            Destroy(gameObject.GetComponent<UITweenPlayer>());
        }
        m_TweenPlayer = gameObject.AddComponent<UITweenPlayer>();
        m_TweenPlayer.tweenTarget = photoSprite;
        m_TweenPlayer.resetOnPlay = true;

        m_PhotoInfos = StaticData.Instance.GetPhotoInfoList(photoType);
        ShowPhotoInfo info;
        CardInfo cardInfo;
        // Redraws until the entry's card ID resolves to a CardInfo. Random.Range with ints
        // excludes its upper bound, so each drawn index lies inside the list.
        do
        {
            info = m_PhotoInfos[Random.Range(0, m_PhotoInfos.Count)];
            cardInfo = StaticData.Instance.FindCardInfo(info.m_CardInfoID);
        } while (cardInfo == null);
        m_CurrentCard = cardInfo;
        photoSprite.GetComponent<UISprite>().spriteName = cardInfo.m_DisplayData.m_HeadID.ToString();
        EnableButton(true);
        StartCoroutine(PhotoSpriteAnimation(waitTime));



    }

    /// <summary>
    /// Runs one cycle: slide in with the button hidden for duration, wait waitSec, slide out with
    /// the button hidden again, then swap the card while it is off-screen and start the next cycle.
    /// With waitTime 5 and duration 0.5, a new card arrives every 5.5 seconds.
    /// </summary>
    IEnumerator PhotoSpriteAnimation(float waitSec)
    {
        m_TweenPlayer.PlayTweenGroup(0);
        StartCoroutine(DisActiveButton(duration));
        yield return new WaitForSeconds(waitSec);
        m_TweenPlayer.PlayTweenGroup(1);
        StartCoroutine(DisActiveButton(duration));
        yield return new WaitForSeconds(duration);
        CardInfo cardInfo;
        do
        {
            ShowPhotoInfo info = m_PhotoInfos[Random.Range(0, m_PhotoInfos.Count)];
            cardInfo = StaticData.Instance.FindCardInfo(info.m_CardInfoID);
        } while (cardInfo == null);
        m_CurrentCard = cardInfo;
        photoSprite.GetComponent<UISprite>().spriteName = cardInfo.m_DisplayData.m_HeadID.ToString();
        // Each cycle starts a new coroutine instead of looping, so StopAllCoroutines is what ends
        // the chain.
        StartCoroutine(PhotoSpriteAnimation(waitSec));
    }


    public void AddTweenPostion(GameObject go)
    {
        // Existing TweenPosition components are destroyed first, so repeated calls do not
        // accumulate tweens on the object.
        TweenPosition[] tweenList = go.GetComponents<TweenPosition>();
        if (tweenList.Length > 0)
        {
            for (int i = 0; i < tweenList.Length; i++)
            {
                Destroy(tweenList[i]);
            }
        }
        // Both tweens are built around the local origin. Group 0 runs from (300,0,0) to (0,0,0),
        // and group 1 from (0,0,0) to (-300,0,0).
        Vector3 prePos = new Vector3(0, 0, 0);

        TweenPosition pTweenPositon = go.AddComponent<TweenPosition>();
        pTweenPositon.method = UITweener.Method.EaseInOut;
        pTweenPositon.duration = duration;
        pTweenPositon.tweenGroup = 1;
        pTweenPositon.from = prePos;
        pTweenPositon.to = new Vector3(prePos.x - 300, prePos.y, prePos.z);
        pTweenPositon.Reset();

        pTweenPositon = go.AddComponent<TweenPosition>();
        pTweenPositon.method = UITweener.Method.EaseInOut;
        pTweenPositon.duration = duration;
        pTweenPositon.tweenGroup = 0;
        pTweenPositon.from = new Vector3(prePos.x + 300, prePos.y, prePos.z);
        pTweenPositon.to = prePos;
        pTweenPositon.Reset();
    }
    void OnDestory()
    {
        StopAllCoroutines();
    }

    /// <summary>
    /// The callback runs before the coroutines stop, so the card being reported stays where it is.
    /// </summary>
    void OnButtonClick()
    {
        if (OnPhotoShowClick != null)
            OnPhotoShowClick(m_CurrentCard);
        StopAllCoroutines();
    }

    public void ReStartPhotoShow()
    {
        StartCoroutine(RestartAnimation(waitTime));
    }
    /// <summary>
    /// Resumes with the current card already on screen. The button is shown, and after waitSec the
    /// slide out, swap and next cycle follow as in PhotoSpriteAnimation.
    /// </summary>
    IEnumerator RestartAnimation(float waitSec)
    {
        EnableButton(true);
        yield return new WaitForSeconds(waitSec);
        m_TweenPlayer.PlayTweenGroup(1);

        yield return new WaitForSeconds(duration);
        CardInfo cardInfo;
        do
        {
            ShowPhotoInfo info = m_PhotoInfos[Random.Range(0, m_PhotoInfos.Count)];
            cardInfo = StaticData.Instance.FindCardInfo(info.m_CardInfoID);
        } while (cardInfo == null);
        m_CurrentCard = cardInfo;
        photoSprite.GetComponent<UISprite>().spriteName = cardInfo.m_DisplayData.m_HeadID.ToString();
        StartCoroutine(PhotoSpriteAnimation(waitSec));
    }

    void EnableButton(bool enable)
    {
        NGUITools.SetActive(button, enable);
    }
    /// <summary>
    /// Hides the button for waitSec; from the cycle this equals the tween duration, so the button
    /// returns when the sprite stops moving.
    /// </summary>
    IEnumerator DisActiveButton(float waitSec)
    {
        EnableButton(false);
        yield return new WaitForSeconds(waitSec);
        EnableButton(true);
    }
}
