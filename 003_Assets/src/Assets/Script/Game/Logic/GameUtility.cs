/*
 * Static helpers for GameObject hierarchies: setting a layer on a whole subtree and hiding weapon
 * meshes.
 */
using UnityEngine;

public class GameUtility
{
    public static void SetLayerRecursively(GameObject obj, int newLayer)
    {
        if (null == obj) return;
        obj.layer = newLayer;
        foreach (Transform child in obj.transform)
        {
            // Recurses depth-first; a null root returns at once.
            if (null == child) continue; SetLayerRecursively(child.gameObject, newLayer);
        }
    }
    public static void HideWeapon(GameObject obj)
    {
        var meshs = obj.GetComponentsInChildren<SkinnedMeshRenderer>();
        foreach (var mesh in meshs)
        {
            // Case-sensitive match; only skinned meshes on active objects are found, and they are
            // disabled, not removed.
            if (mesh.name.Contains("weapon"))
            {
                mesh.enabled = false;
            }
        }
    }
}
