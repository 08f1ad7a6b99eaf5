// The start, other scripts: what the UI scene holds for the game's audio and its cheat console, the loading
// screens (the GR loading prefab, a tip on the loading bar) and the relay scene between the UI and the battle.
using UnityEngine;

namespace Example
{
    public static partial class FirstScene
    {
        // The UI camera carries the scene's audio listener (CGameAudioManager plays only where one is);
        // the main screen carries the cheat console (CommandBox): its button shows the box, whose OK sends the typed command.
        static void OtherScripts(GameObject root, GameObject mainScreen, GameObject grLoading, GameObject loadingBar)
        {
            GameObject camera = Child(root, "Camera");
            camera.AddComponent<Camera>();
            camera.AddComponent<AudioListener>();

            GameObject go = Child(mainScreen, "CommandBox");
            CommandBox command = go.AddComponent<CommandBox>();
            Button(Child(go, "Show"), go, "ShowCommonBox");
            command.box = Child(go, "Box");
            command.input = Input(command.box, "Input").GetComponent<UIInput>();
            Button(Child(command.box, "OK"), go, "OnOK");

            TipsControl tips = loadingBar.AddComponent<TipsControl>();
            tips.titleObj = Label(loadingBar, "TipTitle");
            tips.infoObj = Label(loadingBar, "Tip");

            GRLoadingPrefab(grLoading);
            Host.RegisterScene("UIRelayScene", delegate { RelayScene(grLoading); });
        }

        // The GR loading screen: the level's name, the loading art with its title and tip, "Loading..." and "continue".
        static void GRLoadingPrefab(GameObject go)
        {
            GRLoadingScreen screen = go.GetComponent<GRLoadingScreen>();
            screen.content = Child(go, "Content");
            screen.titleObject = Label(screen.content, "Title");
            screen.titleObject.AddComponent<StringLoader>();
            screen.grLogo = Child(screen.content, "Logo");
            Sprite(screen.grLogo, "Sprite");
            screen.grPicObject = Child(screen.content, "Art");
            screen.grPicSprite = Sprite(screen.grPicObject, "Sprite");
            screen.labelTitle = Label(screen.content, "ArtTitle");
            screen.teachingScreen = Child(screen.content, "Tip");
            screen.teachingScreen.AddComponent<TechingLabelScreen>().techingLabel = Label(screen.teachingScreen, "Label");
            screen.loadingCat = Child(screen.content, "LoadingCat");
            screen.loadingLabel = Label(screen.content, "Loading");
            screen.continuSprite = Sprite(screen.content, "Continue");
            screen.stringManager = Strings(go);
        }

        // A settings switch shows its name with a shadow under it (NGUIShadowLabel), which the page keeps black as the
        // switch greys out.
        static void ShadowLabel(GameObject button)
        {
            NGUIShadowLabel label = button.AddComponent<NGUIShadowLabel>();
            label.LabelReference = Label(button, "Label").GetComponent<UILabel>();
            label.ShadowLabel = Label(button, "Shadow").GetComponent<UILabel>();
        }

        // The battle's jewels shake at a line of five and the player's HP bar when the party is hurt (ShakeObject, which
        // the jewel and the bar look up).
        static void Shakes(JewelBoard board)
        {
            board.obj.AddComponent<ShakeObject>();
            board.hpBar.gameObject.AddComponent<ShakeObject>();
        }

        // The relay scene: its root goes on into the battle scene (which removes it once its camera is on).
        static void RelayScene(GameObject grLoading)
        {
            GameObject root = new GameObject("UIRelaySceneObject");
            Child(root, "Loader").AddComponent<UIRelaySceneLoader>().grLoadingRef = grLoading;
        }
    }
}
