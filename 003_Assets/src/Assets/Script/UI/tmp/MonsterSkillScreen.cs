/*
 * Holds the text fields for two monster skill panels; none of the code here fills them. A press on
 * the object deactivates it.
 */
using UnityEngine;

public class MonsterSkillScreen : MonoBehaviour 
{
	public GameObject Panel1;
	public GameObject Panel2;
	
	public TextValueController skillName;
	public TextValueController skillTips;
	public TextValueController skillCD;
	
	public TextValueController skillName2;
	public TextValueController skillTips2;
	public TextValueController skillCD2;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnDestroy()
	{
		MRelease.ClearAllObjectPoint(this);
	}
	
	void OnPress()
	{
		// Any NGUI press on this object's collider hides the whole screen.
		NGUITools.SetActive(gameObject, false);
	}
}
