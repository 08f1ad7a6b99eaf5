/*
 * Keeps the new-player tutorial state: five inspector lists of screen prefabs indexed by stage and
 * part, the stage and part last shown, and an in-memory table of parts already taught.
 * CreatTeachingScreen instantiates a prefab under a parent, remembers it as the current screen and
 * saves the stage and part in PlayerPrefs under the account string. RecoverRecordState later maps
 * a saved position back to a restart point, marks earlier parts as taught and reopens that screen.
 * The stage list is built lazily in Start, RecoverRecordState and CreatTeachingScreen, and it must
 * exist before GetNewPlayerTeachingScreen or EnterBattleRecord run. OnDestroy rewrites or removes
 * the saved keys depending on UIPlayerManager's NewPlayer flag.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 新手引导
/// </summary>
public class NewPlayerTeaching : MonoBehaviour 
{
    public List<GameObject> stage1;//第一关（铲除草坪）
    public List<GameObject> stage2;//第二关（房屋打包）
    public List<GameObject> stage3;//第三关（扫街）

    public List<GameObject> stage4;//第四关（队伍管理）
    public List<GameObject> stage5;//第五关（助战选择）
	
	/// <summary>
	/// Maps a stage index to a map from part index to true once that part is marked taught. A
	/// missing stage or part reads as not taught in CheckTeachingRecord.
	/// </summary>
	Dictionary<int, Dictionary<int, bool>> m_teachingRecord;//教学记录，记录没关没部分的教学情况

    /// <summary>
    /// Holds the stage lists in the order stage1 to stage5, so outer index 0 is stage1.
    /// CombinePlayerTeachingRef fills it.
    /// </summary>
    List<List<GameObject>> playerTeachingRefs;
    /// <summary>
    /// Last screen instance made by CreatTeachingScreen. It is used to refuse a second copy of the
    /// same stage and part, and DestoryCurrentTeaching destroys it.
    /// </summary>
    GameObject m_CurrentCreat;
    
    /// <summary>
    /// Stage and part of the last created or recorded screen. RecordStageIntoClient and OnDestroy
    /// write these values to PlayerPrefs.
    /// </summary>
    int m_CurrentStage;
    public int CurrentStage
    {
        get { return m_CurrentStage; }
    }
    int m_CurrentPart;
    public int CurrentPart
    {
        get { return m_CurrentPart; }
    }
		
	// Use this for initialization
    static NewPlayerTeaching instance;	
    public static NewPlayerTeaching Instance
    {
        get { return instance; }
        set { instance = value; }
    }
	void Start () 
    {
        // Keeps the tutorial object alive across scene loads, so its record and current screen
        // last until EndNewPlayerTeaching destroys it.
        DontDestroyOnLoad(gameObject);	
        instance = this;
        // RecoverRecordState or CreatTeachingScreen may build the list and record first. The null
        // checks stop Start from replacing them.
        if (playerTeachingRefs == null)
        {
            CombinePlayerTeachingRef();
        }

        if (m_teachingRecord == null)
        {
            m_teachingRecord = new Dictionary<int, Dictionary<int, bool>>();
        }          
	}
    /// <summary>
    /// Rebuilds the outer list from the five inspector lists. Their order here fixes each stage's
    /// index.
    /// </summary>
    void CombinePlayerTeachingRef()
    {
        playerTeachingRefs = new List<List<GameObject>>();
        playerTeachingRefs.Add(stage1);
        playerTeachingRefs.Add(stage2);
        playerTeachingRefs.Add(stage3);
        playerTeachingRefs.Add(stage4);
        playerTeachingRefs.Add(stage5);
    }
    /// <summary>
    /// Returns the prefab itself, not an instance. It returns null when stageIndex or partIndex is
    /// at or past the end of its list.
    /// </summary>
    public GameObject GetNewPlayerTeachingScreen(int stageIndex, int partIndex)
    {
        if (stageIndex < playerTeachingRefs.Count)
        {
            if (partIndex < playerTeachingRefs[stageIndex].Count)
            {
                return playerTeachingRefs[stageIndex][partIndex];
            }
            else
            {
                return null;
            }
        }
        else
        {
            return null;
        }
    }
    public GameObject CreatTeachingScreen(GameObject parent, int stageIndex, int partIndex)
    {
        // Refuses to make a duplicate while the screen for the same stage and part still exists,
        // and returns null. A destroyed GameObject compares equal to null, so the same pair can be
        // created again after DestoryCurrentTeaching.
        if(m_CurrentCreat!=null && stageIndex==m_CurrentStage  && partIndex==m_CurrentPart)
        {
            return null;
        }
        if (playerTeachingRefs == null)
        {
            CombinePlayerTeachingRef();
        }
        // Needs valid indexes and a non-null prefab entry. For example, if stage5 holds two items,
        // stage 4 accepts part 1 but returns null for part 2.
        if (stageIndex < playerTeachingRefs.Count && partIndex < playerTeachingRefs[stageIndex].Count&&playerTeachingRefs[stageIndex][partIndex]!=null)
        {
            // Instantiates the prefab as a child of parent. z is then forced to -400, while x and
            // y keep the prefab's local values.
            GameObject go = NGUITools.AddChild(parent, playerTeachingRefs[stageIndex][partIndex]);
            go.transform.localPosition = new Vector3(go.transform.localPosition.x, go.transform.localPosition.y, -400);

            // Current screen, stage and part change only on success. They are then saved so the
            // next session resumes from here.
            m_CurrentCreat = go;
            m_CurrentStage = stageIndex;
            m_CurrentPart = partIndex;
            RecordStageIntoClient();

            return go;
        }     
        return null;
    }
	/// <summary>
	/// Saves a stage and part without creating a screen, after the same bounds checks as
	/// CreatTeachingScreen. It needs the stage list to be built already.
	/// </summary>
	public void EnterBattleRecord(int stageIndex,int partIndex)	
	{
		if (stageIndex < playerTeachingRefs.Count && partIndex < playerTeachingRefs[stageIndex].Count)
        {
			m_CurrentStage = stageIndex;
            m_CurrentPart = partIndex;
            RecordStageIntoClient(); 	
		}
	}
	
    /// <summary>
    /// Reads whether a part was recorded as taught and returns false for an unknown stage or part.
    /// This table lives only in memory, and RecoverRecordState rebuilds it.
    /// </summary>
    public bool CheckTeachingRecord(int stageIndex,int partIndex)
    {
        Dictionary<int,bool> stageRecord;
        if (m_teachingRecord.TryGetValue(stageIndex, out stageRecord))
        {
            bool partRecord;
            if (stageRecord.TryGetValue(partIndex, out partRecord))
            {
                return partRecord;
            }
            else
            {
                return false;
            }
        }
		return false;
    }
    /// <summary>
    /// Marks a part taught and creates the stage's inner map on first use. Repeated calls just set
    /// true again.
    /// </summary>
    public void RecordTeachingPart(int stageIndex,int partIndex)
    {
        Dictionary<int, bool> stageRecord;
        if (m_teachingRecord.TryGetValue(stageIndex, out stageRecord))
        {
            if (stageRecord.ContainsKey(partIndex))
            {
                stageRecord[partIndex] = true;
            }
            else
            {
                stageRecord.Add(partIndex, true);
            }
        }
        else
        {
            stageRecord = new Dictionary<int,bool>();
            stageRecord.Add(partIndex, true);
            m_teachingRecord.Add(stageIndex, stageRecord);
        }
    }
    public GameObject GetCurrentCreat()
    {
        return m_CurrentCreat;
    }
    public void DestoryCurrentTeaching()
    {
        if (m_CurrentCreat != null)
        {
            GameObject.Destroy(m_CurrentCreat);
        }
    }
    /// <summary>
    /// Clears the NewPlayer flag before destroying this object, so OnDestroy takes the branch that
    /// deletes the saved keys.
    /// </summary>
    public void EndNewPlayerTeaching()//禁用教学
    {
        UIPlayerManager.Instance.NewPlayer = false;
        DestoryCurrentTeaching();

        GameObject.Destroy(gameObject);
    }

    /// <summary>
    /// 恢复新手引导记录状态
    /// </summary>
    /// <param name="stageIndex"></param>
    /// <param name="partIndex"></param>
    public void RecoverRecordState(int stageIndex,int partIndex)
    {
        if (playerTeachingRefs == null)
        {
            CombinePlayerTeachingRef();
        }

        if (m_teachingRecord == null)
        {
            m_teachingRecord = new Dictionary<int, Dictionary<int, bool>>();
        }

        // Maps the saved part to the part where that stage's guidance restarts. When the part
        // reaches a stage's end threshold, the position falls into the next stage's block at part
        // 0, which is why these are separate ifs.
        int tempstage = stageIndex;
        int temppart = partIndex;

        bool finishedGuide = false;
        if (tempstage == 0)//铲除
        {
            // Stage 0: parts 0-3 restart at 0. Part 4 becomes 3 with finishedGuide set, so no
            // screen is reopened. Part 9 or more moves to stage 1 part 0, and parts 5-8 are kept
            // as saved.
            if (temppart < 4)
            {
                temppart = 0;
            }
            else if (temppart == 4)
            {
                temppart = 3;
                finishedGuide = true;
            }
            else if (temppart >= 9)
            {
                tempstage = 1;
                temppart = 0;
            }
        }
        if (tempstage == 1)//打包
        {
            // Stage 1: parts 0-2 become 0 and 3 stays 3. Part 4 becomes 3 with finishedGuide set,
            // 7 or more moves to stage 2 part 0, and 5-6 are kept.
            if (temppart < 3)
            {
                temppart = 0;
            }
            else if (temppart < 4)
            {
                temppart = 3;
            }
            else if (temppart == 4)
            {
                temppart = 3;
                finishedGuide = true;
            }
            else if (temppart >= 7)
            {
                tempstage = 2;
                temppart = 0;
            }
        }

        if (tempstage == 2)//垃圾清理
        {
            // Stage 2: parts 0-4 become 0 and 5-6 become 5. Part 7 becomes 6 with finishedGuide
            // set, 10 or more moves to stage 3 part 0, and 8-9 are kept. Example: saved (0, 12)
            // becomes (1, 0), which is below 3 and so stays (1, 0).
            if (temppart < 5)
            {
                temppart = 0;
            }
            else if (temppart < 7)
            {
                temppart = 5;
            }
            else if (temppart == 7)
            {
                temppart = 6;
                finishedGuide = true;
            }
            else if (temppart >= 10)
            {
                tempstage = 3;
                temppart = 0;
            }
        }

        if (tempstage == 3)//队伍管理
        {
            // Stage 3: parts 0-1 restart at 0. Any later part ends the tutorial: the announcement
            // is shown, EndNewPlayerTeaching runs, and the method returns before any part is
            // recorded or any screen is made.
            if (temppart < 2)
            {
                temppart = 0;
            }
            else//结束新手引导
            {
                UIManager.Instance.ShowAnnouncement();
                if (UIPlayerManager.Instance.IsWithGR)
                {
                    EndNewPlayerTeaching();
                }
                else
                {
                    EndNewPlayerTeaching();
                }
                m_CurrentStage = tempstage;
                m_CurrentPart = temppart;
                return;
            }
        }

        m_CurrentStage = tempstage;
        m_CurrentPart = temppart;
        // Marks every part of each earlier stage as taught, then the parts before temppart in the
        // current stage. For example, (2, 5) records all of stages 0 and 1 plus parts 0-4 of stage
        // 2.
        for (int i = 0; i < tempstage; i++)
        {
            for (int j = 0; j < playerTeachingRefs[i].Count; j++)
            {
                RecordTeachingPart(i, j);
            }
        }
        for (int i = 0; i < temppart; i++)
        {
            RecordTeachingPart(tempstage, i);
        }

        // A screen is reopened when progress is past (0, 0), the stage's guidance was not marked
        // finished and the stage is not 4. The new screen gets StartTeaching with this object, and
        // a missing receiver raises no error.
        if (tempstage != 0 || temppart != 0)
        {
            if (!finishedGuide && tempstage != 4)
            {
                GameObject go = CreatCurrentStageTeaching(UIManager.Instance.teachingScreenPanel);
                if (go != null)
                {
                    go.SendMessage("StartTeaching", gameObject, SendMessageOptions.DontRequireReceiver);
                }
            }
        }
    }





    //教程记录
    public GameObject CreatCurrentStageTeaching(GameObject parent)
    {
        // Recreates the screen for the remembered stage and part, subject to CreatTeachingScreen's
        // duplicate check.
        return CreatTeachingScreen(parent, m_CurrentStage, m_CurrentPart);
    }

    void OnDestroy()
    {
        // While the player is still new, the four keys are rewritten with the latest stage, part
        // and player level so the next session resumes. Otherwise they are removed.
        if (UIPlayerManager.Instance.NewPlayer)
        {
            PlayerPrefs.DeleteKey(UIPlayerManager.Instance.AccountStr + "" + "NewPlayer");
            PlayerPrefs.DeleteKey(UIPlayerManager.Instance.AccountStr + "" + "NewPlayerLevel");
            PlayerPrefs.DeleteKey(UIPlayerManager.Instance.AccountStr + "" + "Stage");
            PlayerPrefs.DeleteKey(UIPlayerManager.Instance.AccountStr + "" + "Part");

            PlayerPrefs.SetInt(UIPlayerManager.Instance.AccountStr + "" + "NewPlayer", 1);
            PlayerPrefs.SetInt(UIPlayerManager.Instance.AccountStr + "" + "NewPlayerLevel", UIPlayerManager.Instance.SelfData.Level);
            PlayerPrefs.SetInt(UIPlayerManager.Instance.AccountStr + "" + "Stage", m_CurrentStage);
            PlayerPrefs.SetInt(UIPlayerManager.Instance.AccountStr + "" + "Part", m_CurrentPart);
        }
        else
        {
            PlayerPrefs.DeleteKey(UIPlayerManager.Instance.AccountStr + "" + "NewPlayer");
            PlayerPrefs.DeleteKey(UIPlayerManager.Instance.AccountStr + "" + "NewPlayerLevel");
            PlayerPrefs.DeleteKey(UIPlayerManager.Instance.AccountStr + "" + "Stage");
            PlayerPrefs.DeleteKey(UIPlayerManager.Instance.AccountStr + "" + "Part");
        }

        // The inspector lists are emptied. playerTeachingRefs holds these same list objects, so
        // its inner lists become empty too.
        stage1.Clear();
        stage2.Clear();
        stage3.Clear();
        stage4.Clear();
        stage5.Clear();

        MRelease.ClearAllObjectPoint(this);
    }
    /// <summary>
    /// Each key is the account string followed by a fixed suffix, so each account on a device keeps
    /// its own progress.
    /// </summary>
    public void RecordStageIntoClient()
    {
        PlayerPrefs.SetInt(UIPlayerManager.Instance.AccountStr + "" + "NewPlayer", 1);
        PlayerPrefs.SetInt(UIPlayerManager.Instance.AccountStr + "" + "NewPlayerLevel", UIPlayerManager.Instance.SelfData.Level);
        PlayerPrefs.SetInt(UIPlayerManager.Instance.AccountStr + "" + "Stage", m_CurrentStage);
        PlayerPrefs.SetInt(UIPlayerManager.Instance.AccountStr + "" + "Part", m_CurrentPart);
    }
    public void DeleteRecordFromClient()
    {
        PlayerPrefs.DeleteKey(UIPlayerManager.Instance.AccountStr + "" + "NewPlayer");
        PlayerPrefs.DeleteKey(UIPlayerManager.Instance.AccountStr + "" + "NewPlayerLevel");
        PlayerPrefs.DeleteKey(UIPlayerManager.Instance.AccountStr + "" + "Stage");
        PlayerPrefs.DeleteKey(UIPlayerManager.Instance.AccountStr + "" + "Part");
    }
}
