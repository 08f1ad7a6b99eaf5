using UnityEngine;

namespace AnimationOrTween
{
	/// <summary>
	/// Trigger condition used by TweenColor, TweenPosition, TweenRotation, TweenScale and TweenVolume components.
	/// </summary>

	public enum Trigger
	{
		OnClick,				// OnMouseUp + OnHover(true)
		OnHover,				// OnHover(true) + OnHover(false)
		OnPress,				// OnPress(true) + OnPress(false)
		OnHoverTrue,			// OnHover(true)
		OnHoverFalse,			// OnHover(false)
		OnPressTrue,			// OnPress(true)
		OnPressFalse,			// OnPress(false)
		OnActivate,				// OnActivate(true) + OnActivate(false)
		OnActivateTrue,			// OnActivate(true)
		OnActivateFalse,		// OnActivate(false)
		OnDoubleClick,			// OnMouseUp + OnHover(true) + consecutive OnClick event occurs within DoubleTapTimeThreshold.
		OnSelect,				// OnSelect(true) + OnSelect(false)
		OnSelectTrue,			// OnSelect(true)
		OnSelectFalse,			// OnSelect(false)
	}

	/// <summary>
	/// What to do if the tween's target game object is disabled.
	/// </summary>

	public enum EnableCondition
	{
		DoNothing,		// Breaks the execution of the script
		EnableThenPlay,	// Enables the target and plays the tween
	}

	/// <summary>
	/// What to do if the target game object is disabled after the tween completes.
	/// </summary>

	public enum DisableCondition
	{
		/// <summary>
		/// The signs match Direction: -1 is reverse, 0 is neither and 1 is forward.
		/// </summary>
		DisableAfterReverse = -1,
		DoNotDisable = 0,
		DisableAfterForward = 1,
	}

	public enum Direction
	{
		/// <summary>
		/// Toggle is 0, between Reverse (-1) and Forward (1).
		/// </summary>
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}
}
