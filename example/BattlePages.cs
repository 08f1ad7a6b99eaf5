// The start, missions, battle and tutorial: the mission page (SubWindows/Page1) and the list, team, loading and
// reward prefabs it adds; the new-player tutorial's teaching screens; the scenes loaded by name - the battle scene
// (board, HUD, result screen, pause menu, battle tutorial), the level's stage scene, the relay scene and the UI
// scene loaded back - and what the battle's asset bundles hold, as the scenes and prefabs hold them.
using System.Collections.Generic;
using UnityEngine;

namespace Example
{
    public static partial class FirstScene
    {
        public const string BattleScene = "BattleScene";
        // the result screen's revive offer text (UI_content); the prefab's own id is not known
        const int RevivalStringID = 356;

        // Page1, the mission tab's page: the mission manager UIManager and SubWindowManager use.
        static void MissionPage(UIManager uiManager, SubWindowManager sub, GameObject msgBox)
        {
            GameObject page = sub.Pages[0];
            MissionEventManager mission = page.AddComponent<MissionEventManager>();
            mission.uiManager = uiManager;
            mission.techingScreenPanel = uiManager.teachingScreenPanel;
            mission.uiMsgBoxRef = msgBox;
            mission.uiMsgBoxMailRef = msgBox;
            mission.grLoadingRef = uiManager.grLoadingRef;
            mission.marquee = sub.transform.parent.Find("Marquee").gameObject;
            mission.sceneLoader = Child(page, "SceneLoader");
            mission.sceneLoader.AddComponent<SceneLoader>().SceneName = BattleScene;
            mission.levelGroupListRef = LevelGroupListPrefab();
            mission.levelListRef = LevelListPrefab();
            mission.missionMemberRef = MissionMemberPrefab();
            mission.SupportListRef = SupportListPrefab();
            mission.SupportInviterRef = SupportInviterPrefab();
            mission.rewardPageRef = RewardPagePrefab();
            uiManager.missionManager = mission;
            sub.minnionEventManager = page;
            Host.RegisterScene(BattleScene, BuildBattleScene);
            BattleBundlePrefabs();
            Host.RegisterScene("stage_01", delegate { new GameObject("stage_01"); });
            // the way back: the relay scene (OtherScripts) loads the UI scene again, under one of its two names
            Host.RegisterScene("GameScene", delegate { Activate(Build()); });
            Host.RegisterScene("UIScene2", delegate { Activate(Build()); });
        }

        // A list page: its script's list (in a dragged panel), titles and page animation, and the prefab of its items
        // (in the script's field itemField).
        static T ListPage<T>(string name, string itemField, GameObject item) where T : MonoBehaviour
        {
            GameObject go = Prefab(name);
            GameObject drag = Child(go, "DragPanel");
            drag.AddComponent<UIPanel>();
            GameObject list = Child(drag, "List");
            list.AddComponent<ListManager>().List = Child(list, "Grid");
            T page = go.AddComponent<T>();
            object[] fields = { "uiAnimControler", go.AddComponent<UIAnimationControler>(), "list", list, "dragPanel", drag,
                "titleLabel", Label(go, "Title"), "titleShadow", Label(go, "TitleShadow"), itemField, item };
            for (int i = 0; i < fields.Length; i += 2)
                typeof(T).GetField((string)fields[i]).SetValue(page, fields[i + 1]);
            return page;
        }

        static GameObject LevelGroupListPrefab()
        {
            GameObject item = Prefab("StageButton");
            StageButton button = item.AddComponent<StageButton>();
            button.uiBtnMsg = item.AddComponent<UIButtonMessage>();
            button.name = Label(item, "Name");
            button.missionColor = Sprite(item, "Color");
            button.stateIcon = Sprite(item, "State");
            button.clear = Sprite(item, "Clear");
            button.bonus = Child(item, "Bonus");
            Bonus bonus = button.bonus.AddComponent<Bonus>();
            bonus.bonusValue = Label(button.bonus, "Value");
            bonus.time = Label(button.bonus, "Time");
            button.remainTime = Label(item, "RemainTime");
            button.animationObject = item;
            item.AddComponent<BoxCollider>();

            LevelGroupList page = ListPage<LevelGroupList>("LevelGroupList", "stageButtonRef", item);
            page.nextMenuSprite = Sprite(page.gameObject, "Switch").GetComponent<UISprite>();
            Button(page.nextMenuSprite.gameObject, page.gameObject, "OnSwitchButtonClick");
            page.menuNewSprite = Sprite(page.gameObject, "New");
            return page.gameObject;
        }

