/*
 * Keeps one static instance that tracks releaser GameObjects: InsertRequest adds an object to the
 * list and marks it DontDestroyOnLoad so it survives scene loads, and RemoveRequest drops it from
 * the list and destroys it at once. The static properties read the instance's fields and fall back
 * to defaults (quitting true, gap 0) when no instance exists.
 */
using System.Collections.Generic;
using UnityEngine;

public class AssetReleaseControl
{
	private static readonly AssetReleaseControl instance = new AssetReleaseControl();
	/// <summary>
	/// The time gap yield, in seconds
	/// </summary>
	private			float		timegap = 0.5f;
	
	private bool								isQuitting;
	private List<GameObject>					collections;

    private			AssetReleaseControl()
	{
		collections = new List<GameObject>();
	}


	/// <summary>
	/// The finalizer sets the quitting flag, destroys every tracked object and drops the list,
	/// after which IsQuitting reports true.
	/// </summary>
	~AssetReleaseControl()
	{	
		isQuitting = true;
		for(int i = 0; i < collections.Count; i++)
		{
			GameObject go = collections[i];
			
			Object.DestroyImmediate(go);
		}
		
		collections = null;
	}
	
	public static void InsertRequest(GameObject go)
	{
		if (instance == null)
			return;
		instance.collections.Add(go);
		Object.DontDestroyOnLoad(go);
	}
	
	public static void RemoveRequest(GameObject go)
	{
		if (instance == null)
			return;
		instance.collections.Remove(go);
		Object.DestroyImmediate(go);
	}
	
	public static void ReleaseUITexture(Texture texture)
	{
	}
	
	private void _ReleaseUITexture(Texture texture)
	{
		if (IsQuitting)
			return;

        // Setting AssetToUnload right after AddComponent works because the unit's Start, which
        // locks the setter, has not run yet.
        GameObject go = new GameObject();
		AssetReleaserUnit au = go.AddComponent<AssetReleaserUnit>();
		au.AssetToUnload = texture;
		
		InsertRequest(au.gameObject);
	}
	
	#region Properties

	/// <summary>
	/// Gets the instance.
	/// </summary>
	/// <value>The instance.</value>
	private static AssetReleaseControl Instance
	{
		get { return instance; }
	}

	public static bool IsQuitting
	{
		get { if (instance == null) return true; return instance.isQuitting; }
	}
	
	public static float TimeGap
	{
		get 
		{ 		
			if(instance == null)
				return 0.0f;
			return instance.timegap; 
		}
	}
	#endregion
}
