/*
 * Keeps static, name-keyed reference counts of the animation states, audio clips and material
 * textures used by GameObject hierarchies. When an audio clip or texture count drops to zero or
 * below, it unloads that asset through Resources.UnloadAsset. The component counts its hierarchy
 * in Awake and releases it in OnDestroy, so counts stay balanced only when each counted object is
 * released once. The other static helpers use the same stack-based hierarchy walk to find objects
 * by tag or name, load textures, or print hierarchies, subtree sizes and shader use to the
 * console.
 */
using UnityEngine;
using System.Collections.Generic;

public class CGameObjectUtil : MonoBehaviour
{
    /// <summary>
    /// Counts this object and every descendant as they exist at Awake; children added later are not
    /// counted here but are still decremented in OnDestroy if present then.
    /// </summary>
    public void Awake()
    {
        if(this.gameObject)
        {
            CountResource(this.gameObject);
        }
    }

    /// <summary>
    /// Walks the hierarchy as it exists at destruction and decrements each resource, unloading any
    /// clip or texture whose count reaches zero or below.
    /// </summary>
    public void OnDestroy()
    {
        if(this.gameObject)
        {
            ReleaseObj(this.gameObject);
        }

        MRelease.ClearAllObjectPoint(this);  //通用展示Object释放工具
    }

    /// <summary>
    /// Texture counts keyed by texture name. The six preset names start at 1, so a matching count
    /// and release leaves them at 1 and _ReleaseRes does not unload them. Example: "black" counted
    /// once goes to 2 and is released back to 1, with no unload.
    /// </summary>
    static Dictionary<string, int> s_mapTexCounter  = new Dictionary<string, int>()
                                                            {
                                                                    {"Default-Particle", 1},
                                                                    {"alhpa_0", 1},
                                                                    {"alpha_50", 1},
                                                                    {"alpha_60", 1},
                                                                    {"black", 1},
                                                                    {"white", 1},
                                                            };
    
     /// <summary>
     /// Keyed by asset name only, so different assets that share a name share one count.
     /// </summary>
     static Dictionary<string, int> s_mapAudioCounter   = new Dictionary<string, int>();
     static Dictionary<string, int> s_mapAnimateCounter = new Dictionary<string, int>();

     private static void _ReportMap(Dictionary<string, int> map, string sname)
     {
        System.Console.Write("====" + sname + "\n");
        foreach (KeyValuePair<string, int> ov in map)
        {
            System.Console.Write("   " + string.Format("{0,6}", ov.Value) + "  " + ov.Key + "\n");
        }
     }

     public static void Report()
     {
         _ReportMap(s_mapTexCounter, "texture");
         _ReportMap(s_mapAudioCounter, "audio");
         _ReportMap(s_mapAnimateCounter, "animate");
     }

     private static void _Counter(Dictionary<string, int> map, string name)
     {
        if (map.ContainsKey(name))
        {
            map[name]++;
        }
        else
        {
            map.Add(name, 1);
        }
     }

     /// <summary>
     /// Returns 0 for a name that was never counted, without adding it, so callers treat it as
     /// already released. Otherwise it decrements and returns the new value, which goes below zero
     /// when releases outnumber counts.
     /// </summary>
     private static int _DeCounter(Dictionary<string, int> map, string name)
     {
        if (!map.ContainsKey(name))
        {
            return 0;
        }
        else
        {
            int val = (map[name] = map[name] - 1);
            return val;
        }
     }

     /// <summary>
     /// Counts one GameObject only: each AnimationState of its Animation, its AudioSource clip, and
     /// the main textures of its renderer's materials. The checks mirror _ReleaseCounter and
     /// _ReleaseRes, so counting and then releasing the same unchanged object cancels out.
     /// </summary>
     private static void _CountRes(GameObject objGo)
     {
         if (objGo.GetComponent<Animation>() != null)
         {
             foreach (AnimationState animationState in objGo.GetComponent<Animation>())
             {
                 _Counter(s_mapAnimateCounter, animationState.name);
             }
         }

         if (objGo.GetComponent<AudioSource>() && objGo.GetComponent<AudioSource>().clip)
         {
             _Counter(s_mapAudioCounter, objGo.GetComponent<AudioSource>().clip.name);
         }

         if (objGo.GetComponent<Renderer>())
         {
             // sharedMaterial is the first entry of sharedMaterials, so the first material's
             // texture is counted twice per object here; both release paths also decrement it
             // twice.
             if (objGo.GetComponent<Renderer>().sharedMaterial && objGo.GetComponent<Renderer>().sharedMaterial.mainTexture)
             {
                 _Counter(s_mapTexCounter, objGo.GetComponent<Renderer>().sharedMaterial.mainTexture.name);
             }

             foreach (Material moat in objGo.GetComponent<Renderer>().sharedMaterials)
             {
                 if (moat.mainTexture)
                 {
                     _Counter(s_mapTexCounter, moat.mainTexture.name);
                 }
             }
         }
     }

