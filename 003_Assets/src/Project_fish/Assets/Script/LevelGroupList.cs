/*
 * Shows one category of level groups as a scrolling list of stage buttons and lets the player move
 * between categories. StartMissionList stores three lists of groups and calls ShowMissionList.
 * ShowMissionList clears the list, sets the title, side sprite, marquee string and new badge,
 * builds one button per group with a MissionInfo, and plays the entry animation. A stage click
 * plays the exit animation, waits, passes that MissionInfo to OnStageClickFunction and destroys
 * this object. A switch click steps to the next category and rebuilds after the same wait, so
 * StartMissionList must run before either click path.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Game;

public class LevelGroupList : MonoBehaviour {

    public GameObject list;
    public GameObject stageButtonRef;
    public UISprite nextMenuSprite;
    public GameObject menuNewSprite;
    public GameObject titleLabel;
    public GameObject titleShadow;
    public GameObject dragPanel;
    public UIAnimationControler uiAnimControler;

	/// <summary>
	/// Receives the clicked button's MissionInfo after the exit animation's wait, just before this
	/// object destroys itself.
	/// </summary>
	public delegate void StageButtonClick(MissionEventManager.MissionInfo info);
	public StageButtonClick OnStageClickFunction;

    /// <summary>
    /// Receives a string ID on each rebuild so a marquee elsewhere can change its text; null is
    /// allowed and skipped.
    /// </summary>
    public delegate void ChangeMarqueeEvent(int stringID);
    public ChangeMarqueeEvent OnChangeMarqueeEvent;

    /// <summary>
    /// Button clones built by ShowMissionList; this component owns them and destroys any left in
    /// OnDestroy.
    /// </summary>
    private List<GameObject> m_LevelGroupItems;
    /// <summary>
    /// Outer list indexed by category as ShowMissionList reads it: 0 for war, 1 for bonus, 2 for
    /// event. It needs at least three entries, and index 1 is read on every rebuild.
    /// </summary>
    private List<List<RuntimeLevelGroup>> m_LevelGroups;
    private MissionEventManager.LevelGroupType m_LevelType;

    /// <summary>
    /// Cleared by a stage click and set again when the wait ends, so further clicks during the exit
    /// animation start no second coroutine.
    /// </summary>
    private bool StageBtnEnble = true; 
	// Use this for initialization
	void Start () {
	
	}

	void OnDestroy() {

        // Treats a null list as empty, because StartMissionList may never have run before the
        // object is destroyed.
        int iCount = m_LevelGroupItems == null ? 0 : m_LevelGroupItems.Count;
        for (int i = 0; i < iCount; ++i)
        {
            Destroy(m_LevelGroupItems[i]);
        }

		MRelease.ClearAllObjectPoint(this);
	}

	/// <summary>
	/// Keeps whatever category m_LevelType already holds; on a new component that is the enum's
	/// default value.
	/// </summary>
	public void StartMissionList(List<List<RuntimeLevelGroup>> levelGroups){
		
        m_LevelGroups = levelGroups;
        m_LevelGroupItems = new List<GameObject>();

        ShowMissionList(m_LevelType);
    }

    public void StartMissionList(List<List<RuntimeLevelGroup>> levelGroups , MissionEventManager.LevelGroupType type)
    {

        m_LevelGroups = levelGroups;
        m_LevelGroupItems = new List<GameObject>();

        this.m_LevelType = type;

        ShowMissionList(m_LevelType);
    }

    /// <summary>
    /// Rebuilds the whole list for one category; every step below reads m_LevelGroups and
    /// m_LevelGroupItems, so both must already be set.
    /// </summary>
    void ShowMissionList(MissionEventManager.LevelGroupType type)
    {

        m_LevelGroupItems.Clear();
        list.GetComponent<ListManager>().ClearListItems();

        // An empty bonus list falls back to war, and the field is updated too, so the next switch
        // click steps on from war instead of from bonus.
        if (m_LevelGroups[1].Count == 0 && type == MissionEventManager.LevelGroupType.BonusLevel)
        {
            type = MissionEventManager.LevelGroupType.WarLevel;
            m_LevelType = type;
        }

        List<RuntimeLevelGroup> missionList;
        switch (type)
        {
        case MissionEventManager.LevelGroupType.WarLevel:
            missionList = m_LevelGroups[0];
            ChangeTitleLabel(StaticData.Instance.FindString(209));
            this.nextMenuSprite.spriteName = "4-1-p14";
            Localize.Inst().AtlasReplacer("4-1-p14", this.nextMenuSprite.gameObject);
            if (this.OnChangeMarqueeEvent != null)
            {
                this.OnChangeMarqueeEvent(2);
            }
            break;
        case MissionEventManager.LevelGroupType.EventLevel:
            missionList = m_LevelGroups[2];
            ChangeTitleLabel(StaticData.Instance.FindString(529));
            // The side sprite here depends on whether the bonus list has any groups.
            if (m_LevelGroups[1].Count != 0)
            {
                this.nextMenuSprite.spriteName = "4-1-p14b";
                Localize.Inst().AtlasReplacer("4-1-p14b", this.nextMenuSprite.gameObject);
            }
            else
            {
                this.nextMenuSprite.spriteName = "4-1-p14a";
                Localize.Inst().AtlasReplacer("4-1-p14a", this.nextMenuSprite.gameObject);
            }

            if (this.OnChangeMarqueeEvent != null)
            {
                this.OnChangeMarqueeEvent(5);
            }
            break;
        case MissionEventManager.LevelGroupType.BonusLevel:
            missionList = m_LevelGroups[1];
            ChangeTitleLabel(StaticData.Instance.FindString(530));
            this.nextMenuSprite.spriteName = "4-1-p14a";
            Localize.Inst().AtlasReplacer("4-1-p14a", this.nextMenuSprite.gameObject);
            if (this.OnChangeMarqueeEvent != null)
            {
                this.OnChangeMarqueeEvent(36);
            }
            break;
        default:
            missionList = m_LevelGroups[0];
            ChangeTitleLabel(StaticData.Instance.FindString(209));
            this.nextMenuSprite.spriteName = "4-1-p14";
            Localize.Inst().AtlasReplacer("4-1-p14", this.nextMenuSprite.gameObject);
            if (this.OnChangeMarqueeEvent != null)
            {
                this.OnChangeMarqueeEvent(2);
            }
            break;
        }

        // The badge starts hidden and is shown only if at least one group in this category is new.
        this.menuNewSprite.GetComponent<UISprite>().enabled = false;
        foreach (RuntimeLevelGroup group in missionList)
        {
            // The loop breaks at the first new group, since one match is enough to show the badge.
            if (UIPlayerManager.Instance.SelfData.IsNewLevelGroup(group.m_GroupInfo.m_ID))
            {
                this.menuNewSprite.GetComponent<UISprite>().enabled = true;
                TweenColor temp = this.menuNewSprite.GetComponent<TweenColor>();
                if (temp == null)
                {
                    temp = this.menuNewSprite.AddComponent<TweenColor>();
                }

                temp.style = UITweener.Style.PingPong;
                temp.method = UITweener.Method.EaseInOut;
                temp.from = Color.white;
                // PingPong between opaque white and fully transparent white makes the badge fade
                // in and out repeatedly.
                temp.to = new Color(1.0f, 1.0f, 1.0f, 0.0f);
                temp.Reset();
                temp.Play(true);
                break;
            }
        }

        // Bonus activities are keyed by group ID; a group with no entry gets a null activeInfo.
        Dictionary<int, ActivityInfo> bonusActiveInfos = UIPlayerManager.Instance.ActivityData.GetBonusActivities();
        // Walks the groups from last to first, so the last group becomes the first button added.
        for (int i = missionList.Count - 1; i >= 0; i--)
        {
            MissionEventManager.MissionInfo info = new MissionEventManager.MissionInfo();
            info.levelGroupType = type;
            info.runTimeLevelGroup = missionList[i];
            info.stageClear = UIPlayerManager.Instance.IsLevelGroupClear(missionList[i].m_GroupInfo.m_ID);
            if (bonusActiveInfos.ContainsKey(missionList[i].m_GroupInfo.m_ID))
            {
                info.activeInfo = bonusActiveInfos[missionList[i].m_GroupInfo.m_ID];
            }
            else
            {
                info.activeInfo = null;
            }

            // 計算EVENT活動 顯示剩餘天數
			if(type == MissionEventManager.LevelGroupType.EventLevel){
				List<ActivityInfo> activities = UIPlayerManager.Instance.ActivityData.GetLevelGroupActivities();
				// Picks the activity whose first parameter equals this group's ID. The result is
				// dereferenced below, so every event group needs a matching activity.
				ActivityInfo temp = activities.Find(delegate(ActivityInfo x) {
						if(x.m_Parameters[0]==missionList[i].m_GroupInfo.m_ID)
							return true;
						return false;
					});
			
				System.DateTime nowTime = System.DateTime.Now;
				System.DateTime targetTime;
				if(temp.AnyOpeningWeekDay()){
					
					// Weekday-based activities end today at m_EndHour:00 when either hour is set,
					// and m_EndHour must be 0 to 23 for DateTime. When both hours are 0, the end
					// is the next midnight, today at 0:00 plus 24 hours.
					if(temp.m_EndHour!=0 || temp.m_StartHour!=0){
						targetTime = new System.DateTime(nowTime.Year,nowTime.Month,nowTime.Day,temp.m_EndHour,0,0);
					}
					else{
						targetTime = new System.DateTime(nowTime.Year,nowTime.Month,nowTime.Day,0,0,0);
						targetTime=targetTime.AddSeconds(24*3600);
					}
				}
				else
				{
					targetTime = temp.m_EndTime;
				}
				
				
				// Negative when the target is already past; for example, an end hour of 22 checked
				// at 22:30 gives minus 30 minutes.
				System.TimeSpan tempTimeSpan = new System.TimeSpan(targetTime.Ticks - nowTime.Ticks);
				
				// The largest unit with at least one whole step wins, and Convert.ToInt32 rounds
				// to the nearest value with ties to even. For example, 1.6 days shows 2 days, 2.5
				// days shows 2, and 5.4 hours shows 5 hours.
				if(tempTimeSpan.TotalDays >= 1){
					info.remainTimeType = RemainTimeType.Day;
					info.remainTime = System.Convert.ToInt32(tempTimeSpan.TotalDays);
				}
				else if(tempTimeSpan.TotalHours >=1){
					info.remainTimeType = RemainTimeType.Hour;
					info.remainTime = System.Convert.ToInt32(tempTimeSpan.TotalHours);
				}
				else if(tempTimeSpan.TotalMinutes >=1){
					info.remainTimeType = RemainTimeType.Minute;
					info.remainTime = System.Convert.ToInt32(tempTimeSpan.TotalMinutes);
				}
				else{
					// Under one minute left, including a negative span, the group gets no button
					// at all.
					continue;
                }
			}
			else
			{
				info.remainTimeType = RemainTimeType.None;
			}

            GameObject item = (GameObject)Instantiate(stageButtonRef);
            item.GetComponent<StageButton>().ShowStageItem(info);
            // Each button's click message is routed back to OnStageButtonClick on this object.
            item.GetComponent<StageButton>().uiBtnMsg.target = this.gameObject;
            item.GetComponent<StageButton>().uiBtnMsg.functionName = "OnStageButtonClick";
            // Names count up from 0 in creation order; for example, with 3 groups, i = 2 becomes
            // "0". A skipped event group leaves a gap in the numbering.
            item.name = (missionList.Count - 1 - i).ToString();
            // Removes any UIPanel on the clone, so the button is drawn under the list's own panel
            // instead of its own.
            Destroy(item.GetComponent("UIPanel"));
            m_LevelGroupItems.Add(item);

        }
        list.GetComponent<ListManager>().AddObjectsToList(m_LevelGroupItems);

        // Moving the drag panel to zero and zeroing the clip offset together returns the scroll
        // view to its starting position for the new list.
        this.dragPanel.transform.localPosition = Vector3.zero;
        Vector4 clipRange = this.dragPanel.GetComponent<UIPanel>().clipRange;
        clipRange.x = clipRange.y = 0.0f;
        this.dragPanel.GetComponent<UIPanel>().clipRange = clipRange;

        // The entry animation runs over each button's animationObject, in the same order as the
        // list.
        List<GameObject> objs = new List<GameObject>();
        for (int i = 0; i < m_LevelGroupItems.Count; ++i)
        {
            objs.Add(m_LevelGroupItems[i].GetComponent<StageButton>().animationObject);
        }
        uiAnimControler.menuBtns = objs;
        uiAnimControler.PlayUIAnimation(true);

    }

    /// <summary>
    /// The shadow label gets the same text so it stays in step with the title.
    /// </summary>
    void ChangeTitleLabel(string strName)
    {
        titleLabel.GetComponent<UILabel>().text = strName;
        titleShadow.GetComponent<UILabel>().text = strName;
    }

	/// <summary>
	/// Only the first click is handled until StageSelectWork clears the block again.
	/// </summary>
	void OnStageButtonClick(GameObject item)
    {
        if (StageBtnEnble)
        {
            this.StageBtnEnble = false;
		    StageButton sbtn = item.GetComponent<StageButton>();
		    MissionEventManager.MissionInfo info = sbtn.MissionInfo;

		    StartCoroutine(StageSelectWork(info , UIAnimationControler.TitleLeftMoveTime));
        }
	}

	void OnSwitchButtonClick()
    {
        // Assumes this object sits exactly three levels below the panel that handles
        // EnableMissionBtn.
        GameObject ResultPanel = transform.parent.gameObject.transform.parent.gameObject.transform.parent.gameObject;
        // Steps through integer values 0, 1 and 2, with 2 wrapping back to 0.
        m_LevelType = (MissionEventManager.LevelGroupType)(((int)m_LevelType + 1) == 3 ? 0 : ((int)m_LevelType + 1));

        StartCoroutine(SwitchLevelGroupWork(m_LevelType, UIAnimationControler.TitleLeftMoveTime));

        // The mission button is enabled for every category except war.
        if ((int)m_LevelType != (int)(MissionEventManager.LevelGroupType.WarLevel))
        {
            ResultPanel.SendMessage("EnableMissionBtn", true);
        }
        else
        {
            ResultPanel.SendMessage("EnableMissionBtn", false);
        }
	}

	/// <summary>
	/// The exit animation runs first; the callback and the self-destroy wait until waitSec has
	/// passed.
	/// </summary>
	IEnumerator StageSelectWork(MissionEventManager.MissionInfo info , float waitSec){

        uiAnimControler.PlayUIAnimation(false);

		yield return new WaitForSeconds(waitSec);

        this.StageBtnEnble = true;

		if(OnStageClickFunction != null){
			OnStageClickFunction(info);
		}

		SelfDestroyFunction();
	}

    /// <summary>
    /// Reads m_LevelType when the wait ends, not the type argument.
    /// </summary>
    IEnumerator SwitchLevelGroupWork(MissionEventManager.LevelGroupType type, float waitSec)
    {
        uiAnimControler.PlayUIAnimation(false);

        yield return new WaitForSeconds(waitSec);

        ShowMissionList(m_LevelType);
    }

    /// <summary>
    /// Same exit animation as a stage click, but it only destroys this object.
    /// </summary>
    IEnumerator PageLeaveFunction(float waitSec){
        //ScaleAnimation         
        uiAnimControler.PlayUIAnimation(false);

		yield return new WaitForSeconds(waitSec);

		SelfDestroyFunction();
	}
	
	/// <summary>
	/// Disabling the object, or a parent, destroys it.
	/// </summary>
	void OnDisable() {
		
		SelfDestroyFunction();
	}
	
	public void LeaveFunction(){
		
        StartCoroutine(PageLeaveFunction(UIAnimationControler.TitleLeftMoveTime));
	}

	/// <summary>
	/// Destroys the whole GameObject, which triggers OnDestroy and its cleanup of the button
	/// clones.
	/// </summary>
	private void SelfDestroyFunction(){
		
		Destroy(this.gameObject);
	}
}
