/*
 * Fills a label with the announcements of one type whose time window contains the current local
 * time, and shows or dismisses the panel. The text is rebuilt when the object is enabled and
 * whenever ShowAnnouncement sets a new type. Type 1 scales in on open and plays the scale in
 * reverse before closing, while other types close at once. OkWorks runs as the panel is dismissed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Globalization;

public class AnnouncementManager : MonoBehaviour {

    public delegate void OnOK();
    public GameObject labelObject;
    public GameObject tweenObject;
    public OnOK OkWorks;
    public int announceType = 1;

    void Awake() { }

    // Use this for initialization
    void Start() {

    }
    void OnDestroy() {
        MRelease.ClearAllObjectPoint(this);
    }
    void OnEnable() {
        ShowAnnouncementString();
    }

    void OnDisable() {

    }
   
    //Function---------------------------
    public void ShowAnnouncement(int type) {
        announceType = type;
        ShowAnnouncementString();

        // Replaces any existing TweenScale with a fresh one that grows the panel from zero to its
        // current scale in 0.2 seconds.
        if(type == 1) {
            TweenScale tmpTween = tweenObject.GetComponent<TweenScale>();
            if(tmpTween != null)
                Destroy(tmpTween);
            Vector3 localScale = tweenObject.transform.localScale;
            tmpTween = tweenObject.AddComponent<TweenScale>();
            tmpTween.method = UITweener.Method.EaseIn;
            tmpTween.duration = 0.2f;
            tmpTween.from = Vector3.zero;
            tmpTween.to = localScale;
            tmpTween.Reset();
            tmpTween.Play(true);
        }
    }

    /// <summary>
    /// If there is no list for the type, the method returns before clearing the label, so earlier
    /// text stays.
    /// </summary>
    private void ShowAnnouncementString() {
        List<AnnouncementInfo> announcementInfos = new List<AnnouncementInfo>();
        announcementInfos = Game.StaticData.Instance.GetAnnouncementInfoList(announceType);

        if(announcementInfos == null) {
            return;
        }


        UILabel label_ = labelObject.GetComponent<UILabel>();
        label_.text = string.Empty;
        string temp = string.Empty;

        DateTime startTime, endTime;
        DateTime nowTime = System.DateTime.Now;
        for(int i = 0; i < announcementInfos.Count; i++) {
            // A failed parse leaves the out value at DateTime.MinValue. An unreadable start time
            // therefore lets the entry through, while an unreadable end time keeps it hidden.
            if(!DateTime.TryParseExact(announcementInfos[i].m_StartTime, "yyyy-MM-dd HH", CultureInfo.InvariantCulture, DateTimeStyles.None, out startTime)) {
                Debug.Log("Parse start time fail!");
            }
            if(!DateTime.TryParseExact(announcementInfos[i].m_EndTime, "yyyy-MM-dd HH", CultureInfo.InvariantCulture, DateTimeStyles.None, out endTime)) {
                Debug.Log("Parse end time fail!");
            }
            // Both bounds are exclusive, and the parsed times are whole hours.
            if(DateTime.Compare(nowTime, startTime) > 0 && DateTime.Compare(nowTime, endTime) < 0) {

                temp = announcementInfos[i].m_Announcement.Replace("<br>", "\n");
                temp += "\n";
                temp += "\n";
                label_.text += temp;

            }
        }

    }

    //Event-------------------------------
    void OnOkClick() {

        if(announceType != 1) {
            if(OkWorks != null)
                OkWorks();
            Destroy(gameObject);
        }
        else {
            StartCoroutine(PageLeaveFunction(UIAnimationControler.TitleLeftMoveTime,OkWorks));
        }

    }

    /// <summary>
    /// Plays the tween in reverse and waits the given time before the callback; with no tween, the
    /// callback and destroy happen at once.
    /// </summary>
    IEnumerator PageLeaveFunction(float waitSec,OnOK leaveFunction) {
        TweenScale tween = tweenObject.GetComponent<TweenScale>();
        if(tween!=null) {
            tween.Play(false);
            yield return new WaitForSeconds(waitSec);
        }
        if(leaveFunction!=null)
            leaveFunction();
        SelfDestroyFunction();
    }
    void SelfDestroyFunction() {
        Destroy(gameObject);
    }
}
