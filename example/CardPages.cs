// The card page (the main menu's second tab) and the prefabs its pages load: blank GameObjects carrying the
// project's components, joined through the inspector fields the code reads.
using System.Collections.Generic;
using UnityEngine;

namespace Example
{
    public static partial class FirstScene
    {
        // SubWindows/Page2 is the card page manager: its default page holds the card menu, its pages are the
        // card sub-pages in MenuType's order (team, rank-up, warehouse, sale, training).
        static void CardPage(SubWindowManager sub, UIManager uiManager)
        {
            // sub.Pages[1] is the card tab's GameObject. It gets the outer UIPageManager, and
            // every sub-page manager below is handed it as cardPageManager (or manager) to refer
            // back to the tab.
            GameObject page = sub.Pages[1];
            GameObject msgBox = uiManager.loginManager.uiMsgBox;
            // A single card-information prefab is built here. The same reference goes to the
            // warehouse, rank-up and team managers, every select page, the gacha page and the
            // album, so a change inside CardInformationPrefab shows up in all of them.
            GameObject cardInfo = CardInformationPrefab(msgBox);
            // Two page managers are nested: the one on the card tab holds the Menu child as its
            // default page and the five sub-pages, and a second one on Menu holds the
            // CardMenuControler as its own default page. Pages(...) runs on each before its
            // DefaultPage is set.
            UIPageManager pages = page.AddComponent<UIPageManager>();
            Pages(pages);
            pages.DefaultPage = Child(page, "Menu");
            UIPageManager menuPage = pages.DefaultPage.AddComponent<UIPageManager>();
            Pages(menuPage);
            menuPage.DefaultPage = Child(pages.DefaultPage, "CardMenuControler");
            CardMenuControler controler = menuPage.DefaultPage.AddComponent<CardMenuControler>();
            // The controller's manager is the card tab object, not the Menu page it sits under.
            controler.manager = page;
            controler.cardMenuRef = CardMenuPrefab();
            // The five slots are indexed by MenuType. Every slot must hold an object before the
            // hiding loop further down, because SetActive on a null slot throws a
            // NullReferenceException.
            pages.Pages = new GameObject[5];
            pages.Pages[(int)MenuType.CARD_GROUP] = Child(page, "Team");
            // the warehouse page: pick a card, its detail page marks it valuable or leads on to training or rank-up
            GameObject warehouseObject = Child(page, "Warehouse");
            // Rank-up, warehouse and training share one GameObject, so three slots of Pages point
            // at the same object. Opening any of the three shows the warehouse page, where
            // WarehouseManager, TrainingManager and RankUpManager sit side by side.
            pages.Pages[(int)MenuType.CARD_RANKUP] = pages.Pages[(int)MenuType.CARD_SPACE] = pages.Pages[(int)MenuType.CARD_TRAINING] = warehouseObject;
            WarehouseManager warehouse = warehouseObject.AddComponent<WarehouseManager>();
            warehouse.cardPageManager = page;
            warehouse.cardInforationRef = cardInfo;
            warehouse.sSelectCardPageRef = SingleSelectPrefab("CardSelect", cardInfo);
            warehouse.cardDetialRef = DetailPrefab();
            // The TrainingManager is kept on uiManager, and its fields are set through that
            // reference. It also takes the teaching screen panel that uiManager already holds.
            uiManager.trainingManager = warehouseObject.AddComponent<TrainingManager>();
            uiManager.trainingManager.cardPageManager = page;
            uiManager.trainingManager.mSelectCardPageRef = MultiSelectPrefab("MaterialSelect", cardInfo);
            uiManager.trainingManager.trainingInfoPageRef = TrainingInfoPrefab(msgBox);
            uiManager.trainingManager.techingScreenPanel = uiManager.teachingScreenPanel;
            uiManager.trainingManager.marquee = Child(page, "Marquee");
            // The Marquee child gets a MarqueeManager whose LabelRef is its Text label.
            // RankUpManager is later given the same marquee object, so training and rank-up drive
            // one shared banner.
            uiManager.trainingManager.marquee.AddComponent<MarqueeManager>().LabelRef = Label(uiManager.trainingManager.marquee, "Text");
            RankUpManager rankUp = warehouseObject.AddComponent<RankUpManager>();
            rankUp.cardPageManager = page;
            rankUp.cardInforationRef = cardInfo;
            // The rank-up info prefab gets both the message box and the shared card information,
            // while the animation and reveal prefabs below are built fresh for this one manager.
            rankUp.rankUpInfoPageRef = RankUpInfoPrefab(msgBox, cardInfo);
            rankUp.marquee = uiManager.trainingManager.marquee;
            rankUp.rankUpAnimationRef = RankUpAnimationPrefab();
            rankUp.cardRevealRef = CardRevealPrefab();

            // The Sale child is its own page, and its slot in Pages is filled from the component's
            // gameObject, which is the Sale child itself.
            SaleCardManager sale = Child(page, "Sale").AddComponent<SaleCardManager>();
            pages.Pages[(int)MenuType.CARD_SALE] = sale.gameObject;
            sale.CardPageManager = page;
            sale.mSelectCardPageRef = MultiSelectPrefab("SaleSelect", cardInfo);
            sale.SaleConfirmPageRef = SellingPrefab();

            // The team component is added to the object already stored in the CARD_GROUP slot, so
            // that slot has to be filled before this line.
            UICardGroupManager team = pages.Pages[(int)MenuType.CARD_GROUP].AddComponent<UICardGroupManager>();
            team.cardPageManager = page;
            team.cardInforationRef = cardInfo;
            team.cardGroupInfoRef = CardGroupPrefab();
            // Each list page gets its own multi-select prefab (MaterialSelect, SaleSelect,
            // TeamSelect), and all of them share cardInfo.
            team.mSelectCardPageRef = MultiSelectPrefab("TeamSelect", cardInfo);
            team.techingScreenPanel = uiManager.teachingScreenPanel;

            // Every card sub-page starts hidden. The warehouse object is reached three times
            // through its aliased slots, and repeating SetActive(false) has no further effect.
            foreach (GameObject p in pages.Pages) p.SetActive(false);
            // the cat house and the gacha page show the full card box, the gacha page a new card's information, and the
            // other menu opens the album (their pages are built before this)
            GameObject warehouseScreen = WarehouseNotEnoughPrefab(msgBox);
            // One warehouse-full screen built from msgBox serves both the cat house (sub.Pages[6])
            // and the gacha page (sub.Pages[2]). GetComponent returns null when the component is
            // missing, so each assignment throws unless those pages already carry CatHousePage,
            // GachaPageManager and, on sub.Pages[5], OtherListManager.
            sub.Pages[6].GetComponent<CatHousePage>().warehouseScreen = warehouseScreen;
            GachaPageManager gacha = sub.Pages[2].GetComponent<GachaPageManager>();
            gacha.warehouseScreen = warehouseScreen;
            gacha.cardInformationRef = cardInfo;
            sub.Pages[5].GetComponent<OtherListManager>().illustrationsRef = AlbumPrefab(cardInfo);
            // The SubWindowManager keeps the card tab object, and uiManager keeps the tab's outer
            // page manager as soldierPageManager.
            sub.cardPageManager = page;
            uiManager.soldierPageManager = pages;
        }

