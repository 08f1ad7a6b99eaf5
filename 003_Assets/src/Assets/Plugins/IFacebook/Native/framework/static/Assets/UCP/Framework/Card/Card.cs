/*
 * Enums for stage scenes, starter, gacha and special line kinds, and card enable states.
 */
using System.IO.Compression;
using System.Xml.Serialization;
using UnityEngine;

public enum StageScene
{
	sp_00,
	sp_01,
	sp_02,
	sp_03,
	sp_04,
	sp_05,
	sp_06,
}
public enum StaterType
{
	New,
	Valueable,
	Count,
	End,
}
public enum GachaType
{
	Friend,
	Gold,
	GR,
	End,
}
public	enum Specialformat
{
	Horizontal,
	Vertical,
	/// <summary>
	/// Count is 2 here, so Classic, at 3, lies outside it.
	/// </summary>
	Count,
	Classic,	// not a line special (JewelBoard.ComboInfo default)
}
public	enum SpecialType
{
	Base,
	Five,
	Count,
}

public	enum CardEnable
{
	Normal,				// 正常能力
	HalfEnable,			// 半封
	Disable,			// 全封
}
