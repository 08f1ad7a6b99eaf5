// The start: the host's part (Unity's player) for the first scene. Scenes and prefabs are not written,
// so this builds what the UI scene and the prefabs it loads hold: blank GameObjects carrying the project's
// components that the code takes from them, joined through the inspector fields the code reads.
using System.Collections.Generic;
using UnityEngine;

namespace Example
{
    public static partial class FirstScene
    {
        // The prefabs the start loads by path and the first scene's objects, not yet active; Activate() is the scene load.
        public static UISceneManager Build()
        {
            // These three are built first because later steps use them as references: msgBox goes
            // to Main, the login pages, the sub-window helpers and the scene script; waiting goes
            // to the login page and the scene; loading goes to OtherScripts and the scene. Each
            // field therefore points at the same object, not at a copy.
            GameObject msgBox = MessageBoxPrefab();
            GameObject waiting = WaitingPagePrefab("WaitingPage");
            GameObject loading = LoadingBarPrefab();

            // Main is loaded by the bare path "Main" through Host.CreatePrefab directly, so it
            // does not get the "Example/" prefix that Prefab adds.
            GameObject mainPrefab = Host.CreatePrefab("Main");
            mainPrefab.AddComponent<Main>().MessageBoxRef = msgBox;
            // The return values of these six calls are not kept; the objects only need to exist
            // under their paths.
            Host.CreatePrefab("Localization/MainFont36").AddComponent<UIFont>();
            Host.CreatePrefab("Localization/simpleChinese/Font/cnFont").AddComponent<UIFont>();
            Host.CreatePrefab("CatHead/catHead").AddComponent<UIAtlas>();
            Host.CreatePrefab("Localization/Localize").AddComponent<Localize>();
            // The texture arrays are set to empty arrays rather than left unassigned.
            Host.CreatePrefab("Localization/English/English").AddComponent<LocalizeResource>().textures = new Texture[0];
            Host.CreatePrefab("Localization/simpleChinese/zhHans").AddComponent<LocalizeResource>().textures = new Texture[0];

            // the scene
            GameObject root = new GameObject("UI Root");
            // The root is switched off before anything is added under it, so none of the
            // components added below run Awake or OnEnable until Activate turns the root back on.
            root.SetActive(false);
            root.AddComponent<UIRoot>();
            GameObject anchor = Child(root, "Anchor");
            // In Unity, setting a tag that is not defined in the project's tag list throws, so
            // "UIAnchor" must be a defined tag.
            anchor.tag = "UIAnchor";
            GameObject panel = Child(anchor, "Panel");
            panel.AddComponent<UIPanel>();

            GameObject uiManagerObject = Child(root, "UIManager");
            UIManager uiManager = uiManagerObject.AddComponent<UIManager>();
            // The field is assigned first and CatHouseSceneRoot then fills the same object. Any
            // later reader of catHouseSceneRootRef sees that filled prefab.
            uiManager.catHouseSceneRootRef = Prefab("CatHouseSceneRoot");
            CatHouseSceneRoot(uiManager.catHouseSceneRootRef);
            uiManager.grLoadingRef = Prefab("GRLoading");
            // This same GRLoading object is passed on to OtherScripts further down.
            uiManager.grLoadingRef.AddComponent<GRLoadingScreen>();
            // These three managers share the UIManager GameObject rather than getting children of
            // their own.
            uiManager.stringManager = uiManagerObject.AddComponent<UIStringManager>();
            uiManager.background = uiManagerObject.AddComponent<UIBackgroundManager>();
            uiManager.tapjoyScreen = uiManagerObject.AddComponent<UITapjoyWindows>();
            // The teaching panel hangs under the panel, not under the UIManager object, so it
            // belongs to the drawn UI tree.
            uiManager.teachingScreenPanel = Child(panel, "TeachingPanel");

            // start screen: the enter page and the login pages
            GameObject startScreen = Child(panel, "StartScreen");
            // LoginManager and StartPageManager sit on the same object. A button message aimed at
            // startScreen reaches whichever of its components defines the method.
            LoginManager login = startScreen.AddComponent<LoginManager>();
            StartPageManager startPages = startScreen.AddComponent<StartPageManager>();
            GameObject enterPage = Child(startScreen, "EnterPage");
            GameObject enterSprite = Child(enterPage, "Sprite (EnterPage)");
            enterSprite.AddComponent<UITexture>();
            // Button adds UIButtonMessage to enterSprite itself, so the sprite is the clickable
            // object and startScreen receives "OnEnterPageClick".
            Button(enterSprite, startScreen, "OnEnterPageClick");
            login.enterPageLabel = Label(enterPage, "Version");
            login.enterPage = enterPage;
            login.manager = uiManagerObject;
            login.accountInput = Input(startScreen, "AccountInput");
            // Each login prefab is built here by its own helper. LoginPagePrefab gets the shared
            // waiting page and CreatAccountPrefab gets the shared message box.
            login.creatCharactorPage = CreatCharacterPrefab();
            login.loginPagePref = LoginPagePrefab(waiting);
            login.createAccountPagePref = CreatAccountPrefab(msgBox);
            login.isAccountLoginPagePref = AccountLoginPrefab();
            login.uiMsgBox = msgBox;
            login.announcementRef = AnnouncementPrefab();
            login.dailyBonusRef = DailyBonusPrefab();
            startPages.DefaultPage = enterPage;
            startPages.CreatPage = Child(startScreen, "CreatPage");
            // Pages gives the start pages empty arrays, so enterPage and CreatPage are reachable
            // only through DefaultPage and CreatPage.
            Pages(startPages);
            uiManager.StartScreen = startScreen;
            uiManager.loginManager = login;

            // main screen: status bar, main menu, sub windows
            GameObject mainScreen = Child(panel, "MainScreen");
            MainPageManager mainPages = mainScreen.AddComponent<MainPageManager>();
            GameObject status = StatusBar(mainScreen);
            GameObject menu = Child(mainScreen, "MainMenu");
            Tweened(menu);
            SubWindowManager sub = Child(mainScreen, "SubWindows").AddComponent<SubWindowManager>();
            // Seven pages and seven menu labels are paired by index. For example, i = 0 makes
            // child "Page1" under SubWindows and label "MenuLabel1" under MainMenu, and both end
            // up at index 0. Each page is switched off on its own, apart from the root.
            sub.Pages = new GameObject[7];
            sub.mainMenuLabels = new List<GameObject>();
            for (int i = 0; i < 7; i++)
            {
                sub.Pages[i] = Child(sub.gameObject, "Page" + (i + 1));
                sub.Pages[i].SetActive(false);
                sub.mainMenuLabels.Add(Label(menu, "MenuLabel" + (i + 1)));
            }
            // Background is added after the loop, so it follows Page1 to Page7 among the
            // SubWindows children.
            sub.background = Child(sub.gameObject, "Background");
            // These helpers run after the Pages array and mainMenuLabels are complete, so sub
            // already holds all seven pages and labels when they receive it.
            MainMenuPages(uiManager, sub, status, msgBox);
            GachaShopPages(uiManager, sub, msgBox);
            mainPages.PlayerStatus = status;
            mainPages.MainMenu = menu;
            mainPages.SubWindow = sub;
            CardPage(sub, uiManager);
            uiManager.MainScreen = mainPages;
            uiManager.subWindows = sub;
            ContactMailPages(sub);
            OtherScripts(root, mainScreen, uiManager.grLoadingRef, loading);
            MissionPage(uiManager, sub, msgBox);
            // Pages accepts this manager as a UIPageManager, as it does StartPageManager, so the
            // system screen also starts with empty page arrays.
            SystemPageManager system = Child(panel, "SystemScreen").AddComponent<SystemPageManager>();
            Pages(system);
            uiManager.SystemScreen = system;

            // the scene script
            GameObject sceneObject = Child(root, "UISceneManager");
            // sceneObject is a direct child of "UI Root", so scene.transform.root in Activate is
            // that root.
            UISceneManager scene = sceneObject.AddComponent<UISceneManager>();
            scene.uIManager = uiManagerObject;
            scene.uiPanel = panel;
            scene.waitingPage = waiting;
            // A second, separate waiting prefab is built here under another path. It is not the
            // waiting object shared with the login page.
            scene.picWaitingPage = WaitingPagePrefab("PicWaitingPage");
            scene.playerAttribute = status;
            scene.cardButtonRef = Prefab("CardButton");
            scene.cardItem = Prefab("CardItem");
            scene.uiMsgBoxRef = msgBox;
            scene.newPlayerTeaching = Prefab("NewPlayerTeaching");
            NewPlayerTeaching teaching = scene.newPlayerTeaching.AddComponent<NewPlayerTeaching>();
            // The five stage lists are created empty before TeachingScreens receives the
            // component.
            teaching.stage1 = new List<GameObject>();
            teaching.stage2 = new List<GameObject>();
            teaching.stage3 = new List<GameObject>();
            teaching.stage4 = new List<GameObject>();
            teaching.stage5 = new List<GameObject>();
            TeachingScreens(teaching);
            scene.loadingBar = loading;
            // The whole scene is reachable from the returned script through its fields and is
            // still inactive at this point.
            return scene;
        }

