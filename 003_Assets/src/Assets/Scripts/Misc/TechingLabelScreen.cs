/*
 * Holds the tutorial text label, which can be set from a ready string or from a string ID looked
 * up in static data. On start, it passes the first child of "ContinuSprite" to Localize's atlas
 * replacer with the key "continue".
 */
using UnityEngine;

public class TechingLabelScreen: MonoBehaviour {
	
	public GameObject techingLabel;			// ★説明用ラベル
	// Use this for initialization
	
	void Start () 
	{					
		Transform pressContine = transform.FindChild("ContinuSprite");
		if(pressContine != null)			
        {
			// GetChild(0) requires ContinuSprite to have at least one child.
			GameObject pContinu = pressContine.GetChild(0).gameObject;
			if (pContinu != null)
			{
				Localize.Inst().AtlasReplacer("continue", pContinu);
			}        
		}
    }

	void OnDestroy()
	{
		MRelease.ClearAllObjectPoint(this);
	}
    
	// 説明文通知
    public void ShowTechingLabel(string str)
    {
		techingLabel.GetComponent<UILabel>().text = str;
	}
    
    // 説明文通知
    public void ShowTechingLabel(int strID)
    {
		techingLabel.GetComponent<UILabel>().text = Game.StaticData.Instance.FindString(strID);
	}

}
