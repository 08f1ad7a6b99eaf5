/*
 * Animates a role image by stepping a frame counter every Duration seconds and posing the image
 * according to showCase. Case 3 alternates two textures, each with its own scale and position, and
 * case 4 moves the image between three positions. Any other showCase value leaves the image
 * untouched.
 */
using UnityEngine;

using System.Collections.Generic;
using Game;

public class ExploreRoleShowManager : MonoBehaviour
{
	public GameObject text;
	public List<Texture> textList;
	public float Duration = 0.3f;
	private float currentTime;
	private float count;
	public int showCase;
	// Use this for initialization
	void Start ()
	{
	}

	// Update is called once per frame
	void Update ()
	{
		currentTime += Time.deltaTime;
		if (currentTime > Duration)
		{
			// count is a float but only ever holds whole numbers, so the == 1.0f comparisons match
			// exactly.
			count++;
			currentTime = 0;
		}
		
		if (showCase == 3)
		{
			if (count > 1)
			{
				count = 0;
			}
			OnGetFishCase();
		}
		if (showCase == 4)
		{
			// Here count reaches 3 before wrapping, and OnstealFishCase has no branch for 3, so
			// the image holds its third position for one extra step.
			if (count > 3)
			{
				count = 0;
			}
			OnstealFishCase();
		}
	}
	
	void OnGetFishCase()
	{
		if (count == 0)
		{
			text.transform.localScale = new Vector3(211,192,1f);
			text.transform.localPosition = new Vector3(-95,24,-250f);
			text.GetComponent<UITexture>().mainTexture = textList[0];
		}
		else if (count == 1.0f)
		{
			text.transform.localScale = new Vector3(256,195,1f);
			text.transform.localPosition = new Vector3(-50,24,-250f);
			text.GetComponent<UITexture>().mainTexture = textList[1];
		}
	}
	
	void OnstealFishCase()
	{
		if (count == 0)
		{
			text.transform.localPosition = new Vector3(-60,-30,-250f);
		}
		else if (count == 1.0f)
		{
			text.transform.localPosition = new Vector3(-30,-85,-250f);
		}
		else if (count == 2.0f)
		{
			text.transform.localPosition = new Vector3(-121,-80,-250f);
		}
	}
}