        static GameObject LevelListPrefab()
        {
            GameObject item = Prefab("LevelButton");
            LevelButton button = item.AddComponent<LevelButton>();
            button.uiBthMsg = item.AddComponent<UIButtonMessage>();
            button.name = Label(item, "Name");
            button.round = Label(item, "Round");
            button.stamina = Label(item, "Stamina");
            button.missionColor = Sprite(item, "Color");
            button.rank = Sprite(item, "Rank");
            button.stateIcon = Sprite(item, "State");
            button.clearIcon = Sprite(item, "Clear");
            button.animationObject = item;

            GameObject page = ListPage<LevelList>("LevelList", "levelButtonRef", item).gameObject;
            Button(Child(page, "Back"), page, "OnBackButtonClick");
            return page;
        }

        static GameObject MissionMemberPrefab()
        {
            GameObject go = Prefab("MissionMember");
            MissionMember page = go.AddComponent<MissionMember>();
            page.uiAnimControler = go.AddComponent<UIAnimationControler>();
            page.teamHeadIcons = new GameObject[0];
            page.supportTypeLabel = Label(go, "SupportType");
            Button(Child(go, "Start"), go, "OnStartMissionClick");
            Button(Child(go, "Back"), go, "OnBackClick");
            return go;
        }

        // The reward page: a tap goes on a step, OK closes it; its icons show the dropped cards.
        static GameObject RewardPagePrefab()
        {
            GameObject go = Prefab("RewardPage");
            Button(go, go, "OnScreenClick");
            RewardPage page = Joined<RewardPage>(go);
            Button(page.okBtn, go, "OnOkClick");
            foreach (GameObject label in new GameObject[] { page.lvUpInfoTitle, page.completeTitle, page.completeLevelName, page.completeInfo })
                label.AddComponent<UILabel>();
            for (int i = 0; i < 5; i++)
            {
                RewardIcon reward = Joined<RewardIcon>(Child(go, "Reward" + i));
                foreach (GameObject part in new GameObject[] { reward.icon, reward.element, reward.background })
                    part.AddComponent<UISprite>();
                page.cardItemRewards.Add(reward);
            }
            page.cardInforationRef = (GameObject)Resources.Load("Example/CardInformation");
            page.spliter.AddComponent<UISlider>();
            return go;
        }

        // The jewel board: 6 x 5 places on an anchor, the jewel it clones (draggable, its sprite named after its colour),
        // the five-link and clearing effects, the move time bar, its refill creator and HP bar.
        static JewelBoard JewelBoardObject(GameObject panel)
        {
            GameObject go = Child(panel, "JewelBoard");
            go.AddComponent<JewelSpecialCreator>();
            JewelBoard board = go.AddComponent<JewelBoard>();
            board.row = 6;
            board.col = 5;
            board.gridInterval = 100f;
            board.anchor = Child(go, "Anchor");
            board.Fadeobj = Prefab("FadeJewel");
            Sprite(board.Fadeobj, "Sprite").AddComponent<Animation>();

            board.obj = Prefab("Jewel");
            board.obj.AddComponent<Jewel>().dragibleJewel = board.obj.AddComponent<DragibleJewel>();
            // a press picks the jewel up, a release drops it
            foreach (UIButtonMessage.Trigger touch in new UIButtonMessage.Trigger[] { UIButtonMessage.Trigger.OnPress, UIButtonMessage.Trigger.OnRelease })
            {
                UIButtonMessage message = board.obj.AddComponent<UIButtonMessage>();
                message.trigger = touch;
                message.functionName = touch == UIButtonMessage.Trigger.OnPress ? "JewelOnClick" : "JewelOnRealse";
            }
            Sprite(board.obj, "Sprite");
            board.JewelType = new Texture[6];
            board.SPJewelType_5 = new GameObject[6];
            board.JewelDelSFX = new GameObject[6];
            board.JewelDelSFX2 = new GameObject[6];
            for (int i = 0; i < 6; i++)
            {
                board.JewelType[i] = new Texture2D(2, 2);
                board.JewelType[i].name = "jewel_" + i;
                board.SPJewelType_5[i] = Prefab("Jewel5_" + i);
                board.JewelDelSFX[i] = Prefab("JewelDel_" + i);
                board.JewelDelSFX2[i] = Prefab("JewelDel5_" + i);
            }
            board.TimeCountBar = Child(go, "TimeCountBar");
            board.TimeCountBar.AddComponent<UISlider>();
            // the combo counter: its sprite, number and bonus scaled in, the counter's animation, the combo effect
            GameObject combo = Child(go, "Combo");
            combo.AddComponent<Animation>();
            board.ComboCountSprite = Sprite(combo, "ComboCountSprite");
            board.ComboCountNum = Label(combo, "ComboCountNum");
            board.ComboCountBonus = Label(combo, "ComboCountBonus");
            foreach (GameObject part in new GameObject[] { board.ComboCountSprite, board.ComboCountNum, board.ComboCountBonus })
                part.AddComponent<UIScaleHandler>();
            board.ComboSFX = Prefab("ComboSFX");
            board.hpBar = Joined<HPBar>(Child(panel, "HPBar"));
            Shakes(board);
            return Join(board);
        }

