using System.Linq;
using Game;
using Game.Contact;
using GameServer;
using UnityEngine;
using Xunit;

// Friends, helpers and mail: the contact page and the mailbox of the other menu, and the
// helper list a mission opens, with other players known to the stand-in.
public class ContactMailTests : GameRun
{
    // another player, as its own client would make it on the stand-in; its session acts for it
    int NewPlayer(string name, out int session)
    {
        session = 0;
        m_Server.Game.Handle("login/login", "[\"0\",\"" + name + "\",\"\"]", ref session);
        m_Server.Game.Handle("player/createplayer", "{\"name\":\"" + name + "\",\"element\":1}", ref session);
        return m_Server.Game.FindAccount(name).Id;
    }

    static int SelfId
    {
        get { return int.Parse(UIPlayerManager.Instance.SelfData.AccountID); }
    }

    // the friend notification's way in (SendMessage ShowFriendPage) shows the friend requests; back leads to the contact page
    static void ShowContactPage()
    {
        GameObject.Find("SubWindows").SendMessage("ShowFriendPage");
        Tap("InviterPage/Back");
        WaitFor("ContactPage/Default");
    }

    // Search a player by id and invite him; an id nobody has finds no one.
    [Fact]
    public void APlayerFoundByIdIsInvited()
    {
        int amySession;
        int amy = NewPlayer("Amy", out amySession);
        ToMainScreen("Tom");
        ShowContactPage();

        Type("Search/Box/ID", "9999");
        Tap("Search/Box/OK");
        Shows("No player has this ID.", "Search/Fail/Message");
        Tap("Search/Fail/OK");

        Type("Search/Box/ID", "\b\b\b\b" + amy);
        Tap("Search/Box/OK");
        Shows("Amy", "Search/Found/Contact/Name");
        Shows("Lv1", "Search/Found/Contact/Level");
        Tap("Search/Found/Invite");

        Assert.True(Play(delegate { return m_Server.Game.FindAccount("Amy").Player.Inviters.Contains(SelfId); }, 300));
        Assert.Null(GameObject.Find("Search/Found"));
    }

    // The home page counts the new friend requests; the program opens them (SendMessage ShowFriendPage):
    // the player's own id and who asked;
    // accepting makes both friends; with a full friend list the request stays; refusing takes it away.
    [Fact]
    public void AFriendRequestIsAcceptedUnlessTheFriendListIsFullOrRefused()
    {
        int amySession, bobSession;
        NewPlayer("Amy", out amySession);
        NewPlayer("Bob", out bobSession);
        ToMainScreen("Tom");
        // the contacts synced as the player entered
        Assert.True(Play(delegate { return CGameContactManager.Instance.SortedInviterList != null; }, 300));
        string tom = UIPlayerManager.Instance.SelfData.AccountID;
        m_Server.Game.Handle("contact/invite", "{\"invitee\":\"" + tom + "\"}", ref amySession);
        m_Server.Game.Handle("contact/invite", "{\"invitee\":\"" + tom + "\"}", ref bobSession);
        CGameContactManager.Instance.SyncData();
        Shows("2", "SubWindows/Page7/Friends/Count");

        GameObject.Find("SubWindows").SendMessage("ShowFriendPage");
        Shows(tom, "InviterPage/InviteID");
        Shows("2", "InviterPage/Count");
        string first = WaitFor("InviterPage/DragPanel/List/Grid/0_0/Name").GetComponent<UILabel>().text;
        Tap("InviterPage/DragPanel/List/Grid/0_0/Add");
        Shows("New friend", "InviterPage/Result/Title");
        Assert.Contains(m_Server.Game.FindAccount(first).Id, Me().Friends);
        Assert.Contains(SelfId, m_Server.Game.FindAccount(first).Player.Friends);
        Shows("1", "InviterPage/Count");

        // ten friends fill a first-rank player's list
        for (int i = 0; i < 9; i++) Me().Friends.Add(100000 + i);
        Tap("InviterPage/Result/OK");
        Tap("InviterPage/DragPanel/List/Grid/0_0/Add");
        Shows("Friend list full", "InviterPage/Result/Title");
        Shows("Your friend list is full.", "InviterPage/Result/Description");
        Assert.Single(Me().Inviters);

        // refusing takes the request away
        Tap("InviterPage/Result/OK");
        Tap("InviterPage/DragPanel/List/Grid/0_0/Remove");
        Shows("Refuse this friend request?", "InviterPage/Confirm/Description");
        Tap("InviterPage/Confirm/OK");
        Shows("0", "InviterPage/Count");
        Assert.Empty(Me().Inviters);
        Assert.Equal(10, Me().Friends.Count);
    }

