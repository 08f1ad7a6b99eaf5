/*
 * Gives the object a single random rotation when it starts, with each axis angle drawn between
 * minus and plus its configured maximum.
 */
using System;
using UnityEngine;
[Serializable]
public class SM_randomRotation : MonoBehaviour
{
    public float rotationMaxX;
    public float rotationMaxY;
    public float rotationMaxZ;
    /// <summary>
    /// X and Z default to zero, so by default the object turns only about Y.
    /// </summary>
    public SM_randomRotation() => rotationMaxY = 360;
    public virtual void Start()
    {
        float x = UnityEngine.Random.Range(-rotationMaxX, rotationMaxX);
        float y = UnityEngine.Random.Range(-rotationMaxY, rotationMaxY);
        float z = UnityEngine.Random.Range(-rotationMaxZ, rotationMaxZ);
        transform.Rotate(x, y, z);
    }
    public virtual void Main()
    {
    }
}
