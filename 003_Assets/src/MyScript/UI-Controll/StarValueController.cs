/*
 * Pins a scroll bar at its midpoint every frame and shows a row of stars, with Awake fixing the
 * star total at 10.
 */
using UnityEngine;
public class StarValueController : MonoBehaviour {
    public GameObject starGrid;
    public GameObject scrollBar;
    public int m_StarCount = 0;

    void Awake() {
        m_StarCount = 10;
    }

    // Update is called once per frame
    void Update() {
        UIScrollBar scroll = scrollBar.GetComponent<UIScrollBar>();
        if(scroll.scrollValue != 0.5f)
            scroll.scrollValue = 0.5f;

    }
    void OnDestroy() {
        MRelease.ClearAllObjectPoint(this);
    }
    /// <summary>
    /// Hides the first (m_StarCount - int_value) children of the grid and then asks it to
    /// reposition. Example: 10 stars and value 7 hide children 0 to 2.
    /// </summary>
    void SetValue(int int_value) {
        NGUITools.SetActive(starGrid, true);
        {
            
            int star_disabled = m_StarCount - int_value;
            for(int a = 0; a < star_disabled; a++) {
                GameObject childAvatar =starGrid.transform.GetChild(a).gameObject;
                NGUITools.SetActive(childAvatar,false);
            }
        }
        UIGrid grid = starGrid.GetComponent<UIGrid>();
        grid.repositionNow = true;
    }
}
