// The start, main menu and home (area 7): the status bar's gauges, the main menu's tabs, the home page (Page7: photo
// show, explore, invitation info) and the 3D cat house scene behind it, the other menu's page (Page6) with the pages it
// opens (settings, promo code, invitation code, help, GR connect), the marquee and the daily-bonus prefab. Blank
// GameObjects carrying the project's components, joined through the inspector fields the code reads.
using System.Collections.Generic;
using UnityEngine;

namespace Example
{
    public static partial class FirstScene
    {
        /// <summary>
        /// Wires the status bar, the main menu tabs, the home page (sub.Pages[6]) and the other
        /// menu (sub.Pages[5]). It dereferences bar.Rank, bar.StaminaCount, sub.mainMenuLabels[5]
        /// and sub.transform.parent without checks, so the status object must already carry a
        /// PlayerStatusManager with those fields set, and there must be at least six tab labels, or
        /// the method throws.
        /// </summary>
        static void MainMenuPages(UIManager uiManager, SubWindowManager sub, GameObject status, GameObject msgBox)
        {
            // the status bar's exp and stamina gauges and the account id
            PlayerStatusManager bar = status.GetComponent<PlayerStatusManager>();
            // The bar keeps the child GameObject, not the slider, so code that reads the gauge
            // value has to fetch the UISlider from it.
            bar.ExpBar = Child(status, "ExpBar");
            bar.ExpBar.AddComponent<UISlider>();
            // The exp percent label is stored on the existing Rank object, so Rank must be
            // assigned before this runs.
            bar.Rank.PercentValue = Label(status, "ExpPercent");
            bar.StaminaBar = Child(status, "StaminaBar");
            // The stamina gauge is set up the same way as the exp gauge: the field holds the child
            // and the slider sits on it.
            bar.StaminaBar.AddComponent<UISlider>();
            // the stamina label shows "now<$t>max" with the <$t> taken out
            bar.StaminaCount.Value.GetComponent<UILabel>().text = "/<$t>";
            // IDstring holds the UILabel component itself, unlike ExpPercent above, which is
            // stored as a GameObject.
            bar.IDstring = Label(status, "ID").GetComponent<UILabel>();

            // each tab label is the button of its page (SubWindowManager.ShowPage1..7)
            for (int i = 0; i < sub.mainMenuLabels.Count; i++)
                Button(sub.mainMenuLabels[i], sub.gameObject, "ShowPage" + (i + 1));
            // the other menu's tab counts the unread mails
            UIStaterUnit badge = sub.mainMenuLabels[5].AddComponent<UIStaterUnit>();
            // Index 5 is the sixth tab, which the loop above wired to "ShowPage6", the same page
            // as sub.Pages[5] below.
            badge.CheckMail = true;
            // The unread count is written into the tab's Badge label, with BadgeBack as its sprite
            // background.
            badge.StateLabel = Label(sub.mainMenuLabels[5], "Badge").GetComponent<UILabel>();
            badge.Background = Child(sub.mainMenuLabels[5], "BadgeBack").AddComponent<UISprite>();

            // Pages is zero-based, so sub.Pages[6] is Page7, the home page that tab seven's
            // "ShowPage7" opens.
            CatHousePage house = sub.Pages[6].AddComponent<CatHousePage>();
            // The out arguments are the component's own fields, so PageBase fills
            // house.stringManager and house.uiAnimControler directly.
            PageBase(sub.Pages[6], out house.stringManager, out house.uiAnimControler);
            house.photoShowObject = Child(sub.Pages[6], "PhotoShow");
            ShowPhotoManager photo = house.photoShowObject.AddComponent<ShowPhotoManager>();
            photo.photoSprite = Sprite(house.photoShowObject, "Photo");
            // The photo button sends OnButtonClick to the PhotoShow object, which is where
            // ShowPhotoManager was just added.
            photo.button = Button(Child(house.photoShowObject, "Button"), house.photoShowObject, "OnButtonClick");
            house.uiMsgBoxRef = msgBox;
            // ExplorePagePrefab is built here and only kept as a reference on the home page
            // component.
            house.explorePageRef = ExplorePagePrefab();
            // The SubWindowManager gets the page GameObject, while uiManager and other callers
            // reach CatHousePage through it.
            sub.catHouseManager = sub.Pages[6];
            // the invitation icon opens the invitation info (SubWindowManager's eighth page)
            GameObject invitation = Button(Child(sub.Pages[6], "InvitationIcon"), sub.gameObject, "ShowPageInvitationInfo");
            // InvitationIconManager goes on the object Button returned, the icon that now sends
            // ShowPageInvitationInfo to sub.
            invitation.AddComponent<InvitationIconManager>();
            // The info page is stored on sub, not on the home page, because ShowPageInvitationInfo
            // lives on the SubWindowManager.
            sub.InvitationInfoRef = InvitationInfoPrefab();

            // Both managers share the page's GameObject, and OtherMenuController.manager below
            // points back at that object.
            OtherListManager other = sub.Pages[5].AddComponent<OtherListManager>();
            UIPageManager otherPages = sub.Pages[5].AddComponent<UIPageManager>();
            Pages(otherPages);
            other.listMenu = Child(sub.Pages[5], "ListMenu");
            // The list menu is the page set's default page, so the other menu opens on it and the
            // sub-pages return to it.
            otherPages.DefaultPage = other.listMenu;
            // the hint that scrolls through the main screen's marquee while the other menu shows
            GameObject marquee = Child(sub.transform.parent.gameObject, "Marquee");
            // The MarqueeManager goes on the main screen's Marquee, which is the same object
            // GachaShopPages hands to the gacha and shop managers.
            MarqueeManager hints = marquee.AddComponent<MarqueeManager>();
            hints.LabelRef = Label(marquee, "Hint");
            // The hint starts 400 units to the right on x, with no offset on y or z.
            hints.from = new Vector3(400f, 0f, 0f);
            PageEnableWork hint = other.listMenu.AddComponent<PageEnableWork>();
            hint.marqueeManager = marquee;
            // Only the string id is stored, and PageEnableWork passes it to the marquee when the
            // list menu is enabled.
            hint.marqueeStringID = 6010;
            OtherMenuController menu = other.listMenu.AddComponent<OtherMenuController>();
            menu.manager = sub.Pages[5];
            // OtherMenuPrefab runs here, before the page prefabs below; it builds only the menu of
            // buttons and not the pages they open.
            menu.otherMenuRef = OtherMenuPrefab();
            other.settingPageRef = SettingPagePrefab();
            other.numberPageRef = NumberPagePrefab();
            other.invitationCodeRef = InvitationCodePrefab();
            other.HelperPageRef = HelperPagePrefab();
            other.GRConnectRef = GRConnectPrefab();
            // Both the GameObject (on sub) and the component (on uiManager) are published, so
            // either side can reach the other menu.
            sub.otherListManager = sub.Pages[5];
            uiManager.otherListManager = other;
        }