        // The scene is loaded: its objects wake (Awake, OnEnable); Start comes with the first frame.
        public static void Activate(UISceneManager scene)
        {
            // Turning on the top of the hierarchy activates every child whose own active flag is
            // still on. Objects switched off one by one, such as the sub-window pages, stay off.
            scene.transform.root.gameObject.SetActive(true);
        }

        // ---- prefabs ----

        static GameObject Prefab(string name)
        {
            // Builds the path with the "Example/" prefix; for example, Prefab("MessageBox") asks
            // for "Example/MessageBox".
            return Host.CreatePrefab("Example/" + name);
        }

        /// <summary>
        /// Each of the three buttons sends its handler name to the message box object itself, where
        /// UIMessageBox sits. Because Button returns the object it was given, each "Label" becomes
        /// a child of its button.
        /// </summary>
        static GameObject MessageBoxPrefab()
        {
            GameObject go = Prefab("MessageBox");
            UIMessageBox box = go.AddComponent<UIMessageBox>();
            box.no_network_Pic = Child(go, "NoNetworkPic");
            box.no_network_Pic_word = Child(go, "NoNetworkWord");
            box.no_network_ok_label = Child(go, "NoNetworkOK");
            box.titleLabel = Label(go, "Title");
            box.infomationLabel = Label(go, "Information");
            box.checkInfoLabel = Label(go, "CheckInfo");
            box.warningInfoLabel = Label(go, "Warning");
            box.singleButton = Button(Child(go, "SingleButton"), go, "OnSingleBtnClick");
            box.singleLabel = Label(box.singleButton, "Label");
            box.okButton = Button(Child(go, "OKButton"), go, "OnOKClick");
            box.okLabel = Label(box.okButton, "Label");
            box.cancelButton = Button(Child(go, "CancelButton"), go, "OnCancelClick");
            box.cancelLabel = Label(box.cancelButton, "Label");
            box.tweenObject = Child(go, "Tween");
            return go;
        }

