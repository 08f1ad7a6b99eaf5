using System;
using UnityEngine;

// 導入新版框架Mole，將弱點GUI整理過的進版
internal enum GUIDepth
{

	//=====各個層級Pass function Start====
	//最上層(ex. memory profileer)
	_Toppest = Int32.MinValue, 	// -2,147,483,648
	//各個GUI Layer (定義optimize order)
	MProfile = -2147483647,		// -2,147,483,647
	/// <summary>
	/// Each member is one above the one before it. Inserting a member shifts every later depth, and
	/// _Lowest must stay last.
	/// </summary>
	LetterBox,					// -2,147,483,646
	CUISystemMsg,				// -2,147,483,645
	CUICheckDialog, 			// -2,147,483,644
	CUIPrompt, 				    // -2,147,483,643
	FightingPlayerHUD,		    // -2,147,483,642
	FightingShop,				// -2,147,483,641
	FightingWaveClear,			// -2,147,483,640
	FightingHUD,				// -2,147,483,639
	//...可以再任意向下定義
	//最下層
	_Lowest, 	                // -2,147,483,638
}
