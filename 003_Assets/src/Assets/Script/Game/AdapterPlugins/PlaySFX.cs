/*
 * Loads effect prefabs from the Resources "SFX" folder and keeps each one it finds in a static map
 * that all instances share. CreateSFX makes a fresh copy of the cached prefab. Clear empties the
 * map, so later calls load from Resources again.
 */
using UnityEngine;
using System.Collections.Generic;

class PlaySFX : MonoBehaviour
{
    private static Dictionary<string, Object> m_mapSFXs = new Dictionary<string, Object>();
    public static Object GetSFX(string sName)
    {
        if( sName != null && m_mapSFXs.ContainsKey(sName) )
        {
            return m_mapSFXs[sName];
        }
        // This runs only on a cache miss. A name that loads nothing is not stored, so each later
        // call for it tries Resources again.
        Object objTemp = Resources.Load("SFX/" + sName, typeof(GameObject));
        if (objTemp != null)
        {
            m_mapSFXs.Add(sName, objTemp);
            return objTemp;
        }
        return null;
    }

    public static void Clear()
    {        
        m_mapSFXs.Clear();
    }

    void Awake()
    {
    }

    void OnDestroy()
    {
        MRelease.ClearAllObjectPoint(this);
    }

    public void InitData()
    {
    }

    public GameObject CreateSFX(string name)
    {
        Object objTemp = GetSFX(name);
        if (objTemp != null)
        {
            // Each call returns a new scene object; the cached prefab itself is never placed in
            // the scene.
            GameObject _obj = Object.Instantiate(objTemp) as GameObject;
            return _obj;
        }
        return null;
    }
}
