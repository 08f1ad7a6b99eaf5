/*
 * Tutorial overlay for the team screens. StartTeaching hides every screen and shows step 0, the
 * leading label with the text under (2, 3, 1). Clicks move to step 1, the empty-slot label with
 * the text under (2, 6, 1), and then to step 2, which hides the labels and collider and shows the
 * empty-slot touch screen. Steps 5 and 6, reached through ShowListSelect and ShowDetailSelect or
 * by more clicks, move the touch screen from the empty slot to the list and then to the detail.
 */
using UnityEngine;
using System.Collections;

public class TeamStart : MonoBehaviour {
    public UnityEngine.GameObject labelScreenLeading;
    public UnityEngine.GameObject labelScreenLeader;
    public UnityEngine.GameObject labelScreenMember;
    public UnityEngine.GameObject labelScreenEmpty;
    public UnityEngine.GameObject touchScreenEmpty;
    public UnityEngine.GameObject touchScreenList;
    public UnityEngine.GameObject touchScreenDetail;
    public UnityEngine.GameObject techingLable;
    public BoxCollider backgroundCollider;
    
    /// <summary>
    /// Current step. Clicks after step 2 pass through 3 and 4, which have no case, before reaching
    /// 5. Above 6 nothing matches.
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

        EnableScreen(labelScreenLeading, false);
        EnableScreen(labelScreenLeader, false);
        EnableScreen(labelScreenMember, false);
        EnableScreen(labelScreenEmpty, false);
        EnableScreen(touchScreenEmpty, false);
        EnableScreen(touchScreenList, false);
        EnableScreen(touchScreenDetail, false);
		
        // The shared text label starts hidden as well, and step 0 turns it back on.
        EnableScreen(techingLable, false);
        ShowStart();
    }
    public void ShowListSelect()
    {
        m_Step = 5;
        ShowStart();
    }
    public void ShowDetailSelect()
    {
        m_Step = 6;
        ShowStart();
    }
    void ShowStart()
    {
        string labelStr = string.Empty;
        switch (m_Step)
        {
            case 0:
                EnableScreen(labelScreenLeading, true);
                EnableScreen(techingLable, true);
                EnableBackgroundCollider(true);
				labelStr = Game.StaticData.Instance.FindNoviceInfoString(2, 3, 1);
                techingLable.GetComponent<TechingLabelScreen>().ShowTechingLabel(labelStr);
                break;
            case 1:
				// Step 1 keeps techingLable active from step 0 and only swaps the label screen and
				// the text.
				EnableScreen(labelScreenLeading, false);
                EnableScreen(labelScreenMember, false);
                EnableScreen(labelScreenEmpty, true);
				labelStr = Game.StaticData.Instance.FindNoviceInfoString(2, 6, 1);
                techingLable.GetComponent<TechingLabelScreen>().ShowTechingLabel(labelStr);
                break;
            case 2:
                EnableScreen(techingLable, false);
                EnableScreen(labelScreenEmpty, false);
                EnableScreen(touchScreenEmpty, true);
                EnableBackgroundCollider(false);
                break;
			// Steps 5 and 6 keep the background collider off while one touch screen replaces the
			// previous one.
			case 5:
				EnableScreen(touchScreenEmpty, false);
                EnableScreen(touchScreenList, true);
                EnableBackgroundCollider(false);
				break;
			case 6:
                EnableScreen(touchScreenList, false);
				EnableScreen(touchScreenDetail, true);
                EnableBackgroundCollider(false);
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
    /// Skips null references, so fields left empty in the inspector do not stop the other screens
    /// from switching.
    /// </summary>
    void EnableScreen(GameObject screen, bool enable)
    {
        if (screen != null)
        {
            NGUITools.SetActive(screen, enable);
        }
    }
}