        static GameObject CardMenuPrefab()
        {
            GameObject go = Prefab("CardMenu");
            // The menu's animation controller sits on the same object, and its menuBtns list is
            // what the loop below fills.
            CardMenu menu = go.AddComponent<CardMenu>();
            menu.uiAnimControler = go.AddComponent<UIAnimationControler>();
            // Each word is both a child name and part of a handler: "RankUp" looks up the RankUp
            // child and passes "OnCardRankUpClick" to Button. The results are appended in the
            // array's order, so menuBtns index 0 is Group and index 4 is Space.
            foreach (string button in new string[] { "Group", "Training", "RankUp", "Sale", "Space" })
                menu.uiAnimControler.menuBtns.Add(Button(Child(go, button), go, "OnCard" + button + "Click"));
            menu.stringManager = Strings(go);
            return go;
        }

        // A page of the player's cards to pick several from: the card grid (UICardPageManager, 7 levels under
        // SubWindows as UICardPage looks it up), counters, sort, paging, OK and back.
        static GameObject MultiSelectPrefab(string name, GameObject cardInfo)
        {
            // The shared fields come from SelectPage. This method adds three label pairs,
            // Info0..Info2 and Value0..Value2, appended together so infoLabel[i] and infoValue[i]
            // stay index-aligned.
            MultiSelectCardPage page = SelectPage<MultiSelectCardPage>(name, cardInfo);
            GameObject go = page.gameObject;
            page.infoLabel = new List<GameObject>();
            page.infoValue = new List<GameObject>();
            for (int i = 0; i < 3; i++)
            {
                page.infoLabel.Add(Label(go, "Info" + i));
                page.infoValue.Add(Label(go, "Value" + i));
            }
            // btnLabel is the Label under the OK button. btnShadow is then looked up under that
            // label's parent rather than under the page root.
            page.btnLabel = Label(Button(Child(go, "OK"), go, "OnSelectOK"), "Label");
            page.btnShadow = Label(page.btnLabel.transform.parent.gameObject, "Shadow");
            // The Clean button's object isn't stored; only its wiring to OnSelectCardsClean is
            // needed.
            Button(Child(go, "Clean"), go, "OnSelectCardsClean");
            page.selectInfo = Child(go, "SelectInfo");
            return go;
        }

