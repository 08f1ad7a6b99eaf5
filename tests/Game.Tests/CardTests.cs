using System;
using System.Collections.Generic;
using System.Linq;
using Game;
using GameServer;
using UnityEngine;
using Xunit;

// Cards: the player's cards loaded at login, on the card page (SubWindows/Page2) as the example builds it.
public class CardTests : GameRun
{
    // A guest with the starter cat (331) in the team and more cats (card info ids) in the box, logged in again so the
    // client loads them, and past the tutorial (as LoginManager.DeleteNewPlayerTeaching leaves it).
    void ToMainScreenWithCards(string name, params int[] infoIds)
    {
        ToMainScreenAs(name, delegate(WebGame.Player player) { foreach (int id in infoIds) WebGame.NewCard(player, id); });
    }

    // a player whose box holds the chosen starter only (a new player's team also has the other two starters)
    void ToMainScreenAs(string name, Action<WebGame.Player> change)
    {
        ToMainScreen(name);
        foreach (WebGame.CardRec other in Me().Cards.GetRange(1, 2)) Me().CardRecords.Remove(other.InfoId);
        Me().Cards.RemoveRange(1, 2);
        Me().CardGroup.RemoveRange(1, 2);
        change(Me());
        LogInAgain();
        UIPlayerManager.Instance.NewPlayer = false;
    }

    // The card page opens on its menu (the main menu's card tab; UIManager.ShowTrainPage/ShowSellingPage open it so too).
    static void OpenCardMenu()
    {
        UIManager.Instance.subWindows.ShowPageDirectly(1);
        WaitFor("CardMenu(Clone)");
    }

    // a tap on a card of a grid is NGUI's press and release
    static void TapCard(string path)
    {
        GameObject card = WaitFor(path);
        Play(delegate { return false; }, 3);
        card.SendMessage("OnPress", true);
        card.SendMessage("OnPress", false);
    }

    // The card menu leads to the sale page; the grid shows the team card first and disabled,
    // a picked card is sold after the confirmation and the page shows the box as the answer left it.
    [Fact]
    public void ACardIsSoldFromTheCardMenu()
    {
        ToMainScreenWithCards("Sam", 331);
        OpenCardMenu();
        Tap("CardMenu(Clone)/Sale");

        Shows("2/" + UIPlayerManager.Instance.SelfData.MaxCardCapacity, "SaleSelect(Clone)/Value2");
        Shows("1/1", "SaleSelect(Clone)/PageCount");
        TapCard("SaleSelect(Clone)/Content/Frame/Cards/Page0/0");
        Shows("0/10", "SaleSelect(Clone)/Value1");
        TapCard("SaleSelect(Clone)/Content/Frame/Cards/Page0/1");
        Shows("1/10", "SaleSelect(Clone)/Value1");
        Shows("50", "SaleSelect(Clone)/Value0");
        Tap("SaleSelect(Clone)/OK");
        Tap("SellingInfo(Clone)/Board/OK");

        Shows("1/" + UIPlayerManager.Instance.SelfData.MaxCardCapacity, "SaleSelect(Clone)/Value2");
        Assert.Contains("card/soldCard", m_Server.Received);
        Assert.Single(Me().Cards);
        Shows("1050", "PlayerStatus/SilverCoin");
    }

    // The team page shows the team's leading value; editing it picks a second cat and the server keeps the new team.
    // The team the TCP game stage sends on log-in has its five places, as the web answer's.
    [Fact]
    public void TheTeamIsEditedInTheCardGrid()
    {
        ToMainScreenWithCards("Ann", 5);
        WaitForTcpTeam("Ann");
        OpenCardMenu();
        Tap("CardMenu(Clone)/Group");
        int starter = StaticData.Instance.FindCardInfo(331).m_LeadingValue, max = UIPlayerManager.Instance.SelfData.MaxLeadingValue;
        Shows(starter + "/" + max, "CardGroupInfo(Clone)/Leading");
        Tap("CardGroupInfo(Clone)/Edit");
        TapCard("TeamSelect(Clone)/Content/Frame/Cards/Page0/1");
        Tap("TeamSelect(Clone)/OK");

        Shows(starter + StaticData.Instance.FindCardInfo(5).m_LeadingValue + "/" + max, "CardGroupInfo(Clone)/Leading");
        Assert.Contains("player/cardformgroup", m_Server.Received);
        Assert.Equal(2, Me().CardGroup.FindAll(id => id != "").Count);
    }

