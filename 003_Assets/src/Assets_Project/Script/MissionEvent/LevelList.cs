using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Game;

// 關卡列表頁：列出一個關卡群組的各關卡（體力消耗含活動折扣、通關標記），點選關卡或返回群組列表
public class LevelList : MonoBehaviour
{
    public GameObject list;
    public GameObject levelButtonRef;
    public GameObject titleLabel;
    public GameObject titleShadow;
    public GameObject dragPanel;
    public UIAnimationControler uiAnimControler;

    public delegate void BackFunction();
    public BackFunction OnBackFunction;

    public delegate void LevelButtonClick(MissionEventManager.SubMissionInfo info);
    public LevelButtonClick OnLevelClickFunction;

    public delegate void ChangeMarqueeEvent(int stringID);
    public ChangeMarqueeEvent OnChangeMarqueeEvent;

    public delegate void CallBackDelegate();

    private List<GameObject> m_LevelItems = new List<GameObject>();

    private bool LevelBtnEnable = true;

    void Start()
    {
    }

    void OnDestroy()
    {
        int iCount = m_LevelItems == null ? 0 : m_LevelItems.Count;
        for (int i = 0; i < iCount; ++i)
        {
            Destroy(m_LevelItems[i]);
        }

        MRelease.ClearAllObjectPoint(this);
    }

    public void ShowSubMissionList(RuntimeLevelGroup levelGroup, ActivityInfo bonusInfo, MissionEventManager.LevelGroupType type)
    {
        m_LevelItems.Clear();
        list.GetComponent<ListManager>().ClearListItems();

        string groupName = StaticData.Instance.FindString(levelGroup.m_GroupInfo.m_NameStringID);
        titleLabel.GetComponent<UILabel>().text = groupName;
        titleShadow.GetComponent<UILabel>().text = groupName;

        if (this.OnChangeMarqueeEvent != null)
        {
            switch (type)
            {
                case MissionEventManager.LevelGroupType.EventLevel:
                    this.OnChangeMarqueeEvent(5);
                    break;
                case MissionEventManager.LevelGroupType.BonusLevel:
                    this.OnChangeMarqueeEvent(36);
                    break;
                default:
                    this.OnChangeMarqueeEvent(2);
                    break;
            }
        }

        for (int i = levelGroup.m_LevelList.Count - 1; i >= 0; i--)
        {
            RuntimeLevel level = levelGroup.m_LevelList[i];

            MissionEventManager.SubMissionInfo info = new MissionEventManager.SubMissionInfo();
            info.levelGroupType = type;
            info.runtimeLevel = level;
            info.levelClear = UIPlayerManager.Instance.IsLevelClear(level.m_Info.m_ID);
            info.staminaCost = level.m_Info.m_StaminaCost;
            if (bonusInfo != null && bonusInfo.m_Type == eActivityType.StaminaCost)
            {
                float rate = (float)(bonusInfo.m_Parameters[1] / 100f);
                float decrease = (float)(info.staminaCost * rate);
                info.staminaCost = System.Convert.ToInt32(System.Math.Round((double)decrease, System.MidpointRounding.AwayFromZero));
            }

            GameObject item = (GameObject)Instantiate(levelButtonRef);
            item.GetComponent<LevelButton>().ShowLevelItem(info);
            item.GetComponent<LevelButton>().uiBthMsg.target = this.gameObject;
            item.GetComponent<LevelButton>().uiBthMsg.functionName = "OnLevelButtonClick";
            item.name = (levelGroup.m_LevelList.Count - 1 - i).ToString();
            Destroy(item.GetComponent("UIPanel"));
            m_LevelItems.Add(item);
        }
        list.GetComponent<ListManager>().AddObjectsToList(m_LevelItems);

        this.dragPanel.transform.localPosition = Vector3.zero;
        Vector4 clipRange = this.dragPanel.GetComponent<UIPanel>().clipRange;
        clipRange.x = clipRange.y = 0.0f;
        this.dragPanel.GetComponent<UIPanel>().clipRange = clipRange;

        List<GameObject> objs = new List<GameObject>();
        for (int i = 0; i < m_LevelItems.Count; ++i)
        {
            objs.Add(m_LevelItems[i].GetComponent<LevelButton>().animationObject);
        }
        uiAnimControler.menuBtns = objs;
        uiAnimControler.PlayUIAnimation(true);
    }

    void OnLevelButtonClick(GameObject item)
    {
        if (LevelBtnEnable)
        {
            LevelBtnEnable = false;
            MissionEventManager.SubMissionInfo info = item.GetComponent<LevelButton>().SubMissionInfo;
            StartCoroutine(LevelSelectWork(info, UIAnimationControler.TitleLeftMoveTime));
        }
    }

    void OnBackButtonClick()
    {
        if (LevelBtnEnable)
        {
            LevelBtnEnable = false;
            StartCoroutine(PageLeaveFunction(UIAnimationControler.TitleLeftMoveTime, new CallBackDelegate(BackToLevelGroup)));
        }
    }

    void BackToLevelGroup()
    {
        if (OnBackFunction != null)
        {
            OnBackFunction();
        }
    }

    IEnumerator LevelSelectWork(MissionEventManager.SubMissionInfo info, float waitSec)
    {
        uiAnimControler.PlayUIAnimation(false);

        yield return new WaitForSeconds(waitSec);

        LevelBtnEnable = true;

        if (OnLevelClickFunction != null)
        {
            OnLevelClickFunction(info);
        }

        SelfDestroyFunction();
    }

    IEnumerator PageLeaveFunction(float waitSec, CallBackDelegate leaveFunction)
    {
        uiAnimControler.PlayUIAnimation(false);

        yield return new WaitForSeconds(waitSec);

        if (leaveFunction != null)
        {
            leaveFunction();
        }

        SelfDestroyFunction();
    }

    void OnDisable()
    {
        SelfDestroyFunction();
    }

    public void LeaveFunction()
    {
        StartCoroutine(PageLeaveFunction(UIAnimationControler.TitleLeftMoveTime, null));
    }

    private void SelfDestroyFunction()
    {
        Destroy(this.gameObject);
    }
}
