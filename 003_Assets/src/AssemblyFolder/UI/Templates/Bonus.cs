/*
 * Fills a bonus bar: the value label gets the given text, and the time label gets a remaining-time
 * string built from strings looked up by ID in StaticData.
 */
using UnityEngine;

public class Bonus : MonoBehaviour
{
    public GameObject icon;
    public GameObject bonusValue;
    public GameObject time;

	// Use this for initialization
	void Start () {
	
	}
    void OnDestroy()
    {
        // Avoid dangling pointers
        MRelease.ClearAllObjectPoint(this);
    }
    public void ShowBonus(string bonusInfo,RemainTimeType timeType,int timeRemain)
    {
        UILabel lbl;
       
        lbl = bonusValue.GetComponent<UILabel>();
        lbl.text = bonusInfo;
        
        
        lbl = time.GetComponent<UILabel>();

        string remainTimeString = Game.StaticData.Instance.FindString(516)
                                                                       + timeRemain.ToString();
        // The unit string follows the count. Hour with 3 gives FindString(516) + "3" +
        // FindString(518); None adds no unit.
        switch(timeType)
        {
            case RemainTimeType.Day:
                remainTimeString += Game.StaticData.Instance.FindString(519);
                break;
            case RemainTimeType.Hour:
                remainTimeString += Game.StaticData.Instance.FindString(518);
                break;
            case RemainTimeType.Minute:
                remainTimeString += Game.StaticData.Instance.FindString(517);
                break;
            
        }

        lbl.text = remainTimeString;
        
    }

    /// <summary>
    /// Tints only the value label; the time label keeps its color.
    /// </summary>
    public void ChangeBonusColor(Color color)
    {
        bonusValue.GetComponent<UILabel>().color = color;
    }
}