     /// <summary>
     /// Decrements counts for the whole hierarchy like ReleaseObj but never unloads, so a count can
     /// reach zero or below while the asset stays loaded.
     /// </summary>
     public static void ReleaseResCount(GameObject go)
        {
            Transform tr = go.transform;
            List<KeyValuePair<Transform, int>> listBfs = new List<KeyValuePair<Transform, int>>();
    
            int level = 0;
            // The list works as a stack: children are inserted at the front and the next node is
            // taken from the front. This gives a depth-first pre-order walk in which a node's last
            // child comes first. Example: a root with children A then B gives [B, A], so B and its
            // whole subtree are visited before A.
            KeyValuePair<Transform, int> nd = new KeyValuePair<Transform, int>(tr, 0);
            while (true)
            {
                level = nd.Value + 1;
                foreach (Transform t in nd.Key)
                {
                    listBfs.Insert(0, new KeyValuePair<Transform, int>(t, level));
                }
    
                if (nd.Key.gameObject != null)
                {
                    _ReleaseCounter(nd.Key.gameObject);
                }
    
                if (listBfs.Count > 0)
                {
                    nd = listBfs[0];
                    listBfs.RemoveAt(0);
                }
                else
                {
                    break;
                }
            }
        }

    /// <summary>
    /// Counts go and every descendant, active or inactive, using the stack walk described in
    /// ReleaseResCount.
    /// </summary>
    public static void CountResource(GameObject go)
    {
        Transform tr = go.transform;
        List<KeyValuePair<Transform, int>> listBfs = new List<KeyValuePair<Transform, int>>();

        int level = 0;
        KeyValuePair<Transform, int> nd = new KeyValuePair<Transform, int>(tr, 0);
        while (true)
        {
            level = nd.Value + 1;
            foreach (Transform t in nd.Key)
            {
                listBfs.Insert(0, new KeyValuePair<Transform, int>(t, level));
            }

            if (nd.Key.gameObject != null)
            {
                _CountRes(nd.Key.gameObject);
            }

            if (listBfs.Count > 0)
            {
                nd = listBfs[0];
                listBfs.RemoveAt(0);
            }
            else
            {
                break;
            }
        }
    }

    /// <summary>
    /// Prints each node in walk order with one '+' per depth level, then its name and the type of
    /// its Transform. The pair's Value is the depth: the root is 0 and each child gets its parent's
    /// depth plus one.
    /// </summary>
    public static void ListObjectHierarchy(GameObject go)
    {
        Transform tr = go.transform;
        List<KeyValuePair<Transform, int>> listBfs = new List<KeyValuePair<Transform, int>>();

        int level = 0;
        KeyValuePair<Transform, int> nd = new KeyValuePair<Transform, int>(tr, 0);
        while (true)
        {
            level = nd.Value + 1;
            foreach (Transform t in nd.Key)
            {
                listBfs.Insert(0, new KeyValuePair<Transform, int>(t, level));
            }

            string sPlus = string.Empty;
            for (int i = 0; i < nd.Value; ++i)
            {
                sPlus += "+";
            }

            System.Console.Write(string.Format("{0} {1} {2}\n", sPlus,  nd.Key.name, nd.Key.GetType()));

            if (listBfs.Count > 0)
            {
                nd = listBfs[0];
                listBfs.RemoveAt(0);
            }
            else
            {
                break;
            }
        }
    }



