using UnityEngine;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// Remembers the version of each texture name already loaded, so later calls only cache names that
/// are new or have a higher version.
/// </summary>
public class BodyTextureLoader:  MonoBehaviour
{
	private List<string> m_Visible;
	private Dictionary<string, int> m_VisibleVerTable;
    private static string m_AssetKey = "AssetKey";
    private static BodyTextureLoader instance;

    //instance for the class
    public static BodyTextureLoader Instance
    {
        get { return instance; }
        set { instance = value; }
    }

    void  Awake()
    {
		m_Visible = new List<string>();
		m_VisibleVerTable = new Dictionary<string, int>();
	}

    void Start()
    {
	
	}

	void OnDestroy()
	{
		MRelease.ClearAllObjectPoint(this);
	}

    public  IEnumerator UpdateBodyTextureInceptTask(List<string> textureAdd)
	{
		List<string> textureRequire = new List<string>();
		yield return null; 
		// Every name in textureAdd is recorded when the callback runs. A name missing from
		// versionMap throws KeyNotFoundException there.
		AssetModel.Instance.InceptTask(textureAdd, delegate(int index) 
		{                              
			foreach (string txt in textureAdd)
			{ 
				//add to model
				if(m_VisibleVerTable.ContainsKey(txt))
				{
					//update cache
					m_VisibleVerTable[txt] = AssetModel.Instance.versionMap[txt]; 
				}
				else
				{
					//add to table
					m_VisibleVerTable.Add(txt, AssetModel.Instance.versionMap[txt]);
				}
			}
		});  
	}
	
	public  IEnumerator UpdateBodyTexture(List<string> textureAdd)
	{ 
	    List<string> textureRequire = new List<string>(); 
		
		//split to can load and need load.
		foreach (string txt in textureAdd)
		{
			// A name is requested if it was never recorded, or if versionMap holds a higher
			// version than the recorded one. A recorded name missing from versionMap is only
			// logged and skipped.
			if(m_VisibleVerTable.ContainsKey(txt))//ignore unchanged asset.
			{
				if(AssetModel.Instance.versionMap.ContainsKey(txt))//Assets Bundle exist.
				{
					if(AssetModel.Instance.versionMap[txt] > m_VisibleVerTable[txt])//contain new version asset(caching strategy  skip offline).
					{
						//update visible
						textureRequire.Add(txt);
					}
				}
				else
				{
					Debug.LogError("Cannot find asset: " + txt);//is programmer oversight.
				}
			}
			else
			{
				textureRequire.Add(txt);
			}
		}
		
		//cache asset.
		Dictionary<string,int> versioncache = new Dictionary<string, int>();

        // The saved catalogue alternates name and version lines, each ending in a newline.
        // "a\n3\nb\n5\n" splits into five entries, and the trailing empty one is skipped by the i
        // < Length - 1 bound.
        string assetcache = PlayerPrefs.GetString(m_AssetKey);
		if(assetcache != string.Empty)
		{
			string[] lines = assetcache.Split("\n".ToCharArray());
			for(int i = 0; i < lines.Length - 1; i += 2)
			{
				int _version;
				int.TryParse(lines[i + 1], out _version);//first is version to empty string and convert to zero.
				// A name stored twice in the catalogue makes Add throw ArgumentException.
				versioncache.Add(lines[i], _version);
			}

			yield return StartCoroutine(AssetModel.Instance.StartCaching(textureRequire, versioncache, null));
		}
        else
        { 
			// The catalogue is written only on this branch, from whatever StartCaching puts into
			// cachedVersion. If nothing is added, an empty string is saved, and the next call
			// takes this branch again.
			Dictionary<string, int> cachedVersion = new Dictionary<string, int>();

			yield return StartCoroutine(AssetModel.Instance.StartCaching(textureRequire, cachedVersion, null));

			//SaveCacheCatelog
			string AssetKeyString = string.Empty;
			foreach(KeyValuePair<string, int> kv in cachedVersion)
			{
				AssetKeyString += kv.Key + "\n" + kv.Value.ToString() + "\n";
			}

            PlayerPrefs.SetString(m_AssetKey, AssetKeyString);
		}
		
		// Only names that were requested are recorded, and only after caching has finished.
		foreach (string txt in textureRequire)
		{ 
			//add to model
			if(m_VisibleVerTable.ContainsKey(txt))
			{
				//update cache
				m_VisibleVerTable[txt] = AssetModel.Instance.versionMap[txt]; 
			}
			else
			{
				//add to table
				m_VisibleVerTable.Add(txt, AssetModel.Instance.versionMap[txt]);
			}
		}
	} 

	/// <summary>
	/// Same steps as UpdateBodyTexture, but progress goes to _LoadingBar. On the first-run branch,
	/// StartCaching is skipped when nothing is required.
	/// </summary>
	public  IEnumerator UpdateBodyTextureLoadingBar(List<string> textureAdd, ServerMsgReciver.addLoadingBar _LoadingBar)
	{
	    List<string> textureRequire = new List<string>(); 
		
		//split to can load and need load.
		foreach (string txt in textureAdd)
		{
			if(m_VisibleVerTable.ContainsKey(txt))//ignore unchanged asset.
			{
				if(AssetModel.Instance.versionMap.ContainsKey(txt))//Assets Bundle exist.
				{
					if(AssetModel.Instance.versionMap[txt] > m_VisibleVerTable[txt])//contain new version asset(caching strategy  skip offline).
					{
						//update visible
						textureRequire.Add(txt);
					}
				}
				else
				{
					Debug.LogError("Cannot find asset: " + txt);//is programmer oversight.
				}
			}
			else
			{
				textureRequire.Add(txt);
			}
		}
		
		//cache asset.
		Dictionary<string,int> versioncache = new Dictionary<string, int>();

        string assetcache = PlayerPrefs.GetString(m_AssetKey);
		if(assetcache != string.Empty)
		{
			string[] lines = assetcache.Split("\n".ToCharArray());
			for(int i = 0; i < lines.Length - 1; i += 2)
			{
				int _version;
				int.TryParse(lines[i + 1], out _version);//first is version to empty string and convert to zero.
				versioncache.Add(lines[i], _version);
			}

			yield return StartCoroutine(AssetModel.Instance.StartCaching(textureRequire, versioncache, _LoadingBar));
		}
        else
        { 
			Dictionary<string, int> cachedVersion = new Dictionary<string, int>();

			if(textureRequire.Count != 0)
			{
				yield return StartCoroutine(AssetModel.Instance.StartCaching(textureRequire, cachedVersion, _LoadingBar));
			}
			
			//SaveCacheCatelog
			string AssetKeyString = string.Empty;
			foreach(KeyValuePair<string, int> kv in cachedVersion)
			{
				AssetKeyString += kv.Key + "\n" + kv.Value.ToString() + "\n";
			}
			
            PlayerPrefs.SetString(m_AssetKey, AssetKeyString);
		}
		
		//nothing to load, so fill the loading bar
		if(textureRequire.Count == 0)
		{
			// Nothing was requested, so the bar is set full here.
			_LoadingBar(100.0f);
		}
		
		foreach (string txt in textureRequire)
		{ 
			//add to model
			if(m_VisibleVerTable.ContainsKey(txt))
			{
				//update cache
				m_VisibleVerTable[txt] = AssetModel.Instance.versionMap[txt]; 
			}
			else
			{
				//add to table
				m_VisibleVerTable.Add(txt, AssetModel.Instance.versionMap[txt]);
			}
		}
	} 
}
