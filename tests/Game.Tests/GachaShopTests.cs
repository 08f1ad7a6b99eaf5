using System.Collections.Generic;
using GameServer;
using UnityEngine;
using Xunit;

// The gacha page and the shop page that the main menu opens, from a new guest's main screen.
public class GachaShopTests : GameRun
{
    static readonly Dictionary<int, string> s_CatNames = new Dictionary<int, string> { { 5, "Fire Kitty" }, { 331, "Water Kitty" }, { 405, "Wood Kitty" } };

    int Sent(string action)
    {
        return m_Server.Received.FindAll(delegate(string a) { return a == action; }).Count;
    }


    // The gold gacha shows price and balance, buys one card, the capsule opens, the card is revealed and its
    // information follows.
    [Fact]
    public void TheGoldGachaBuysACardThatTheCapsuleReveals()
    {
        ToMainScreen("Tom");
        TapTab("MenuLabel3");
        Tap("GachaMenu(Clone)/Gold");
        Shows("Your gold: 10", "BuyGacha(Clone)/Value");
        Shows("Draw 1 for 5 gold", "BuyGacha(Clone)/BuyOne/Label");

        Tap("BuyGacha(Clone)/BuyOne");
        Tap("BuyGacha(Clone)/Carton/Capsule3(Clone)");

        WebGame.CardRec card = Me().Cards[Me().Cards.Count - 1];
        Shows(s_CatNames[card.InfoId], "CardReveal(Clone)/Name");
        Shows("5", "PlayerStatus/Gold");
        Assert.Equal(5, Me().GoldCoin);
        Assert.Equal(4, Me().Cards.Count);
        // back from the reveal: the new card's information
        Tap("CardReveal(Clone)/Back");
        Shows(s_CatNames[card.InfoId], "CardInformation(Clone)/Name");
        Assert.EndsWith(" turns", GameObject.Find("CardInformation(Clone)/SkillCD").GetComponent<UILabel>().text);
    }

    // Gold short of ten draws stops the buy with a box whose OK opens the shop's gold packs; friendship points
    // short of one draw stop it too; a full card box shows the card-box page; the friendship gacha draws once the player
    // has the points.
    [Fact]
    public void AGachaNeedsItsPriceAndRoomInTheCardBox()
    {
        ToMainScreen("Tom");
        TapTab("MenuLabel3");
        Tap("GachaMenu(Clone)/Gold");
        Tap("BuyGacha(Clone)/BuyMulti");
        Shows("It costs 50 gold.\nYour gold: 10", "BuyGacha(Clone)/MessageBox(Clone)/Information");
        Tap("BuyGacha(Clone)/MessageBox(Clone)/OKButton");
        Shows("6", "BuyGoldList(Clone)/Grid/GoldButton(Clone)/Gold");
        TapTab("MenuLabel3");
        Tap("GachaMenu(Clone)/FriendShip");
        Shows("Friendship points: 0 / 10000", "BuyGacha(Clone)/Value");
        Tap("BuyGacha(Clone)/BuyOne");
        Shows("It costs 200 points.\nYou have 0 of 10000", "BuyGacha(Clone)/MessageBox(Clone)/Information");
        Assert.Equal(0, Sent("card/getGacha"));

        Me().FriendshipValue = 200;
        for (int i = 0; i < 48; i++) WebGame.NewCard(Me(), 5);
        LogInAgain();
        TapTab("MenuLabel3");
        Shows("Card box full", "WarehouseNotEnough(Clone)/Menu/Title");
        Shows("You have 1 cards more than your card box holds.", "WarehouseNotEnough(Clone)/Menu/Info");

        Me().Cards.RemoveRange(3, 48);
        LogInAgain();
        TapTab("MenuLabel3");
        Tap("GachaMenu(Clone)/FriendShip");
        Tap("BuyGacha(Clone)/BuyOne");
        Tap("BuyGacha(Clone)/Carton/Capsule1(Clone)");
        Shows(s_CatNames[Me().Cards[3].InfoId], "CardReveal(Clone)/Name");
        Assert.Equal(0, Me().FriendshipValue);
    }