        // An enemy's round and skill counters (the monster skill tips they show), time line, HP bar and buffs.
        static GameObject MonsterUI(GameObject go)
        {
            Joined<RoundNum>(go).tips = Prefab("MonsterSkillTips");
            Joined<MonsterSkillScreen>(go.GetComponent<RoundNum>().tips);
            TimeLinePresent timeLine = Joined<TimeLinePresent>(go);
            timeLine.gameTimeLine = Joined<GameTimeLine>(Child(go, "TimeLine"));
            timeLine.gameTimeLine.gameObject.AddComponent<UISlider>();
            foreach (GameObject fill in new GameObject[] { timeLine.gameTimeLine.mainTimeLine, timeLine.gameTimeLine.FirstColorTimeLine, timeLine.gameTimeLine.SecondColorTimeLine })
            {
                fill.AddComponent<UIFilledSprite>();
                fill.AddComponent<TweenColor>();
            }
            HPBarPresent hp = Joined<HPBarPresent>(go);
            hp.hpbar = Joined<HPBar>(Child(go, "HPBar"));
            UISlider bar = hp.hpbar.gameObject.AddComponent<UISlider>();
            bar.foreground = Child(hp.hpbar.gameObject, "Foreground").transform;
            bar.foreground.gameObject.AddComponent<UISlicedSprite>();
            hp.barTextures = new Texture[6];
            hp.iconTextures = new Texture[6];
            for (int i = 0; i < 6; i++)
            {
                hp.barTextures[i] = new Texture2D(2, 2);
                hp.iconTextures[i] = new Texture2D(2, 2);
            }
            Child(go, "Buffs").AddComponent<buffPresent>();
            return go;
        }

        // a party member's head: its picture and element icon, its damage board, the plus-number and lock labels
        static GameObject HeadPrefab()
        {
            GameObject go = Prefab("Char2DHead");
            CharHeadController head = go.AddComponent<CharHeadController>();
            head.head = Sprite(go, "Head");
            head.icon = Sprite(go, "Icon");
            head.skillConfirmScreenRef = SkillConfirmPrefab();
            head.damageBoardTemplate = Prefab("DamageBoard");
            head.damageBoardTemplate.AddComponent<DamageBoardH>().spriteTemplate = Sprite(head.damageBoardTemplate, "Digit").GetComponent<UISprite>();
            Join(head).plusNumberLabel.gameObject.AddComponent<TweenColorAnim>();
            return go;
        }

