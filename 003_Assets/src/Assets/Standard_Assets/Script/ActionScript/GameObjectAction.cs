using UnityEngine;

/**
 * @ingroup GSF
 * Opera action on the actor's GameObject itself; FadeOut fades the character's skinned meshes out (FadeInOut)
 * and completes when the fade is done.
 */
public class GameObjectAction : ActionAdapter
{
    public enum Function
    {
        FadeOut,
    }

    public Function function;
    private const float FadeTime = 0.7f;    // as the fade-in of a new character (BattleDirector.CreateCharacter)

    public GameObjectAction(Function func)
    {
        function = func;
    }

    public override void Act(CharacterMotor motor)
    {
        switch (function)
        {
            case Function.FadeOut:
                FadeInOut f = motor.gameObject.AddComponent<FadeInOut>();
                f.fadeIn = false;
                f.time = FadeTime;
                f.OnFadeComplete = OnFadeComplete;
                break;
        }
    }

    private void OnFadeComplete(FadeInOut obj)
    {
        complete = true;
        foreach (ActionComplete handler in handlerList)
            handler(this);
    }
}
