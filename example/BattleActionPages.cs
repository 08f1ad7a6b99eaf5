// The battle's actions, camera and skills: the places of the formations that the action scripts move the team, the
// enemies and the camera to; the glow of a head whose skill is charged, the skill confirmation the head opens and
// the skill cut-in (speed lines by element, the cat's body, the background and the skill's information).
using UnityEngine;

namespace Example
{
    public static partial class FirstScene
    {
        static void BattleActions(BattleSceneUI ui, BattleDirector director)
        {
            // the first place of the team and of the enemies; the camera's place while waiting and its close-up for a skill
            director.teamPosition.PositionList[0] = new Vector3(-2f, 0f, 0f);
            director.enemyPosition.PositionList[0] = new Vector3(2f, 0f, 0f);
            director.cameraPosition.PositionList[0] = new Vector3(0f, 3f, -8f);
            director.cameraPosition.PositionList[1] = new Vector3(1f, 2f, -5f);
            ui.gameChar2DHead.SkillReadySFX = new GameObject[5];
            for (int i = 0; i < 5; i++) ui.gameChar2DHead.SkillReadySFX[i] = Prefab("SkillReady" + i);

            GameSkillAnimation cutIn = ui.gameSkillAnimation;
            cutIn.speedLine_Fire = SpeedLine("Fire");
            cutIn.speedLine_Earth = SpeedLine("Earth");
            cutIn.speedLine_Water = SpeedLine("Water");
            cutIn.speedLine_Wind = SpeedLine("Wind");
            cutIn.speedLine_Dark = SpeedLine("Dark");
            cutIn.charBody = Prefab("SkillCharBody");
            cutIn.charBody.AddComponent<MeshRenderer>();
            cutIn.background = Prefab("SkillBackground");
            // the skill's information, as the heads show it, without its touch preventer
            cutIn.skillScreen = ui.gameChar2DHead.skillScreen_Pref;
            cutIn.skillScreen.AddComponent<BoxCollider>();
        }

        static GameObject SpeedLine(string element)
        {
            GameObject go = Prefab("SpeedLine_" + element);
            go.AddComponent<Animation>();
            return go;
        }

        // A charged head's question: the skill's name, what it does and its cool-down; OK casts it, Cancel does not.
        static GameObject SkillConfirmPrefab()
        {
            GameObject go = Prefab("SkillConfirm");
            GameConfirmScreen screen = go.AddComponent<GameConfirmScreen>();
            screen.titleLabel = Label(go, "Title");
            screen.skillName = Label(go, "SkillName");
            screen.skillInfo = Label(go, "SkillInfo");
            screen.skillCoolDown = Label(go, "CoolDown");
            screen.confirmLabel = Label(Button(Child(go, "OK"), go, "OnConfirmClick"), "Label");
            screen.cancelLabel = Label(Button(Child(go, "Cancel"), go, "OnCancelClick"), "Label");
            return go;
        }
    }
}
