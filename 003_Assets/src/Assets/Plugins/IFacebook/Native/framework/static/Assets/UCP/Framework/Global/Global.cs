using UnityEngine;


public	enum Element
{
	Heal,
	Lightness,
	Water,
	Fire,
	Wood,
	Dark,
	Count,
	Colorful,
	Block,
	None = -1,			// no element yet (JewelBoard.ComboInfo)
	AllElement = 9,		// skill parameters: every element
	NonElement = 10,	// skill parameters: no element
}

public enum EnemyDrop
{
	SilverCheast,
	Card,
	MaterialCard,
	Nothing,
	// names of the battle drop methods (BattleDirector.bdMethods) and of the coin reward (GameMenu)
	CoinBox = SilverCheast,
	Bell = Card,
	Cage = MaterialCard,
	Money = SilverCheast,
}
