/*
 * Drives the explore button. ShowExploreBtnInfo fills the title, level, cost and caption from the
 * string table and uncovers the button. A click covers it with the hider object and calls the
 * owner's handler, and ActiveBtnClick uncovers it again when the owner is done.
 */
using UnityEngine;
using Game;

public class ExploreButton : MonoBehaviour
{
	#region public value
	
	public GameObject exploreTitle;
	public GameObject exploreLevel;
	public GameObject exploreCost;
	public GameObject exploreBtnHider;
	public GameObject exploreBtnLabel;
	
	public CallBackDelegate OnExploreBtnClick;
	
	#endregion
	
	void OnDestroy ()
	{
		MRelease.ClearAllObjectPoint(this);
	}
	
	#region Explore button fuction
	public delegate void CallBackDelegate();
	
	public void ShowExploreBtnInfo (string levelName, int cost)
	{
		exploreTitle.GetComponent<UILabel>().text = StaticData.Instance.FindString(229);
		string title = StaticData.Instance.FindString(217);
		exploreLevel.GetComponent<UILabel>().text = title + levelName;
		title = StaticData.Instance.FindString(203);
		exploreCost.GetComponent<UILabel>().text = title + cost.ToString();
		exploreBtnLabel.GetComponent<UILabel>().text = StaticData.Instance.FindString(214);
		NGUITools.SetActive(exploreBtnHider, false);
	}
	
	void OnButtonClick ()
	{
		if (OnExploreBtnClick!=null)
		{
			// The hider goes up before the handler runs and stays until ActiveBtnClick; with no
			// handler set the click does nothing, not even the sound.
			NGUITools.SetActive(exploreBtnHider, true);
			OnExploreBtnClick();
			
			CGameAudioManager.PlaySound("char_05_step_baldness_01");
		}
	}
	
	public void ActiveBtnClick()
	{
		NGUITools.SetActive(exploreBtnHider, false);
	}
	
	#endregion
}