        // the string loaders and the enter/leave animation every page of the menu has
        static void PageBase(GameObject go, out ObjectStringManager strings, out UIAnimationControler anim)
        {
            // Each call makes a fresh ObjectStringManager for the given object, so no two pages
            // share one.
            strings = Strings(go);
            anim = go.AddComponent<UIAnimationControler>();
        }

        static GameObject OtherMenuPrefab()
        {
            GameObject go = Prefab("OtherMenu");
            OtherMenu menu = go.AddComponent<OtherMenu>();
            // PageBase runs before the loop because the loop's result replaces the stringLoaders
            // of the manager made here.
            PageBase(go, out menu.stringManager, out menu.uiAnimControler);
            menu.uiGrid = Child(go, "Grid");
            menu.uiGrid.AddComponent<UIGrid>();
            // Each name forms both the child name and the handler: "Friend" sends "OnFriendClick"
            // to the OtherMenu root.
            string[] buttons = { "Illustration", "Friend", "Mail", "GRConnect", "HelperList", "Setting", "EnterNumber", "InvitationCode", "OpenISURL", "OpenLikeURL" };
            // the labels of the pages this area opens, filled from the string table when the menu shows
            int[] names = { 0, 0, 0, 0, 706, 102, 796, 6011, 0, 0 };
            List<StringLoader> loaders = new List<StringLoader>();
            for (int i = 0; i < buttons.Length; i++)
            {
                GameObject button = Button(Child(menu.uiGrid, buttons[i]), go, "On" + buttons[i] + "Click");
                // A zero id means the button keeps its label untranslated. Here only HelperList
                // (706), Setting (102), EnterNumber (796) and InvitationCode (6011) get loaders,
                // four in all.
                if (names[i] == 0) continue;
                loaders.Add(Text(button, "Label", names[i]));
            }
            // This overwrites whatever loaders Strings(go) set up, leaving the menu with exactly
            // the four built above.
            menu.stringManager.stringLoaders = loaders.ToArray();
            // Transform.Find returns null for a missing child, and .gameObject then throws, so the
            // names must match entries in buttons.
            menu.grBtn = menu.uiGrid.transform.Find("GRConnect").gameObject;
            menu.InvitationBarRef = menu.uiGrid.transform.Find("InvitationCode").gameObject;
            // BindAccount is wired outside the loop, so it gets no string loader and is not part
            // of the buttons list.
            menu.Bindbtn = Button(Child(menu.uiGrid, "BindAccount"), go, "OnBindAccountClick");
            return go;
        }

