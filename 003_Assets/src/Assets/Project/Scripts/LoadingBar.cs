using UnityEngine;

public class LoadingBar : MonoBehaviour {
	public GameObject hpbar;
	public GameObject word;
	public GameObject waittingPagePanel;
	// Use this for initialization
	void Start () {
		// Bar starts at zero; SetBarValue later writes straight into _m_CurHp.
		hpbar.GetComponent<HPBar>()._m_CurHp = 0;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void SetBarValue(float nowvalue){
		hpbar.GetComponent<HPBar>()._m_CurHp = nowvalue;
	}
	
	public void Setword(string _word){
		word.GetComponent<UILabel>().text = _word;
	}
}