        // A page of the player's cards to pick one from.
        static GameObject SingleSelectPrefab(string name, GameObject cardInfo)
        {
            SingleSelectCardPage page = SelectPage<SingleSelectCardPage>(name, cardInfo);
            // Only the single-select grid sets SelfInitialize. The grids built for
            // MultiSelectPrefab leave it at its default.
            page.target.SelfInitialize = true;
            return page.gameObject;
        }

        // A picked card: its head and name; buttons information, training, rank-up, OK.
        static GameObject DetailPrefab()
        {
            GameObject go = Prefab("CardDetail");
            DetialPageManager detail = go.AddComponent<DetialPageManager>();
            // The detail page keeps the head icon's GameObject, not the SPHeadIcon component that
            // HeadIcon returns.
            detail.spHeadIcon = HeadIcon(go, "Head").gameObject;
            detail.cardName = Label(go, "Name");
            detail.btnGrid = Child(go, "Buttons");
            // The four buttons are looked up under Buttons, which gets a UIGrid of its own.
            detail.btnGrid.AddComponent<UIGrid>();
            // names and clicks are matched by index: button i is the child names[i], wired to
            // clicks[i], so index 2 is the RankUp child sending OnRankUpClick. The three
            // GameObject arrays below are sized 4 to match, so a fifth button means growing all
            // five arrays and the loop bound together.
            string[] names = { "Info", "Training", "RankUp", "OK" };
            string[] clicks = { "OnCardInfoClick", "OnTrainingClick", "OnRankUpClick", "OnSelectOKClick" };
            detail.btn = new GameObject[4];
            detail.btnLabels = new GameObject[4];
            detail.btnLabelShadows = new GameObject[4];
            for (int i = 0; i < 4; i++)
            {
                detail.btn[i] = Button(Child(detail.btnGrid, names[i]), go, clicks[i]);
                detail.btnLabels[i] = Label(detail.btn[i], "Label");
                detail.btnLabelShadows[i] = Label(detail.btn[i], "Shadow");
            }
            Button(Child(go, "Back"), go, "OnBackClick");
            return go;
        }

        // What the single and the multiple select pages share (each declares its own fields for it).
        static T SelectPage<T>(string name, GameObject cardInfo) where T : SelectCardPage
        {
            GameObject go = Prefab(name);
            // The BoxCollider is added to the page root before the page component itself.
            go.AddComponent<BoxCollider>();
            T page = go.AddComponent<T>();
            page.cardInforationRef = cardInfo;
            // Grid builds the Content/Frame/Cards card grid together with its own cell prefab.
            page.target = Grid(go);
            page.Counter = Label(go, "Counter");
            page.sortLabel = Label(Button(Child(go, "Sort"), go, "OnSortButtonClick"), "Label");
            // These five objects are built before the subtype is known, because the two page types
            // each declare these fields separately rather than through SelectCardPage.
            GameObject count = Label(go, "PageCount"), title = Label(go, "Title"), shadow = Label(go, "TitleShadow");
            GameObject next = Button(Child(go, "Next"), go, "OnNextClick");
            GameObject prev = Button(Child(go, "Prev"), go, "OnPrevClick");
            Button(Child(go, "Back"), go, "OnBackClick");
            // T has to be MultiSelectCardPage, SingleSelectCardPage or derived from one of them.
            // For any other SelectCardPage the else branch runs with single null and throws on its
            // first assignment. A type derived from MultiSelectCardPage takes the first branch.
            MultiSelectCardPage multi = page as MultiSelectCardPage;
            SingleSelectCardPage single = page as SingleSelectCardPage;
            if (multi != null)
            {
                multi.countLabel = count; multi.titleLabel = title; multi.titleShadow = shadow; multi.nextPageBtn = next; multi.prevPageBtn = prev;
                multi.uiAnimControler = go.AddComponent<UIAnimationControler>();
                multi.stringManager = Strings(go);
            }
            else
            {
                single.countLabel = count; single.titleLabel = title; single.titleShadow = shadow; single.nextPageBtn = next; single.prevPageBtn = prev;
                single.uiAnimControler = go.AddComponent<UIAnimationControler>();
                single.stringManager = Strings(go);
            }
            return page;
        }