        // The battle tutorial: its label screen, the masks whose touch goes on a step, the pointer and the hints.
        static GameObject BattleTeachingPrefab()
        {
            GameObject go = Prefab("BattleTeaching");
            BattleTeachingLogic teaching = go.AddComponent<BattleTeachingLogic>();
            teaching.TeachingResource = Prefab("TeachingUI");
            TeachingUIBase screen = teaching.TeachingResource.AddComponent<TeachingUIBase>();
            screen.teachingLabel = Label(teaching.TeachingResource, "Label").AddComponent<TechingLabelScreen>();
            screen.teachingLabel.techingLabel = screen.teachingLabel.gameObject;
            teaching.AdditionalMasks = new GameObject[18];
            for (int i = 0; i < teaching.AdditionalMasks.Length; i++)
            {
                teaching.AdditionalMasks[i] = Prefab("Mask" + i);
                Button(Child(teaching.AdditionalMasks[i], "Touch"), null, "NextStep");
            }
            teaching.pointerRef = Prefab("Pointer");
            teaching.HintTeachingPref = Prefab("HintTeaching");
            teaching.hintPref = new GameObject[8];
            for (int i = 0; i < teaching.hintPref.Length; i++) teaching.hintPref[i] = Prefab("Hint" + i);
            return go;
        }

        // a formation: one set of five places
        static PositionTeam Formation(GameObject parent, string name)
        {
            PositionTeam team = Child(parent, name).AddComponent<PositionTeam>();
            team.PositionList = new Vector3[5];
            team.RotationList = new Vector3[5];
            team.FOVList = new float[] { 30f };
            return team;
        }

        // What the battle's asset bundles hold: the drop effects, and the weapon roots the characters are loaded on.
        static void BattleBundlePrefabs()
        {
            Host.CreatePrefab("AssetBundles/bdMethod_Bell").AddComponent<CBDMethod_Bell>();
            Host.CreatePrefab("AssetBundles/bdMethod_Box").AddComponent<CBDMethod_Bell>();
            Host.CreatePrefab("AssetBundles/bdMethod_CoinBox").AddComponent<CBDMethod_CoinBox>();
            Host.CreatePrefab("AssetBundles/bdMethod_Coin").AddComponent<CBattleDroppingMethod>();
            Host.CreatePrefab("AssetBundles/none").AddComponent<CharacterLoader>();
            Host.CreatePrefab("AssetBundles/weapon_mon").AddComponent<CharacterLoader>();
        }

        // The win/lose screen: a tap goes on (OnPress), the revive offer (its text names the gold) revives or gives up.
        static GameResultScreen GameResultPrefab(GameObject go)
        {
            go.AddComponent<BoxCollider>();
            Button(go, go, "OnPress");
            GameResultScreen screen = Joined<GameResultScreen>(go);
            TextValueController offer = screen.revival.AddComponent<TextValueController>();
            StringLoader text = Text(screen.revival, "Text", RevivalStringID);
            offer.Value = text.gameObject;
            screen.stringManager.stringLoaders = new StringLoader[] { text };
            Button(Child(screen.revival, "Revive"), go, "OnRevival");
            Button(Child(screen.revival, "GiveUp"), go, "OnGiveUpMission");
            return screen;
        }

        // ---- the tutorial ----

        // The teaching screens of the new-player tutorial, by stage and part (NewPlayerTeaching.CreatTeachingScreen).
        static void TeachingScreens(NewPlayerTeaching teaching)
        {
            // stage 1: home, level group, level, team; the battle's parts (4-8) have no screen here; the reward.
            // Stage 2: the card team and a helper, the invitation; stage 3: training; stage 4: the gacha; stage 5: mail and GR gacha.
            teaching.stage1.AddRange(new GameObject[] { Teaching<HouseStart>(), Teaching<LevelGroupStart>(), Teaching<LevelStart>(), Prefab("TeamScreen"), null, null, null, null, null, Teaching<RewardStart>() });
            teaching.stage2.AddRange(new GameObject[] { Teaching<SecondStageStart>(), Teaching<CardMenuTeam>(), Teaching<TeamStart>(), Teaching<SupportStart>(), null, null, null, Teaching<InviteFriend>() });
            teaching.stage3.AddRange(new GameObject[] { Teaching<FeedDescribe>(), Teaching<CardMenuTraning>(), Teaching<FedCardSelect>(), Teaching<AddMaterial>(), Teaching<StartFeed>(), Teaching<ContinueMission>(), Teaching<SupportPoint>(), null, null, null, Teaching<RewardGold>() });
            teaching.stage4.AddRange(new GameObject[] { Teaching<ChangeGachaPage>(), Teaching<GoldGachaPage>(), Teaching<BuyGachaTeaching>() });
            teaching.stage5.AddRange(new GameObject[] { null, Teaching<MailTeaching>(), Teaching<GRGachaTeaching>() });
        }

