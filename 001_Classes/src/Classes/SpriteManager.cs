/*
 * Animates the renderer's material by cycling through the photo textures at frameSpeed frames per
 * second, based on elapsed time.
 */
using System;
using UnityEngine;
[Serializable]
public class SpriteManager : MonoBehaviour
{
    public Texture[] photo;
    public int frameSpeed;
    public SpriteManager() => frameSpeed = 12;
    public virtual void Update()
    {
        // The modulo wraps the frame index: at time 1.5 with speed 12 the count is 18, which with
        // 8 textures gives frame 2.
        int frame = (int)(Time.time * frameSpeed % photo.Length);
        renderer.material.mainTexture = photo[frame];
    }
    public virtual void Main()
    {
    }
}