        // The pages of card cells a card page slides through.
        static UICardPageManager Grid(GameObject go)
        {
            // The cards object sits three levels under the page root, Content/Frame/Cards. Each
            // call builds a fresh CardCellPrefab, so every grid owns its own cell template.
            UICardPageManager grid = Child(Child(Child(go, "Content"), "Frame"), "Cards").AddComponent<UICardPageManager>();
            grid.CardPrefabRef = CardCellPrefab();
            return grid;
        }

        // The album (the other menu opens it): every cat of the card table, the ones never owned greyed out.
        static GameObject AlbumPrefab(GameObject cardInfo)
        {
            GameObject go = Prefab("Illustrations");
            IllustrationCardPage page = go.AddComponent<IllustrationCardPage>();
            page.target = Grid(go);
            // The album reuses the select pages' grid builder and adds a UIGrid on GridLayout for
            // gridPagePref. It has no counter, sort or title labels.
            page.gridPagePref = Child(go, "GridLayout").AddComponent<UIGrid>();
            page.countLabel = Label(go, "PageCount");
            page.nextPageBtn = Button(Child(go, "Next"), go, "OnNextClick");
            page.prevPageBtn = Button(Child(go, "Prev"), go, "OnPrevClick");
            // The album's back button sends OnIllustrationBack instead of the OnBackClick that the
            // select pages use.
            Button(Child(go, "Back"), go, "OnIllustrationBack");
            page.cardInforationRef = cardInfo;
            page.uiAnimControler = go.AddComponent<UIAnimationControler>();
            page.stringManager = Strings(go);
            return go;
        }

        // One card of a grid: head icon, element ring, rank stars, level digits, marks.
        static GameObject CardCellPrefab()
        {
            GameObject go = Prefab("CardCell");
            // CardSelectMessage and CardStaterButton sit together on the cell root.
            go.AddComponent<CardSelectMessage>();
            CardStaterButton cell = go.AddComponent<CardStaterButton>();
            cell.head = Sprite(go, "Head");
            cell.circle = Sprite(go, "Element");
            cell.Label = Label(go, "Label");
            cell.GroupState = Sprite(go, "Team");
            // Sprites(go, "Star", 5) yields the five rank-star sprites, and Sprites(go, "Digit",
            // 2) further down yields the two digit sprites for the level value.
            cell.cardRank = Sprites(go, "Star", 5);
            cell.cardLVMax = Sprite(go, "Max");
            cell.lvLabel = Sprite(go, "LV");
            cell.valueLabel = Sprites(go, "Digit", 2);
            cell.noSprite = Sprite(go, "No");
            cell.removeLabel = Label(go, "Remove");
            cell.Stater = Child(go, "Stater");
            // The Stater child gets its own StaterController, whose icon, number, new and valuable
            // marks are looked up under Stater, not under the cell root.
            StaterController stater = cell.Stater.AddComponent<StaterController>();
            stater.StaterIcon = Sprite(cell.Stater, "Icon");
            stater.StaterLabel = Label(cell.Stater, "Number");
            stater.newIcon = Sprite(cell.Stater, "New");
            stater.valueableIcon = Sprite(cell.Stater, "Valuable");
            return go;
        }