    // The friend list sorted in turn by element, attack, HP and recovery; a friend is deleted on both sides.
    [Fact]
    public void FriendsAreSortedAndDeleted()
    {
        int amySession, bobSession;
        int amy = NewPlayer("Amy", out amySession);
        int bob = NewPlayer("Bob", out bobSession);
        // Bob's cat is the fire starter (element 3, attack 30), Amy's the water one (element 2, attack 28)
        m_Server.Game.FindAccount("Bob").Player.Cards[0].InfoId = 5;
        ToMainScreen("Tom");
        foreach (string name in new string[] { "Amy", "Bob" })
        {
            Me().Friends.Add(m_Server.Game.FindAccount(name).Id);
            m_Server.Game.FindAccount(name).Player.Friends.Add(SelfId);
        }
        CGameContactManager.Instance.SyncData();
        Assert.True(Play(delegate { return CGameContactManager.Instance.SortedFriendList.Count == 2; }, 300));
        ShowContactPage();

        Tap("Default/FriendList");
        Shows("Element", "FriendPage/Sort/Label");
        Shows("2/10", "FriendPage/Count");
        Shows("Bob", "FriendPage/DragPanel/List/Grid/0_0/Name");
        Shows("Amy", "FriendPage/DragPanel/List/Grid/1_1/Name");
        Tap("FriendPage/Sort");
        Shows("Attack", "FriendPage/Sort/Label");
        Shows("Bob", "FriendPage/DragPanel/List/Grid/0_0/Name");
        Shows("30", "FriendPage/DragPanel/List/Grid/0_0/Value");
        Tap("FriendPage/Sort");
        Shows("HP", "FriendPage/Sort/Label");
        Shows("Amy", "FriendPage/DragPanel/List/Grid/0_0/Name");
        Tap("FriendPage/Sort");
        Shows("Recovery", "FriendPage/Sort/Label");
        // both recover 10: the element decides
        Shows("10", "FriendPage/DragPanel/List/Grid/1_1/Value");
        Shows("Amy", "FriendPage/DragPanel/List/Grid/1_1/Name");
        Tap("FriendPage/Sort");
        Shows("Element", "FriendPage/Sort/Label");
        Shows("Bob", "FriendPage/DragPanel/List/Grid/0_0/Name");
        Tap("FriendPage/Sort");

        Tap("FriendPage/DragPanel/List/Grid/0_0/Remove");
        Shows("Delete this friend?", "FriendPage/Confirm/Description");
        Tap("FriendPage/Confirm/OK");
        Shows("Friend deleted", "FriendPage/Result/Title");
        Assert.Equal(new int[] { amy }, Me().Friends.ToArray());
        Assert.Empty(m_Server.Game.FindAccount("Bob").Player.Friends);
        Shows("1/10", "FriendPage/Count");
    }