    // Ten gold draws (eleven cards) come in the capsule and turn up as eleven cards.
    [Fact]
    public void ElevenGoldCardsTurnUpTogether()
    {
        ToMainScreen("Tom");
        Me().GoldCoin = 50;
        LogInAgain();
        TapTab("MenuLabel3");
        Tap("GachaMenu(Clone)/Gold");
        Tap("BuyGacha(Clone)/BuyMulti");
        Tap("BuyGacha(Clone)/Carton/Capsule3(Clone)");

        GameObject cards = WaitFor("GachaAnimation2D(Clone)");
        Assert.True(Play(delegate { return cards.GetComponentsInChildren<UITexture>().Length == 11 && System.Array.TrueForAll(cards.GetComponentsInChildren<UITexture>(), t => t.enabled); }, 300));
        Assert.Equal(14, Me().Cards.Count);
        Assert.Equal(0, Me().GoldCoin);
        Shows("0", "PlayerStatus/Gold");
    }

    // The friendship gacha's own page: the price page tells the points owned and charged; with too few, OK goes and
    // the warning shows; with enough, OK draws, the card turns up in the 2D animation and a tap leads back to its menu.
    [Fact]
    public void TheFriendshipGachaPageDrawsForPoints()
    {
        ToMainScreen("Tom");
        TapTab("MenuLabel3");
        Tap("Page3/Friendship");
        Tap("FriendshipGacha/Menu/BuyOne");
        Shows("0", "FriendshipGacha/Price/Own");
        Shows("200", "FriendshipGacha/Price/Charge");
        Assert.NotNull(GameObject.Find("FriendshipGacha/Price/Warning"));
        Assert.Null(GameObject.Find("FriendshipGacha/Price/OK"));

        Me().FriendshipValue = 200;
        LogInAgain();
        TapTab("MenuLabel3");
        Tap("Page3/Friendship");
        Tap("FriendshipGacha/Menu/BuyOne");
        Shows("200", "FriendshipGacha/Price/Own");
        Tap("FriendshipGacha/Price/OK");
        GameObject cards = WaitFor("FriendshipGacha/Animation/GachaAnimation2D(Clone)");
        Assert.True(Play(delegate { return cards.GetComponentInChildren<UITexture>().enabled; }, 300));
        Assert.Equal(4, Me().Cards.Count);
        Assert.Equal(0, Me().FriendshipValue);
        Tap("FriendshipGacha/Animation/GachaAnimation2D(Clone)");
        WaitFor("FriendshipGacha/Menu/BuyOne");
    }

    // With stamina spent, a tap on the status bar's stamina opens the stamina popup, whose OK recovers it for gold
    // and closes it; short of gold, its OK leads to the shop's gold packs instead.
    [Fact]
    public void TheStaminaPopupRecoversStaminaOrLeadsToTheGoldPacks()
    {
        ToMainScreen("Tom");
        Me().Stamina = 0;
        LogInAgain();
        Tap("PlayerStatus/StaminaCount");
        Shows("Not enough stamina", "StaminaNotEnough/Recover/Title");
        Tap("StaminaNotEnough/Recover/OK");
        Shows("20/20", "PlayerStatus/StaminaCount");
        Assert.True(Play(delegate { return GameObject.Find("StaminaNotEnough") == null; }, 300));
        Assert.Equal(20, m_Server.Game.StaminaNow(Me()));
        Assert.Equal(9, Me().GoldCoin);

        Me().Stamina = 0;
        Me().GoldCoin = 1;
        LogInAgain();
        Tap("PlayerStatus/StaminaCount");
        Tap("StaminaNotEnough/Recover/OK");
        Tap("StaminaNotEnough/BuyGold/Shop");
        Shows("6", "BuyGoldList(Clone)/Grid/GoldButton(Clone)/Gold");
        Assert.Equal(1, Sent("player/purchaseProduct"));
    }

