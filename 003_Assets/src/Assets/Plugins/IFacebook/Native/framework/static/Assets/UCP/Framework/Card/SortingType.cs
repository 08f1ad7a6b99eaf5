/*
 * Remaining-time units and card sort orders; LV and NO sit after TypeEnd.
 */
using System.IO.Compression;
using System.Xml.Serialization;
using UnityEngine;

public enum RemainTimeType
{
	None,
	Mounth,
	Day,
	Hour,
	Minute,
	End,
}

public enum SortType
{
	NewCard,
	Elements,
	Attack,
	HP,
	Heal,
	Valuable,
	Materials,
	TypeEnd,
	LV,
	NO
}
