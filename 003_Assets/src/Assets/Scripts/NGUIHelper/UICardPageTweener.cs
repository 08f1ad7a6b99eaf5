/*
 * Slides the object holding a UIPanel from `from` to `to`, added to basePosition, and moves the
 * clip range the opposite way so the visible window stays fixed. Example: with from 0, to (-800,
 * 0, 0) and base 0, factor 0.5 puts the object at x -400 and the clip range x at 400. StartTween
 * waits three frames and marks widgets static before Play. OnUpdate clears that flag when the
 * tween finishes.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Temporarily solution for page tween
/// </summary>
public class UICardPageTweener:UITweener
{
	public Vector3 from;
	public Vector3 to;
	
	//panel position
	public Vector3 basePosition;
	
	protected UIPanel mPanel;
	protected Transform cachedTransform;
	
	void Awake()
	{
		cachedTransform = CachedPanel.cachedTransform;
	}

	void OnDestroy()
	{
		MRelease.ClearAllObjectPoint(this);
	}
	
	protected override void OnUpdate (float factor, bool isFinished)
	{
		if(mPanel == null)
		{
			return;
		}
		Vector3 tweenedPosition = from * (1f - factor) + to * factor;
		cachedTransform.localPosition = tweenedPosition + basePosition;
		// With clipping off, only the position moves.
		if(mPanel.clipping == UIDrawCall.Clipping.None)
		{
			if(isFinished)
			{
				mPanel.widgetsAreStatic = false;
			}
			return;
		}
		Vector3 clipedPosition = tweenedPosition + basePosition;
		Vector4 clipRange = mPanel.clipRange;
		clipRange.x = -clipedPosition.x;
		clipRange.y = -clipedPosition.y;
		mPanel.clipRange = clipRange;
		if(isFinished)
		{
			mPanel.widgetsAreStatic = false;
		}
	}
	
	public void StartTween(bool forward)
	{
		StartCoroutine(_WaitFrameTween(forward));
	}
	
	IEnumerator _WaitFrameTween(bool forward)
	{
		yield return null;
		yield return null;

		mPanel.widgetsAreStatic = true;

		yield return null;
		Play(forward);
	}
	
	public Vector3 position
	{
		get
		{
			return cachedTransform.localPosition;
		}
		// Jumps straight to an offset with the same clip shift as OnUpdate. It relies on mPanel,
		// which Awake sets through CachedPanel.
		set
		{
			Vector3 tweenedPosition = value;
			cachedTransform.localPosition = tweenedPosition + basePosition;
			Vector3 clipedPosition = tweenedPosition + basePosition;
			Vector4 clipRange = mPanel.clipRange;
			clipRange.x = -clipedPosition.x;
			clipRange.y = -clipedPosition.y;
			mPanel.clipRange = clipRange;
		}
	}
	
	public UIPanel CachedPanel
	{
		get
		{
			if(mPanel == null)
			{
				mPanel = gameObject.GetComponent<UIPanel>();
				if(mPanel == null)
				{
					mPanel = gameObject.AddComponent< UIPanel >();
				}
			}
			return mPanel;
		}
	}
	
	/// <summary>
	/// attach tween script to a game object
	/// </summary>
	/// <returns>
	/// The accquire.
	/// </returns>
	/// <param name='attachedObject'>
	/// Attached object.
	/// </param>
	public static UICardPageTweener Accquire(GameObject attachedObject)
	{
		// Returns null for a null object; otherwise returns the existing tweener or a newly added
		// one.
		if(attachedObject == null)
		{
			return null;
		}
		UICardPageTweener tween = attachedObject.GetComponent< UICardPageTweener >();
		if(tween == null)
		{
			tween = attachedObject.AddComponent<UICardPageTweener>();
		}
		
		return tween;
	}
}
