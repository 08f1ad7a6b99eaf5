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
}

public enum EnemyDrop
{
	SilverCheast,
	Card,
	MaterialCard,
	Nothing,
}