        /// <summary>
        /// HeadIcon is shared by the detail page, team, training and rank-up materials, card
        /// information, confirm pages and the contact and mail bars. It always looks up the same
        /// child names under the named child (Head, Element, Star, Max, LV, Digit, Background, No,
        /// Enable), so every place that shows a head needs that layout.
        /// </summary>
        static SPHeadIcon HeadIcon(GameObject parent, string name)
        {
            GameObject go = Child(parent, name);
            SPHeadIcon icon = go.AddComponent<SPHeadIcon>();
            icon.cardIcon = Sprite(go, "Head");
            icon.cardElement = Sprite(go, "Element");
            icon.cardRank = Sprites(go, "Star", 5);
            icon.cardLVMax = Sprite(go, "Max");
            icon.lvLabel = Sprite(go, "LV");
            icon.cardLV = Sprites(go, "Digit", 2);
            icon.background = Sprite(go, "Background");
            icon.noIcon = Sprite(go, "No");
            icon.enableSprite = Sprite(go, "Enable");
            return icon;
        }

        // The team: five head icons (the first leads), the leading value, edit and back.
        static GameObject CardGroupPrefab()
        {
            GameObject go = Prefab("CardGroupInfo");
            CardGroupInfo info = go.AddComponent<CardGroupInfo>();
            info.uiAnimControler = go.AddComponent<UIAnimationControler>();
            info.groupHeadIcons = new GameObject[5];
            // The members are Member0..Member4, and all five send the same OnGroupCardClick. The
            // head icon's GameObject is both what Button receives and what is stored.
            for (int i = 0; i < 5; i++) info.groupHeadIcons[i] = Button(HeadIcon(go, "Member" + i).gameObject, go, "OnGroupCardClick");
            info.leadingLabel = Label(go, "Leading");
            Button(Child(go, "Edit"), go, "OnEditClick");
            Button(Child(go, "Back"), go, "OnBackClick");
            return go;
        }

        // Training: the card to feed with its level, exp bar and stats before and after, four materials, the silver it costs.
        static GameObject TrainingInfoPrefab(GameObject msgBox)
        {
            GameObject go = Prefab("TrainingInfo");
            TrainingInfo info = go.AddComponent<TrainingInfo>();
            info.Blocker = Child(go, "Blocker");
            info.Exp = Label(go, "Exp");
            info.RankUpExp = Label(go, "NextExp");
            info.SliderBrforeTraining = Slider(go, "ExpBefore");
            info.SliderAfterTraining = Slider(go, "ExpAfter");
            info.LV = Label(go, "LV");
            info.SkillLV = Label(go, "SkillLV");
            info.MaxLV = Label(go, "MaxLV");
            info.LabelLV = Label(go, "LVTitle");
            info.LabelSkillLV = Label(go, "SkillLVTitle");
            info.LabelMaxLV = Label(go, "MaxLVTitle");
            info.LVMaxLabel = Label(go, "LVMax");
            info.HP = Label(go, "HP");
            info.Attack = Label(go, "Attack");
            info.Heal = Label(go, "Heal");
            info.trainCardSprite = Child(go, "Card");
            info.trainCardSprite.AddComponent<UITexture>();
            // The Materials child is both the button that sends OnAddMaterial and the parent of
            // the four heads Material0..Material3, added to materialHeads in that order.
            info.MaterialPanel = Button(Child(go, "Materials"), go, "OnAddMaterial");
            info.materialHeads = new List<SPHeadIcon>();
            for (int i = 0; i < 4; i++) info.materialHeads.Add(HeadIcon(info.MaterialPanel, "Material" + i));
            info.Cahrge = Label(go, "Charge");
            info.ChargeShadow = Label(go, "ChargeShadow");
            info.RewardExp = Label(go, "RewardExp");
            info.RewardExpShadow = Label(go, "RewardExpShadow");
            // The two training effects are kept as prefab references on the info page.
            info.trainingSFXRef = Prefab("TrainingSFX");
            info.trainingFinishSFXRef = Prefab("TrainingFinishSFX");
            info.trainingBtn = Button(Child(go, "Train"), go, "OnTraining");
            // The train button gets a BoxCollider after Button has wired it.
            info.trainingBtn.AddComponent<BoxCollider>();
            info.trainingBtnSprite = Sprite(info.trainingBtn, "Sprite");
            Button(Child(go, "Back"), go, "OnBackClick");
            info.uiMsgBoxRef = msgBox;
            // Each TrainingInfo gets its own TrainingResult prefab, built here.
            info.trainingResultRef = TrainingResultPrefab();
            info.uiAnimControler = go.AddComponent<UIAnimationControler>();
            info.stringManager = Strings(go);
            return go;
        }

        static UISlider Slider(GameObject parent, string name)
        {
            // The slider sits on the named child, and its foreground is the transform of the Bar
            // sprite under it, for example ExpBefore/Bar.
            UISlider slider = Child(parent, name).AddComponent<UISlider>();
            slider.foreground = Sprite(slider.gameObject, "Bar").transform;
            return slider;
        }

