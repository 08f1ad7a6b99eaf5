/*
 * Shows a current count and a total on two NGUI labels; SetCurrent writes the bare number and
 * SetTotal prefixes "/ ", and UICardListManager reaches both through SendMessage when its counter
 * object has no UILabel of its own.
 */
using UnityEngine;

public class ListCounter : MonoBehaviour {
    public GameObject labelCurrent;
    public GameObject labelTotal;

    void SetCurrent(int currentNumber)
    {
        UILabel label = labelCurrent.GetComponent<UILabel>();
        label.text = currentNumber.ToString();
    }

    void SetTotal(int totalNumber)
    {
        UILabel label = labelTotal.GetComponent<UILabel>();
        label.text = "/ " + totalNumber.ToString();
    }
    void OnDestroy()
    {
        MRelease.ClearAllObjectPoint(this);
    }
}
