/*
 * Runs one explore slide: a background picture taken from the asset cache or downloaded, a sliding
 * text panel, and a role image picked by an event ID, each moved from the left to the centre and
 * later out to the right. LoadExplorePic and the slide coroutine run side by side and share
 * LoadingPicTime and IsTimeOut. The recorded load time shortens how long slides stay centred, and
 * a timed-out download makes later OnRoleShow calls use the first role image. OnEnable resets the
 * timing values on every enable, overriding Inspector values for LoadingPicTime and
 * ExploreWaitingTime.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using System;
using Game;


public class ExplorePic : MonoBehaviour
{
	public GameObject bg;
	public GameObject ExploreTransformText;
	public GameObject ExploreTexture;
	
	public GameObject TransformLeftRef;
	public GameObject TransformRightRef;
	public GameObject TransformCenterRef;
		
	public List<GameObject> RoleShow;
	public UILabel InfoLabel;
	/// <summary>
	/// Set when a download reaches one second; it is kept until the next download starts and forces
	/// OnRoleShow to use role 1.
	/// </summary>
	private bool IsTimeOut;
	/// <summary>
	/// Length in seconds of each slide-in and slide-out tween.
	/// </summary>
	private float durationTime;
	public float ExploreWaitingTime;
	public float LoadingPicTime;
	
	
	void OnEnable()
	{
		durationTime = 0.2f;
		LoadingPicTime = 0;
		ExploreWaitingTime = 3.4f;
	}

	public void ShowExploreScene(string picName)
	{
		StartCoroutine(LoadExplorePic(picName));
			
		TweenTransform tween = ExploreTransformText.GetComponent<TweenTransform>();
		StartCoroutine(Leavefunction(tween, ExploreTransformText));
    }
	
	public void OnRoleShow(int showID)
	{
		// Event 2 shows role 2 or role 7 at even odds; Range(0,2) on ints returns 0 or 1.
		if (showID == 2)
		{
			int random = UnityEngine.Random.Range(0,2);
			if (random == 0)
			{
				showID = 2;
			}
			else 
			{
				showID = 7;
			}
		}
		if (IsTimeOut)
		{
			showID = 1;
		}
		// showID is 1-based: ID 1 uses RoleShow[0] and ID 7 uses RoleShow[6].
		EnablePic(RoleShow[showID - 1]);
		TweenTransform tween = RoleShow[showID - 1].GetComponent<TweenTransform>();
		StartCoroutine(Leavefunction(tween,RoleShow[showID - 1]));
	}
	
	public void ShowExplorInfo(int showID)
	{
		// Info texts sit at 8000 plus the event ID in the string table, e.g. event 3 reads entry
		// 8003.
		int info = 8000 + showID;
		InfoLabel.text = StaticData.Instance.FindString(info);
	}
	
	private IEnumerator Leavefunction(TweenTransform tween, GameObject obj)
	{
		EnablePic(obj);
		PicMoveIn(tween);
		// LoadingPicTime is read when this wait begins, so the stay uses the load time recorded at
		// that moment. With 0.5 s recorded, the stay is 3.4 - 0.2 - 0.5 = 2.7 s.
		yield return new WaitForSeconds(ExploreWaitingTime - durationTime - LoadingPicTime);
		
		PicMoveOut(tween);
		yield return new WaitForSeconds(durationTime);
	}
	
	private void PicMoveIn(TweenTransform tween)
	{
			// TweenTransform takes Transforms, and TransformCenterRef is both where the entry ends
			// and where the exit starts.
			tween.from = TransformLeftRef.transform;
			tween.to = TransformCenterRef.transform;
			tween.method = UITweener.Method.EaseIn;
			tween.duration = durationTime;
			tween.Reset();
			tween.Play(true);
    }

	private void PicMoveOut(TweenTransform tween)
	{
			tween.from = TransformCenterRef.transform;
			tween.to = TransformRightRef.transform;
			tween.method = UITweener.Method.EaseIn;
			tween.duration = durationTime;
			tween.Reset();
			tween.Play(true);
    }
	
	private void EnablePic(GameObject obj)
	{
		obj.SetActive(true);
	}
	
	private void DisablePic(GameObject obj)
	{
		obj.SetActive(false);
	}
	
		
	private IEnumerator LoadExplorePic(string picName)
	{
		UITexture text = ExploreTexture.GetComponent<UITexture>();
		if(AssetModel.Instance.IsAssetExisted(picName))
		{
			text.GetComponent<UITexture>().mainTexture = AssetModel.Instance.GetAsset(picName) as Texture2D;
		}
		else 
		{
			string url = ServerAssist.Instance.TableURL;
			// The art folder is built from the table URL by removing "tables" and appending the
			// GRLoadingArt folder.
			url = url.Replace("tables", string.Empty);
			url += "GRLoadingArt/";
			WWW www = new WWW(url + picName + ".png");
			float elapsedTime = 0f;
			bool bTimeout = false;
			IsTimeOut = false;
			while (!www.isDone) 
			{
				elapsedTime += Time.deltaTime;
				// One-second limit counted in frame time; LoadingPicTime is not updated on the
				// frame that times out, so it holds just under one second.
				if(elapsedTime >= 1f)
				{
					IsTimeOut = true;
					bTimeout = true;
					break;
				}
				LoadingPicTime = elapsedTime;
				yield return null;
			}
			print("Loading Time = " + LoadingPicTime);
			if(bTimeout)
			{
				// On timeout a local fallback texture from Resources is shown, and the download
				// result is neither used nor cached.
				text.GetComponent<UITexture>().mainTexture = Resources.Load("Localization/Explor_loading_pic",typeof(Texture2D)) as Texture2D;
			}
			else if(string.IsNullOrEmpty(www.error))
			{
				// Successful downloads are cached under picName, so the next call for that picture
				// takes the IsAssetExisted branch.
				AssetModel.Instance.AddAsset(picName, www.texture);
				text.GetComponent<UITexture>().mainTexture = www.texture;
			}
			else
			{
				// A failed download only logs a warning, and the texture keeps whatever image it
				// had.
				Debug.LogWarning(www.error);

			}
		}
		yield return null;
	}
}
