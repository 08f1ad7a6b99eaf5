/*
 * Shows or hides a state icon whose sprite name is taken from StateName by index.
 */
using UnityEngine;

public class MissionButtonManager : MonoBehaviour
{
    public string[] StateName;      // 可用狀態表示

    public GameObject StateIconRef; // Refer

    private int CurrentState=-1;

    void Start()
    {

    }
    void OnDestroy()
    {
        MRelease.ClearAllObjectPoint(this);
    }

    private void State(int iState)
    {
        if (StateIconRef==null) return;

        // Any index outside StateName becomes -1, which hides the icon.
        if(iState < 0 || iState >= StateName.Length) iState = -1;

        CurrentState = iState;

        UISlicedSprite spU = StateIconRef.GetComponent<UISlicedSprite>();
        if(CurrentState == -1)
        {
            NGUITools.SetActive(StateIconRef, false);
        }
        else
        {
            spU.spriteName = StateName[CurrentState];
            NGUITools.SetActive(StateIconRef, true);
        }
    }
}
