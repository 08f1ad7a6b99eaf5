/*
 * Debug command console. ShowCommonBox toggles the input box, and OnOK runs the typed text. A
 * single word matches a local cheat: leave the current combat level, open every level, or add
 * every card. Any text with spaces goes to the server as split tokens.
 */
using UnityEngine;
using System.Collections;
using Game;
using System.Collections.Generic;
public class CommandBox : MonoBehaviour {
    public GameObject box;
    public UIInput input;

    /// <summary>
    /// Tracks visibility so ShowCommonBox can flip it; false matches the box being hidden in Start.
    /// </summary>
    private bool _boxShow;

	// Use this for initialization
	void Start () {
        NGUITools.SetActive(box, false);
	}

    void OnDestroy()
    {
        MRelease.ClearAllObjectPoint(this);
    }

    public void ShowCommonBox()
    {
        if (_boxShow == true)
        {
            NGUITools.SetActive(box, false);
            _boxShow = false;
        }
        else
        {
            NGUITools.SetActive(box, true);
            _boxShow = true;
        }
    }

    public void OnOK()
    {
        string cmd = input.text;
        // Splitting on single spaces means "a  b" yields an empty middle token, and an unmatched
        // single word does nothing.
        string[] msg = cmd.Split(new char[] { ' ' });
        if (msg.Length == 1)
        {
            if (msg[0] == "leavelevel" && UIPlayerManager.Instance.CombatLevel != null)
            {
                // Leaves the level using the ID of its first round.
                Game.LevelInfo levelInfo = Game.StaticData.Instance.FindLevelInfo(UIPlayerManager.Instance.CombatLevel.m_InfoID);
                ServerAssist.Instance.SendLeaveLevelMsg(levelInfo.m_ID, levelInfo.m_Rounds[0].m_ID);
            }
            else if (msg[0] == "openlevelall")
            {
                if (UIPlayerManager.Instance.SelfData != null && StaticData.Instance != null)
                {
                    List<LevelInfo> allLevelInfoList = new List<LevelInfo>();
                    foreach (LevelInfo levelInfo in Game.StaticData.Instance.LevelInfos.Values)
                    {
                        allLevelInfoList.Add(levelInfo);
                    }

                    // Levels are opened one after another by a coroutine, starting at index 0.
                    StartCoroutine(StartOpenAllLevelRecord(0, allLevelInfoList));
                }
            }
            else if(msg[0] == "addallcard" && UIPlayerManager.Instance.SelfData != null && StaticData.Instance != null)
            {
				//get server function helper
				CheatFunction.Instance.AddAllCardsFromTable();
            }
        }
        else
        {
            ServerAssist.Instance.SendCmdMsg(msg);
        }
    }

    /// <summary>
    /// Handles one level per call. It tops up stamina when below 10, enters the level, then leaves
    /// with round 1, waiting 3 seconds after each message. It then starts a new coroutine for the
    /// next index, so 4 levels take at least 24 seconds.
    /// </summary>
    private IEnumerator StartOpenAllLevelRecord(int levelIndex, List<LevelInfo> levelInfoList)
    {
        if (levelIndex < levelInfoList.Count)
        {
            //if player stamina is not enough, give him some
            if (UIPlayerManager.Instance.SelfData.Stamina < 10)
            {
                ServerAssist.Instance.SendPurchaseProductMsg(Game.eProductType.RecoverAllStamina);
                yield return new WaitForSeconds(3.0f);
            }

            ServerAssist.Instance.SendEnterLevelMsg(levelInfoList[levelIndex].m_ID, string.Empty);
            yield return new WaitForSeconds(3.0f);
            ServerAssist.Instance.SendLeaveLevelMsg(levelInfoList[levelIndex].m_ID, 1);
            yield return new WaitForSeconds(3.0f);

            Debug.Log("Level :" + levelInfoList[levelIndex].m_ID.ToString() + "was opened");

            levelIndex++;
            StartCoroutine(StartOpenAllLevelRecord(levelIndex, levelInfoList));
        }
        else
        {
            Debug.Log("All Level was opened");
        }
    }
}