    /// <summary>
    /// Decrements the same counts that _CountRes increments for one object, without unloading or
    /// printing; ReleaseResCount relies on it.
    /// </summary>
    static public void _ReleaseCounter(GameObject objGo)
    {
        if (objGo.GetComponent<Animation>() && objGo.GetComponent<Animation>() != null)
        {
            foreach (AnimationState animationState in objGo.GetComponent<Animation>())
            {
                _DeCounter(s_mapAnimateCounter, animationState.name);
            }
        }

        if (objGo.GetComponent<AudioSource>() && objGo.GetComponent<AudioSource>().clip)
        {
            _DeCounter(s_mapAudioCounter, objGo.GetComponent<AudioSource>().clip.name);
        }

        if (objGo.GetComponent<Renderer>())
        {
            if (objGo.GetComponent<Renderer>().sharedMaterial && objGo.GetComponent<Renderer>().sharedMaterial.mainTexture)
            {
                _DeCounter(s_mapTexCounter, objGo.GetComponent<Renderer>().sharedMaterial.mainTexture.name);
            }

            foreach (Material moat in objGo.GetComponent<Renderer>().sharedMaterials)
            {
                if (moat.mainTexture)
                {
                    _DeCounter(s_mapTexCounter, moat.mainTexture.name);
                }
            }
        }
    }

    /// <summary>
    /// Decrements one object's counts. For an audio clip or texture whose count falls to zero or
    /// below, including names never counted, it calls Resources.UnloadAsset. Animation states are
    /// only printed when released, never unloaded. It returns true if the object has an Animation,
    /// if its audio clip was unloaded, or if a texture from the sharedMaterials loop was unloaded;
    /// the separate sharedMaterial check does not change the result.
    /// </summary>
    static public bool _ReleaseRes(GameObject objGo)
    {
        bool bResult = false;
        if (objGo.GetComponent<Animation>() != null)
        {
            foreach (AnimationState animationState in objGo.GetComponent<Animation>())
            {
                if(_DeCounter(s_mapAnimateCounter, animationState.name) <= 0)
                {
                    System.Console.Write("animation releaseed : " + animationState.name + "\n");
                }
            }

            bResult = true;
        }

        if (objGo.GetComponent<AudioSource>() && objGo.GetComponent<AudioSource>().clip)
        {
            if (_DeCounter(s_mapAudioCounter, objGo.GetComponent<AudioSource>().clip.name) <= 0)
            {
                System.Console.Write("audio releaseed : " + objGo.GetComponent<AudioSource>().clip.name + "\n");
                Resources.UnloadAsset(objGo.GetComponent<AudioSource>().clip);
                bResult = true;
            }
        }

        if (objGo.GetComponent<Renderer>())
        {
            // Example: a texture used only by one single-material object was counted to 2; this
            // check takes it to 1, and the loop below takes it to 0 and unloads it.
            if (objGo.GetComponent<Renderer>().sharedMaterial && objGo.GetComponent<Renderer>().sharedMaterial.mainTexture)
            {
                if (_DeCounter(s_mapTexCounter, objGo.GetComponent<Renderer>().sharedMaterial.mainTexture.name) <= 0)
                {
                    System.Console.Write("tex releaseed : " + objGo.GetComponent<Renderer>().sharedMaterial.mainTexture.name + "\n");
                    Resources.UnloadAsset(objGo.GetComponent<Renderer>().sharedMaterial.mainTexture);
                }
            }

            foreach (Material moat in objGo.GetComponent<Renderer>().sharedMaterials)
            {
                if (moat.mainTexture)
                {
                    if (_DeCounter(s_mapTexCounter, moat.mainTexture.name) <= 0)
                    {
                        Texture tex = moat.mainTexture;
                        System.Console.Write("tex releaseed : " + tex.name + "\n");
                        Resources.UnloadAsset(tex);
                        bResult = true;
                    }
                }
            }
        }

        return bResult;
    }

    /// <summary>
    /// Runs _ReleaseRes on go and each descendant with the same stack walk. Releasing a node before
    /// pushing its children does not change the visit order.
    /// </summary>
    static public void ReleaseObj(GameObject go)
    {
        Transform tr = go.transform;
        List<KeyValuePair<Transform, int>> listBfs = new List<KeyValuePair<Transform, int>>();

        int level = 0;
        KeyValuePair<Transform, int> nd = new KeyValuePair<Transform, int>(tr, 0);
        while (true)
        {
            level = nd.Value + 1;
            
            if (nd.Key.gameObject != null)
            {
                _ReleaseRes(nd.Key.gameObject);
            }

            foreach (Transform t in nd.Key)
            {
                listBfs.Insert(0, new KeyValuePair<Transform, int>(t, level));
            }

            if (listBfs.Count > 0)
            {
                nd = listBfs[0];
                listBfs.RemoveAt(0);
            }
            else
            {
                break;
            }
        }
    }