        /// <summary>
        /// Called twice, with "WaitingPage" and "PicWaitingPage", and each call makes its own
        /// prefab.
        /// </summary>
        static GameObject WaitingPagePrefab(string name)
        {
            GameObject go = Prefab(name);
            WaitingPage page = go.AddComponent<WaitingPage>();
            page.titleLabel = Label(go, "Title");
            page.infoLabel = Label(go, "Info");
            page.tweenObject = Child(go, "Dots");
            // This TextValueController sits on the page root but points at the Info label, unlike
            // Value, where the controller points at its own label.
            go.AddComponent<TextValueController>().Value = page.infoLabel;
            return go;
        }

        static GameObject LoadingBarPrefab()
        {
            GameObject go = Prefab("LoadingBar");
            LoadingBar bar = go.AddComponent<LoadingBar>();
            // The bar is a plain child that carries HPBar, and the bar field holds its GameObject.
            bar.hpbar = Child(go, "Bar");
            bar.hpbar.AddComponent<HPBar>();
            bar.word = Label(go, "Word");
            return go;
        }

        /// <summary>
        /// The caption labels of the three buttons are created but not kept in any field. The
        /// waiting page passed in is the shared one built first in Build.
        /// </summary>
        static GameObject LoginPagePrefab(GameObject waiting)
        {
            GameObject go = Prefab("LoginPage");
            LoginPage page = go.AddComponent<LoginPage>();
            page.contentScreen = Child(go, "Content");
            page.titleLabel = Label(page.contentScreen, "Title");
            page.infoLabel = Label(page.contentScreen, "Info");
            page.isLoginBtn = Child(page.contentScreen, "AccountLogin");
            Label(page.isLoginBtn, "Label");
            page.createBtn = Child(page.contentScreen, "CreateAccount");
            Label(page.createBtn, "Label");
            page.fastBtn = Child(page.contentScreen, "FastLogin");
            Label(page.fastBtn, "Label");
            page.waitingPage = waiting;
            return go;
        }