        // a page the other menu opens: its title (and shadow), the board that scales in and a back button
        static GameObject MenuPage(string name, out GameObject title, out GameObject titleShadow, out GameObject board)
        {
            // Builds the common frame of a sub-page. Each out value is a child of the prefab, and
            // the caller decides which fields receive them.
            GameObject go = Prefab(name);
            title = Label(go, "Title");
            titleShadow = Label(go, "TitleShadow");
            board = Child(go, "Board");
            // Back sends OnBackBtnClick to the prefab root, where the caller adds the page
            // component afterwards.
            Button(Child(go, "Back"), go, "OnBackBtnClick");
            return go;
        }

        static GameObject SettingPagePrefab()
        {
            GameObject title, shadow, board;
            GameObject go = MenuPage("SettingPage", out title, out shadow, out board);
            SettingPage page = go.AddComponent<SettingPage>();
            page.title = title;
            page.titleShadow = shadow;
            page.tweenObject = board;
            // PageBase must follow AddComponent<SettingPage>, because its out arguments are fields
            // of that component.
            PageBase(go, out page.stringManager, out page.uiAnimControler);
            // Six switches in three on/off pairs. Each sends "On" plus its name to the page, for
            // example MusicOff sends "OnMusicOff".
            page.btnMusicOn = SettingButton(board, go, "MusicOn");
            page.btnMusicOff = SettingButton(board, go, "MusicOff");
            page.btnAudioOn = SettingButton(board, go, "AudioOn");
            page.btnAudioOff = SettingButton(board, go, "AudioOff");
            page.btnPushNotificationOn = SettingButton(board, go, "PushNotificationOn");
            page.btnPushNotificationOff = SettingButton(board, go, "PushNotificationOff");
            return go;
        }

        // a switch shows grey (and takes no tap) while it is the state already set
        static GameObject SettingButton(GameObject board, GameObject page, string name)
        {
            // The child is looked up on the board, but the tap message goes to the page root
            // passed as page.
            GameObject go = Button(Child(board, name), page, "On" + name);
            // The collider is added on the returned button object, so the switch can be
            // hit-tested.
            go.AddComponent<BoxCollider>();
            Sprite(go, "Sprite");
            ShadowLabel(go);
            return go;
        }

