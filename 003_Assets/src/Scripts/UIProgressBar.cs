/*
 * Keeps a progress value, clamped by its setter to 0..1, and calls the overridable Display every
 * frame while it is below 1, then once more when it is exactly 1.
 */
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
    protected float fProgress;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (this.fProgress < 1.0f)
            Display();

        if (this.fProgress == 1.0f)
        {
            Display();
            // Parking the value at 2 stops further Display calls, and the getter reports 2 until
            // the setter is used again.
            this.fProgress = 2.0f;
        }
    }

    void OnDestroy()
    {
        MRelease.ClearAllObjectPoint(this);
    }

    protected virtual void Display()
    {
    }

    public float progress
    {
        get
        {
            return this.fProgress;
        }

        set
        {
            this.fProgress = value;

            if (value < 0.0f)
                this.fProgress = 0.0f;

            if (value > 1.0f)
                this.fProgress = 1.0f;
        }
    }
}
