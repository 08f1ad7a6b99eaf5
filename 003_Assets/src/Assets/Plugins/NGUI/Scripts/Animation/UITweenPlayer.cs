using UnityEngine;
using AnimationOrTween;

/// <summary>
/// Basic example of a script that will play the specified tween when the trigger conditions are met.
/// </summary>

[UnityEngine.AddComponentMenu("NGUI/Interaction/UITweenPlayer")]
public class UITweenPlayer : MonoBehaviour
{
	/// <summary>
	/// Reference to the target that will have its tween values adjusted.
	/// If not set, the current game object's tween(s) will be used.
	/// </summary>

	public GameObject	tweenTarget;
	/// <summary>Group value to set on all tween playing calls. This is send to the GameObject, to ensure that only ITweens with the specific group value</summary>
	public int					tweenGroup = 0;
	/// <summary>Whether the tweens will be reset on play or not</summary>
	public bool				resetOnPlay;
	/// <summary>What to do if the target game object is inactive</summary>
	public EnableCondition		ifDisabledOnPlay = EnableCondition.DoNothing;
	/// <summary>What to do when the tweening is complete</summary>
	public DisableCondition		disableWhenFinished = DisableCondition.DoNotDisable;
	/// <summary>If your tween targets have child tweeners, whether to include them or not</summary>
	public bool				includeChildren = false;	// Whether to include child tweeners in the effect or not

	// Direction the tween should play
	public Direction			playDirection = Direction.Forward;


	// Who to inform when the tween has finished.
	// This is separate to ensure that the tweens report to the player, instead of to the child animation
	/// <summary>Who to notify when the tween finishes (can be null).</summary>
	public GameObject					eventReceiver;
	/// <summary>Which function to call when the tween finishes (can be empty).</summary>
	public string				callWhenFinished;

	UITweener[] mTweens;
	
	
	
	//外部呼叫來做播放
	public void PlayTween()
	{
		Play(true);
	}
	//外部呼叫來做播放
	public void PlayTween(bool foward)
	{
		Play(foward);
	}
	public void PlayTweenGroup( int GroupID )
	{
		tweenGroup = GroupID;
		Play(true);
	}
	public void PlayTweenGroup( int GroupID , bool foward)
	{
		tweenGroup = GroupID;
		Play(foward);
	}
    
    
    void OnDestroy()
    {
        MRelease.ClearAllObjectPoint(this);
    }
    
    public bool EnablePlayer = false;
	void Update ()
	{
        if(EnablePlayer)
        {
            EnablePlayer = false;
            Play(true);
        }
        else
        {
            //播放完畢結束前如果有開啟"disableWhenFinished"Condition的話直接disable();
            if ( disableWhenFinished != DisableCondition.DoNotDisable )
            {
                if (mTweens != null)
                {
                    bool allFinished = true;
                    bool needDisable = true;
    
                    for (int i = 0, imax = mTweens.Length; i < imax; ++i)
                    {
                        UITweener tw = mTweens[i];
                        if (tw.enabled) 
                        {
                            allFinished = false;
                            break;
                        }
    
                        // If this value matches our direction, then it has finished playing in that direction
                        // If it doesn't match, then it finished in the opposite direction
                        
                        else if (tw.direction != (Direction)disableWhenFinished)
                        {
                            needDisable = false;
                        }
                    }
    
                    if (allFinished)
                    {
                        // Ensure that the container is now inactive (some tweens may disable their target upon completion)
                        if (needDisable) NGUITools.SetActive(tweenTarget, false);
                        mTweens = null;
                    }
                }
            }
        }
	}

	void Play (bool forward)
	{
		GameObject go = (tweenTarget == null) ? gameObject : tweenTarget;

		// If we're not suppose to be enabled, then don't play
		if (!go.active)
		{
			if( ifDisabledOnPlay != EnableCondition.EnableThenPlay )
			{
				return;
			}
			NGUITools.SetActive(go, true);
		}

		// Gather the tweening components
		mTweens = includeChildren ? go.GetComponentsInChildren<UITweener>() : go.GetComponents<UITweener>();

		if (mTweens.Length == 0)
		{
			if( disableWhenFinished != DisableCondition.DoNotDisable )
			{
				NGUITools.SetActive(tweenTarget, false);
			}
		}
		else
		{
			bool activeThisOnPlay = false;

			if (playDirection == Direction.Reverse) forward = !forward;

			int tweenCount = mTweens.Length;
			for (int i = 0; i < tweenCount; i++)
			{
				UITweener tween = mTweens[i];
				if (tween.tweenGroup != tweenGroup) continue;

				// Special case to be activated if a tween is found that works with us
				if (!activeThisOnPlay && !go.active)
				{
					activeThisOnPlay = true;
					NGUITools.SetActive(go, true);
				}

				// If the direction Toggle is called, use tween.Toggle, not tween.Play
				if (playDirection == Direction.Toggle)
				{
					tween.Toggle();
				}
				else
				{
					// Play the tween (in a specific direction if needed)
					tween.Play(forward);
				}

				// Reset the tween if necessary
				if (resetOnPlay) tween.Reset();

				// Set the direct event call
				if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
				{
					tween.eventReceiver = eventReceiver;
					tween.callWhenFinished = callWhenFinished;
				}
			}
		}
	}
}
