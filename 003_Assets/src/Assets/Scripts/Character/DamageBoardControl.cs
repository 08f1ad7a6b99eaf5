using UnityEngine;

// On a character's HP-bar UI: creates the floating damage numbers (DamageBoard prefab) under a given parent
public class DamageBoardControl : MonoBehaviour
{
    public GameObject damageBoardRef;

    public GameObject CreateDamageBoard(GameObject parent)
    {
        return NGUITools.AddChild(parent, damageBoardRef);
    }
}