        static GameObject Teaching<T>() where T : MonoBehaviour
        {
            GameObject go = Prefab(typeof(T).Name);
            Joined<T>(go);
            return go;
        }

        // T on the object, its inspector fields joined: a GameObject field a child of that name (a teaching label one
        // showing its text through TechingLabelScreen, another label one a UILabel, a sprite one a UISprite), a
        // collider field the object's collider, a widget, text value or string field a child carrying it, a list empty.
        static T Joined<T>(GameObject go) where T : MonoBehaviour
        {
            return Join(go.AddComponent<T>());
        }

        static T Join<T>(T script) where T : MonoBehaviour
        {
            GameObject go = script.gameObject;
            foreach (System.Reflection.FieldInfo field in typeof(T).GetFields())
            {
                string name = field.Name;
                if (field.GetValue(script) != null) continue;
                if (field.FieldType.IsArray && field.FieldType.GetArrayRank() == 1) // serialized lists are empty, not missing
                    field.SetValue(script, System.Array.CreateInstance(field.FieldType.GetElementType(), 0));
                else if (field.FieldType.IsGenericType && field.FieldType.GetGenericTypeDefinition() == typeof(List<>))
                    field.SetValue(script, System.Activator.CreateInstance(field.FieldType));
                else if (field.FieldType == typeof(BoxCollider))
                    field.SetValue(script, go.AddComponent<BoxCollider>());
                else if (field.FieldType == typeof(TextValueController))
                    field.SetValue(script, Value(go, name));
                else if (field.FieldType == typeof(ObjectStringManager))
                    field.SetValue(script, Strings(go));
                else if (field.FieldType == typeof(UILabel) || field.FieldType == typeof(UISprite) || field.FieldType == typeof(UISlicedSprite) || field.FieldType == typeof(UISlider) || field.FieldType == typeof(UITweenPlayer))
                    field.SetValue(script, Child(go, name).AddComponent(field.FieldType));
                else if (field.FieldType == typeof(GameObject))
                {
                    bool teaching = name.Contains("Lable") || name.StartsWith("teaching");
                    GameObject child = teaching || name.ToLower().Contains("label") ? Label(go, name) : name.EndsWith("Sprite") ? Sprite(go, name) : Child(go, name);
                    if (teaching)
                        child.AddComponent<TechingLabelScreen>().techingLabel = child;
                    field.SetValue(script, child);
                }
            }
            return script;
        }

        // ---- the battle scene ----

