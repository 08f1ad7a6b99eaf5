using System;
using UnityEngine;

/// <summary>
/// Animates the progress toward the target with a growing step. When the bar reaches full with
/// bLevelUp set, it levels up and carries leftover exp as bonus.
/// </summary>
public class PureUIExpBar : MonoBehaviour
{
	/// <summary>
	/// The progress.
	/// </summary>
	protected float		fProgress;
	
	/// <summary>
	/// The next progress.
	/// </summary>
	protected float		fNextProgress;
	
	/// <summary>
	/// The exp.
	/// </summary>
	public int			iExp;
	
	/// <summary>
	/// The level exp.
	/// </summary>
	public int			iLevelExp = 1;
	
	/// <summary>
	/// The bonus exp.
	/// </summary>
	public int			iBonusExp;
	
	/// <summary>
	/// Whether it can level up
	/// </summary>
	public bool			bLevelUp;
	
	/// <summary>
	/// The multi baser.
	/// </summary>
	private float		fMultiBaser = 0.01f;
	
	/// <summary>
	/// The multipiler.
	/// </summary>
	private float		fMultipiler = 1.01f;
	
	/// <summary>
	/// The multi adder.
	/// </summary>
	private float		fMultiAdder = 0.01f;
	
	public delegate void DisplayEvent();
	public DisplayEvent	OnDisplay;
	
	public delegate void LevelUpEvent();
	public LevelUpEvent	OnLevelUp;
	
	/// <summary>
	/// Starts this instance.
	/// </summary>
	private void Start()
	{}
	
	/// <summary>
	/// Raises the destroy event.
	/// </summary>
	private void OnDestroy()
	{
		MRelease.ClearAllObjectPoint(this);
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	private void Update()
	{
		if (fProgress < fNextProgress)
		{
			fProgress += fMultiAdder;
			// The step grows about 1% per frame: 0.01, 0.0101, 0.010201 and so on, so the speed
			// depends on the frame rate.
			fMultiAdder *= fMultipiler;
			
			if (fProgress >= fNextProgress)
			{
				// Clamps any overshoot from the last step.
				fProgress = fNextProgress;
				
				if (bLevelUp)
				{
					LevelUp();
				}
				else
				{
					// Resets the step so the next animation starts slowly again.
					fMultiAdder = fMultiBaser;
				}
			}
			
			Display();
		}
	}
	
	/// <summary>
	/// Display this instance.
	/// </summary>
	protected virtual void Display()
	{
		if (OnDisplay != null)
		{
			OnDisplay();
		}
	}
	
	/// <summary>
	/// Levels up.
	/// </summary>
	public void LevelUp()
	{
		// With a handler, the reset happens only when AfterLevelUp is called. Until then the bar
		// stays full and the bonus stays unapplied.
		if (OnLevelUp != null)
		{
			OnLevelUp();
		}
		else
		{
			AfterLevelUp();
		}
	}
	
	/// <summary>
	/// Afters the level up.
	/// </summary>
	public void AfterLevelUp()
	{
		// no level up
		bLevelUp = false;
		
		fNextProgress = fProgress = 0;	
		
		iExp = 0;
		
		if (iBonusExp > 0)
		{
			int bonus = iBonusExp;
			
			iBonusExp = 0;
			
			// Re-adding the overflow carries it into the new level. A bonus of a full level or
			// more triggers another level-up.
			AddExp(bonus);
		}
	}
	
	/// <summary>
	/// Gets the exp.
	/// </summary>
	/// <value>
	/// The exp.
	/// </value>
	public int Exp
	{
		get { return iExp; }
	}
	
	/// <summary>
	/// Gets or sets the exp of the level.
	/// </summary>
	/// <value>
	/// The level exp.
	/// </value>
	public int LevelExp
	{
		set 
		{ 
			// Only increases; smaller values are ignored. It starts at 1, so the division in
			// AddExp never sees zero.
			if (iLevelExp < value)
			{
				
				iLevelExp = value; 
			}
		}

		get { return iLevelExp; }
	}
	
	/// <summary>
	/// Gets the progress.
	/// </summary>
	/// <value>
	/// The progress.
	/// </value>
	public float Progress
	{
		get { return fProgress;}
	}

	/// <summary>
	/// Adds the exp.
	/// </summary>
	/// <param name='exp'>
	/// Exp.
	/// </param>
	public void AddExp(int exp)
	{
		if (exp <= 0)
		{
			// Zero or negative exp counts as 1.
			exp = 1;
		}
		
		iExp += exp;
		
		if (iExp >= iLevelExp)
		{
			// Example: level 100, exp 90 and AddExp(30) give exp 100, bonus 20 and progress 1.
			iBonusExp = iExp - iLevelExp;
			iExp = iLevelExp;
			bLevelUp = true;
		}
		
		fNextProgress = (float)iExp / (float)iLevelExp;
		
	}
}
