// The start, continued: the gacha page (SubWindows Page3) with its friendship gacha, the shop page (Page4) that the main
// menu opens, the prefabs they instantiate and the status bar's stamina popup: blank GameObjects carrying the project's
// components, joined through the fields the code reads.
using System.Collections.Generic;
using UnityEngine;

namespace Example
{
    public static partial class FirstScene
    {
        static void GachaShopPages(UIManager uiManager, SubWindowManager sub, GameObject msgBox)
        {
            GameObject marquee = sub.transform.parent.Find("Marquee").gameObject;

            sub.gachaPageManager = sub.Pages[2];
            GachaPageManager gacha = sub.gachaPageManager.AddComponent<GachaPageManager>();
            gacha.uiManager = uiManager;
            gacha.stringManager = Strings(sub.gachaPageManager);
            gacha.marquee = marquee;
            gacha.techingScreenPanel = uiManager.teachingScreenPanel;
            gacha.gachaMenuRef = GachaMenuPrefab();
            gacha.buyGachaRef = BuyGachaPrefab(msgBox);
            gacha.cardRevealRef = CardRevealPrefab();
            gacha.animation2DRef = Animation2DPrefab();
            ShowCatPrefabs();
            FriendshipGachaPage(sub.gachaPageManager, gacha.animation2DRef);

            sub.shopPageManager = sub.Pages[3];
            ShopPageManager shop = sub.shopPageManager.AddComponent<ShopPageManager>();
            uiManager.shopManager = shop;
            shop.marquee = marquee;
            shop.shopMenuRef = ShopMenuPrefab();
            shop.buyGoldListRef = BuyGoldListPrefab();
            shop.recoverStatminaRef = Prefab("RecoverStamina");
            RecoverStamina stamina = shop.recoverStatminaRef.AddComponent<RecoverStamina>();
            stamina.uiMsgBoxRef = msgBox;
            stamina.stringManager = Strings(shop.recoverStatminaRef);
            stamina.uiAnimControler = shop.recoverStatminaRef.AddComponent<UIAnimationControler>();
            shop.addCardSpaceRef = Prefab("BuyCardSpace");
            BuyCardSpace cardSpace = shop.addCardSpaceRef.AddComponent<BuyCardSpace>();
            cardSpace.uiMsgBoxRef = msgBox;
            cardSpace.stringManager = Strings(shop.addCardSpaceRef);
            cardSpace.uiAnimControler = shop.addCardSpaceRef.AddComponent<UIAnimationControler>();
            shop.addFriendSpaceRef = Prefab("BuyFriendSpace");
            BuyFriendSpace friendSpace = shop.addFriendSpaceRef.AddComponent<BuyFriendSpace>();
            friendSpace.uiMsgBoxRef = msgBox;
            friendSpace.stringManager = Strings(shop.addFriendSpaceRef);
            friendSpace.uiAnimControler = shop.addFriendSpaceRef.AddComponent<UIAnimationControler>();
            StaminaNotEnoughPopup(uiManager, sub.transform.parent.Find("PlayerStatus").gameObject);
        }

        // The friendship gacha's own page in the gacha page, opened by its button there: the page's card manager
        // (BuyGachaManager) tells the points; a menu (draw 1 or 10), the price page (points owned and charged, OK, or the
        // warning) and the cards turned up in the 2D animation, then back to the menu.
        static void FriendshipGachaPage(GameObject gachaPage, GameObject animation2D)
        {
            gachaPage.AddComponent<BuyGachaManager>();
            GameObject go = Child(gachaPage, "FriendshipGacha");
            Button(Child(gachaPage, "Friendship"), go, "ShowDefaultPage");
            UIPageManager pages = go.AddComponent<UIPageManager>();
            Pages(pages);
            pages.DefaultPage = Child(go, "Menu");
            Button(Child(pages.DefaultPage, "BuyOne"), go, "OnBuyOneGacha");
            Button(Child(pages.DefaultPage, "BuyTen"), go, "OnBuyTenGacha");
            pages.Pages = new GameObject[] { Child(go, "Price"), Child(go, "Result") };
            BuyFreindshipGacha gacha = go.AddComponent<BuyFreindshipGacha>();
            gacha.manager = gachaPage;
            gacha.owenFriendship = Value(pages.Pages[0], "Own").gameObject;
            gacha.chargeFriendship = Value(pages.Pages[0], "Charge").gameObject;
            gacha.Button = Button(Child(pages.Pages[0], "OK"), go, "OnBuyGachaOk");
            gacha.Warning = Sprite(pages.Pages[0], "Warning");
            gacha.animationPage = Child(go, "Animation");
            gacha.gachaAnimation2DRef = animation2D;
            foreach (GameObject page in new GameObject[] { pages.DefaultPage, pages.Pages[0], pages.Pages[1], gacha.animationPage })
                page.SetActive(false);
        }