    // Past the tutorial, a level picked on the mission page opens the helper list: friends and other players,
    // with the friendship points each gives; the pick goes on to the team page with the helper.
    [Fact]
    public void AHelperIsPickedFromFriendsAndOtherPlayers()
    {
        int amySession, bobSession;
        int amy = NewPlayer("Amy", out amySession);
        NewPlayer("Bob", out bobSession);
        ToMainScreen("Tom");
        Me().Friends.Add(amy);
        NewPlayerTeaching.Instance.EndNewPlayerTeaching();

        BattleTests.PickFirstLevel();
        SupportList list = WaitFor("SupportList(Clone)").GetComponent<SupportList>();
        Assert.True(Play(delegate { return list.list.GetComponent<ListManager>().Items.Count == 2; }, 300));
        SupportButton[] buttons = list.GetComponentsInChildren<SupportButton>();
        SupportButton friend = buttons.Single(b => b.supportName.GetComponent<UILabel>().text == "Amy");
        SupportButton stranger = buttons.Single(b => b.supportName.GetComponent<UILabel>().text == "Bob");
        Assert.Equal("Friend", friend.supportType.GetComponent<UILabel>().text);
        Assert.Equal("Friendship +10", friend.supportPoint.GetComponent<UILabel>().text);
        Assert.Equal("Stranger", stranger.supportType.GetComponent<UILabel>().text);
        Assert.Equal("Friendship +5", stranger.supportPoint.GetComponent<UILabel>().text);

        friend.gameObject.SendMessage("OnClick");
        WaitFor("MissionMember(Clone)/Start");
        CContactInfo picked = (CContactInfo)typeof(MissionEventManager).GetField("m_SupportInfo", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(GameObject.Find("SubWindows/Page1").GetComponent<MissionEventManager>());
        Assert.Equal(amy.ToString(), picked.ContactID);
    }

    // In the battle: the picked helper (a stranger) fights beside the player's three cats with its leading card; once the
    // battle is won and the reward page closed, the player is asked to invite the helper, and the invitation reaches it.
    [Fact]
    public void AHelperFightsInTheBattleAndIsThenInvitedAsAFriend()
    {
        int bobSession;
        NewPlayer("Bob", out bobSession);
        ToMainScreen("Tom");
        WaitForTcpTeam("Tom");
        NewPlayerTeaching.Instance.EndNewPlayerTeaching();
        BattleTests.PickFirstLevel();
        Assert.True(Play(delegate { return GameObject.Find("SupportButton(Clone)") != null; }, 300));
        Tap("SupportButton(Clone)");
        Tap("MissionMember(Clone)/Start");
        Assert.True(Play(delegate { return Application.loadedLevelName == "BattleScene"; }, 600));
        BattleSceneLogic logic = GameObject.Find("BattleScene").GetComponent<BattleSceneLogic>();
        Assert.True(Play(delegate { return logic.GetBattleSystem() != null && logic.GetBattleSystem().GeneralEntities.Length == 4; }, 900));

        JewelBoard board = logic.GameLogic;
        Assert.True(Play(delegate { return board.grid != null && board.grid[0, 0] != null && board.grid[0, 0].GetComponent<DragibleJewel>().enabled; }, 900));
        for (int move = 0; move < 6 && BattleTests.MakeMatch(board); move++) { }
        Tap("GameResult(Clone)");
        // the player taps through the reward page's steps to its OK
        for (int tap = 0; tap < 10 && GameObject.Find("RewardPage(Clone)/okBtn") == null; tap++)
        {
            Tap("RewardPage(Clone)");
            Play(delegate { return false; }, 30);
        }
        Tap("RewardPage(Clone)/okBtn");
        Shows("Bob", "SupportInviter(Clone)/Helper/Name");
        Tap("SupportInviter(Clone)/Ask/Invite");
        Assert.True(Play(delegate { return m_Server.Game.FindAccount("Bob").Player.Inviters.Contains(SelfId); }, 300));
    }

    // The mailbox lists the mails; a mail is read and its attachment taken once; leaving for the home page deletes taken mails.
    [Fact]
    public void AMailIsReadItsAttachmentTakenOnceAndDeleted()
    {
        ToMainScreen("Tom");
        Me().Mails.Add(new WebGame.MailRec { Index = ++Me().MailIndex, Title = "Welcome", SendTime = WebGame.Now, Type = 3, Amount = 100 });
        Me().Mails.Add(new WebGame.MailRec { Index = ++Me().MailIndex, Title = "News", SendTime = WebGame.Now });

        GameObject.Find("SubWindows").SendMessage("ShowMailPage");
        Shows("2", "MailPage/Inbox/Count");
        GameObject welcome = WaitFor("MailPage/Inbox/DragPanel/List/Grid/1_1");
        Shows("Welcome", "MailPage/Inbox/DragPanel/List/Grid/1_1/Title");
        Shows("System", "MailPage/Inbox/DragPanel/List/Grid/1_1/Sender");

        Tap("MailPage/Inbox/DragPanel/List/Grid/1_1/Read");
        Shows("Welcome", "MailPage/Content/Title");
        Assert.True(Me().Mails[0].Readed);
        Tap("MailPage/Content/Take");
        Shows("1100", "PlayerStatus/SilverCoin");
        Assert.Equal(1100, Me().SilverCoin);
        Assert.True(Me().Mails[0].AttachmentGot);

        // taken already: the stand-in refuses a second time and nothing more is credited
        Tap("MailPage/Inbox/DragPanel/List/Grid/1_1/Read");
        Tap("MailPage/Content/Take");
        Assert.True(Play(delegate { return m_Server.Received.Count(a => a == "mail/getattachment") == 2; }, 300));
        Play(delegate { return false; }, 30);
        Shows("1100", "PlayerStatus/SilverCoin");

        Tap("MailPage/Back");
        WaitFor("SubWindows/Page7/Mail");
        Assert.Null(GameObject.Find("MailPage"));
        Assert.True(Play(delegate { return Me().Mails.Count == 1; }, 300));
        Assert.Equal("News", Me().Mails[0].Title);
    }
}