        // The feeding's banner: exp multiplier, level-up, skill-up; a tap closes it.
        static GameObject TrainingResultPrefab()
        {
            GameObject go = Prefab("TrainingResult");
            TrainingResult result = go.AddComponent<TrainingResult>();
            // Every part of the result banner is looked up under Content, not under the prefab
            // root.
            result.resultContent = Child(go, "Content");
            result.resultLabel = Label(result.resultContent, "Label");
            result.resultMainSprite = Child(result.resultContent, "Success");
            result.resultMainSprite.AddComponent<UITexture>();
            result.resultMainSprite_lv = Sprite(result.resultContent, "LevelUp");
            result.earnSprite = Sprite(result.resultContent, "Earn");
            result.expSprite = Sprite(result.resultContent, "Exp");
            result.ratioIntSingle = Sprite(result.resultContent, "Ratio");
            result.ratioInt = Sprite(result.resultContent, "RatioInt");
            result.ratioPoint = Sprite(result.resultContent, "RatioPoint");
            result.ratioFloat = Sprite(result.resultContent, "RatioFloat");
            result.resultSFX = Prefab("TrainingResultSFX");
            result.success = new Texture[4];
            return go;
        }

        // The full card box (the cat house, gacha and mission pages show it as their warehouse screen): buy places,
        // train or sell.
        static GameObject WarehouseNotEnoughPrefab(GameObject msgBox)
        {
            GameObject go = Prefab("WarehouseNotEnough");
            WarehouseNotEnough page = go.AddComponent<WarehouseNotEnough>();
            page.stringManager = Strings(go);
            page.mainMenu = Child(go, "Menu");
            // The menu's title and info are kept as UILabel components read from the objects that
            // Label returns.
            page.mainMenuTitle = Label(page.mainMenu, "Title").GetComponent<UILabel>();
            page.mainMenuInfo = Label(page.mainMenu, "Info").GetComponent<UILabel>();
            // Each handler name is also the child name once Substring(2) cuts its "On" prefix.
            // "OnAddWarehouse" looks up AddWarehouse, and "OnCancelAdd" looks up CancelAdd. All
            // four buttons send their message to the page root go.
            foreach (string click in new string[] { "OnAddWarehouse", "OnTraining", "OnSellingCard", "OnCancelAdd" })
                Button(Child(page.mainMenu, click.Substring(2)), go, click);
            page.mainMenuBlocker = Child(go, "Blocker");
            page.buyWarehouse = Child(go, "Buy");
            page.uiMsgBoxRef = msgBox;
            page.stringManager = Strings(go);
            return go;
        }

        // A card's details: picture, stats, skills, exp bar; the element's effect (first rank, second rank) for rank 2 and up; back.
        static GameObject CardInformationPrefab(GameObject msgBox)
        {
            GameObject go = Prefab("CardInformation");
            // The BoxCollider goes on the information page root before the CardInformation
            // component.
            go.AddComponent<BoxCollider>();
            CardInformation info = go.AddComponent<CardInformation>();
            info.NOName = Label(go, "Name");
            info.NONameShadow = Label(go, "NameShadow");
            info.cardSprite = Child(go, "Card");
            // The UITexture goes on the Picture child, while cardSprite keeps the Card object
            // above it.
            Child(info.cardSprite, "Picture").AddComponent<UITexture>();
            info.HP = Label(go, "HP");
            info.AttackValue = Label(go, "Attack");
            info.Heal = Label(go, "Heal");
            info.LV = Label(go, "LV");
            info.MaxLV = Label(go, "MaxLV");
            info.LeadingValue = Label(go, "Leading");
            info.LVUPExp = Label(go, "NextExp");
            info.EXPBar = Slider(go, "ExpBar");
            info.skillName = Label(go, "Skill");
            info.skillInfo = Label(go, "SkillInfo");
            info.pasaiveName = Label(go, "Passive");
            info.passiveInfo = Label(go, "PassiveInfo");
            info.headIcon = HeadIcon(go, "Head");
            info.background = Child(go, "Background");
            // The three background sprites are built under Background but not stored in any field.
            foreach (string name in new string[] { "background", "gradient1", "gradient2" }) Sprite(info.background, name);
            info.skillLV = Label(go, "SkillLV");
            info.skillCoolDown = Label(go, "SkillCD");
            info.cardType = Label(go, "Type");
            info.screenMotion = go.AddComponent<UIScreenMotion>();
            // The screen motion starts with an empty screen list.
            info.screenMotion.screenList = new List<GameObject>();
            info.stringManager = Strings(go);
            GameObject sfx = Prefab("CardSFX");
            Child(sfx, "Picture").AddComponent<UITexture>();
            // Both entries of effects are the one sfx instance, with a UITexture on its Picture
            // child.
            List<GameObject> effects = new List<GameObject> { sfx, sfx };
            // All five element fields refer to the same list object, so a change through one of
            // them is seen through the other four.
            info.iceCardSFX = info.fireCardSFX = info.woodCardSFX = info.lightCardSFX = info.darkCardSFX = effects;
            // The DropLocation label is itself made a button sending Droplocation, and the object
            // that Button returns is what gets stored.
            info.DropLocationlable = Button(Label(go, "DropLocation"), go, "Droplocation");
            Button(Child(go, "Back"), go, "OnBack");
            info.uiMsgBoxRef = msgBox;
            return go;
        }

