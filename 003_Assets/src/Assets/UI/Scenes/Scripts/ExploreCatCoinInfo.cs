/*
 * Fills the cat coin reward panel with a title and a line joining a label, the separator text with
 * <$t> removed, and the amount. A note label is shown only when isGRLinked is true.
 */
using UnityEngine;
using Game;

public class ExploreCatCoinInfo : MonoBehaviour
{
	public GameObject titleLabel;
	public GameObject infoLabel;
	public GameObject grLabel;
	
	// Use this for initialization
	void Start ()
	{
	
	}
	
	void OnDestroy ()
	{
		MRelease.ClearAllObjectPoint(this);
	}
	
	public void ShowExploreCatCoinInfo (int amount, bool isGRLinked)
	{
		titleLabel.GetComponent<UILabel>().text = StaticData.Instance.FindString(225);
		string title = StaticData.Instance.FindString(226);
		title = title.Replace("<$t>", string.Empty);
		infoLabel.GetComponent<UILabel>().text = StaticData.Instance.FindString(228) + title + amount;
		grLabel.GetComponent<UILabel>().text = StaticData.Instance.FindString(227);
		// The note text is always written; only the label's enabled flag decides whether it is
		// visible.
		grLabel.GetComponent<UILabel>().enabled = isGRLinked;
	}
}
