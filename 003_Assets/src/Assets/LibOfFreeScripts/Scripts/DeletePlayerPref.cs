using UnityEngine;

public class DeletePlayerPref : MonoBehaviour {
	// Use this for initialization
	void Start () {
		if(gameObject.active){
			// Runs once on start and erases every saved PlayerPrefs key.
			PlayerPrefs.DeleteAll();
		}
	}
}
