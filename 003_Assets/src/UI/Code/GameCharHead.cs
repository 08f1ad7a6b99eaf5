/*
 * Builds a row of character head icons, one per CharHeadInfo. ShowHeadIcon creates a head prefab
 * for each entry, places it, records its controller, and passes it to ShowChar2DHead.
 * ShowChar2DHead picks sprite names and label colours from the entry's element and can attach a
 * skill screen. Start stores this component in the static CharHeadController.controller, where the
 * head controllers can find it.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameChar2DHead : MonoBehaviour {
	public GameObject char2D_Pref;
	public GameObject skillScreen_Pref;
	public float interval;

	/// <summary>
	/// Rebuilt on every ShowHeadIcon call. Entry i matches headInfos[i] and the controller's UIIdx.
	/// </summary>
	public CharHeadController[] controllers;

	public GameObject[] AtkBonus;
	public GameObject[] SkillReadySFX;

	/// <summary>
	/// Indexed by element: Lightness 0, Water 1, Fire 2, Wood 3, Dark 4. So it needs at least five
	/// entries.
	/// </summary>
	public Color[] plusNmuberColoer;

	// Use this for initialization
	void Start () {
		// A static slot, so the most recently started instance replaces any earlier one.
		CharHeadController.controller = this;
	}

	void OnDestroy()
	{
		MRelease.ClearAllObjectPoint(this);
	}

	public void SetAtkBonus(int type,int bonusLv)
	{
	}

	/// <summary>
	/// Shows the head icon.
	/// </summary>
	public void ShowHeadIcon(List<CharHeadInfo> headInfos)
	{
		controllers = new CharHeadController[headInfos.Count];
		for (int i = 0; i < headInfos.Count; i++)
		{
			GameObject obj = NGUITools.AddChild(gameObject, char2D_Pref);
			// The last entry sits at x = 0 and earlier ones step left by interval. With 3 heads
			// and interval 100, i = 0, 1, 2 give x = -200, -100, 0. The next line then lowers each
			// head by 6.
			obj.transform.localPosition = -(headInfos.Count - i - 1) * new Vector3(interval, 0, 0);
			obj.transform.localPosition = new Vector3(obj.transform.localPosition.x, obj.transform.localPosition.y - 6, obj.transform.localPosition.z);
			controllers[i] = obj.GetComponent<CharHeadController>();
			controllers[i].UIIdx = i;
			ShowChar2DHead(controllers[i], headInfos[i]);
		}
	}

	void ShowChar2DHead(CharHeadController control, CharHeadInfo headInfo)
	{
		string idle = headInfo.headID.ToString();
		string type = "war_head_";
		string ballsprite = string.Empty;
		control.PlusNumber = 0;
		// An element with no case here keeps the default type and leaves both label colours
		// unchanged.
		switch (headInfo.element)
		{
			case Element.Fire:
				ballsprite = "red";
				type = "5-3-p36";
				control.plusNumberLabel.color = plusNmuberColoer[2];
				control.lockCDLabel.color = plusNmuberColoer[2];
				break;
			case Element.Water:
				ballsprite = "blue";
				type = "5-3-p35";
				control.plusNumberLabel.color = plusNmuberColoer[1];
				control.lockCDLabel.color = plusNmuberColoer[1];
				break;
			case Element.Wood:
				ballsprite = "green";
				type = "5-3-p37";
				control.plusNumberLabel.color = plusNmuberColoer[3];
				control.lockCDLabel.color = plusNmuberColoer[3];
				break;
			case Element.Lightness:
				ballsprite = "yellow";
				type = "5-3-p34";
				control.plusNumberLabel.color = plusNmuberColoer[0];
				control.lockCDLabel.color = plusNmuberColoer[0];
				break;
			case Element.Dark:
				ballsprite = "purple";
				type = "war_head_purple";
				control.plusNumberLabel.color = plusNmuberColoer[4];
				control.lockCDLabel.color = plusNmuberColoer[4];
				break;
		}
		// The last two sprite names come from the colour word. Fire gives "skill_red" and
		// "skill_redball".
		control.ShowCharHead(idle, type, "skill_" + ballsprite, "skill_" + ballsprite + "ball");

		// A skill screen is added only when both cardID and level are non-zero and the player
		// manager exists. It is placed at the negated x of this object, and z -500 keeps it apart
		// in depth.
		if (headInfo.cardID != 0 && headInfo.level != 0 && UIPlayerManager.Instance != null)
		{
			GameObject obj = NGUITools.AddChild(gameObject, skillScreen_Pref);
			obj.transform.localPosition = new Vector3(gameObject.transform.localPosition.x * -1, 0, -500);
			control.SetSkillScreen(obj, headInfo);
		}

		// The label object must carry a TweenColorAnim. The tween runs from the element colour
		// just set to opaque white.
		TweenColorAnim colorTween = control.plusNumberLabel.gameObject.GetComponent<TweenColorAnim>();
		colorTween.From = control.plusNumberLabel.color;
		colorTween.To = new Color(1, 1, 1, 1);
		colorTween.randomStart = false;
	}

	void TestData()
	{
		CharHeadInfo headInfo = new CharHeadInfo();
		List<CharHeadInfo> headInfos = new List<CharHeadInfo>();
		headInfo.headID = 60020011;
		headInfo.element = Element.Heal;
		headInfos.Add(headInfo);
		ShowHeadIcon(headInfos);
	}
}
