/*
 * Tutorial overlay in two parts that outside code starts. StartTeaching hides everything.
 * ShowFirstPart shows the label with the text under (1, 10, 1) and sets step 1, and a click at
 * step 1 hides the overlay and raises OnFirstFinish instead of advancing. ShowSecondPart jumps to
 * step 2 with the text under (1, 11, 1). The next click moves to step 3, which hides the label and
 * collider and shows the touch screen.
 */
using UnityEngine;
using System.Collections;

public class RewardStart : MonoBehaviour {
    public UnityEngine.GameObject labelScreen;
    public UnityEngine.GameObject touchScreen;
    public UnityEngine.GameObject techingLable;
    public BoxCollider backgroundCollider;
	
	public delegate void FirstStepFinish();
	/// <summary>
	/// Callback raised by the click that ends the first part. It may be null, and then it is
	/// skipped.
	/// </summary>
	public FirstStepFinish OnFirstFinish;
	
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
        EnableLabelScreen(false);
		EnableTouchScreen(false);
        EnableBackgroundCollider(false);
    }
    public void ShowFirstPart()
    {
        string labelStr = string.Empty;
		EnableLabelScreen(true);
		EnableTouchScreen(false);
        EnableBackgroundCollider(true);
		labelStr = Game.StaticData.Instance.FindNoviceInfoString(1, 10, 1);
        techingLable.GetComponent<TechingLabelScreen>().ShowTechingLabel(labelStr);
        m_Step = 1;
    }
    public void ShowSecondPart()
    {
        m_Step = 2;
        ShowHouseStart();
    }
    void ShowHouseStart()
    {
        string labelStr = string.Empty;
        switch (m_Step)
        {
            case 2:
                EnableLabelScreen(true);
                EnableTouchScreen(false);
                EnableBackgroundCollider(true);
				labelStr = Game.StaticData.Instance.FindNoviceInfoString(1, 11, 1);
                techingLable.GetComponent<TechingLabelScreen>().ShowTechingLabel(labelStr);
                break;
            case 3:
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
			// At step 1 the step is not raised, so each further click at step 1 hides the overlay
			// and raises OnFirstFinish again until ShowSecondPart moves on.
			if (m_Step == 1)
            {
				EnableLabelScreen(false);
				EnableTouchScreen(false);
				EnableBackgroundCollider(false);
				if (OnFirstFinish != null)
				{
					OnFirstFinish();
				}
			}else
			{
	            // A click at step 0 moves to step 1 without showing anything, because
	            // ShowHouseStart has no case for it.
	            m_Step++;
	            ShowHouseStart();
			}
            StartCoroutine(OnclickDelay());
        }
    }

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
