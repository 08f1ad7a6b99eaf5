/*
 * Wraps a UILabel, taken from the inspector or found on the same object, and exposes its position,
 * scale, size, color and text. The reference is looked up in Awake and again in OnControlStart
 * while still null. Every property first checks the reference with Unity's object test, so a
 * missing or destroyed label gives zero, EmptyColor or null, and setters then do nothing.
 */
using UnityEngine;

public class NGUIControlLabel : NGUIControlBase {

    public UILabel LabelReference;

    void Awake()
    {
        // A reference set in the inspector takes priority over the component found on this object.
        if (LabelReference == null)
        {
            LabelReference = GetComponent<UILabel>();
        }
    }
    /// <summary>
    /// Drops the label reference, so later property calls find none and return their defaults.
    /// </summary>
    void OnDestroy()
    {
        LabelReference = null;
    }
    protected override void OnControlStart()
    {
        if (LabelReference == null)
        {
            LabelReference = GetComponent<UILabel>();
        }
    }

    public virtual Vector3 LocalPosition
    {
        get
        {
            if (LabelReference)
            {
                return LabelReference.cachedTransform.localPosition;
            }

            return Vector3.zero;
        }

        set
        {
            if (LabelReference)
            {
                LabelReference.cachedTransform.localPosition = value;
            }
        }
    }

    public virtual Vector2 FontSize
    {
        get
        {
            if (LabelReference)
            {
                // Font size is read from the transform's x and y scale, not from a font setting.
                Vector3 aVec3 = LabelReference.cachedTransform.localScale;
                return new Vector2(aVec3.x, aVec3.y);
            }

            return Vector2.zero;
        }

        set
        {
            if (LabelReference)
            {
                // The Vector2 turns into a Vector3 with z = 0, so the label's z scale becomes 0.
                LabelReference.cachedTransform.localScale = value;
            }
        }
    }

    public virtual Vector2 RelativeSize
    {
        get
        {
            if (LabelReference)
            {
                return LabelReference.relativeSize;
            }

            return Vector2.zero;
        }
    }

    public Color color
    {
        get
        {
            if (LabelReference)
            {
                return LabelReference.color;
            }
            return NGUIControlUitility.EmptyColor;
        }

        set
        {
            if (LabelReference)
            {
                LabelReference.color = value;
            }
        }
    }

    public virtual string text
    {
        get
        {
            if (LabelReference)
            {
                return LabelReference.text;
            }
            // Returns null rather than an empty string when there is no label.
            return null;
        }

        set
        {
            if (LabelReference)
            {
                LabelReference.text = value;
            }
        }
    }
}
