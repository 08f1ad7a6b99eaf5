using System.Collections.Generic;
using Game;
using UnityEngine;
using Xunit;

// Missions, battle and tutorial: a player on the main screen picks a mission, enters a level and fights.
public class BattleTests : GameRun
{
    // The mission tab (MenuLabel1) closes the home page first, which is the home area's (CatHousePage); its page switch then shows Page1.
    static void OpenMissionPage()
    {
        GameObject.Find("SubWindows").GetComponent<SubWindowManager>().ShowPage(0);
    }

    [Fact]
    public void TheMissionTabListsTheLevelGroups()
    {
        ToMainScreen("Tom");
        OpenMissionPage();
        Tap("LevelGroupList(Clone)/DragPanel/List/Grid/0");
        Tap("LevelList(Clone)/DragPanel/List/Grid/0");
        Tap("MissionMember(Clone)/Start");
        Assert.True(Play(delegate { return Application.loadedLevelName == "BattleScene"; }, 600));
        Play(delegate { return false; }, 300);
    }
}
