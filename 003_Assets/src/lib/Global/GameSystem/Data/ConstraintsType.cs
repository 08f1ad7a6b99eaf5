/*
 * Constraint enums for animation, look target, move path, parent, rotation, time, wait, camera and
 * position. Each starts with NotAvaliable at 0, its default value, and all but ConstrainParentType
 * put Absolute at 1.
 */
using UnityEngine;
/// <summary>
/// 限制條件型態. 根據ART說明.
/// </summary>
#region ConstrainAnimation
public enum ConstrainAnimationType
{
    NotAvaliable,
    Absolute,
    PoseTable,
}
#endregion
#region ConstrainLookTarget
public enum ConstrainLookTarget
{
	NotAvaliable,
	Absolute,
	TeamPositionTargetAlly,
	TeamPositionTargetEnemy,
	FollowDirection,
    TargetEnemy,
    TargetEnemyOfAllyTarget,
    TargetAlly,
}
#endregion
#region ConstrainMovePath
public enum ConstrainMovePath
{
	NotAvaliable,
	Absolute,
}
#endregion
#region ConstrainParentType
/// <summary>
/// Without an Absolute member, Enemy takes value 1 here.
/// </summary>
public enum ConstrainParentType
{
	NotAvaliable,
    Enemy,
    Ally,
    TargetEnemy,
    TargetAlly,
}
#endregion
#region ConstrainRotationAngle
/// <summary>
/// TeamPositionTargetCamera is 4 here, 2 in ConstrainCameraSetting and 5 in ConstrainPosition, so
/// the same name does not mean the same number across these enums.
/// </summary>
public enum ConstrainRotationAngle
{
	NotAvaliable,
	Absolute,
	TeamRotationTargetAlly,
	TeamRotationTargetEnemy,
	TeamPositionTargetCamera,
}
#endregion
#region ConstrainTime
public enum ConstrainTime
{
	NotAvaliable,
	Absolute,
	TargetAnimationLength,
}
#endregion
#region ConstrainWaitType
public enum ConstrainWaitType
{
    /// <summary>
    /// 不受限制
    /// </summary>
	NotAvaliable,
    /// <summary>
    /// 絕對時間
    /// </summary>
	Absolute,
	/// <summary>
	/// 其他人物的行爲結束. 點選目標人物由XML1.0決定
	/// </summary>
	OtherActions,    
    /// <summary>
    /// 我方都到齊. 點選目標人物由XML1.0決定
    /// </summary>
    AllyTags,
    /// <summary>
    /// 敵方都到齊. 點選目標人物由XML1.0決定
    /// </summary>
    EnemyTags,
    /// <summary>
    /// 攝影機的TAG
    /// </summary>
    CameraTag,
    /// <summary>
    /// 我自己
    /// </summary>
    SelfTag,
    /// <summary>
    /// 人物特定的動作完成時. 點選目標人物由XML1.0決定
    /// </summary>
    AnimationPose,
    
}
#endregion
#region ConstrainCameraSetting
public enum ConstrainCameraSetting
{
	NotAvaliable,
	Absolute,
	TeamPositionTargetCamera,
}
#endregion
#region ConstrainPosition
/// <summary>
/// TeamPositionTargetAlly and TeamPositionTargetEnemy are 2 and 3, as in ConstrainLookTarget, but
/// TargetEnemy is 4 here and 5 there.
/// </summary>
public enum ConstrainPosition
{
	NotAvaliable,
	Absolute,
	TeamPositionTargetAlly,
	TeamPositionTargetEnemy,
    TargetEnemy,
	TeamPositionTargetCamera,
}
#endregion