        static GameObject AccountLoginPrefab()
        {
            GameObject go = Prefab("AccountLoginPage");
            AccountLoginPage page = go.AddComponent<AccountLoginPage>();
            page.contentScreen = Child(go, "Content");
            page.titleLabel = Label(page.contentScreen, "Title");
            page.accountTitle = Label(page.contentScreen, "AccountTitle");
            page.accountInput = Input(page.contentScreen, "AccountInput");
            page.passTitle = Label(page.contentScreen, "PassTitle");
            page.passInput = Input(page.contentScreen, "PassInput");
            // The check box gets UICheckbox, and its caption is a child label.
            page.checkBox = Child(page.contentScreen, "SaveAccount");
            page.checkBox.AddComponent<UICheckbox>();
            Label(page.checkBox, "Label");
            page.forgetPassBtn = Child(page.contentScreen, "ForgetPassword");
            page.changePassBtn = Child(page.contentScreen, "ChangePassword");
            page.okBtn = Child(page.contentScreen, "OK");
            Label(page.okBtn, "Label");
            page.cancelBtn = Child(page.contentScreen, "Cancel");
            Label(page.cancelBtn, "Label");
            return go;
        }

        /// <summary>
        /// Four input fields follow one pattern: each has a title label and an input with its own
        /// "Label" child, made by Input.
        /// </summary>
        static GameObject CreatAccountPrefab(GameObject msgBox)
        {
            GameObject go = Prefab("CreatAccountPage");
            CreatAccountPage page = go.AddComponent<CreatAccountPage>();
            page.contentScreen = Child(go, "Content");
            page.titleLabel = Label(page.contentScreen, "Title");
            page.accountTitle = Label(page.contentScreen, "AccountTitle");
            page.accountInput = Input(page.contentScreen, "AccountInput");
            page.passTitle = Label(page.contentScreen, "PassTitle");
            page.passInput = Input(page.contentScreen, "PassInput");
            page.confirmPassTitle = Label(page.contentScreen, "ConfirmTitle");
            page.confirmPassInput = Input(page.contentScreen, "ConfirmInput");
            page.playerNameTitle = Label(page.contentScreen, "NameTitle");
            page.playerNameInput = Input(page.contentScreen, "NameInput");
            page.uiMsgBoxRef = msgBox;
            page.checkBox = Child(page.contentScreen, "Agree");
            page.checkBox.AddComponent<UICheckbox>();
            page.okBtn = Child(page.contentScreen, "OK");
            // Only the OK button in this page gets a BoxCollider here.
            page.okBtn.AddComponent<BoxCollider>();
            Label(page.okBtn, "Label");
            page.cancelBtn = Child(page.contentScreen, "Cancel");
            Label(page.cancelBtn, "Label");
            page.gameContractBtn = Child(page.contentScreen, "GameContract");
            page.memberContractBtn = Child(page.contentScreen, "MemberContract");
            page.marks = new List<GameObject>();
            // The marks are numbered from zero, so the loop makes Mark0 to Mark3, each a UISprite
            // child of the content screen.
            for (int i = 0; i < 4; i++)
            {
                page.marks.Add(Sprite(page.contentScreen, "Mark" + i));
            }
            return go;
        }

        /// <summary>
        /// The text label and the OK button sit under Board, which is also the tween object. OK
        /// sends "OnOkClick" to the announcement root, where AnnouncementManager sits.
        /// </summary>
        static GameObject AnnouncementPrefab()
        {
            GameObject go = Prefab("Announcement");
            AnnouncementManager page = go.AddComponent<AnnouncementManager>();
            page.tweenObject = Child(go, "Board");
            page.labelObject = Label(page.tweenObject, "Text");
            Button(Child(page.tweenObject, "OK"), go, "OnOkClick");
            return go;
        }

