using UnityEngine;

public class AtlasReplacer : MonoBehaviour {
    public string SpriteName;

	// Use this for initialization
	private void Start () {
        // Hands this object and SpriteName to Localize once, at Start only.
        Localize.Inst().AtlasReplacer(SpriteName, gameObject);
	}
	
	// Update is called once per frame
	private void Update () {
	}
}
