/*
 * Fills one level entry in a list from a MissionEventManager.SubMissionInfo. It shows the stage
 * name from the string table, a colored marker for the level group, a blinking icon when the
 * player's data marks the level as new, stamina and round counts, and a cleared icon.
 * ShowLevelItem and ShowItem do the same work, the second taking an untyped object. Call
 * SetListIndex first, because the index goes into the object's name. name, missionColor, rank,
 * round, stamina and stateIcon are used without null checks.
 */
using UnityEngine;

public class LevelButton : MonoBehaviour
{
    /// <summary>
    /// This field hides the inherited Object.name, so renaming the entry goes through
    /// gameObject.name.
    /// </summary>
    public GameObject name;
    public GameObject missionColor;
    public GameObject rank;
    public GameObject round;
    public GameObject stamina;
    public GameObject stateIcon;
    public GameObject clearIcon;
    public GameObject animationObject;

    public UIButtonMessage uiBthMsg;

	// Use this for initialization
	void Start () 
    {
	   
	}

    void OnDestroy()
    {
        MRelease.ClearAllObjectPoint(this);
    }

    /// <summary>
    /// Stays 0 until SetListIndex is called.
    /// </summary>
    int m_ListIndex;
    void SetListIndex(int index){
        m_ListIndex = index;
    }

    MissionEventManager.SubMissionInfo m_SubMissionInfo;
    public MissionEventManager.SubMissionInfo SubMissionInfo
    {
        get{return m_SubMissionInfo;}
    }

    public void ShowLevelItem(MissionEventManager.SubMissionInfo info)
    {
        m_SubMissionInfo = info;

        string stageName = Game.StaticData.Instance.FindString(m_SubMissionInfo.runtimeLevel.m_Info.m_NameStringID);

        // Names the entry index_levelID, so index 3 and level ID 1205 give "3_1205".
        gameObject.name = m_ListIndex.ToString() + "_" + m_SubMissionInfo.runtimeLevel.m_Info.m_ID;

        ShowMissionColor(m_SubMissionInfo.levelGroupType);
        ShowStageName(stageName);
        bool state = UIPlayerManager.Instance.SelfData.IsNewLevel(m_SubMissionInfo.runtimeLevel.m_Info.m_ID);
        ShowStageState(state);
        ShowRank(UIPlayerManager.Instance.SelfData.GetLevelRank(m_SubMissionInfo.runtimeLevel.m_Info.m_ID));
        // Here stamina comes from the SubMissionInfo itself, while ShowItem reads it from the
        // level's info.
        ShowStamina(m_SubMissionInfo.staminaCost);
        ShowRound(m_SubMissionInfo.runtimeLevel.m_Info.m_Rounds.Count);
        ShowClearIcon(m_SubMissionInfo.levelClear);
    }

    void ShowItem(object obj)
    {
        // A value of any other type throws InvalidCastException at this cast.
        m_SubMissionInfo = (MissionEventManager.SubMissionInfo)obj;

        string stageName = Game.StaticData.Instance.FindString(m_SubMissionInfo.runtimeLevel.m_Info.m_NameStringID);

        gameObject.name = m_ListIndex.ToString() + "_" + m_SubMissionInfo.runtimeLevel.m_Info.m_ID;

        ShowMissionColor(m_SubMissionInfo.levelGroupType);
        ShowStageName(stageName);
        bool state = UIPlayerManager.Instance.SelfData.IsNewLevel(m_SubMissionInfo.runtimeLevel.m_Info.m_ID);
        ShowStageState(state);
        ShowRank(UIPlayerManager.Instance.SelfData.GetLevelRank(m_SubMissionInfo.runtimeLevel.m_Info.m_ID));
        ShowStamina(m_SubMissionInfo.runtimeLevel.m_Info.m_StaminaCost);
        ShowRound(m_SubMissionInfo.runtimeLevel.m_Info.m_Rounds.Count);
        ShowClearIcon(m_SubMissionInfo.levelClear);
    }

    void ShowStageName(string stageName)
    {
        UILabel nameL = name.GetComponent<UILabel>();
        nameL.text = stageName;
    }

    void ShowStageState(bool state)
    {
        if (state)
        {
            stateIcon.GetComponent<UISprite>().enabled = true;
            // An existing TweenColor is reused and retuned, so repeated calls do not stack tweens.
            TweenColor tw = stateIcon.GetComponent<TweenColor>();
            if (tw == null)
            {
                tw = stateIcon.AddComponent<TweenColor>();
            }
            tw.style = UITweener.Style.Loop;
            tw.method = UITweener.Method.EaseInOut;
            // The tween loops between the sprite's current color and the same color fully
            // transparent, which makes the icon blink. from is read at call time.
            tw.from = stateIcon.GetComponent<UISprite>().color;
            Color to = stateIcon.GetComponent<UISprite>().color;
            to.a = 0.0f;
            tw.to = to;
        }
        else
        {
            stateIcon.GetComponent<UISprite>().enabled = false; ;
        }
    }

    void ShowRank(int missionRank)
    {
        UISprite rankS = rank.GetComponent<UISprite>();
        // The rank sprite is hidden whatever rank is passed.
        rankS.enabled = false;
    }

    void ShowStamina(int staminaValue)
    {
        UILabel staminaL = stamina.GetComponent<UILabel>();
        // Shows the string-table prefix followed by the value, so 5 becomes that prefix plus "5".
        staminaL.text = Game.StaticData.Instance.FindString(535) + staminaValue.ToString();
    }

    void ShowRound(int roundValue)
    {
        UILabel roundL = round.GetComponent<UILabel>();
        roundL.text = Game.StaticData.Instance.FindString(536) + roundValue.ToString();
    }

    void ShowClearIcon(bool clearState)
    {
        // Only clearIcon may be left unassigned, and then nothing is shown.
        if (clearIcon != null)
        {
            if (clearState)
            {
                clearIcon.GetComponent<UISprite>().enabled = true;
            }
            else
            {
                clearIcon.GetComponent<UISprite>().enabled = false;
            }
        }
    }

    void ShowMissionColor(MissionEventManager.LevelGroupType levelGroupType)
    {
        UISprite misSprite = missionColor.GetComponent<UISprite>();

        // Any other group type leaves the sprite as it was.
        switch (levelGroupType)
        {
            case MissionEventManager.LevelGroupType.WarLevel:
                misSprite.spriteName = "4-1-p12";
                break;
            case MissionEventManager.LevelGroupType.EventLevel:
                misSprite.spriteName = "4-1-p13";
                break;
            case MissionEventManager.LevelGroupType.BonusLevel:
                misSprite.spriteName = "4-1-p10";
                break;
        }
    }
}