    // The warehouse lists the cards; a picked card's detail page marks it valuable, and leaving the
    // page sends the changed marks.
    [Fact]
    public void AWarehouseCardIsMarkedValuable()
    {
        ToMainScreenWithCards("Eve");
        OpenCardMenu();
        Tap("CardMenu(Clone)/Space");
        Shows("1/1", "CardSelect(Clone)/PageCount");
        TapCard("CardSelect(Clone)/Content/Frame/Cards/Page0/0");
        Shows("Water Kitty", "CardDetail(Clone)/Name");
        Tap("CardDetail(Clone)/Buttons/OK");
        Tap("CardSelect(Clone)/Back");

        WaitFor("CardMenu(Clone)");
        Assert.True(Play(delegate { return Me().Cards[0].Valuable; }, 300));
        Assert.True(UIPlayerManager.Instance.CardList[0].Valuable);
    }

    // A card picked on the training page is fed two materials; the stand-in levels it up and the page shows
    // the new level, the silver paid and the box without the materials.
    [Fact]
    public void ACardIsTrainedWithMaterials()
    {
        ToMainScreenWithCards("Max", 5, 405);
        OpenCardMenu();
        Tap("CardMenu(Clone)/Training");
        TapCard("CardSelect(Clone)/Content/Frame/Cards/Page0/0");
        Tap("CardDetail(Clone)/Buttons/Training");
        Shows("1", "TrainingInfo(Clone)/LV");
        Tap("TrainingInfo(Clone)/Materials");
        TapCard("MaterialSelect(Clone)/Content/Frame/Cards/Page0/1");
        TapCard("MaterialSelect(Clone)/Content/Frame/Cards/Page0/2");
        Shows("200", "MaterialSelect(Clone)/Value0");
        Tap("MaterialSelect(Clone)/OK");
        Shows("2(+1)", "TrainingInfo(Clone)/LV");
        Tap("TrainingInfo(Clone)/Train");

        Shows("2", "TrainingInfo(Clone)/LV");
        Shows("800", "PlayerStatus/SilverCoin");
        Assert.Contains("card/feedCard", m_Server.Received);
        Assert.Equal(1, UIPlayerManager.Instance.CardList.Count);
        Assert.Equal(2, UIPlayerManager.Instance.CardList[0].Level);
    }

    // A full card box (51 cats in 50 places), as the cat house shows it: buying places takes gold and widens
    // the box; selling leads to the sale page, three pages of 20 cards.
    [Fact]
    public void TheFullCardBoxSellsPlaces()
    {
        ToMainScreenWithCards("Kim", Enumerable.Repeat(405, 50).ToArray());
        GameObject box = NGUITools.AddChild(UIManager.Instance.gameObject, (GameObject)Resources.Load("Example/WarehouseNotEnough"));
        box.GetComponent<WarehouseNotEnough>().SellingCardWork = UIManager.Instance.ShowSellingPage;
        box.GetComponent<WarehouseNotEnough>().ShowWarehouseNotEnough();
        Shows("You have 1 cards more than your card box holds.", "WarehouseNotEnough(Clone)/Menu/Info");
        Tap("WarehouseNotEnough(Clone)/Menu/AddWarehouse");
        Shows("Pay 1 gold for 5 more card spaces?", "MessageBox(Clone)/Information");
        Tap("MessageBox(Clone)/OKButton");

        Shows("9", "PlayerStatus/Gold");
        Assert.Equal(55, UIPlayerManager.Instance.SelfData.MaxCardCapacity);
        Assert.Contains("player/purchaseProduct", m_Server.Received);

        box = NGUITools.AddChild(UIManager.Instance.gameObject, (GameObject)Resources.Load("Example/WarehouseNotEnough"));
        box.GetComponent<WarehouseNotEnough>().SellingCardWork = UIManager.Instance.ShowSellingPage;
        box.GetComponent<WarehouseNotEnough>().ShowWarehouseNotEnough();
        Tap("WarehouseNotEnough(Clone)/Menu/SellingCard");
        Shows("51/55", "SaleSelect(Clone)/Value2");
        Shows("1/3", "SaleSelect(Clone)/PageCount");
        SettledGrid("SaleSelect(Clone)");
        Tap("SaleSelect(Clone)/Next");
        Shows("2/3", "SaleSelect(Clone)/PageCount");
    }