        static GameObject NumberPagePrefab()
        {
            GameObject title, shadow, board;
            GameObject go = MenuPage("NumberPage", out title, out shadow, out board);
            NumberPage page = go.AddComponent<NumberPage>();
            page.title = title;
            page.titleShadow = shadow;
            page.tweenObject = board;
            PageBase(go, out page.stringManager, out page.uiAnimControler);
            // SNumber keeps the object Input returns, whereas InvitationCodePrefab takes its
            // UIInput component.
            page.SNumber = Input(board, "Number");
            Button(Child(board, "Send"), go, "OnSendNumber");
            return go;
        }

        static GameObject InvitationCodePrefab()
        {
            GameObject title, shadow, board;
            GameObject go = MenuPage("InvitationCodePage", out title, out shadow, out board);
            // This page gets no title fields, so the title and shadow from MenuPage are left
            // unassigned to it.
            InvitationCodeManager page = go.AddComponent<InvitationCodeManager>();
            page.tweenObject = board;
            PageBase(go, out page.stringManager, out page.uiAnimControler);
            page.InputLabel = Input(board, "Code").GetComponent<UIInput>();
            Button(Child(board, "OK"), go, "OnOkBtnClick");
            page.WarningBar = Child(go, "Warning");
            // The warning bar is its own tween target, so CreatConfirmName animates the whole bar.
            page.WarningBar.AddComponent<CreatConfirmName>().tweenObject = page.WarningBar;
            page.WarningTitle = Label(page.WarningBar, "Title").GetComponent<UILabel>();
            page.WarningInfo = Label(page.WarningBar, "Info").GetComponent<UILabel>();
            // The warning's OK sends OnErrorBtnClick to the page root, not to the bar, and the
            // returned object is kept as WarnBtnRef.
            page.WarnBtnRef = Button(Child(page.WarningBar, "OK"), go, "OnErrorBtnClick");
            return go;
        }

        // one stamp and one gift icon a day of the OnlineGift table (its rows)
        const int DailyGifts = 5;

        /// <summary>
        /// Both arrays are sized by DailyGifts, and slot i is filled from child "Day" + (i + 1):
        /// slot 0 is Day1 and slot 4 is Day5.
        /// </summary>
        static GameObject DailyBonusPrefab()
        {
            GameObject go = Prefab("DailyBonus");
            CDailyBonus bonus = go.AddComponent<CDailyBonus>();
            bonus.Nikes = new UISprite[DailyGifts];
            bonus.GiftItems = new SPHeadIcon[DailyGifts];
            for (int i = 0; i < DailyGifts; i++)
            {
                GameObject day = Child(go, "Day" + (i + 1));
                // The tween starts disabled, so nothing scales until CDailyBonus enables it.
                day.AddComponent<TweenScale>().enabled = false;
                bonus.GiftItems[i] = HeadIcon(day, "Gift");
                bonus.Nikes[i] = Child(day, "Stamp").AddComponent<UISprite>();
            }
            GameObject box = Child(go, "MessageBox");
            box.AddComponent<UIPanelAlpha>();
            // The message box component is added after UIPanelAlpha on the same object.
            bonus.MessageBox = box.AddComponent<CDailyBonusMessageBox>();
            bonus.MessageBox.Icon = HeadIcon(box, "Icon");
            bonus.MessageBox.MessageLabel = Label(box, "Message").GetComponent<UILabel>();
            // The OK label itself becomes the button, then gains a BoxCollider and
            // NGUIControlLabel.
            bonus.ConfirmButton = Button(Label(go, "OK"), go, "GetDailyBonus");
            bonus.ConfirmButton.AddComponent<BoxCollider>();
            bonus.ConfirmButton.AddComponent<NGUIControlLabel>();
            return go;
        }

