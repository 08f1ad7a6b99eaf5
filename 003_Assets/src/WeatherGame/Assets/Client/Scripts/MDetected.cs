/*
 * Handles debug keys: Start activates MProfile, and F5 sets a flag. F9 and F10 move page back or
 * forward through 0 to 5, wrapping around (F9 on 0 gives 5), and reset Count. F12 loads the scene
 * "LogoPage".
 */
using UnityEngine;

public class MDetected : MonoBehaviour {

    // Use this for initialization
    void Start () {
        MProfile.Active(true);
	}

	// Update is called once per frame
	void Update () {

        if (Input.GetKeyUp(KeyCode.F5))
        {
            next_count = true;
        }
        
        if (Input.GetKeyUp(KeyCode.F9))
        {
            if (--page < 0)
            {
                page = 5;
            }
            Count = 0;
        }

        if (Input.GetKeyUp(KeyCode.F10))
        {
            if (++page > 5)
            {
                page = 0;
            }
            Count = 0;
        }

        if (Input.GetKeyUp(KeyCode.F12))
        {
            Application.LoadLevel("LogoPage");
        }
    }

    private int page;

    private int Count;
    private bool next_count = false;

    void OnDestroy()
    {
        MRelease.ClearAllObjectPoint(this); //通用展示Object释放工具
    }
}