    // A long press on a card of a grid shows its details; back closes them.
    [Fact]
    public void ALongPressShowsTheCardsDetails()
    {
        ToMainScreenWithCards("Joe");
        OpenCardMenu();
        Tap("CardMenu(Clone)/Sale");
        GameObject card = WaitFor("SaleSelect(Clone)/Content/Frame/Cards/Page0/0");
        Play(delegate { return false; }, 3);
        card.SendMessage("OnPress", true);
        WaitFor("SaleSelect(Clone)/CardInformation(Clone)");
        card.SendMessage("OnPress", false);

        Shows("Water Kitty", "CardInformation(Clone)/Name");
        Shows("110", "CardInformation(Clone)/HP");
        Shows("Lv1", "CardInformation(Clone)/LV");
        Shows("Max LV20", "CardInformation(Clone)/MaxLV");
        Tap("CardInformation(Clone)/Back");
        Assert.True(Play(delegate { return GameObject.Find("CardInformation(Clone)") == null; }, 300));
        Assert.NotNull(GameObject.Find("SaleSelect(Clone)"));
    }

    // The album, as the other menu opens it, lists every cat of the card table; the ones never owned are
    // greyed out and take no tap, a tap on an owned one shows its details.
    [Fact]
    public void TheAlbumGreysOutCatsNeverOwned()
    {
        ToMainScreenWithCards("Liz", 5);
        GameObject album = NGUITools.AddChild(UIManager.Instance.subWindows.gameObject, (GameObject)Resources.Load("Example/Illustrations"));
        album.GetComponent<IllustrationCardPage>().ShowIllustrationCardPage();

        Shows("1/1", "Illustrations(Clone)/PageCount");
        GameObject[] cells = album.GetComponent<IllustrationCardPage>().target.GetComponentInChildren<UICardPage>().Items;
        Assert.Equal(StaticData.Instance.GetNoSortCardInfoID().Count, cells.Length);
        GameObject wood = Array.Find(cells, c => c.GetComponent<CardStaterButton>().ItemCardInfo.m_ID == 405);
        GameObject fire = Array.Find(cells, c => c.GetComponent<CardStaterButton>().ItemCardInfo.m_ID == 5);
        Assert.Equal(new Color(0.2f, 0.2f, 0.2f, 1f), wood.transform.Find("Head").GetComponent<UISprite>().color);
        TapCard("Illustrations(Clone)/Content/Frame/Cards/Page0/" + wood.name);
        Play(delegate { return false; }, 30);
        Assert.Null(GameObject.Find("CardInformation(Clone)"));
        TapCard("Illustrations(Clone)/Content/Frame/Cards/Page0/" + fire.name);
        Shows("Fire Kitty", "CardInformation(Clone)/Name");
    }

    // The water kitty at its max level ranks up with a fire kitty for 500 silver: the stand-in turns it into
    // the great water kitty, the material leaves the box; the rank-up effect, the new card and its details follow.
    [Fact]
    public void AMaxLevelCardRanksUpWithItsMaterial()
    {
        ToMainScreenAs("Ned", delegate(WebGame.Player player) { player.Cards[0].Level = 20; WebGame.NewCard(player, 5); });
        OpenCardMenu();
        Tap("CardMenu(Clone)/RankUp");
        TapCard("CardSelect(Clone)/Content/Frame/Cards/Page0/0");
        Tap("CardDetail(Clone)/Buttons/RankUp");
        Shows("Own 1", "RankUpInfo(Clone)/Material0/Label");
        Shows("500", "RankUpInfo(Clone)/Charge");
        Tap("RankUpInfo(Clone)/RankUp");

        Shows("500", "PlayerStatus/SilverCoin");
        Assert.Contains("card/rankupCard", m_Server.Received);
        Assert.Equal(332, UIPlayerManager.Instance.CardList.Single().InfoID);
        Assert.Equal(332, Me().Cards.Single().InfoId);
        Shows("Great Water Kitty", "CardReveal(Clone)/Name");
        Tap("CardReveal(Clone)/Back");
        Shows("Great Water Kitty", "CardInformation(Clone)/Name");
    }