    /// <summary>
    /// Unloads the texture already in tex only when bReleaseOld is set and tex is non-null, then
    /// replaces tex with Resources.Load of path. On a failed load, tex becomes null and false is
    /// returned, even when the old texture was kept.
    /// </summary>
    static public bool LoadTexture(string path, ref Texture tex, bool bReleaseOld)
    {
        if (tex && bReleaseOld)
        {
            Resources.UnloadAsset(tex);
        }

        tex = (Texture)Resources.Load(path, typeof(Texture));

        return tex != null;
    }

    /// <summary>
    /// Returns the first GameObject whose tag equals sTag, or null if none match. It tests tran
    /// first, then tests each node's children in child order when that node is taken off the stack,
    /// so all direct children of tran are tested before any grandchild.
    /// </summary>
    static public GameObject FindObjectWithTag(Transform tran, string sTag)
    {
        Transform tr = tran;
        if (tr.gameObject && tr.gameObject.tag == sTag)
        {
            return tr.gameObject;
        }

        List<KeyValuePair<Transform, int>> listBfs = new List<KeyValuePair<Transform, int>>();

        int level = 0;
        KeyValuePair<Transform, int> nd = new KeyValuePair<Transform, int>(tr, 0);
        while (true)
        {
            level = nd.Value + 1;
            foreach (Transform t in nd.Key)
            {
                if (t.gameObject && t.gameObject.tag == sTag)
                {
                    return t.gameObject;
                }

                listBfs.Insert(0, new KeyValuePair<Transform, int>(t, level));
            }

            if (listBfs.Count > 0)
            {
                nd = listBfs[0];
                listBfs.RemoveAt(0);
            }
            else
            {
                break;
            }
        }

        return null;

    }

    /// <summary>
    /// Uses the same search order as FindObjectWithTag with an exact name match; when names repeat,
    /// the first one tested is returned.
    /// </summary>
    static public GameObject FindObjectWithName(Transform tran, string sName)
    {
        Transform tr = tran;
        if (tr.gameObject && tr.gameObject.name == sName)
        {
            return tr.gameObject;
        }

        List<KeyValuePair<Transform, int>> listBfs = new List<KeyValuePair<Transform, int>>();

        int level = 0;
        KeyValuePair<Transform, int> nd = new KeyValuePair<Transform, int>(tr, 0);
        while (true)
        {
            level = nd.Value + 1;
            foreach (Transform t in nd.Key)
            {
                if (t.gameObject && t.gameObject.name == sName)
                {
                    return t.gameObject;
                }

                listBfs.Insert(0, new KeyValuePair<Transform, int>(t, level));
            }

            if (listBfs.Count > 0)
            {
                nd = listBfs[0];
                listBfs.RemoveAt(0);
            }
            else
            {
                break;
            }
        }

        return null;

    }

    /// <summary>
    /// Same search as FindObjectWithName, but it compares Transform names and returns the
    /// Transform.
    /// </summary>
    static public Transform FindTransformWithName(Transform tran, string sName)
    {
        Transform tr = tran;
        if (tr.name == sName)
        {
            return tr.transform;
        }

        List<KeyValuePair<Transform, int>> listBfs = new List<KeyValuePair<Transform, int>>();

        int level = 0;
        KeyValuePair<Transform, int> nd = new KeyValuePair<Transform, int>(tr, 0);
        while (true)
        {
            level = nd.Value + 1;
            foreach (Transform t in nd.Key)
            {
                if (t.name == sName)
                {
                    return t;
                }

                listBfs.Insert(0, new KeyValuePair<Transform, int>(t, level));
            }

            if (listBfs.Count > 0)
            {
                nd = listBfs[0];
                listBfs.RemoveAt(0);
            }
            else
            {
                break;
            }
        }

        return null;
    }

    /// <summary>
    /// Takes every root GameObject from FindObjectsOfTypeAll, which also returns inactive objects,
    /// and prints each root's hierarchy with subtree sizes.
    /// </summary>
    static public void ListGameObjectStrut()
    {
        List<GameObject> lstRootObj = new List<GameObject>();
        GameObject[] objs = (GameObject[])FindObjectsOfTypeAll(typeof(GameObject));

        foreach (GameObject go in objs)
        {
            if (go.transform.parent == null)
            {
                lstRootObj.Add(go);
            }
        }

        foreach (GameObject go in lstRootObj)
        {
            _ListObjectHierarchyWithCount(go);
        }
    }

