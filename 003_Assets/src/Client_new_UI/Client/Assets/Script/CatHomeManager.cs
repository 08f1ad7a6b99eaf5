using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CatHomeManager : MonoBehaviour
{
    //the change waittime
    public float waitTime = 10.0f;
    public GameObject headSprite;
    public GameObject announcementRef;
    
    private List<string> m_CardPlayList;

	// Use this for initialization
	void Start () 
    {
	}

    void OnDestroy()
    {
        MRelease.ClearAllObjectPoint(this);
    }

    /// <summary>
    /// Shows the announcement.
    /// </summary>
    void ShowAnnouncement()
    {
        //add object
        GameObject obj = NGUITools.AddChild(gameObject, announcementRef);
        // The announcementRef prefab must carry an AnnouncementManager.
        AnnouncementManager manager = obj.GetComponent<AnnouncementManager>();
        manager.ShowAnnouncement(1);
    }
	
    /// <summary>
    /// Shows the head sprite random.
    /// </summary>
    public void ShowHeadSpriteRandom()
    {
        // Only makes sure a TweenColor exists. ChangeHeadSprite depends on one being on
        // headSprite.
        TweenColor tween = headSprite.GetComponent<TweenColor>();
        if (tween == null)
        {
            tween = headSprite.AddComponent<TweenColor>();
        }
    }

    /// <summary>
    /// Changes the head sprite.
    /// </summary>
    /// <returns>
    /// The head sprite.
    /// </returns>
    /// <param name='spriteID'>
    /// Sprite I.
    /// </param>
    IEnumerator ChangeHeadSprite(string spriteID)
    {
        //play tween
        TweenColor tweenColor = headSprite.GetComponent<TweenColor>();
        // Needs a TweenColor on headSprite. The sprite name changes only after the forward tween's
        // duration has passed, then the tween plays back.
        tweenColor.Play(true);
        
        //waite tween
        yield return new WaitForSeconds(tweenColor.duration);
        
        //change head sprite
        UISprite sprite = headSprite.GetComponent<UISprite>();
        sprite.spriteName = spriteID;
        
        tweenColor = headSprite.GetComponent<TweenColor>();
        tweenColor.Play(false);
    }

    /// <summary>
    /// Sets the card play list.
    /// </summary>
    private void SetCardPlayList()
    {
    }
}