        // Rank-up: the card before and after, its five materials (missing ones can be bought), the silver it costs.
        static GameObject RankUpInfoPrefab(GameObject msgBox, GameObject cardInfo)
        {
            GameObject go = Prefab("RankUpInfo");
            go.AddComponent<BoxCollider>();
            RankUpInfo info = go.AddComponent<RankUpInfo>();
            // BuyMaterials is a confirm page with five heads built by CardsConfirmPage. Its OK
            // still sends OnSelling and its Cancel sends OnCancel, because CardsConfirmPage wires
            // those names for both the sale and the buy kind.
            info.BuyConfirmPageRef = Prefab("BuyMaterials");
            CardsConfirmPage(info.BuyConfirmPageRef, info.BuyConfirmPageRef.AddComponent<BuyCardinfoManager>(), 5);
            info.cardSprite = Child(go, "Card");
            info.cardSprite.AddComponent<UITexture>();
            info.spendMoney = Label(go, "Charge");
            info.LV_before = Label(go, "LVBefore");
            info.SkillLV_before = Label(go, "SkillLVBefore");
            info.HP_before = Label(go, "HPBefore");
            info.Attack_before = Label(go, "AttackBefore");
            info.Heal_before = Label(go, "HealBefore");
            info.activeSkill_before = Label(go, "SkillBefore");
            info.pastiveSkill_before = Label(go, "PassiveBefore");
            info.rankUpCardHead_before = HeadIcon(go, "HeadBefore");
            info.LV = Label(go, "LV");
            info.SkillLV = Label(go, "SkillLV");
            info.HP = Label(go, "HP");
            info.Attack = Label(go, "Attack");
            info.Heal = Label(go, "Heal");
            info.activeSkill = Label(go, "Skill");
            info.pastiveSkill = Label(go, "Passive");
            info.rankUpCardHead = HeadIcon(go, "Head");
            // The after-rank-up head is also a button that sends OnTrainCardHeadClick to the page.
            Button(info.rankUpCardHead.gameObject, go, "OnTrainCardHeadClick");
            info.materialHeads = new List<SPHeadIcon>();
            info.materialLabels = new List<GameObject>();
            info.materialEmpty = new List<GameObject>();
            // The slots are Material0..Material4, each holding a Head, a Label and an Empty child.
            // The three lists are filled together, so index i of each refers to slot i.
            for (int i = 0; i < 5; i++)
            {
                GameObject slot = Child(go, "Material" + i);
                info.materialHeads.Add(HeadIcon(slot, "Head"));
                // materialHeads[i] is read back right after its Add, to wire the head's GameObject
                // as a button.
                Button(info.materialHeads[i].gameObject, go, "OnMaterialClick");
                info.materialLabels.Add(Label(slot, "Label"));
                info.materialEmpty.Add(Child(slot, "Empty"));
            }
            info.rankUpButton = Button(Child(go, "RankUp"), go, "OnRankUp");
            info.rankUpButton.AddComponent<BoxCollider>();
            Sprite(info.rankUpButton, "Sprite");
            Button(Child(go, "Buy"), go, "OnBuy");
            Button(Child(go, "Back"), go, "OnBackClick");
            info.uiMsgBoxRef = msgBox;
            info.cardInforationRef = cardInfo;
            info.tweenPoint = Child(go, "TweenPoint");
            info.trainSFX = Prefab("RankUpMaterialSFX");
            GameObject sfx = Prefab("RankUpSFX");
            // The RankUpSFX instance gets AttachBonePosition and a SelfDestroy whose timeToDestroy
            // is 0.5f.
            sfx.AddComponent<AttachBonePosition>();
            sfx.AddComponent<SelfDestroy>().timeToDestroy = 0.5f;
            // The list holds that same sfx instance three times.
            info.ranKUpSFXs = new List<GameObject> { sfx, sfx, sfx };
            info.uiAnimControler = go.AddComponent<UIAnimationControler>();
            info.stringManager = Strings(go);
            return go;
        }

