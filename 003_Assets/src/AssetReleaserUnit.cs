/*
 * Unloads one texture after a delay unless an active UITexture still shows it. The asset is set
 * through AssetToUnload before Start; Start locks further changes and starts a coroutine that
 * waits TimeGap seconds, scans UITexture.ActiveUITextures, and then calls _ExecuteDestroy. That
 * method unloads the texture only when asked to release it and always removes the GameObject
 * through AssetReleaseControl.RemoveRequest.
 */
using System.Collections;
using UnityEngine;

public class AssetReleaserUnit : MonoBehaviour
{
	private Texture	assetToUnload;
	
	[SerializeField]
	private string unloadAssetName;
	private bool locked;
	private float yieldGap = AssetReleaseControl.TimeGap;
	
	#region MonoBehaviour

	private void Start()
	{
		locked = true;
		
		StartCoroutine(_ReleaseCorutine());
	}

	private void OnDestroy()
	{
		assetToUnload = null;
		MRelease.ClearAllObjectPoint(this);
	}
	
	private IEnumerator _ReleaseCorutine()
	{
		// With the default gap of 0.5, a Start at Time.time 10.0 resumes on the first frame after
		// 10.5.
		float timestamp = Time.time + yieldGap;
		while(timestamp > Time.time)
			yield return null;

		timestamp = Time.time;
		
		UITexture[] uiTextures = UITexture.ActiveUITextures;
		
		timestamp = Time.time - timestamp;
		Debug.Log("AssetReleaser cost: " + timestamp);
		
		if (uiTextures == null)
		{
			_ExecuteDestroy(true);
			yield break;
		}
		
		int referenceCount = 0;
		
		if (assetToUnload == null)
		{
			/// asset does not exist
			
			_ExecuteDestroy(true);
			yield break;
		}
		
		/// loop all UITextures
		foreach(UITexture uitex in uiTextures)
		{
			/// null pointer check
			if (uitex == null)
				continue;
			
			/// check persistent data
			if (uitex.mainTexture == null)
				continue;
			
			
			// Finding the texture on the first matching UITexture is enough to keep it loaded; the
			// unit is removed without unloading.
			if (uitex.mainTexture == assetToUnload)
			{
				referenceCount ++;
				
				/// still reference needed
				if (referenceCount >= 1)
				{
					_ExecuteDestroy(false);
					yield break;
				}
				
				yield return null;
			}
		}
		
		/// no reference needed, destroy self
		_ExecuteDestroy(true);
	}
	
	private void _ExecuteDestroy(bool release)
	{
		if (release && assetToUnload != null)
		{
			Resources.UnloadAsset(assetToUnload);
		}
		
		assetToUnload = null;
		AssetReleaseControl.RemoveRequest(gameObject);
	}
	#endregion
	
	#region Properties

	public Texture AssetToUnload
	{
		set 
		{
			// Only the first assignment made before Start takes effect; later ones are ignored.
			if (locked)
				return;
			
			locked = true;
			
			assetToUnload = value;
			
			unloadAssetName = assetToUnload.name;
			
			gameObject.name = "_ATReleaser:" + unloadAssetName;
		}
	}
	#endregion
}
