/*
 * Base for the inspector components that each hold one concrete ActionScript behind the abstract
 * AS property. Its static helpers attach the matching component for an ASType or produce a script
 * from a prototype table.
 */
using UnityEngine;
[AddComponentMenu("Opera/ActionScriptBase")]
public abstract class ActionScriptBase : MonoBehaviour {
    /// <summary>
    /// CreateActionScript indexes this array by the ASType's integer value, so each prototype's
    /// position must equal that value. Index 0 holds no prototype.
    /// </summary>
    private static ActionScript[] typelist = new ActionScript[] {
            null,
            new WaitScript(),
            new PlayAnimationScript(),
            new MoveScript(),
            new RotateScript(),
            new ParentScript(),
            new SetCameraScript()};
    
    public abstract ActionScript AS {
        get;
        set;
    }
    
    /// <summary>
    /// Types without a case here get no component and a null result.
    /// </summary>
    public static ActionScriptBase AddActionScript(ASType type, GameObject GO) {
        switch (type) {
        case ASType.Move:
            return GO.AddComponent<MoveScriptFE>();
        case ASType.PlayAnimation:
            return GO.AddComponent<PlayAnimationScriptFE>();
        case ASType.Wait:
            return GO.AddComponent<WaitScriptFE>();
        case ASType.Rotate:
            return GO.AddComponent<RotateScriptFE>();
        case ASType.Parent:
            return GO.AddComponent<ParentScriptFE>();
        case ASType.SetCamera:
            return GO.AddComponent<SetCameraScriptFE>();
        default:
            return null;
        }
    }
    
    /// <summary>
    /// Returns whatever the prototype's Clone returns, so prototypes in the table are never handed
    /// out themselves.
    /// </summary>
    public static ActionScript CreateActionScript(ASType type) {
        return typelist[((int)(type))].Clone();
    }
    
    public ASType GetASType() {
        return AS.GetASType();
    }
}
