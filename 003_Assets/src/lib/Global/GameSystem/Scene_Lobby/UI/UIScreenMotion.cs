/*
 * Slides lobby UI pieces between an offset and their laid-out spot. Awake gives the two titles and
 * the main screen a TweenPosition that runs from an offset x to the object's current local
 * position, and leaves it disabled. The Play methods then run those tweens forward or back.
 * PlayScreenList instead plays a legacy animation clip on each listed object, staggered by 0.1 s
 * per item.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIScreenMotion : MonoBehaviour
{
    public GameObject titleLeft;
    public Vector3 titleLeftFrom;
    public GameObject titleRight;
    public Vector3 titleRightFrom;
    public GameObject mainScreen;
    public Vector3 mainScreenFrom;
    public List<GameObject>screenList;
    public Vector3 screenListFrom;
    /// <summary>
    /// Way 0 takes only x from each From vector. The main screen's 0.2 s delay equals the tween
    /// duration, so when all three are played together it moves as the titles finish.
    /// </summary>
    void Awake ()
    {
        AddComponentScreenObject(titleLeft,titleLeftFrom,0);
        AddComponentScreenObject(titleRight,titleRightFrom,0);        
        AddComponentScreenObject(mainScreen,mainScreenFrom,0,0.2f);
    }
    void Start()
    {
    }
    void OnDestroy()
    {
        MRelease.ClearAllObjectPoint(this);
    }
    
    public void PlayScreenMotion(bool foward)
    {
        PlayTitleLeft(foward);
        PlayTitleRight(foward);
        PlayMainScreen(foward);
    }
    
    public void PlayTitleLeft(bool foward)
    {
        Debug.Log("PlayTitleLeft "+foward);
        if(titleLeft != null)
        {
            titleLeft.GetComponent<TweenPosition>().Play(foward);
            Debug.Log("PlayTitleLeft titleLeft!= null");
        }
    }
    
    public void PlayTitleRight(bool foward)
    {
        if(titleRight != null)
        {
            titleRight.GetComponent<TweenPosition>().Play(foward);
        }
    }
    
    public void PlayMainScreen(bool foward)
    {
        if(mainScreen != null)
        {
            mainScreen.GetComponent<TweenPosition>().Play(foward);
        }
    }
  
    public void PlayScreenList(bool foward)
    {
        // screenList must not be null; an empty list plays nothing.
        if(screenList.Count > 0)
        {
            string animationClipName = string.Empty;

            if( foward )
            {
                animationClipName="UIButtonIn";
                //看起來比較順    
                for(int i=0;i<screenList.Count;i++)
                {
                    // With three items the delays are 0, 0.1 and 0.2 s, so the first item goes
                    // first.
                    StartCoroutine(PlayAnimationDelay(i*0.1f,screenList[i],animationClipName));
                }
            }
            else
            {           
                animationClipName="UIButtonOut";
                //看起來比較順    
                for(int i=screenList.Count-1;i>=0;i--)
                {
                    // Reversed stagger: with three items, index 2 waits 0 s, index 1 waits 0.1 s
                    // and index 0 waits 0.2 s, so the last item leaves first.
                    StartCoroutine(PlayAnimationDelay((((screenList.Count-1)-i)*0.1f),screenList[i],animationClipName));
                }
            }
        }
    }
    
    IEnumerator PlayAnimationDelay(float waitSec,GameObject go,string clipName)
    {
        yield return new WaitForSeconds(waitSec);
        // The object is checked after the wait, so one deactivated in the meantime is skipped; it
        // needs an Animation component holding the clip.
        if(go.active)
        {
            go.animation.Play(clipName);
        }
    }
    
    IEnumerator PlayTweenDelay(float waitSec,TweenPosition tween,bool foward)
    {
        yield return new WaitForSeconds(waitSec);
        tween.Play(foward);
    }
  
    /// <summary>
    /// way 0, 1 or 2 picks the axis taken from From, while the other axes keep the current
    /// position; any other value leaves tween.from unchanged. The object must already sit at its
    /// final position, since that becomes tween.to.
    /// </summary>
    public void AddComponentScreenObject(GameObject go,Vector3 From,int way)
    {
        if(go != null)
        {
            TweenPosition tween = go.GetComponent<TweenPosition>();
            if(tween == null)
            {
                tween   = go.AddComponent<TweenPosition>();
            }
            tween.method = UITweener.Method.EaseIn;
            tween.duration = 0.2f;
            switch(way)
            {
                case 0:
                    tween.from = new Vector3(From.x,go.transform.localPosition.y,go.transform.localPosition.z);
                    break;
                case 1:
                    tween.from = new Vector3(go.transform.localPosition.x,From.y,go.transform.localPosition.z);
                    break;
                case 2:
                    tween.from = new Vector3(go.transform.localPosition.x,go.transform.localPosition.y,From.z);
                    break;
            }
            tween.to = go.transform.localPosition;     
            // Reset and disable so the tween stays idle until a Play call starts it.
            tween.Reset();
            tween.enabled = false;
        }
    }
    public void AddComponentScreenObject(GameObject go,Vector3 From,int way,float delay)
    {
        if(go != null)
        {
            TweenPosition tween = go.GetComponent<TweenPosition>();
            if(tween == null)
            {
                tween   = go.AddComponent<TweenPosition>();
            }
            tween.method = UITweener.Method.EaseIn;
            tween.duration = 0.2f;
            // The only difference from the overload above: a start delay before the slide.
            tween.delay = delay;
            switch(way)
            {
                case 0:
                    tween.from = new Vector3(From.x,go.transform.localPosition.y,go.transform.localPosition.z);
                    break;
                case 1:
                    tween.from = new Vector3(go.transform.localPosition.x,From.y,go.transform.localPosition.z);
                    break;
                case 2:
                    tween.from = new Vector3(go.transform.localPosition.x,go.transform.localPosition.y,From.z);
                    break;
            }
            tween.to = go.transform.localPosition;     
            tween.Reset();
            tween.enabled = false;
        }
    }   
}
