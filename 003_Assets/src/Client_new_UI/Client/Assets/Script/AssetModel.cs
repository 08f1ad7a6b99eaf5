/*
 * Lazily created singleton that maps asset names to bundles and bundles to versions, downloads
 * bundles through Unity's cache, and hands out loaded objects by name. Initialize must finish
 * first: the coroutine form fetches both tables, retrying until each succeeds, then fills the
 * maps, and the preload coroutines wait on Initialized. Requests from GetAsset, InceptTask,
 * StartCaching and the animation packs reach _LoadAsset. It downloads each bundle once, makes
 * parallel requests for that bundle wait, and caches the loaded object in m_Assets. Failures pause
 * on an ErrorHandler until a listener marks it handled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// 资源包管理 (单例): 依 assetMap.txt (资源名 -> 资源包) 与 bundleTable.txt (资源包 -> 版本) 下载并快取资源包,
// 按名字提供贴图, prefab, 音效, 字型与动作包; 预载任务清单; 下载失败时通知重试
public class AssetModel : MonoBehaviour
{
    public delegate void OnAssetLoaded(Object asset);
    public delegate void OnTaskFinished(int index);     // index < 0: 全部完成
    public delegate void OnLoadError(Object asset, ErrorHandler handler);

    // 错误处理: 收到错误的一方处理完 (例如玩家按下重试) 后设 handled = true, 载入才继续
    // (是 UnityEngine.Object, 可以存进 UIMessageBox.Handler)
    public class ErrorHandler : Object
    {
        /// <summary>
        /// Polled every frame by _WaitRetry and _WaitError, so a listener that never sets it leaves
        /// the waiting load stalled.
        /// </summary>
        public bool handled = false;
    }

    static AssetModel m_Instance = null;

    /// <summary>
    /// The first access with no instance creates a GameObject kept across scene loads and adds this
    /// component. A later AssetModel's Awake leaves the existing instance in place.
    /// </summary>
    public static AssetModel Instance
    {
        get
        {
            if (m_Instance == null)
            {
                GameObject go = new GameObject("AssetModel");
                DontDestroyOnLoad(go);
                m_Instance = go.AddComponent<AssetModel>();
            }
            return m_Instance;
        }
    }

    /// <summary>
    /// Joined directly to a bundle name to form the download URL, so it must end with its own
    /// separator.
    /// </summary>
    public string assetBundleBaseURL = string.Empty;
    public bool Initialized = false;
    public Dictionary<string, int> versionMap = new Dictionary<string, int>();     // 资源名 -> 所在资源包的版本
    public List<string> characterNames = new List<string>();                      // assetMap 中的资源名 (依表格顺序)
    public OnLoadError errorCallback = null;        // 资源不存在
    public OnLoadError retryErrorCallback = null;   // 下载失败, 处理后重试

    Dictionary<string, string> m_AssetMap = new Dictionary<string, string>();      // 资源名 -> 资源包名
    Dictionary<string, int> m_BundleTable = new Dictionary<string, int>();        // 资源包名 -> 版本
    Dictionary<string, Object> m_Assets = new Dictionary<string, Object>();       // 已载入的资源
    Dictionary<string, AssetBundle> m_Bundles = new Dictionary<string, AssetBundle>();  // 已下载的资源包
    /// <summary>
    /// Bundles being downloaded. _LoadAsset adds a name before the download and removes it
    /// afterwards, and other loads of the same bundle wait while it is listed.
    /// </summary>
    List<string> m_LoadingBundles = new List<string>();
    /// <summary>
    /// Pack id to the asset names loaded for it, so ReleaseAnimationPack can drop them from
    /// m_Assets together.
    /// </summary>
    Dictionary<int, List<string>> m_AnimationPacks = new Dictionary<int, List<string>>();

    void Awake()
    {
        if (m_Instance == null)
            m_Instance = this;
    }

    void OnDestroy()
    {
        // Unload(false) frees the bundle data but keeps objects already loaded from it alive.
        foreach (AssetBundle bundle in m_Bundles.Values)
        {
            if (bundle != null)
                bundle.Unload(false);
        }
        if (m_Instance == this)
            m_Instance = null;
        MRelease.ClearAllObjectPoint(this);
    }

    #region 初始化
    public IEnumerator Initialize(string assetMapUrl, string bundleTableUrl)
    {
        string assetMapText = null;
        string bundleTableText = null;

        // Each table is fetched again after _WaitRetry until a request has no error. With no retry
        // listener the retry starts straight away.
        while (assetMapText == null)
        {
            WWW www = new WWW(assetMapUrl);
            yield return www;
            if (string.IsNullOrEmpty(www.error))
                assetMapText = www.text;
            else
                yield return StartCoroutine(_WaitRetry(null));
            www.Dispose();
        }

        while (bundleTableText == null)
        {
            WWW www = new WWW(bundleTableUrl);
            yield return www;
            if (string.IsNullOrEmpty(www.error))
                bundleTableText = www.text;
            else
                yield return StartCoroutine(_WaitRetry(null));
            www.Dispose();
        }

        Dictionary<string, string> assetMap = new Dictionary<string, string>();
        foreach (string[] pair in _ParseTable(assetMapText))
        {
            // Later rows override earlier rows with the same name.
            assetMap[pair[0]] = pair[1];
        }

        Dictionary<string, int> bundleTable = new Dictionary<string, int>();
        foreach (string[] pair in _ParseTable(bundleTableText))
        {
            int version;
            // A version that does not parse is stored as 0.
            int.TryParse(pair[1], out version);
            bundleTable[pair[0]] = version;
        }

        Initialize(assetMap, bundleTable);
    }

    public void Initialize(Dictionary<string, string> assetMap, Dictionary<string, int> bundleTable)
    {
        // The passed dictionaries are kept by reference, not copied, so later changes to them show
        // through here.
        m_AssetMap = assetMap;
        m_BundleTable = bundleTable;

        versionMap = new Dictionary<string, int>();
        characterNames = new List<string>();
        foreach (KeyValuePair<string, string> kv in m_AssetMap)
        {
            int version = 0;
            // An asset whose bundle is missing from the bundle table gets version 0.
            m_BundleTable.TryGetValue(kv.Value, out version);
            versionMap[kv.Key] = version;
            characterNames.Add(kv.Key);
        }

        Initialized = true;
    }

    // 每行 "名字<Tab>值" (或以逗号分隔)
    List<string[]> _ParseTable(string text)
    {
        List<string[]> rows = new List<string[]>();
        // Blank lines are dropped, lines with one column are skipped, and columns past the second
        // are ignored, so "hero\tpack1\textra" gives [hero, pack1].
        string[] lines = text.Split(new char[] { '\r', '\n' }, System.StringSplitOptions.RemoveEmptyEntries);
        foreach (string line in lines)
        {
            string[] cols = line.Split(new char[] { '\t', ',' });
            if (cols.Length < 2)
                continue;
            rows.Add(new string[] { cols[0].Trim(), cols[1].Trim() });
        }
        return rows;
    }
    #endregion

    #region 取得资源
    /// <summary>
    /// Returns the cached object, or else loads it at once from an already downloaded bundle. It
    /// never starts a download; when neither case holds it logs a warning and returns null.
    /// </summary>
    public Object GetAsset(string name)
    {
        Object asset = null;
        if (m_Assets.TryGetValue(name, out asset))
            return asset;

        //资源包已下载时直接载入
        string bundleName;
        AssetBundle bundle;
        if (m_AssetMap.TryGetValue(name, out bundleName) && m_Bundles.TryGetValue(bundleName, out bundle))
            return _LoadFromBundle(name, bundle);

        Debug.LogWarning("AssetModel: asset " + name + " is not loaded");
        return null;
    }

    public IEnumerator GetAsset(string name, OnAssetLoaded callback)
    {
        // The download runs only when the name is not cached. If the load fails and the error is
        // handled, the callback receives null.
        if (!IsAssetExisted(name))
            yield return StartCoroutine(_LoadAsset(name));

        if (callback != null)
            callback(GetAsset(name));
    }

    public bool IsAssetExisted(string name)
    {
        return m_Assets.ContainsKey(name);
    }

    public void AddAsset(string name, Object asset)
    {
        m_Assets[name] = asset;
    }

    /// <summary>
    /// Removes names from the cache only. The bundles stay downloaded, so GetAsset can load the
    /// objects again.
    /// </summary>
    public void UnloadAsset(string[] names)
    {
        foreach (string name in names)
        {
            m_Assets.Remove(name);
        }
    }

    public void UnloadAsset(Object[] assets)
    {
        // The keys are collected first because m_Assets cannot change while it is being
        // enumerated.
        List<string> names = new List<string>();
        foreach (KeyValuePair<string, Object> kv in m_Assets)
        {
            if (System.Array.IndexOf(assets, kv.Value) >= 0)
                names.Add(kv.Key);
        }
        UnloadAsset(names.ToArray());
    }
    #endregion

    #region 预载
    public void InceptTask(List<string> names, OnTaskFinished callback)
    {
        // The list is copied, so the caller may change its own list while the coroutine runs.
        StartCoroutine(_InceptTask(new List<string>(names), callback));
    }

    IEnumerator _InceptTask(List<string> names, OnTaskFinished callback)
    {
        while (!Initialized)
            yield return null;

        // The callback gets each index after its asset is done, then -1 once all are done. An
        // empty list gives only -1.
        for (int i = 0; i < names.Count; i++)
        {
            if (!IsAssetExisted(names[i]))
                yield return StartCoroutine(_LoadAsset(names[i]));

            if (callback != null)
                callback(i);
        }

        if (callback != null)
            callback(-1);
    }

    // 下载 (快取) 资源; cachedVersion 记下快取的版本, loadingBar 收到 0~100 的进度
    public IEnumerator StartCaching(List<string> names, Dictionary<string, int> cachedVersion, ServerMsgReciver.addLoadingBar loadingBar)
    {
        while (!Initialized)
            yield return null;

        for (int i = 0; i < names.Count; i++)
        {
            string name = names[i];
            if (!IsAssetExisted(name))
                yield return StartCoroutine(_LoadAsset(name));

            // Records the versionMap version, or 0 if the name is absent there, even when the load
            // failed.
            int version = 0;
            versionMap.TryGetValue(name, out version);
            cachedVersion[name] = version;

            // Progress is (i + 1) * 100 / count, so 4 names report 25, 50, 75 and 100. An empty
            // list reports nothing.
            if (loadingBar != null)
                loadingBar((i + 1) * 100.0f / names.Count);
        }
    }
    #endregion

    #region 动作包
    public void LoadAnimationPack(int packID, List<int> motionIDs)
    {
        List<string> takeNames = new List<string>();
        // Collects each clip name once, across every pose type whose entry for one of the motion
        // ids exists and whose bsc name is in the full data list.
        foreach (KeyValuePair<PoseTable.Type, Dictionary<int, PoseTable.Pose>> kv in Game.StaticData.Instance.PoseTableList.table)
        {
            foreach (int motionID in motionIDs)
            {
                PoseTable.Pose pose;
                if (kv.Value.TryGetValue(motionID, out pose) && AnimationData.mBSCData.mFullDataList.ContainsKey(pose.bscName))
                {
                    if (!takeNames.Contains(pose.clipName))
                        takeNames.Add(pose.clipName);
                }
            }
        }
        LoadAnimationPackByTakeName(packID, takeNames.ToArray());
    }

    public void LoadAnimationPackByTakeName(int packID, string[] takeNames)
    {
        List<string> pack;
        if (!m_AnimationPacks.TryGetValue(packID, out pack))
        {
            pack = new List<string>();
            m_AnimationPacks.Add(packID, pack);
        }

        // A name already in the pack is not added again but is still checked for loading. Names
        // absent from the asset map stay in the pack without any load.
        foreach (string takeName in takeNames)
        {
            if (!pack.Contains(takeName))
                pack.Add(takeName);

            //资源包已下载的马上载入, 其余在背景下载
            if (GetAssetSilently(takeName) == null && m_AssetMap.ContainsKey(takeName))
                StartCoroutine(_LoadAsset(takeName));
        }
    }

    /// <summary>
    /// Drops every name in the pack from the cache, even names another pack also uses.
    /// </summary>
    public void ReleaseAnimationPack(int packID)
    {
        List<string> pack;
        if (m_AnimationPacks.TryGetValue(packID, out pack))
        {
            UnloadAsset(pack.ToArray());
            m_AnimationPacks.Remove(packID);
        }
    }
    #endregion

    #region 下载
    /// <summary>
    /// The same lookup as GetAsset, without the warning.
    /// </summary>
    Object GetAssetSilently(string name)
    {
        Object asset = null;
        if (m_Assets.TryGetValue(name, out asset))
            return asset;

        string bundleName;
        AssetBundle bundle;
        if (m_AssetMap.TryGetValue(name, out bundleName) && m_Bundles.TryGetValue(bundleName, out bundle))
            return _LoadFromBundle(name, bundle);
        return null;
    }

    Object _LoadFromBundle(string name, AssetBundle bundle)
    {
        // Falls back to the bundle's main asset when no object has that name. Only a non-null
        // result is cached.
        Object asset = bundle.Load(name);
        if (asset == null)
            asset = bundle.mainAsset;
        if (asset != null)
            AddAsset(name, asset);
        return asset;
    }

    IEnumerator _LoadAsset(string name)
    {
        string bundleName;
        // A name missing from the asset map goes straight to the error wait, and nothing is
        // downloaded.
        if (!m_AssetMap.TryGetValue(name, out bundleName))
        {
            yield return StartCoroutine(_WaitError(null));
            yield break;
        }

        //同一个资源包正在下载时等它完成
        while (m_LoadingBundles.Contains(bundleName))
            yield return null;

        // Checked after the wait, so a bundle that another load just finished is not downloaded
        // twice.
        if (!m_Bundles.ContainsKey(bundleName))
        {
            m_LoadingBundles.Add(bundleName);

            int version = 0;
            m_BundleTable.TryGetValue(bundleName, out version);

            AssetBundle bundle = null;
            while (bundle == null)
            {
                // Uses the bundle-table version, or 0 if the bundle is absent there, and reuses
                // Unity's cached copy when it holds that version.
                WWW www = WWW.LoadFromCacheOrDownload(assetBundleBaseURL + bundleName, version);
                yield return www;
                if (string.IsNullOrEmpty(www.error))
                    bundle = www.assetBundle;
                else
                    yield return StartCoroutine(_WaitRetry(null));
                www.Dispose();
            }

            // Stored before the name leaves m_LoadingBundles, so waiting loads find the bundle.
            m_Bundles[bundleName] = bundle;
            m_LoadingBundles.Remove(bundleName);
        }

        // The bundle is present but yields nothing for this name, so errorCallback is told. The
        // load is not retried after that wait.
        if (GetAssetSilently(name) == null)
            yield return StartCoroutine(_WaitError(null));
    }

    IEnumerator _WaitRetry(Object asset)
    {
        ErrorHandler handler = new ErrorHandler();
        // With no listener the handler counts as handled and the wait ends at once. The shown
        // calls always pass null as the asset.
        if (retryErrorCallback != null)
            retryErrorCallback(asset, handler);
        else
            handler.handled = true;

        while (!handler.handled)
            yield return null;
    }

    IEnumerator _WaitError(Object asset)
    {
        ErrorHandler handler = new ErrorHandler();
        if (errorCallback != null)
            errorCallback(asset, handler);
        else
            handler.handled = true;

        while (!handler.handled)
            yield return null;
    }
    #endregion
}
