// The start, continued: the gacha page (SubWindows Page3) and the shop page (Page4) that the main menu opens, and the
// prefabs they instantiate: blank GameObjects carrying the project's components, joined through the fields the code reads.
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