        // The stamina popup on the main screen, opened by a tap on the status bar's stamina: recover all stamina for gold,
        // or, short of gold, the way to the shop's gold packs; it goes once closed.
        static void StaminaNotEnoughPopup(UIManager uiManager, GameObject status)
        {
            GameObject go = Child(status.transform.parent.gameObject, "StaminaNotEnough");
            StaminaNotEnought popup = go.AddComponent<StaminaNotEnought>();
            Button(status.GetComponent<PlayerStatusManager>().StaminaCount.gameObject, go, "ShowStaminaRecover");
            popup.staminaRecover = Child(go, "Recover");
            Text(popup.staminaRecover, "Title", 509).ShowAtStart = true;
            Text(popup.staminaRecover, "Info", 603).ShowAtStart = true;
            Button(Child(popup.staminaRecover, "OK"), go, "OnRecoverOK");
            Button(Child(popup.staminaRecover, "Cancel"), go, "OnRecoverCancel");
            popup.buyGold = Child(go, "BuyGold");
            Text(popup.buyGold, "Info", 20).ShowAtStart = true;
            GameObject shop = Button(Child(popup.buyGold, "Shop"), uiManager.gameObject, "ShowBuyGoldList");
            Button(shop, go, "OnRecoverCancel");
            popup.staminaRecover.SetActive(false);
            popup.buyGold.SetActive(false);
        }

        static GameObject GachaMenuPrefab()
        {
            GameObject go = Prefab("GachaMenu");
            GachaMenu menu = go.AddComponent<GachaMenu>();
            menu.uiAnimControler = go.AddComponent<UIAnimationControler>();
            Button(Child(go, "FriendShip"), go, "OnFriendShipGachaClick");
            Button(Child(go, "Gold"), go, "OnGoldGachaClick");
            return go;
        }

        // The buy page: price, balance, the buy buttons, and the capsule the bought card comes in (CGachaCartonManager
        // with a capsule performer for each gacha type, one card and many).
        static GameObject BuyGachaPrefab(GameObject msgBox)
        {
            GameObject go = Prefab("BuyGacha");
            BuyGacha page = go.AddComponent<BuyGacha>();
            page.uiAnimControler = go.AddComponent<UIAnimationControler>();
            page.stringManager = Strings(go);
            page.uiMsgBoxRef = msgBox;
            page.titleLabel = Label(go, "Title");
            page.titleShdow = Label(go, "TitleShadow");
            page.valueLabel = Label(go, "Value");
            page.coinSprites = new List<GameObject>();
            page.oneCardBtnLabel = Label(Button(Child(go, "BuyOne"), go, "OnBuyOneGacha"), "Label");
            page.multicardBtnLabel = Label(Button(Child(go, "BuyMulti"), go, "OnBuyMultiGacha"), "Label");
            page.backBtn = Button(Child(go, "Back"), go, "OnBackClick");
            page.clickPriventerTop = Child(go, "BlockTop").AddComponent<BoxCollider>();
            page.clickPriventerDown = Child(go, "BlockDown").AddComponent<BoxCollider>();
            page.GachaCartonCreator = Child(go, "Carton");
            CGachaCartonManager cartons = page.GachaCartonCreator.AddComponent<CGachaCartonManager>();
            cartons.Performers = new CGachaCartonPerformer[6];
            for (int i = 0; i < cartons.Performers.Length; i++)
                cartons.Performers[i] = CapsulePrefab("Capsule" + i);
            return go;
        }

        // A capsule: the actor with its open animation and the bones the coin goes to, one effect, then it goes.
        static CGachaCartonPerformer CapsulePrefab(string name)
        {
            GameObject go = Prefab(name);
            CGachaCartonPerformer capsule = go.AddComponent<CGachaCartonPerformer>();
            capsule.Prefab = Prefab(name + "Actor");
            capsule.Prefab.AddComponent<Animation>();
            Child(Child(capsule.Prefab, "T_box_01"), "LeftHandThumb1_End");
            capsule.animationClip = new AnimationClip();
            capsule.animationClip.name = "open";
            capsule.invokeSFXs = new GameObject[] { Prefab(name + "Light") };
            capsule.invokeSFXTimes = new float[] { 0.5f };
            capsule.selfDestroyTime = 0.5f;
            capsule.CoinPrefab = Prefab(name + "Coin");
            capsule.ArrowPrefab = Prefab(name + "Arrow");
            return capsule;
        }