        // The 3D cat house: the root UIManager instantiates, the camera it puts into the scene sp_06, and that scene
        // (loaded additively by CCatHouseSceneHandler.Start): its root, the four camera anchors and the four cat anchors.
        static void CatHouseSceneRoot(GameObject root)
        {
            CCatHouseSceneHandler house = root.AddComponent<CCatHouseSceneHandler>();
            // The camera root is a prefab reference, and its TweenTransform starts disabled.
            house.MainCameraRootRef = Prefab("CatHouseCameraRoot");
            house.MainCameraRootRef.AddComponent<TweenTransform>().enabled = false;
            GameObject camera = Child(house.MainCameraRootRef, "Camera");
            camera.AddComponent<Camera>();
            // The camera window is pointed back at its own root prefab.
            camera.AddComponent<CCatHouseSceneCameraWindow>().CatHouseSceneCameraRoot = house.MainCameraRootRef;
            house.MainCameraPosRef = Prefab("CatHouseCameraPos");
            house.Blob = Prefab("Blob");
            // The delegate only runs when scene sp_06 is loaded. Its loop names the anchors
            // "01Camera" to "04Camera" and "SP06_cat01" to "SP06_cat04", four of each.
            Host.RegisterScene("sp_06", delegate
            {
                GameObject scene = new GameObject("SP_scene06");
                for (int i = 1; i <= 4; i++)
                {
                    Child(scene, "0" + i + "Camera");
                    Child(scene, "SP06_cat0" + i);
                }
            });
        }

        // help: a menu of topics, a menu of a topic's questions, a page of the answer
        static GameObject HelperPagePrefab()
        {
            GameObject go = Prefab("HelperPage");
            HelperPageManager page = go.AddComponent<HelperPageManager>();
            GameObject title, shadow, board;
            // title, shadow and board are reused by the second MenuPage call below, so the menu
            // must copy them into its fields first.
            page.helperMenuRef = MenuPage("HelperMenu", out title, out shadow, out board);
            HelperMenu menu = page.helperMenuRef.AddComponent<HelperMenu>();
            menu.titleLabel = title;
            menu.titleShadow = shadow;
            // On this page the board doubles as the topic grid, which is why it gets a UIGrid
            // here.
            menu.uiGrid = board;
            board.AddComponent<UIGrid>();
            PageBase(page.helperMenuRef, out menu.stringManager, out menu.uiAnimControler);
            // MenuButton is a template that HelperMenu fills into the grid, one per topic, with
            // the button itself as the animated object.
            menu.menuBtnRef = Prefab("MenuButton");
            MenuButton button = menu.menuBtnRef.AddComponent<MenuButton>();
            button.menuLabel = Label(menu.menuBtnRef, "Label");
            button.animObject = menu.menuBtnRef;

            // This overwrites title, shadow and board with the information page's children.
            page.helperInforationRef = MenuPage("HelperInformation", out title, out shadow, out board);
            HelperInforation info = page.helperInforationRef.AddComponent<HelperInforation>();
            info.titleLabel = title;
            info.titleShadow = shadow;
            info.tweenObject = board;
            // The answer text goes in the Info label on the board, so it moves with the board's
            // tween.
            info.infoLabel = Label(board, "Info");
            PageBase(page.helperInforationRef, out info.stringManager, out info.uiAnimControler);
            return go;
        }

