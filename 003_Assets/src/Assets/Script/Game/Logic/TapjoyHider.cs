using UnityEngine;

/// <summary>
/// Hides the ad once, when this object starts.
/// </summary>
public class TapjoyHider : MonoBehaviour {

	// Use this for initialization
	void Start () {

        ITapjoyAD.HideAD();
        Debug.Log("hide tapjoy+++++++++++++");
	}
	
	// Update is called once per frame
	void Update () {

    }
}