        // Create a character: name and invitation code, confirm the name, pick one of three starter cats, confirm it.
        static GameObject CreatCharacterPrefab()
        {
            // Every button in this prefab sends its message to this root object, so
            // CreatCharacterManager must define all the handler names used below.
            GameObject go = Prefab("CreatCharacter");
            CreatCharacterManager page = go.AddComponent<CreatCharacterManager>();
            page.stringManager = Strings(go);

            page.inputName = Child(go, "InputName");
            CreatInputPage inputPage = page.inputName.AddComponent<CreatInputPage>();
            inputPage.uiAnimControler = page.inputName.AddComponent<UIAnimationControler>();
            inputPage.tweenObject = Child(page.inputName, "Board");
            // Label and Input return GameObjects, so GetComponent fetches the UILabel or UIInput
            // that they added.
            page.creatInfo = Label(page.inputName, "Info").GetComponent<UILabel>();
            page.input = Input(page.inputName, "Name").GetComponent<UIInput>();
            page.input2 = Input(page.inputName, "InvitationCode").GetComponent<UIInput>();
            Button(Child(page.inputName, "OK"), go, "OnNameInputOK");

            page.confirmName = Child(go, "ConfirmName");
            page.confirmName.AddComponent<CreatConfirmName>().tweenObject = Child(page.confirmName, "Board");
            page.nameLabel = Label(page.confirmName, "Name").GetComponent<UILabel>();
            Button(Child(page.confirmName, "OK"), go, "OnConfirmNameOK");
            Button(Child(page.confirmName, "Cancel"), go, "OnConfirmNameCancel");

            page.NullInvitationMsg = Child(go, "NullInvitation");
            Button(Child(page.NullInvitationMsg, "OK"), go, "OnNullInvitationOK");
            Button(Child(page.NullInvitationMsg, "Skip"), go, "OnNullInvitationCancel");
            page.errorInvitationMsg = Child(go, "ErrorInvitation");
            Button(Child(page.errorInvitationMsg, "Back"), go, "OnBackInputInvitationClick");
            Button(Child(page.errorInvitationMsg, "Skip"), go, "OnCancelInputInvitationClick");

            page.cardSelect = Child(go, "CardSelect");
            CreatSelectChar select = page.cardSelect.AddComponent<CreatSelectChar>();
            select.uiAnimControler = page.cardSelect.AddComponent<UIAnimationControler>();
            select.tweenObject = new List<GameObject>();
            page.CreatPlayerCardButtons = new List<CreatPlayerCardButton>();
            // Each card object is a button sending "OnCardSelect", a CreatPlayerCardButton and a
            // tween target. Index i matches in both lists; for example, i = 2 makes "Card3" at
            // index 2 of each.
            for (int i = 0; i < 3; i++)
            {
                GameObject cardObject = Button(Child(page.cardSelect, "Card" + (i + 1)), go, "OnCardSelect");
                page.CreatPlayerCardButtons.Add(CardButton(cardObject));
                select.tweenObject.Add(cardObject);
            }
            Button(Child(page.cardSelect, "Back"), go, "OnBackClick");

            page.cardConfirm = Child(go, "CardConfirm");
            page.cardConfirm.AddComponent<CreatConfirmChar>().uiAnimControler = page.cardConfirm.AddComponent<UIAnimationControler>();
            // The confirm card reuses CardButton, so it has the same Card, Element, Name and Cat
            // children as the three selectable cards.
            page.confirmCard = CardButton(Child(page.cardConfirm, "Card"));
            page.HP = Label(page.cardConfirm, "HP");
            page.Attack = Label(page.cardConfirm, "Attack");
            page.Heal = Label(page.cardConfirm, "Heal");
            page.confirmLabel = Label(page.cardConfirm, "Confirm");
            Button(Child(page.cardConfirm, "OK"), go, "OnCardConfirmOK");
            Button(Child(page.cardConfirm, "Cancel"), go, "OnCardConfirmCancel");

            // The six sub-pages are switched off only after all their children are built, so the
            // children keep their own active flag and appear again when their page is switched on.
            foreach (GameObject p in new GameObject[] { page.inputName, page.confirmName, page.NullInvitationMsg, page.errorInvitationMsg, page.cardSelect, page.cardConfirm })
                p.SetActive(false);
            return go;
        }

        /// <summary>
        /// Adds the card component to the given object rather than to a new child. The card picture
        /// is a UITexture child, and the cat child carries no component.
        /// </summary>
        static CreatPlayerCardButton CardButton(GameObject go)
        {
            CreatPlayerCardButton card = go.AddComponent<CreatPlayerCardButton>();
            card.cardSprite = Child(go, "Card");
            card.cardSprite.AddComponent<UITexture>();
            card.elementSprite = Sprite(go, "Element");
            card.cardName = Label(go, "Name").GetComponent<UILabel>();
            card.charObject = Child(go, "Cat");
            return card;
        }