        // GR account connect: the info page (account id, bound name), the page that makes an account, the reward page
        static GameObject GRConnectPrefab()
        {
            GameObject go = Prefab("GRConnect");
            GRConnectPageController page = go.AddComponent<GRConnectPageController>();

            page.grConnectInfoRef = Prefab("GRConnectInfo");
            GRConnectInfo info = page.grConnectInfoRef.AddComponent<GRConnectInfo>();
            // GRPage wires each page's Back to that page's own OnBackClick and returns its string
            // manager.
            info.stringManager = GRPage(page.grConnectInfoRef);
            info.grConnectNum = Label(page.grConnectInfoRef, "AccountID");
            info.grConnectName = Label(page.grConnectInfoRef, "BindName");
            info.grConnectInfo1 = Label(page.grConnectInfoRef, "Info1");
            info.grConnectInfo2 = Label(page.grConnectInfoRef, "Info2");
            info.sprite1 = Child(page.grConnectInfoRef, "Sprite1");
            info.sprite1.AddComponent<UISpriteAnimation>();
            info.sprite2 = Child(page.grConnectInfoRef, "Sprite2");
            info.sprite2.AddComponent<UISpriteAnimation>();
            // Linked is stored without a Button call, unlike Register on the next line.
            info.button = Child(page.grConnectInfoRef, "Linked");
            info.registerButton = Button(Child(page.grConnectInfoRef, "Register"), page.grConnectInfoRef, "OnRegisterClick");

            page.grAccountCreatRef = Prefab("GRAccountCreat");
            GRAccountCreat creat = page.grAccountCreatRef.AddComponent<GRAccountCreat>();
            creat.stringManager = GRPage(page.grAccountCreatRef);
            // These fields hold the UIInput's label, not the UIInput, so reading them gives the
            // label that displays the typed text.
            creat.account = Input(page.grAccountCreatRef, "Account").GetComponent<UIInput>().label;
            creat.password = Input(page.grAccountCreatRef, "Password").GetComponent<UIInput>().label;
            creat.passwordConfirm = Input(page.grAccountCreatRef, "PasswordConfirm").GetComponent<UIInput>().label;
            Button(Child(page.grAccountCreatRef, "Register"), page.grAccountCreatRef, "OnRegisterClick");

            page.grAccountRewardRef = Prefab("GRConnectReward");
            GRConnectReward reward = page.grAccountRewardRef.AddComponent<GRConnectReward>();
            reward.stringManager = GRPage(page.grAccountRewardRef);
            reward.rewardCoin = Label(page.grAccountRewardRef, "Reward");
            return go;
        }

        static ObjectStringManager GRPage(GameObject go)
        {
            // Back is wired before Strings, to the same page root the component was added to.
            Button(Child(go, "Back"), go, "OnBackClick");
            return Strings(go);
        }

        // my invitation code, how many joined with it, and the reward tiers it earns
        static GameObject InvitationInfoPrefab()
        {
            GameObject go = Prefab("InvitationInfo");
            InvitationInfoManager info = go.AddComponent<InvitationInfoManager>();
            info.stringManager = Strings(go);
            // ShowPageInvitationInfo points the back button at the home tab
            info.BackBtnRef = Child(go, "Back");
            // The UIButtonMessage is added with no target or function here, since
            // ShowPageInvitationInfo sets them.
            info.BackBtnRef.AddComponent<UIButtonMessage>();
            go.AddComponent<UIAnimationControler>();
            // The card picture is a UITexture on the Card child.
            info.CardTexture = Child(go, "Card").AddComponent<UITexture>();
            info.sInviteCodeRef = Label(go, "InviteCode").GetComponent<UILabel>();
            info.iInvitePlayerCountsRef = Label(go, "InvitePlayerCounts").GetComponent<UILabel>();
            // Rewards sends ShowRewardInfo to the info page root, which opens the RewardInfoRef
            // prefab built below.
            Button(Child(go, "Rewards"), go, "ShowRewardInfo");

            info.RewardInfoRef = Prefab("InvitationReward");
            InvitationRewordManager reward = info.RewardInfoRef.AddComponent<InvitationRewordManager>();
            reward.stringManager = Strings(info.RewardInfoRef);
            reward.tweenObject = Child(info.RewardInfoRef, "Board");
            // The board tween starts disabled, and the OK button sits on the board, so it scales
            // with it.
            reward.tweenObject.AddComponent<TweenScale>().enabled = false;
            Button(Child(reward.tweenObject, "OK"), info.RewardInfoRef, "OnOkClick");
            reward.RewardInfo = Child(reward.tweenObject, "Tiers");
            RewardIconInfo tiers = reward.RewardInfo.AddComponent<RewardIconInfo>();
            tiers.RewardIconInfoRef = new List<SPHeadIcon>();
            tiers.RewardLabelRef = new List<UILabel>();
            tiers.RewardNikeRef = new List<UISprite>();
            // The three lists run in parallel: index i is child "Tier" + i in each, from Tier0 to
            // Tier9, ten tiers.
            for (int i = 0; i < 10; i++)
            {
                GameObject tier = Child(reward.RewardInfo, "Tier" + i);
                tiers.RewardIconInfoRef.Add(HeadIcon(tier, "Icon"));
                tiers.RewardLabelRef.Add(Label(tier, "Label").GetComponent<UILabel>());
                tiers.RewardNikeRef.Add(Sprite(tier, "Got").GetComponent<UISprite>());
            }
            return go;
        }

