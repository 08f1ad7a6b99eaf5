/*
 * Renders one stage entry of a mission list from a MissionEventManager.MissionInfo. It shows the
 * name, colour strip, new-stage blink, cleared mark, an activity bonus bar with its time left and
 * the mission's own remaining time, and disables the collider when the level group is locked.
 * ShowStageItem and ShowItem run the same steps: the first takes a typed MissionInfo, and the
 * second casts an object. The GameObject is renamed from the list index and level group ID, so
 * SetListIndex should be called before either. Remaining times use the same prefix and unit
 * strings as Bonus.
 */
using UnityEngine;
using Game;

public class StageButton : MonoBehaviour {

    /// <summary>
    /// Inside this class, name refers to this label object and hides Component.name; the object's
    /// own name is set through gameObject.name.
    /// </summary>
    public GameObject name;
    public GameObject missionColor;
    public GameObject stateIcon;
    public GameObject bonus;
    public GameObject clear;
    public GameObject remainTime;
    public GameObject animationObject;
    public UIButtonMessage uiBtnMsg;

    int m_ListIndex;
    /// <summary>
    /// Kept after each show call and exposed through MissionInfo.
    /// </summary>
    MissionEventManager.MissionInfo m_MissionInfo;

    public MissionEventManager.MissionInfo MissionInfo
    {
        get { return m_MissionInfo; }
    }
	// Use this for initialization
	void Start () {
	
	}
    void OnDestroy()
    {
        // Avoid dangling pointers
        MRelease.ClearAllObjectPoint(this);
    }
    void SetListIndex(int index)
    {
        m_ListIndex = index;
    }