        // the cards of a many-card draw, each turned up with a scale tween; a tap on the panel ends it
        static GameObject Animation2DPrefab()
        {
            GameObject go = Prefab("GachaAnimation2D");
            GachaAnimation2D anim = go.AddComponent<GachaAnimation2D>();
            anim.gacha2Ds = new List<GameObject>();
            for (int i = 0; i < 11; i++)
            {
                GameObject card = Child(go, "Card" + i);
                card.AddComponent<TweenScale>().enabled = false;
                Child(card, "Texture").AddComponent<UITexture>();
                anim.gacha2Ds.Add(card);
            }
            Button(go, go, "OnPanelClick");
            return go;
        }

        // the 3D cats the reveal shows (asset bundle ui_showcat1/2/3): a cat model whose texture is the card's head
        static void ShowCatPrefabs()
        {
            string[] cats = { "cat_jump_s1", "cat_jump_M1", "cat_jump_B1" };
            for (int i = 0; i < cats.Length; i++)
                Child(Host.CreatePrefab("AssetBundles/ui_showcat" + (i + 1)), cats[i]).AddComponent<MeshRenderer>();
        }

        static GameObject ShopMenuPrefab()
        {
            GameObject go = Prefab("ShopMenu");
            ShopMenu menu = go.AddComponent<ShopMenu>();
            menu.stringManager = Strings(go);
            menu.uiAnimControler = go.AddComponent<UIAnimationControler>();
            menu.FirstBuyBonus = Child(go, "FirstBuyBonus");
            Button(Child(go, "BuyGold"), go, "OnBuyGoldClick");
            Button(Child(go, "RecoverStamina"), go, "OnRecoverStaminaClick");
            Button(Child(go, "CardSpace"), go, "OnBuyCardSpaceClick");
            Button(Child(go, "FriendSpace"), go, "OnBuyFriendSpaceClick");
            return go;
        }

        // The gold packs: the offer wall button and a button for each pack, with its store product ids.
        static GameObject BuyGoldListPrefab()
        {
            GameObject go = Prefab("BuyGoldList");
            BuyGoldListPage page = go.AddComponent<BuyGoldListPage>();
            page.stringManager = Strings(go);
            page.uiAnimControler = go.AddComponent<UIAnimationControler>();
            page.goldTableList = Child(go, "Grid");
            page.goldTableList.AddComponent<UIGrid>();
            page.IAPItemName = new string[8];
            page.IAPItemNameGooglePlay = new string[8];
            page.IAPItemNameTWM = new string[5];
            for (int i = 0; i < 8; i++)
            {
                page.IAPItemName[i] = page.IAPItemNameGooglePlay[i] = "cc1020" + (i + 1);
                if (i < 5) page.IAPItemNameTWM[i] = page.IAPItemName[i];
            }
            Button(Child(go, "Back"), go, "OnBuyGoldListBack");
            go.AddComponent<TapjoyHider>(); // the main screen's banner ad goes while the gold packs and offer wall show

            page.OfferWallRef = Prefab("OfferWallButton");
            page.OfferWallRef.AddComponent<OfferWallButton>().animationObject = page.OfferWallRef;
            Button(page.OfferWallRef, page.OfferWallRef, "OnButtonClick");

            page.goldButtonRef = Prefab("GoldButton");
            GoldButton gold = page.goldButtonRef.AddComponent<GoldButton>();
            gold.animationObject = page.goldButtonRef;
            gold.goldLabel = Label(page.goldButtonRef, "Gold");
            gold.priceLabel = Label(page.goldButtonRef, "Price");
            gold.PrevPriceLabel = Label(page.goldButtonRef, "PrevPrice");
            gold.PercentLabel = Label(page.goldButtonRef, "Percent");
            gold.firstBonusIcon = Child(page.goldButtonRef, "FirstBonus");
            gold.confirmButton = Label(page.goldButtonRef, "Buy").AddComponent<StringLoader>();
            Button(page.goldButtonRef, page.goldButtonRef, "OnButtonClick");
            return go;
        }
    }
}