        // The battle scene: the scene logic with its UI, director and jewel board on one object, the stand-alone
        // switch (off: the level's own stage scene is added), the game panel holding the result screen and menu.
        static void BuildBattleScene()
        {
            GameObject root = new GameObject("BattleScene");
            root.SetActive(false);
            root.AddComponent<UIRoot>().manualHeight = 960;
            GameObject panel = Child(root, "GamePanel");
            panel.AddComponent<UIPanel>();
            BattleSceneLogic logic = root.AddComponent<BattleSceneLogic>(); // starts first: the UI registers its battle system
            BattleSceneUI ui = root.AddComponent<BattleSceneUI>();
            ui.gamePanel = panel.transform;
            ui.StandAlone = Child(root, "StandAlone");
            ui.StandAlone.SetActive(false);
            ui.gameSkillAnimation = Child(root, "SkillAnimation").AddComponent<GameSkillAnimation>();
            ui.gameResultScreen = GameResultPrefab(Child(root, "GameResult"));
            ui.gameMenu = Joined<GameMenu>(Child(root, "GameMenu"));
            ui.gameMenu.gameObject.AddComponent<BoxCollider>();
            ui.gameMenu.background.AddComponent<UISprite>();
            Button(ui.gameMenu.PauseButton, ui.gameMenu.gameObject, "ShowMenuStart");
            ui.gameMenu.numberTexture = new GameObject[10];
            for (int i = 0; i < 10; i++) ui.gameMenu.numberTexture[i] = Prefab("Digit" + i);
            Button(Child(ui.gameMenu.giveUp, "OK"), ui.gameMenu.gameObject, "OnGiveUp");
            // the menu's pages: resume, the system settings, the reward so far, give up; each page goes back to the menu
            foreach (string page in new string[] { "System", "Reward", "GiveUp" })
                Button(Child(ui.gameMenu.menu, page), ui.gameMenu.gameObject, "Show" + page);
            Button(Child(ui.gameMenu.menu, "Resume"), ui.gameMenu.gameObject, "HideMenu");
            foreach (string setting in new string[] { "MusicOn", "MusicOff", "AudioOn", "AudioOff", "ElementOn", "ElementOff" })
                Button(Child(ui.gameMenu.system, setting), ui.gameMenu.gameObject, "On" + setting);
            foreach (GameObject page in new GameObject[] { ui.gameMenu.system, ui.gameMenu.reward, ui.gameMenu.giveUp })
                Button(Child(page, "Back"), ui.gameMenu.gameObject, "ShowMenu");
            ui.BattleTeachingPref = BattleTeachingPrefab();
            ui.gameChar2DHead = Child(panel, "GameChar2DHead").AddComponent<GameChar2DHead>();
            ui.gameChar2DHead.controllers = new CharHeadController[0];
            ui.gameChar2DHead.char2D_Pref = HeadPrefab();
            ui.gameChar2DHead.skillScreen_Pref = Prefab("SkillScreen");
            Joined<GameSkillScreen>(ui.gameChar2DHead.skillScreen_Pref).skillInfo.AddComponent<UILabel>();
            ui.gameChar2DHead.plusNmuberColoer = new Color[] { Color.white, Color.yellow, Color.blue, Color.red, Color.green, Color.magenta };
            ui.PlayerBuff = Child(panel, "PlayerBuff").AddComponent<buffPresent>();
            ui.MonsterBuff = Child(panel, "MonsterBuff").AddComponent<buffPresent>();
            BattleDirector director = root.AddComponent<BattleDirector>();
            director.teamPosition = Formation(root, "TeamPosition");
            director.enemyPosition = Formation(root, "EnemyPosition");
            director.cameraPosition = Formation(root, "CameraPosition");
            director.controlCamera = Child(root, "Camera").AddComponent<Camera>();
            director.controlCamera.gameObject.AddComponent<CharacterMotor>();
            root.AddComponent<Director>();
            BattleActions(ui, director);
            logic.standAlone = ui.StandAlone.AddComponent<StandAlone>();
            logic.workingCamera = new Camera[] { director.controlCamera };
            logic.GameLogic = JewelBoardObject(panel);
            logic.GameLogic.m_uiRoot = root.GetComponent<UIRoot>();
            logic.GameLogic.gameChar2DHead = ui.gameChar2DHead;
            logic.GameLogic.JewelBlocker = Sprite(panel, "JewelBlocker");
            logic.GameLogic.JewelBlocker.AddComponent<JewelBlockerControl>();
            // the HUD: round banners, the enemy's round and skill counters, the blocker over the board
            ui.startSprite = new GameObject[] { Prefab("StartSprite") };
            ui.BattleRoundSprite = Child(panel, "BattleRoundSprite");
            ui.BattleRoundSprite.AddComponent<StartSpriteControl>();
            ui.BattleRoundLabel = Label(panel, "BattleRoundLabel");
            ui.BattleRoundLabel.AddComponent<StartSpriteControl>();
            ui.BattleBlocker = Sprite(panel, "BattleBlocker");
            ui.BattleBlocker.AddComponent<JewelBlockerControl>();
            ui.MonsterUI = MonsterUI(Child(panel, "MonsterUI"));
            // an enemy's HUD: its anchor's prefab, which the HP-bar layer holds, and the shadow under it
            WorldtoScreenAnchor enemyAnchor = Prefab("MonsterUIAnchor").AddComponent<WorldtoScreenAnchor>();
            enemyAnchor.UIPref = MonsterUI(Prefab("EnemyUI"));
            director.MonsterUIAnchorPref = enemyAnchor.gameObject;
            director.Blob = Prefab("Blob");
            Child(panel, "HpBarUI").AddComponent<HpBarUIControl>().anchor = Child(panel, "HpBarAnchor");
            Join(ui);
            root.SetActive(true);
        }
    }
}