    public void ShowStageItem(MissionEventManager.MissionInfo info)
    {
        m_MissionInfo = info;
        string stageName = StaticData.Instance.FindString(m_MissionInfo.runTimeLevelGroup.m_GroupInfo.m_NameStringID);

        // The object name is the index and group ID: index 2 with group 105 gives "2_105".
        gameObject.name = m_ListIndex.ToString() + '_' + m_MissionInfo.runTimeLevelGroup.m_GroupInfo.m_ID;
        ShowMissionColor(m_MissionInfo.levelGroupType);
        ShowStageName(stageName);
        ShowStageState(UIPlayerManager.Instance.SelfData.IsNewLevelGroup(m_MissionInfo.runTimeLevelGroup.m_GroupInfo.m_ID));
        ShowStageClear(m_MissionInfo.stageClear);
        if (m_MissionInfo.activeInfo != null)
        {
            RemainTimeType timeType = RemainTimeType.None;
            string bonusString = string.Empty;
            int timeRemain = 0;
            // Activity types not listed leave the bonus text empty.
            switch (m_MissionInfo.activeInfo.m_Type)
            {
                case eActivityType.StaminaCost:
                    bonusString = StaticData.Instance.FindString(514);
                    break;
                case eActivityType.GeneralDrop:
                    bonusString = StaticData.Instance.FindString(511);
                    break;
                case eActivityType.MaterialDrop:
                    bonusString = StaticData.Instance.FindString(512);
                    break;
                case eActivityType.SilverChestDrop:
                    bonusString = StaticData.Instance.FindString(513);
                    break;
            }
            // m_Parameters[1] is divided by 100 and replaces the <$t> token: 150 becomes "1.5".
            // The array needs at least two entries.
            float rate = (float)m_MissionInfo.activeInfo.m_Parameters[1] / 100.0f;
            bonusString = bonusString.Replace("<$t>", rate.ToString());

            System.DateTime now = System.DateTime.Now;
            System.DateTime endDateTime;

            // For activities open on some weekdays, the end is today at m_EndHour:00 when either
            // hour is non-zero, and m_EndHour must then be 0 to 23 for the DateTime constructor.
            // When both hours are 0, the end is the next midnight. Otherwise the activity's fixed
            // m_EndTime is used.
            if (m_MissionInfo.activeInfo.AnyOpeningWeekDay())
            {
                if (m_MissionInfo.activeInfo.m_EndHour != 0 ||
                    m_MissionInfo.activeInfo.m_StartHour != 0)
                    endDateTime = new System.DateTime(now.Year,
                                                      now.Month,
                                                      now.Day,
                                                      m_MissionInfo.activeInfo.m_EndHour,
                                                      0,
                                                      0);
                else
                {
                    endDateTime = new System.DateTime(now.Year,
                                                      now.Month,
                                                      now.Day,
                                                      0,
                                                      0,
                                                      0);

                    // Adding 86400 seconds, one day, to today's midnight gives the start of
                    // tomorrow.
                    endDateTime = endDateTime.AddSeconds(86400);
                }

            }

            else
                endDateTime = m_MissionInfo.activeInfo.m_EndTime;
            // remain is the tick difference, so an end time that has already passed gives a
            // negative span.
            System.TimeSpan remain = new System.TimeSpan(endDateTime.Ticks - now.Ticks);
            // The largest unit reaching 1 is chosen, and Convert.ToInt32 rounds to nearest with
            // ties to even. For example, 1.6 days shows 2 days, 30 hours (1.25 days) shows 1 day,
            // 90 minutes shows 2 hours, and 40 minutes shows 40. A negative span falls through to
            // minutes.
            if (remain.TotalDays >= 1)
            {
                timeType = RemainTimeType.Day;
                timeRemain = System.Convert.ToInt32(remain.TotalDays);
            }
            else if (remain.TotalHours >= 1)
            {
                timeType = RemainTimeType.Hour;
                timeRemain = System.Convert.ToInt32(remain.TotalHours);
            }
            else
            {
                timeType = RemainTimeType.Minute;
                timeRemain = System.Convert.ToInt32(remain.TotalMinutes);
            }
            ShowBonus(true, bonusString, timeType, timeRemain);
        }
        else
            ShowBonus(false, string.Empty, RemainTimeType.None, 0);
        ShowMissionRemainTime(m_MissionInfo.remainTimeType, m_MissionInfo.remainTime);
        // A locked group loses its click collider; an unlocked one is left as it is.
        if (m_MissionInfo.runTimeLevelGroup.m_Status == eLevelStatus.Locked)
        {
            InactiveClick();
        }
    }
    /// <summary>
    /// Same steps as ShowStageItem, but reached with an object that must be a MissionInfo for the
    /// cast to succeed.
    /// </summary>
    void ShowItem(object obj)
    { 
        m_MissionInfo = (MissionEventManager.MissionInfo)obj;
        string stageName = StaticData.Instance.FindString(m_MissionInfo.runTimeLevelGroup.m_GroupInfo.m_NameStringID);

        gameObject.name = m_ListIndex.ToString() + '_' + m_MissionInfo.runTimeLevelGroup.m_GroupInfo.m_ID;
        ShowMissionColor(m_MissionInfo.levelGroupType);
        ShowStageName(stageName);
        ShowStageState(UIPlayerManager.Instance.SelfData.IsNewLevelGroup(m_MissionInfo.runTimeLevelGroup.m_GroupInfo.m_ID));
        ShowStageClear(m_MissionInfo.stageClear);
        if (m_MissionInfo.activeInfo != null)
        {
            RemainTimeType timeType = RemainTimeType.None;
            string bonusString = string.Empty;
            int timeRemain = 0;
            switch (m_MissionInfo.activeInfo.m_Type)
            {
                case eActivityType.StaminaCost:
                    bonusString = StaticData.Instance.FindString(514);
                    break;
                case eActivityType.GeneralDrop:
                    bonusString = StaticData.Instance.FindString(511);
                    break;
                case eActivityType.MaterialDrop:
                    bonusString = StaticData.Instance.FindString(512);
                    break;
                case eActivityType.SilverChestDrop:
                    bonusString = StaticData.Instance.FindString(513);
                    break;
            }
            float rate = (float)m_MissionInfo.activeInfo.m_Parameters[1] / 100.0f;
            bonusString = bonusString.Replace("<$t>", rate.ToString());

            System.DateTime now = System.DateTime.Now;
            System.DateTime endDateTime;

            // End time and rounding follow the same rules as in ShowStageItem.
            if (m_MissionInfo.activeInfo.AnyOpeningWeekDay())
            {
                if (m_MissionInfo.activeInfo.m_EndHour != 0 ||
                    m_MissionInfo.activeInfo.m_StartHour != 0)
                    endDateTime = new System.DateTime(now.Year,
                                                      now.Month,
                                                      now.Day,
                                                      m_MissionInfo.activeInfo.m_EndHour,
                                                      0,
                                                      0);
                else
                {
                    endDateTime = new System.DateTime(now.Year,
                                                      now.Month,
                                                      now.Day,
                                                      0,
                                                      0,
                                                      0);

                    endDateTime = endDateTime.AddSeconds(86400);
                }

            }

            else
                endDateTime = m_MissionInfo.activeInfo.m_EndTime;
            System.TimeSpan remain = new System.TimeSpan(endDateTime.Ticks - now.Ticks);
            if (remain.TotalDays >= 1)
            {
                timeType = RemainTimeType.Day;
                timeRemain = System.Convert.ToInt32(remain.TotalDays);
            }
            else if (remain.TotalHours >= 1)
            {
                timeType = RemainTimeType.Hour;
                timeRemain = System.Convert.ToInt32(remain.TotalHours);
            }
            else
            {
                timeType = RemainTimeType.Minute;
                timeRemain = System.Convert.ToInt32(remain.TotalMinutes);
            }
            ShowBonus(true, bonusString, timeType, timeRemain);
        }
        else
            ShowBonus(false, string.Empty, RemainTimeType.None, 0);
        ShowMissionRemainTime(m_MissionInfo.remainTimeType, m_MissionInfo.remainTime);
        if (m_MissionInfo.runTimeLevelGroup.m_Status == eLevelStatus.Locked)
        {
            InactiveClick();
        }
    }
    void ShowStageName(string stageName)
    {
        UILabel lbl = name.GetComponent<UILabel>();
        lbl.text = stageName;
    }
    void ShowStageState(bool state)
    {
        UISprite sprite = stateIcon.GetComponent<UISprite>();
        // A new group gets a ping-pong TweenColor between the sprite's current color and the same
        // color at alpha 0, so the icon fades in and out. An existing TweenColor is reused rather
        // than a second one being added.
        if (state)
        {
            sprite.enabled = true;
            TweenColor tweenColor = stateIcon.GetComponent<TweenColor>();
            if (tweenColor == null)
                tweenColor = stateIcon.AddComponent<TweenColor>();
            tweenColor.style = UITweener.Style.PingPong;
            tweenColor.method = UITweener.Method.EaseInOut;
            tweenColor.from = stateIcon.GetComponent<UISprite>().color;
            Color endColor = stateIcon.GetComponent<UISprite>().color;
            endColor.a = 0.0f;
            tweenColor.to = endColor;
        }
        else
            sprite.enabled = false;

    }
    void ShowStageClear(bool clearState)
    {
        UISprite sprite = clear.GetComponent<UISprite>();
        if (clearState)
            sprite.enabled = true;
        else
            sprite.enabled = false;
    }
    /// <summary>
    /// With no bonus, the whole bar object is deactivated. With a bonus, only its labels are filled
    /// and its active state is left unchanged.
    /// </summary>
    void ShowBonus(bool bonusState, string bonusInfo, RemainTimeType timeType, int timeRemain)
    {
        if (bonusState)
        {
            Bonus bonusBar = bonus.GetComponent<Bonus>();
            bonusBar.ShowBonus(bonusInfo, timeType, timeRemain);
        }
        else
        {
            NGUITools.SetActive(bonus, false);
        }

    }
    /// <summary>
    /// None disables the label. Otherwise the text is FindString(516), the count, then the unit
    /// string: Day with 4 gives FindString(516) + "4" + FindString(519).
    /// </summary>
    void ShowMissionRemainTime( RemainTimeType timeType,int time)
    {
        if (timeType != RemainTimeType.None)
        {
            remainTime.GetComponent<UILabel>().enabled = true;
            UILabel lbl = remainTime.GetComponent<UILabel>();
            string remainTimeString = StaticData.Instance.FindString(516) + time.ToString();
            switch(timeType)
            {
                case RemainTimeType.Day:
                    remainTimeString += StaticData.Instance.FindString(519);
                    break;
                case RemainTimeType.Hour:
                    remainTimeString += StaticData.Instance.FindString(518);
                    break;
                case RemainTimeType.Minute:
                    remainTimeString += StaticData.Instance.FindString(517);
                    break;
            }
            lbl.text = remainTimeString;
        }
        else
            remainTime.GetComponent<UILabel>().enabled = false;
    }
    /// <summary>
    /// Each group type maps to one sprite name; other types leave the sprite unchanged.
    /// </summary>
    void ShowMissionColor( MissionEventManager.LevelGroupType levelGroupType)
    {
        UISprite missionColorSprite = missionColor.GetComponent<UISprite>();
        switch (levelGroupType)
        {
            case MissionEventManager.LevelGroupType.WarLevel:
                missionColorSprite.spriteName = "4-1-p12";
                break;
            case MissionEventManager.LevelGroupType.EventLevel:
                missionColorSprite.spriteName = "4-1-p13";
                break;
            case MissionEventManager.LevelGroupType.BonusLevel:
                missionColorSprite.spriteName = "4-1-p10";
                break;
            
        }
    }
    /// <summary>
    /// NGUI routes clicks through colliders, so disabling the BoxCollider stops the entry from
    /// reacting to clicks.
    /// </summary>
    void InactiveClick()
    {
        BoxCollider collider = base.gameObject.GetComponent<BoxCollider>();
        collider.enabled = false;
    }
}
