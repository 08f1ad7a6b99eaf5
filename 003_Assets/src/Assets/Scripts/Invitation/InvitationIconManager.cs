/*
 * Shows or hides the invitation icon from the "InvitationIconActive" setting, where 0 hides it.
 * Otherwise the icon is placed at y -220 for players below level 10 and at y -140 from level 10
 * up.
 */
using UnityEngine;

public class InvitationIconManager : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		JSONObject obj=Game.StaticData.Instance.GetSetting("InvitationIconActive");
		print("obj.n = "+obj.n);
		if(obj.n==0)
		{
			gameObject.SetActive(false);
		}
		else
			setIconPos();
	}
	
	// Update is called once per frame
	void Update () {
	}
	void setIconPos()
	{
		if(UIPlayerManager.Instance.SelfData.Level<10)
		{
			gameObject.transform.localPosition=new Vector3(-210f,-220f,0f);
		}
		else
		{
			gameObject.transform.localPosition=new Vector3(-210f,-140f,0f);
		}
		
	}
}
