/*
 * Per-slot state for one card list entry: the card, display flags, enable level and sort type.
 */
using UnityEngine;

public sealed class CardItem {

	public Game.Card card;
	public bool cardState = false;
	public bool groupState = false;
	public bool Valuable = false;
	public CardEnable cardEnable = CardEnable.Normal;
	public SortType sortType = SortType.Elements;	//sorttype
}
