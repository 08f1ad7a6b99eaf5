/*
 * Parallel static arrays of six entries, indexed by the same slot number, that map each slot to a
 * text id and to sprite and icon names for display.
 */
using UnityEngine;

public class ElementRelatedData
{
    public static int[] elementStringID = { 0, 314, 315, 316, 317, 351 };
	public static string[] ElementSpriteName = {"4-1-p45a","4-1-p27a","4-1-p30a",
		"4-1-p28a","4-1-p29a","4-1-p44a"};
	public static string[] ElementStarName = {"4-1-p44","4-1-p23","4-1-p25",
		"4-1-p24","4-1-p26","4-1-p43"};
    public static string[] First_secondIconName = {"8_0226_p2","5-3-p34","5-3-p35",
		"5-3-p36","5-3-p37","war_head_purple"};
    public static string[] SupportIconName = {string.Empty,
		"5-3-p9","5-3-p8","5-3-p6",
		"5-3-p7","5-3-p43"};

}
