/*
 * Pauses gameplay by setting Time.timeScale to 0 and disabling every enabled Animation in the
 * scene. Resuming sets the scale back to 1 and, one frame later, re-enables exactly the animations
 * it disabled. The input-pause flag is only stored here for other code to read.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PauseController : MonoBehaviour 
{

	private bool bPauseGame = false;
	private bool bPauseInput = false;

	private List<Animation> vPauseAnimetionComponents = new List<Animation>();

	public bool IsPauseGame
	{
		get { return bPauseGame; }
	}
	
	public bool IsPauseInput
	{
		get { return bPauseInput; }
	}

	// Use this for initialization
	void Start () {
		if ( bPauseGame && Time.timeScale != 0.0f )
		{
			StartCoroutine(PauseProcess(true));
		}
	}

	void OnDestroy()
	{
		MRelease.ClearAllObjectPoint(this);
	}

	public void PauseInput( bool pause)
	{
		bPauseInput = pause;
	}
	public void PauseGame( bool pause )
	{
		StartCoroutine( PauseProcess(pause) );
	}
	
	private IEnumerator PauseProcess( bool pause )
	{
		Time.timeScale = pause ? 0:1;
		bPauseGame = pause;

		if ( bPauseGame )
		{
			Object[] objects = GameObject.FindObjectsOfType(typeof(Animation));

			foreach( Object obj in objects )
			{
				Animation anim = (Animation)obj;
				if ( anim != null && anim.enabled )
				{
					// A second pause adds no duplicates, because the animations it already
					// captured are disabled and get skipped.
					vPauseAnimetionComponents.Add( anim );
					anim.enabled = false;
				}
			}
		}
		else
		{
			// Animations are re-enabled one frame after timeScale returns to 1.
			yield return 0;
		
			foreach( Animation anim in vPauseAnimetionComponents )
			{
				// Unity's bool conversion is false for destroyed objects, so animations destroyed
				// while paused are skipped.
				if ( anim )
				{
					anim.enabled = true;
				}
			}

			vPauseAnimetionComponents.Clear();
		}

	}
	
}