    /// <summary>
    /// Counts go plus all its descendants, so a leaf gives 1 and a root with two leaf children
    /// gives 3.
    /// </summary>
    static private int _CountSubGameObjects(GameObject go)
    {
        Transform tr = go.transform;
        List<KeyValuePair<Transform, int>> listBfs = new List<KeyValuePair<Transform, int>>();

        int count = 0;
        int level = 0;
        KeyValuePair<Transform, int> nd = new KeyValuePair<Transform, int>(tr, 0);
        while (true)
        {
            count ++;
            level = nd.Value + 1;
            foreach (Transform t in nd.Key)
            {
                listBfs.Insert(0, new KeyValuePair<Transform, int>(t, level));
            }

            if (listBfs.Count > 0)
            {
                nd = listBfs[0];
                listBfs.RemoveAt(0);
            }
            else
            {
                break;
            }
        }

        return count;
    }

    /// <summary>
    /// Prints like ListObjectHierarchy, with each node's subtree size in parentheses. Children
    /// whose name contains sSkipName are left out together with their subtrees, but the printed
    /// counts still include them.
    /// </summary>
    static private void _ListObjectHierarchyWithCount(GameObject go, string sSkipName = null)
    {
        Transform tr = go.transform;
        List<KeyValuePair<Transform, int>> listBfs = new List<KeyValuePair<Transform, int>>();

        int level = 0;
        KeyValuePair<Transform, int> nd = new KeyValuePair<Transform, int>(tr, 0);
        while (true)
        {
            level = nd.Value + 1;
            foreach (Transform t in nd.Key)
            {
                if (sSkipName != null && t.gameObject.name.IndexOf(sSkipName) >= 0)
                {
                    continue;
                }

                listBfs.Insert(0, new KeyValuePair<Transform, int>(t, level));
            }

            string sPlus = string.Empty;
            for (int i = 0; i < nd.Value; ++i)
            {
                sPlus += "+";
            }

            System.Console.Write(string.Format("{0} {1} ( {2} )\n", sPlus, nd.Key.name, _CountSubGameObjects(nd.Key.gameObject)));

            if (listBfs.Count > 0)
            {
                nd = listBfs[0];
                listBfs.RemoveAt(0);
            }
            else
            {
                break;
            }
        }

    }

    /// <summary>
    /// Groups every GameObject whose renderer has a material and shader under its topmost ancestor.
    /// It then prints each root's hierarchy, skipping subtrees whose name contains "Hips", followed
    /// by its renderers' shader names, and finally how many renderers use each shader name.
    /// </summary>
    static public void ListShaderGameObject()
    {
        Dictionary<GameObject, List<string>> mapCounter = new Dictionary<GameObject, List<string>>();
        Dictionary<string, int> mapShaderCounter = new Dictionary<string, int>();

        GameObject[] objs = (GameObject[])FindObjectsOfTypeAll(typeof(GameObject));

        foreach (GameObject go in objs)
        {
            // Renderer.material returns the renderer's own material instance and creates it on
            // first access, so shaders are read from those instances.
            if (go.GetComponent<Renderer>() && go.GetComponent<Renderer>().material && go.GetComponent<Renderer>().material.shader)
            {
                List<string> shaderNames = null;
                GameObject goRoot = go;
                while (goRoot.transform.parent != null)
                {
                    goRoot = goRoot.transform.parent.gameObject;
                }

                
                if (!mapCounter.TryGetValue(goRoot, out shaderNames))
                {
                    shaderNames = new List<string>();
                    mapCounter.Add(goRoot, shaderNames);
                }

                // Adds one entry per renderer, so a shader used by several renderers under one
                // root is listed several times.
                shaderNames.Add(go.GetComponent<Renderer>().material.shader.name);

                int val = 0;
                if (!mapShaderCounter.TryGetValue(go.GetComponent<Renderer>().material.shader.name, out val))
                {
                    mapShaderCounter[go.GetComponent<Renderer>().material.shader.name] = 0;
                }

                mapShaderCounter[go.GetComponent<Renderer>().material.shader.name]++;
            }
        }

        //! 输出层级继承，shader
        foreach (KeyValuePair<GameObject, List<string>> kk in mapCounter)
        {
            _ListObjectHierarchyWithCount(kk.Key, "Hips");

            foreach (string shaderName in kk.Value)
            {
                System.Console.Write(string.Format("====Shader=== '{0}'\n", (shaderName)));
            }
        }

        System.Console.Write(string.Format("========Shader Coutner========\n"));

        foreach (KeyValuePair<string, int> kk in mapShaderCounter)
        {
            System.Console.Write(string.Format("Name: '{0,20}' ({1})\n", (kk.Key), (kk.Value)));
        }

        mapShaderCounter.Clear();
        mapCounter.Clear();
    }
}