    // The rank-up checks: a missing material shuts the rank-up button until it is bought with gold; a card
    // below its max level is refused with a box, and nothing is sent.
    [Fact]
    public void RankUpNeedsItsMaterialsAndTheMaxLevel()
    {
        ToMainScreenWithCards("Ida");
        OpenCardMenu();
        Tap("CardMenu(Clone)/RankUp");
        TapCard("CardSelect(Clone)/Content/Frame/Cards/Page0/0");
        Tap("CardDetail(Clone)/Buttons/RankUp");
        Shows("     Missing", "RankUpInfo(Clone)/Material0/Label");
        Assert.False(GameObject.Find("RankUpInfo(Clone)/RankUp").GetComponent<BoxCollider>().enabled);

        Tap("RankUpInfo(Clone)/Buy");
        Tap("BuyMaterials(Clone)/Board/OK");
        Shows("Own 1", "RankUpInfo(Clone)/Material0/Label");
        Shows("7", "PlayerStatus/Gold");
        Assert.True(GameObject.Find("RankUpInfo(Clone)/RankUp").GetComponent<BoxCollider>().enabled);

        Tap("RankUpInfo(Clone)/RankUp");
        Shows("Level too low", "RankUpInfo(Clone)/MessageBox(Clone)/Title");
        Assert.DoesNotContain("card/rankupCard", m_Server.Received);
    }

    // The sort button steps through the sort orders; the team card stays first, the others follow
    // by element (water, fire, wood), then by attack.
    [Fact]
    public void TheSortButtonReordersTheGrid()
    {
        ToMainScreenWithCards("Ali", 405, 5);
        OpenCardMenu();
        Tap("CardMenu(Clone)/Sale");
        Shows("New", "SaleSelect(Clone)/Sort/Label");
        Tap("SaleSelect(Clone)/Sort");
        Shows("Element", "SaleSelect(Clone)/Sort/Label");
        Assert.Equal(new[] { 331, 5, 405 }, ShownCards("SaleSelect(Clone)"));
        Tap("SaleSelect(Clone)/Sort");
        Shows("Attack", "SaleSelect(Clone)/Sort/Label");
        Assert.Equal(new[] { 331, 405, 5 }, ShownCards("SaleSelect(Clone)"));
    }

    // the page's grid once its pages have slid into place
    static UICardPageManager SettledGrid(string page)
    {
        UICardPageManager grid = GameObject.Find(page).GetComponent<SelectCardPage>().target;
        Play(delegate { return !grid.bTween; }, 300);
        return grid;
    }

    static int[] ShownCards(string page)
    {
        UICardPage cards = SettledGrid(page).GetComponentsInChildren<UICardPage>().First(p => p.FunctionEnable);
        // the page shows its first cards while the rest of its cells are still being made (UICardPage.CreateByTime)
        return cards.Items.Select(c => c.GetComponent<CardStaterButton>().ItemInfo).Where(i => i != null).Select(i => i.card.InfoID).ToArray();
    }

    // The silver check: feeding costs 100 silver a material at level 1; with 50 silver the box says so and
    // nothing is sent.
    [Fact]
    public void TrainingNeedsEnoughSilver()
    {
        ToMainScreenAs("Pia", delegate(WebGame.Player player) { player.SilverCoin = 50; WebGame.NewCard(player, 5); });
        OpenCardMenu();
        Tap("CardMenu(Clone)/Training");
        TapCard("CardSelect(Clone)/Content/Frame/Cards/Page0/0");
        Tap("CardDetail(Clone)/Buttons/Training");
        Tap("TrainingInfo(Clone)/Materials");
        TapCard("MaterialSelect(Clone)/Content/Frame/Cards/Page0/1");
        Tap("MaterialSelect(Clone)/OK");
        Shows("100", "TrainingInfo(Clone)/Charge");
        Tap("TrainingInfo(Clone)/Train");

        Shows("Not enough silver.", "TrainingInfo(Clone)/MessageBox(Clone)/Warning");
        Assert.DoesNotContain("card/feedCard", m_Server.Received);
    }
}
