using UnityEngine;

public class TipsControl : MonoBehaviour {
	public GameObject titleObj;
	public GameObject infoObj;

	int count;

	GameTipsInfo info = new GameTipsInfo();

	// Use this for initialization
	void Start () {
		count = Game.StaticData.Instance.GetTipCount();

		// The int overload of Random.Range excludes the maximum, so the tip IDs drawn run from 1
		// to count - 1.
		info = Game.StaticData.Instance.FindTipString(Random.Range (1, count));

		titleObj.GetComponent<UILabel>().text = info.title;
		infoObj.GetComponent<UILabel>().text = info.content;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