    // The shop sells card and friend space for gold: the box tells the price, OK buys it and shows the new size.
    [Fact]
    public void TheShopSellsCardAndFriendSpace()
    {
        ToMainScreen("Tom");
        TapTab("MenuLabel4");
        Tap("ShopMenu(Clone)/CardSpace");
        Shows("Pay 1 gold for 5 more card spaces?", "BuyCardSpace(Clone)/MessageBox(Clone)/Information");
        Tap("BuyCardSpace(Clone)/MessageBox(Clone)/OKButton");

        Shows("Card spaces now: 55", "BuyCardSpace(Clone)/MessageBox(Clone)/CheckInfo");
        Shows("9", "PlayerStatus/Gold");
        Tap("BuyCardSpace(Clone)/MessageBox(Clone)/SingleButton");
        Tap("ShopMenu(Clone)/FriendSpace");
        Tap("BuyFriendSpace(Clone)/MessageBox(Clone)/OKButton");
        Shows("Friend spaces now: 15", "BuyFriendSpace(Clone)/MessageBox(Clone)/CheckInfo");
        Assert.Equal(1, Me().MaxCard);
        Assert.Equal(1, Me().MaxFriend);
        Assert.Equal(8, Me().GoldCoin);
    }

    // Full stamina is not bought again; spent stamina is recovered for gold.
    [Fact]
    public void TheShopRecoversSpentStamina()
    {
        ToMainScreen("Tom");
        TapTab("MenuLabel4");
        Tap("ShopMenu(Clone)/RecoverStamina");
        Shows("Recover all your stamina for 1 gold?", "RecoverStamina(Clone)/MessageBox(Clone)/Information");
        Tap("RecoverStamina(Clone)/MessageBox(Clone)/OKButton");
        Shows("Your stamina is already full.", "RecoverStamina(Clone)/MessageBox(Clone)/Information");
        Assert.Equal(0, Sent("player/purchaseProduct"));

        Me().Stamina = 0;
        LogInAgain();
        TapTab("MenuLabel4");
        Tap("ShopMenu(Clone)/RecoverStamina");
        Tap("RecoverStamina(Clone)/MessageBox(Clone)/OKButton");
        Shows("Your stamina is full again.", "RecoverStamina(Clone)/MessageBox(Clone)/Information");
        Assert.Equal(20, m_Server.Game.StaminaNow(Me()));
        Assert.Equal(9, Me().GoldCoin);
    }

    // The gold packs are listed; a pack the store answers unpaid gives nothing; the same pack paid (set by
    // this test on the store stand-in) is verified by the server and its gold shows; the offer wall opens (shows
    // nothing) and coming back to the game claims the offer wall's coins; the main screen's banner ad goes while the
    // gold packs show (TapjoyHider).
    [Fact]
    public void GoldIsBoughtOnlyWhenTheStorePurchaseIsPaid()
    {
        ToMainScreen("Tom");
        Assert.True(ITapjoyAD.BannerShown);
        TapTab("MenuLabel4");
        Tap("ShopMenu(Clone)/BuyGold");
        Shows("6", "BuyGoldList(Clone)/Grid/GoldButton(Clone)/Gold");
        Assert.False(ITapjoyAD.BannerShown);

        Tap("BuyGoldList(Clone)/Grid/GoldButton(Clone)");
        Play(delegate { return false; }, 30);
        Assert.Equal(0, Sent("store/verify"));
        Assert.Equal(10, Me().GoldCoin);

        GooglePlayIAB.PaidProductForTest = "cc10201";
        Tap("BuyGoldList(Clone)/Grid/GoldButton(Clone)");
        Shows("You got 6 gold.", "MessageBox(Clone)/Information");
        Shows("16", "PlayerStatus/Gold");
        Assert.Equal(16, Me().GoldCoin);
        Assert.Equal(1, Me().Purchases);

        int claims = Sent("store/getRewardCoins");
        Tap("BuyGoldList(Clone)/Grid/OfferWallButton(Clone)");
        Host.ApplicationPause(true);
        Host.ApplicationPause(false);
        Assert.True(Play(delegate { return Sent("store/getRewardCoins") == claims + 1; }, 300));
    }
}
