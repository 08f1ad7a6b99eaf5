/*
 * Two-step tutorial overlay. StartTeaching shows the label screen with the text under keys (1, 2,
 * 1) and enables the background collider. The first click hides both and shows the touch screen.
 */
using UnityEngine;

public class LevelGroupStart : MonoBehaviour {
    public UnityEngine.GameObject labelScreen;
    public UnityEngine.GameObject touchScreen;
    public UnityEngine.GameObject techingLable;
    public BoxCollider backgroundCollider;
    
    int m_Step;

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
        ShowHouseStart();
    }
    void ShowHouseStart()
    {
        string labelStr = string.Empty;
        switch (m_Step)
        {
            case 0:
                EnableLabelScreen(true);
                EnableTouchScreen(false);
                EnableBackgroundCollider(true);
				labelStr = Game.StaticData.Instance.FindNoviceInfoString(1, 2, 1);
                techingLable.GetComponent<TechingLabelScreen>().ShowTechingLabel(labelStr);
                break;
            case 1:
                EnableBackgroundCollider(false);
                EnableLabelScreen(false);
                EnableTouchScreen(true);
                break;
        }
    }

    /// <summary>
    /// Clicks here have no half-second lock, so every click advances the step at once. Above step 1
    /// no case matches, and the screen stays as it is.
    /// </summary>
    void OnClick()
    {
        m_Step++;
        ShowHouseStart();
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