        // The rank-up effect: for n materials the n-th effect, the materials' pictures on quads care01.., the card's on care_center.
        static GameObject RankUpAnimationPrefab()
        {
            GameObject go = Prefab("RankUpAnimation");
            RankUpAnimation animation = go.AddComponent<RankUpAnimation>();
            animation.rankUpAnimations = new List<GameObject>();
            // Effect n has n material quads: for n = 3 the inner loop reaches care01, care02 and
            // care03, giving each Quad child a MeshRenderer, plus care_center. Effects are
            // appended in order of n, so the effect for n materials sits at index n - 1.
            for (int n = 1; n <= 5; n++)
            {
                GameObject effect = Prefab("RankUpEffect" + n);
                for (int i = 1; i <= n; i++) Child(Child(effect, "care0" + i), "Quad").AddComponent<MeshRenderer>();
                Child(effect, "care_center").AddComponent<MeshRenderer>();
                animation.rankUpAnimations.Add(effect);
            }
            return go;
        }

        // The new card shown: name, rank stars; back.
        static GameObject CardRevealPrefab()
        {
            GameObject go = Prefab("CardReveal");
            CardReveal reveal = go.AddComponent<CardReveal>();
            reveal.nameLabel = Label(go, "Name");
            reveal.nameShadow = Label(go, "NameShadow");
            reveal.cardSprite = Child(go, "Card");
            reveal.rankPanel = Child(go, "Ranks");
            // The rank panel gets a UIGridEx, and rankSpriteRef holds a separate RankStar prefab
            // as a template.
            reveal.rankPanel.AddComponent<UIGridEx>();
            reveal.rankSprite = Sprite(go, "Rank");
            reveal.rankSpriteRef = Prefab("RankStar");
            Button(Child(go, "Back"), go, "OnBackClick");
            return go;
        }

        // The sale confirmation: the cards' heads, the price, a warning for rare cards.
        static GameObject SellingPrefab()
        {
            GameObject go = Prefab("SellingInfo");
            SellingInfoManager info = go.AddComponent<SellingInfoManager>();
            // The sale confirmation shows up to ten card heads, Head0..Head9.
            CardsConfirmPage(go, info, 10);
            return go;
        }

        // A confirmation of cards to sell or buy (SellingInfoManager, BuyCardinfoManager): heads, title, price, OK, cancel.
        static void CardsConfirmPage(GameObject go, MonoBehaviour page, int heads)
        {
            GameObject board = Child(go, "Board");
            List<SPHeadIcon> icons = new List<SPHeadIcon>();
            // The heads are Head0..Head(heads - 1), all looked up under Board.
            for (int i = 0; i < heads; i++) icons.Add(HeadIcon(board, "Head" + i));
            GameObject title = Label(board, "Title"), money = Label(board, "Money"), info = Label(board, "Info");
            Button(Child(board, "OK"), go, "OnSelling");
            Button(Child(board, "Cancel"), go, "OnCancel");
            // page must be a SellingInfoManager or a BuyCardinfoManager. For anything else buying
            // is null in the else branch and its first assignment throws. In both cases Board
            // becomes the tweenObject.
            SellingInfoManager selling = page as SellingInfoManager;
            BuyCardinfoManager buying = page as BuyCardinfoManager;
            if (selling != null)
            {
                selling.tweenObject = board; selling.headIcons = icons; selling.saleTitle = title; selling.saleMoney = money; selling.saleInfo = info;
            }
            else
            {
                buying.tweenObject = board; buying.headIcons = icons; buying.saleTitle = title; buying.saleMoney = money; buying.saleInfo = info;
            }
        }
    }
}
