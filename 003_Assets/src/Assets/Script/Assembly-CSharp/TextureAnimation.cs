/*
 * Cycles a UITexture through textList, advancing one frame whenever accumulated time exceeds
 * Duration and wrapping to the first texture after the last.
 */
using System.Collections.Generic;
using UnityEngine;

public class TextureAnimation : MonoBehaviour
{
    private void Start()
    {
    }

    private void Update()
    {
        this.currentTime += Time.deltaTime;
        if (this.currentTime > this.Duration)
        {
            this.count += 1f;
            // Resetting to zero rather than subtracting Duration drops the overshoot, so each
            // frame lasts slightly longer than Duration.
            this.currentTime = 0f;
        }
        if (this.count > (float)(this.textList.Count - 1))
        {
            this.count = 0f;
        }
        this.showText.mainTexture = this.textList[(int)this.count];
    }

    public List<Texture> textList;

    public UITexture showText;

    private float currentTime;

    public float Duration = 0.3f;

    private float count;
}