        // ---- scene pieces ----

        static GameObject StatusBar(GameObject parent)
        {
            // Each status field is a label whose TextValueController points at that label itself,
            // made by Value.
            GameObject go = Child(parent, "PlayerStatus");
            PlayerStatusManager status = go.AddComponent<PlayerStatusManager>();
            Tweened(go);
            status.Name = Value(go, "Name");
            status.Rank = Value(go, "Rank");
            status.SilverCoin = Value(go, "SilverCoin");
            status.Gold = Value(go, "Gold");
            status.NowExp = Value(go, "NowExp");
            status.NextLvExp = Value(go, "NextLvExp");
            status.StaminaCount = Value(go, "StaminaCount");
            status.StaminaCoolDown = Value(go, "StaminaCoolDown");
            return go;
        }

        static void Tweened(GameObject go)
        {
            // The TweenPosition is added disabled; an NGUI tween animates only while it is
            // enabled, so nothing moves until it is switched on.
            go.AddComponent<TweenPosition>().enabled = false;
            go.AddComponent<UITweenPlayer>();
        }

        static void Pages(UIPageManager pages)
        {
            // The arrays are empty rather than null.
            pages.Pages = new GameObject[0];
            pages.FloatingPages = new GameObject[0];
            pages.PopOut = new GameObject[0];
        }

        // a page's string setter, with no loaders of its own
        static ObjectStringManager Strings(GameObject go)
        {
            // The loader array is empty, not null, so this string manager starts with no loaders.
            ObjectStringManager strings = go.AddComponent<ObjectStringManager>();
            strings.stringLoaders = new StringLoader[0];
            return strings;
        }

        // a label that shows a string of the string table
        static StringLoader Text(GameObject parent, string name, int stringID)
        {
            // The StringLoader goes on the label object that Label creates and carries the given
            // string ID.
            StringLoader text = Label(parent, name).AddComponent<StringLoader>();
            text.stringID = stringID;
            return text;
        }

        static GameObject Sprite(GameObject parent, string name)
        {
            GameObject go = Child(parent, name);
            go.AddComponent<UISprite>();
            return go;
        }

        // children name0, name1, ... showing sprites (a card's rank stars, its level's digits)
        static List<GameObject> Sprites(GameObject parent, string name, int count)
        {
            List<GameObject> list = new List<GameObject>();
            // For example, Sprites(p, "Star", 3) makes Star0, Star1 and Star2 in that order.
            for (int i = 0; i < count; i++) list.Add(Sprite(parent, name + i));
            return list;
        }

        static GameObject Child(GameObject parent, string name)
        {
            // The new object starts at the scene root and is then moved under the parent.
            // Assigning transform.parent keeps its world position, and under the inactive root it
            // is inactive in the hierarchy at once.
            GameObject go = new GameObject(name);
            go.transform.parent = parent.transform;
            return go;
        }

        static GameObject Label(GameObject parent, string name)
        {
            // Returns the GameObject rather than the UILabel, so callers that need the component
            // call GetComponent.
            GameObject go = Child(parent, name);
            go.AddComponent<UILabel>();
            return go;
        }

        static TextValueController Value(GameObject parent, string name)
        {
            GameObject go = Label(parent, name);
            TextValueController value = go.AddComponent<TextValueController>();
            // The controller points at the object it sits on.
            value.Value = go;
            return value;
        }

        static GameObject Input(GameObject parent, string name)
        {
            GameObject go = Child(parent, name);
            UIInput input = go.AddComponent<UIInput>();
            // The input's text is shown by a child named "Label", whose UILabel is wired into the
            // input's label field.
            input.label = Label(go, "Label").GetComponent<UILabel>();
            return go;
        }

        static GameObject Button(GameObject go, GameObject target, string functionName)
        {
            // NGUI's UIButtonMessage sends functionName as a message to target when the button is
            // triggered. Returning go lets a call wrap Child, as in Button(Child(go, "OK"), go,
            // "OnOKClick").
            UIButtonMessage button = go.AddComponent<UIButtonMessage>();
            button.target = target;
            button.functionName = functionName;
            return go;
        }
    }
}
