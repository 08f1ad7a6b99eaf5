/*
 * Unity components that each keep one concrete action script in a public field, so the inspector
 * can edit it. Each one exposes that script through the base class's AS property. All six classes
 * follow the same pattern and differ only in the script type.
 */
using UnityEngine;
[AddComponentMenu("Opera/ActionScriptFE/MoveScriptFE")]
public class MoveScriptFE : ActionScriptBase {
    /// <summary>
    /// Starts with a fresh instance, so AS is never null on a newly added component.
    /// </summary>
    public MoveScript moveScript = new MoveScript();
    public override ActionScript AS {
        get {
            return this.moveScript;
        }
        set {
            // Because of the "as" cast, assigning a script of any other type stores null rather
            // than throwing.
            this.moveScript = (value as MoveScript);
        }
    }
}
[AddComponentMenu("Opera/ActionScriptFE/ParentScriptFE")]
public class ParentScriptFE : ActionScriptBase {
    /// <summary>
    /// Same pattern as MoveScriptFE; a setter value that is not a ParentScript becomes null.
    /// </summary>
    public ParentScript parentScript = new ParentScript();
    public override ActionScript AS {
        get {
            return this.parentScript;
        }
        set {
            this.parentScript = (value as ParentScript);
        }
    }
}
[AddComponentMenu("Opera/ActionScriptFE/PlayAnimationScriptFE")]
public class PlayAnimationScriptFE : ActionScriptBase {
    /// <summary>
    /// A setter value that is not a PlayAnimationScript becomes null.
    /// </summary>
    public PlayAnimationScript playAnimationScript = new PlayAnimationScript();
    public override ActionScript AS {
        get {
            return this.playAnimationScript;
        }
        set {
            this.playAnimationScript = (value as PlayAnimationScript);
        }
    }
}
[AddComponentMenu("Opera/ActionScriptFE/RotateScriptFE")]
public class RotateScriptFE : ActionScriptBase {
    /// <summary>
    /// A setter value that is not a RotateScript becomes null.
    /// </summary>
    public RotateScript rotateScript = new RotateScript();
    public override ActionScript AS {
        get {
            return this.rotateScript;
        }
        set {
            this.rotateScript = (value as RotateScript);
        }
    }
}
[AddComponentMenu("Opera/ActionScriptFE/SetCameraScript")]
public class SetCameraScriptFE : ActionScriptBase {
    /// <summary>
    /// Editing this field in the inspector is what Serialize and MakeAction later read.
    /// </summary>
    public SetCameraScript setCameraScript = new SetCameraScript();
    public override ActionScript AS {
        get {
            return this.setCameraScript;
        }
        set {
            this.setCameraScript = (value as SetCameraScript);
        }
    }
}
[AddComponentMenu("Opera/ActionScriptFE/WaitScriptFE")]
public class WaitScriptFE : ActionScriptBase {
    /// <summary>
    /// A setter value that is not a WaitScript becomes null.
    /// </summary>
    public WaitScript waitScript = new WaitScript();
    public override ActionScript AS {
        get {
            return this.waitScript;
        }
        set {
            this.waitScript = (value as WaitScript);
        }
    }
}
