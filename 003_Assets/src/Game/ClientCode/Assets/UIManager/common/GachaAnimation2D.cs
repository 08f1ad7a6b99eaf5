/*
 * Reveals up to gacha2Ds.Count card pictures. Each ShowGachaAnimation2D overload assigns textures
 * from AssetModel, keyed by head ID plus one as a string, to the first slots and hides the rest.
 * ShowAnimation then starts one coroutine per filled slot. Each coroutine waits 0.3 s times its
 * index, spawns a short-lived effect at the slot, then shows the picture and plays its scale
 * tween. A panel click destroys the object and raises AnimationEndWorks.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class GachaAnimation2D : MonoBehaviour 
{
	public delegate void OnAnimationEnd();
	
	public List<GameObject> gacha2Ds;
	public OnAnimationEnd AnimationEndWorks;
	
	public float waitTime = 1f;
	
	private int m_cardCount;
	private int m_ShowIndex;
	
	// Use this for initialization
	void Start () 
	{
		// Pictures start hidden so they appear only when their coroutine runs.
		foreach(GameObject obj in gacha2Ds)
		{
			UITexture tex = obj.GetComponentInChildren<UITexture>();
			tex.enabled = false;	
		}
	}
	
	void OnDestroy () 
	{
		MRelease.ClearAllObjectPoint(this);
	}

	
	public void ShowGachaAnimation2D(List<Game.Card> gachaCard)
	{
		// Cards beyond the number of slots are ignored, and slots beyond the card count are
		// hidden.
		m_cardCount = gachaCard.Count;
		for(int i=0; i<gacha2Ds.Count; ++i)
		{
			if(i < m_cardCount)
			{
				UITexture tex = gacha2Ds[i].GetComponentInChildren<UITexture>();
				// For example, head ID 41 looks up the asset "42". MakePixelPerfect then sizes the
				// widget to that texture.
				tex.mainTexture = AssetModel.Instance.GetAsset((gachaCard[i].Info.m_DisplayData.m_HeadID+1).ToString()) as Texture;
				tex.enabled = true;
				tex.MakePixelPerfect();
	
			}
			else
			{
				UITexture tex = gacha2Ds[i].GetComponentInChildren<UITexture>();
				tex.enabled = false;	
			}
		}
		ShowAnimation();
	}
	
	public void ShowGachaAnimation2D(List<int> headID)
	{
		// This overload neither enables nor pixel-fits the filled slots. ShowCardSprit enables
		// each one later.
		m_cardCount = headID.Count;
		for(int i=0; i<gacha2Ds.Count; ++i)
		{
			if(i < m_cardCount)
			{
				UITexture tex = gacha2Ds[i].GetComponentInChildren<UITexture>();
				tex.mainTexture = AssetModel.Instance.GetAsset((headID[i]+1).ToString()) as Texture;

			}
			else
			{
				UITexture tex = gacha2Ds[i].GetComponentInChildren<UITexture>();
				tex.enabled = false;	
			}
		}
		ShowAnimation();
	}

	private void ShowAnimation()
	{
		for(int i=0; i<gacha2Ds.Count; ++i)
		{
			if(i < m_cardCount)
			{
				UITexture tex = gacha2Ds[i].GetComponentInChildren<UITexture>();
				TweenScale tween = gacha2Ds[i].GetComponent<TweenScale>();
				// Every tween ends at half size in x and y.
				tween.to = new Vector3(0.5f, 0.5f, 1f);
				StartCoroutine(ShowCardSprit(i, tex, tween));
			
			}
		}
	}

	private void TestData()
	{
		List<int> test = new List<int>();
		test.Add(103005001);
		test.Add(102004001);
		ShowGachaAnimation2D(test);
	}

    /// <summary>
    /// 搜索与参数相同名字的游戏对象
    /// </summary>
	private GameObject Search(GameObject GAMEtarget, string name)  {
    	// Depth-first search that checks the object itself, then each child in order. It returns
    	// the first match, or null if none is found.
    	Transform T = GAMEtarget.transform;
        if (T.name == name) {
            return T.gameObject;
		}
		
        for(int i= 0; i < T.childCount; i++) {
            GameObject tmpFind = Search(T.GetChild(i).gameObject, name);
            if (tmpFind != null) {
                return tmpFind.gameObject;
            }
        }
        
		return null;
    }
	/// <summary>
	/// Shows the card sprit.
	/// </summary>
	/// <returns>The card sprit.</returns>
	/// <param name="index">Index.</param>
	/// <param name="tex">Tex.</param>
	/// <param name="tween">Tween.</param>
	private IEnumerator ShowCardSprit(int index, UITexture tex, TweenScale tween)
	{
		// Slot 0 appears at once and slot 10 after 3 s.
		yield return new WaitForSeconds(0.3f*index);


		GameObject sfx ;
		// Slot index 10, the eleventh card, uses a different effect. Its child cat_jump_B1 must be
		// found, because it receives the card's texture and a fixed rotation.
		if(index == 10)
		{
			sfx = GameObject.Instantiate(AssetModel.Instance.GetAsset("ui_showcat3")) as GameObject;
			GameObject jump = Search(sfx, "cat_jump_B1");
			jump.renderer.material.mainTexture = tex.mainTexture;
			jump.transform.localEulerAngles = new Vector3(90, 180, 0);
			Vector3 v = jump.transform.localPosition;
			jump.transform.localPosition = v;
		}
		else
		{
			sfx =  GameObject.Instantiate(AssetModel.Instance.GetAsset("ui_showcat_little")) as GameObject;
		}
		// The spawned effect acts as a template: AddChild clones it, with SelfDestroy attached,
		// under this object, and the template is destroyed in the same frame. The clone goes on
		// layer 8 at the slot's local position.
		sfx.AddComponent<SelfDestroy>().timeToDestroy = 2f;
		GameObject goSFX = NGUITools.AddChild(this.gameObject, sfx);
		NGUITools.SetLayer(goSFX, 8);
		goSFX.transform.localPosition =	gacha2Ds[index].transform.localPosition;
		GameObject.Destroy(sfx);

		tex.enabled = true;
		tween.Play(true);

	}

	private void LeaveFunction()
	{
		// Destroy takes effect at the end of the frame, so the callback still runs.
		GameObject.Destroy(this.gameObject);
		if(AnimationEndWorks != null)
		{
			AnimationEndWorks();
		}

	}

	//结束展示动画时
	private void OnPanelClick()
	{
		LeaveFunction();
	}


	
	
}
