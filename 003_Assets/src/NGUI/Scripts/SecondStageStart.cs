/*
 * Three-step tutorial overlay. StartTeaching shows the label and background collider with the text
 * under keys (2, 1, 1). The first click replaces the text with the one under (2, 1, 2). The second
 * click hides the label and collider and shows the touch screen. A half-second lock after each
 * accepted click stops a double tap from skipping the middle text.
 */
using UnityEngine;
using System.Collections;

public class SecondStageStart : MonoBehaviour {
    public UnityEngine.GameObject labelScreen;
    public UnityEngine.GameObject touchScreen;
    public UnityEngine.GameObject techingLable;
    public BoxCollider backgroundCollider;

    int m_Step;
    bool techingBtnEnable = true;

	// Use this for initialization
	void Start () {

	}
    void OnDestroy()
    {
        MRelease.ClearAllObjectPoint(this);
    }
    public void StartTeaching()
    {
        m_Step = 0;
        ShowStart();
    }
    void ShowStart()
    {
        string labelStr = string.Empty;
        switch (m_Step)
        {
            case 0:
                EnableLabelScreen(true);
                EnableTouchScreen(false);
                EnableBackgroundCollider(true);
				labelStr = Game.StaticData.Instance.FindNoviceInfoString(2, 1, 1);
                techingLable.GetComponent<TechingLabelScreen>().ShowTechingLabel(labelStr);
                break;
            case 1:
                // Step 1 keeps the label screen and touch screen as step 0 left them and changes
                // only the text.
                EnableBackgroundCollider(true);
				labelStr = Game.StaticData.Instance.FindNoviceInfoString(2, 1, 2);
                techingLable.GetComponent<TechingLabelScreen>().ShowTechingLabel(labelStr);
                break;
            case 2:
                EnableBackgroundCollider(false);
                EnableLabelScreen(false);
                EnableTouchScreen(true);
                break;
        }
    }

    void OnClick()
    {
        if (techingBtnEnable)
        {
            m_Step++;
            ShowStart();
            StartCoroutine(OnclickDelay());
        }
    }
    /// <summary>
    /// Clears techingBtnEnable for 0.5 seconds. OnClick ignores clicks until it is set back.
    /// </summary>
    IEnumerator OnclickDelay()
    {
        techingBtnEnable = false;
        yield return new WaitForSeconds(0.5f);
        techingBtnEnable = true;
    }
    void EnableLabelScreen(bool enable)
    {
        NGUITools.SetActive(labelScreen, enable);
    }
    void EnableTouchScreen(bool enable)
    {
        NGUITools.SetActive(touchScreen, enable);
    }
    void EnableBackgroundCollider(bool enable)
    {
        backgroundCollider.enabled = enable;
    }
}
