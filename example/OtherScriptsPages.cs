// The start, other scripts: what the UI scene holds for the game's audio and its cheat console.
using UnityEngine;

namespace Example
{
    public static partial class FirstScene
    {
        // The UI camera carries the scene's audio listener (CGameAudioManager plays only where one is);
        // the main screen carries the cheat console (CommandBox): its button shows the box, whose OK sends the typed command.
        static void OtherScripts(GameObject root, GameObject mainScreen)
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
        }
    }
}
