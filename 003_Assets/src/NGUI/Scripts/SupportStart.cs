/*
 * Tutorial overlay for a flow across several screens, stepping through numbered states in
 * ShowStart. StartTeaching hides every screen and starts step 0, a label with the text under (2,
 * 7, 1). A click moves to step 1, which shows the mission touch screen. Steps 3, 4, 5, 9 and 10
 * can also be entered directly through the public Show methods. From step 5, clicks run steps 6
 * and 7 to change the text, then step 8 shows the support touch screen. Step 10 hides every screen
 * but turns the background collider on.
 */
using UnityEngine;
using System.Collections;

public class SupportStart : MonoBehaviour {
    public UnityEngine.GameObject touchScreenMission;
    public UnityEngine.GameObject touchScreenLevelGroup;
    public UnityEngine.GameObject touchScreenLevel;
    public UnityEngine.GameObject labelScreenSupport;
    public UnityEngine.GameObject labelScreen;
    public UnityEngine.GameObject touchScreenSupport;
    public UnityEngine.GameObject touchScreenStart;
    public UnityEngine.GameObject techingLable;
    public BoxCollider backgroundCollider;
    
    /// <summary>
    /// Step number read by ShowStart. StartTeaching sets it to 0, the Show methods set fixed
    /// values, and OnClick raises it by one.
    /// </summary>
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

        // Every screen starts hidden, so each step only has to switch on what it needs.
        EnableScreen(touchScreenLevelGroup, false);
        EnableScreen(touchScreenLevel, false);
        EnableScreen(labelScreenSupport, false);
        EnableScreen(labelScreen, false);
        EnableScreen(touchScreenSupport, false);
        EnableScreen(techingLable, false);
        EnableScreen(touchScreenStart, false);
        EnableScreen(touchScreenMission,false);
        ShowStart();
    }
    public void ShowLevelGroupSelect()
    {
        m_Step = 3;
        ShowStart();
    }
    public void ShowLevelSelect()
    {
        m_Step = 4;
        ShowStart();
    }
    public void ShowSupportSelect()
    {
        m_Step = 5;
        ShowStart();
    }
    public void ShowStartMission()
    {
        m_Step = 9;
        ShowStart();
    }
    public void ShowEnempty()
    {
        m_Step = 10;
        ShowStart();
    }
    void ShowStart()
    {
        string labelStr = string.Empty;
        switch (m_Step)
        {
            case 0:
                EnableScreen(labelScreen, true);
                EnableScreen(techingLable, true);
                EnableBackgroundCollider(true);
				labelStr = Game.StaticData.Instance.FindNoviceInfoString(2, 7, 1);
                techingLable.GetComponent<TechingLabelScreen>().ShowTechingLabel(labelStr);
                break;
            // Step 1 hands input to the mission touch screen and turns off the background
            // collider.
            case 1:
                EnableScreen(labelScreen, false);
                EnableScreen(techingLable, false);
                EnableScreen(touchScreenMission, true);
                EnableBackgroundCollider(false);
                break;
			// There is no case 2, so the click after step 1 changes nothing. Step 3 follows from
			// another click or from ShowLevelGroupSelect.
			case 3:
				EnableScreen(touchScreenMission, false);
                EnableScreen(touchScreenLevelGroup, true);
                EnableBackgroundCollider(false);
				break;
			// Step 4 leaves the background collider as step 3 set it.
			case 4:
				EnableScreen(touchScreenLevelGroup, false);
                EnableScreen(touchScreenLevel, true);
				break;
			case 5:
				EnableScreen(touchScreenLevel, false);
                EnableScreen(labelScreenSupport,true);
			    EnableScreen(techingLable, true);
			    EnableBackgroundCollider(true);
				labelStr = Game.StaticData.Instance.FindNoviceInfoString(2, 8, 1);
                techingLable.GetComponent<TechingLabelScreen>().ShowTechingLabel(labelStr);
				break;
			// Steps 6 and 7 only change the text and which label screen is shown. The collider
			// stays on from step 5.
			case 6:
				labelStr = Game.StaticData.Instance.FindNoviceInfoString(2, 8, 2);
                techingLable.GetComponent<TechingLabelScreen>().ShowTechingLabel(labelStr);
				break;
			case 7:
				EnableScreen(labelScreenSupport, false);
				EnableScreen(labelScreen,true);
				labelStr = Game.StaticData.Instance.FindNoviceInfoString(2, 8, 3);
                techingLable.GetComponent<TechingLabelScreen>().ShowTechingLabel(labelStr);
				break;
			case 8:
				EnableScreen(labelScreen, false);
                EnableScreen(techingLable, false);
                EnableScreen(touchScreenSupport, true);
                EnableBackgroundCollider(false);
				break;
			// Step 9 can come from a click after step 8 or from ShowStartMission.
			case 9:
				EnableScreen(touchScreenSupport, false);
                EnableScreen(touchScreenStart, true);
                EnableBackgroundCollider(false);
				break;
            // Step 10 can come from ShowEnempty or from a click at step 9. The next click moves to
            // 11, which matches no case.
            case 10:
                EnableScreen(touchScreenLevelGroup, false);
                EnableScreen(touchScreenLevel, false);
                EnableScreen(labelScreenSupport, false);
                EnableScreen(labelScreen, false);
                EnableScreen(touchScreenSupport, false);
                EnableScreen(techingLable, false);
                EnableScreen(touchScreenStart, false);
                EnableScreen(touchScreenMission, false);
                EnableBackgroundCollider(true);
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
    IEnumerator OnclickDelay()
    {
        techingBtnEnable = false;
        yield return new WaitForSeconds(0.5f);
        techingBtnEnable = true;
    }
    void EnableBackgroundCollider(bool enable)
    {
        backgroundCollider.enabled = enable;
    }
    /// <summary>
    /// Null screens are skipped, so a reference left empty does not stop the other screens in the
    /// same step from switching.
    /// </summary>
    void EnableScreen(GameObject screen, bool enable)
    {
        if (screen != null)
        {
            NGUITools.SetActive(screen, enable);
        }
    }
}