        // explore (level 10 on): the button with the area and its stamina cost, the explore picture with the seven
        // role shows of its events, then the rewards one screen a tap
        static GameObject ExplorePagePrefab()
        {
            // The explore page is kept on CatHousePage as explorePageRef. Screen taps go to
            // OnScreenClick on its root.
            GameObject go = Prefab("ExplorePage");
            ExplorePageManager page = go.AddComponent<ExplorePageManager>();
            page.screenButton = Button(Child(go, "Screen"), go, "OnScreenClick");
            page.exploreButton = Child(go, "ExploreButton");
            ExploreButton button = page.exploreButton.AddComponent<ExploreButton>();
            // The explore button handles its own click, so OnButtonClick goes to ExploreButton and
            // not to the page manager.
            Button(page.exploreButton, page.exploreButton, "OnButtonClick");
            button.exploreTitle = Label(page.exploreButton, "Title");
            button.exploreLevel = Label(page.exploreButton, "Level");
            button.exploreCost = Label(page.exploreButton, "Cost");
            button.exploreBtnLabel = Label(page.exploreButton, "Label");
            button.exploreBtnHider = Child(page.exploreButton, "Hider");
            // The five anchors are stored as Transforms, so the page can read their positions.
            page.centerPoint = Child(go, "Center").transform;
            page.leftPoint = Child(go, "Left").transform;
            page.rightPoint = Child(go, "Right").transform;
            page.btnUpPoint = Child(go, "ButtonUp").transform;
            page.btnDownPoint = Child(go, "ButtonDown").transform;

            page.explorePlayerInfoRef = Prefab("ExplorePlayerInfo");
            ExplorePlayerInfo player = page.explorePlayerInfoRef.AddComponent<ExplorePlayerInfo>();
            player.expIngo = Label(page.explorePlayerInfoRef, "Exp");
            player.moneyInfo = Label(page.explorePlayerInfoRef, "Coin");
            player.lvUpSprite = Sprite(page.explorePlayerInfoRef, "LevelUp");

            page.explorePicRef = Prefab("ExplorePic");
            ExplorePic pic = page.explorePicRef.AddComponent<ExplorePic>();
            pic.bg = Child(page.explorePicRef, "Background");
            pic.bg.AddComponent<TweenColor>().enabled = false;
            pic.ExploreTransformText = Child(page.explorePicRef, "Text");
            // Both tweens on the picture start disabled until ExplorePic runs them.
            pic.ExploreTransformText.AddComponent<TweenTransform>().enabled = false;
            pic.ExploreTexture = Child(page.explorePicRef, "Picture");
            pic.ExploreTexture.AddComponent<UITexture>();
            pic.TransformLeftRef = Child(page.explorePicRef, "Left");
            pic.TransformRightRef = Child(page.explorePicRef, "Right");
            pic.TransformCenterRef = Child(page.explorePicRef, "Center");
            pic.RoleShow = new List<GameObject>();
            // List index i - 1 holds child "Role" + i: index 0 is Role1 and index 6 is Role7. Each
            // starts hidden with its tween off.
            for (int i = 1; i <= 7; i++)
            {
                GameObject role = Child(page.explorePicRef, "Role" + i);
                role.AddComponent<TweenTransform>().enabled = false;
                role.SetActive(false);
                pic.RoleShow.Add(role);
            }
            pic.InfoLabel = Label(page.explorePicRef, "Info").GetComponent<UILabel>();
            return go;
        }
    }
}
