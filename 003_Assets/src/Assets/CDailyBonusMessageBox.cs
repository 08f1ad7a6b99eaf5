/*
 * Fades a message panel in and out through UIPanelAlpha, showing one gift icon and a text set by
 * its owner. Show and Hide start a coroutine that changes alpha by deltaTime/Duration each frame,
 * and the acting flag blocks overlapping fades and clicks while one runs. A click after the
 * fade-in calls Hide, whose end destroys the object, and OnDestroy then raises OnMessageBoxFinish,
 * which is how the owner learns the box has closed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Game;

public class CDailyBonusMessageBox : MonoBehaviour
{
    public delegate void MessageBoxFinish();
    /// <summary>
    /// Icon and MessageLabel must be set in the editor; Awake destroys the object when either is
    /// missing.
    /// </summary>
    public SPHeadIcon Icon;
    public UILabel MessageLabel;
    public MessageBoxFinish OnMessageBoxFinish;
    public float Duration = 1;
    public UIPanelAlpha PanelAlpha;
    /// <summary>
    /// True while a fade runs; it blocks Show, Hide and clicks.
    /// </summary>
    bool acting = false;

    /// <summary>
    /// Setting this in the inspector triggers one Show on the next Update.
    /// </summary>
    public bool debug_test = false;

    void Awake() 
    {
        if (Icon == null)
        {
            Debug.LogWarning("unable to init icon, make sure you fit them in editor");
            Destroy(gameObject);
            return;
        }
        if (MessageLabel == null)
        {
            Debug.LogWarning("unable to init messagelabel, make sure you fit them in editor");
            Destroy(gameObject);
            return;
        }
        Icon.HideCardHeadIcon();

        PanelAlpha = GetComponent<UIPanelAlpha>();
        if (PanelAlpha == null)
        {
            Debug.LogWarning("unable to init PanelAlpha, make sure you attach one in editor");
            Destroy(gameObject);
            return;
        }
        // Starts fully transparent until Show fades it in.
        PanelAlpha.alpha = 0;
    }

    void Update ()
    {
        if (debug_test)
        {
            debug_test = false;
            Show();
        }
    }

    void OnDestroy()
    {
        Icon = null;
        MessageLabel = null;
        // This also runs when Awake destroyed the object over a missing reference, so the owner
        // still gets its finish callback.
        if (OnMessageBoxFinish != null)
        {
            OnMessageBoxFinish();
        }
        MRelease.ClearAllObjectPoint(this);
    }

    public void SetIcon(CardInfo cardInfo)
    {
        Icon.ShowAsItem(cardInfo);
    }

    public void SetIcon(string iconID)
    {
        Icon.ShowAsItem(iconID);
    }

    public string Message
    {
        set
        {
            if (MessageLabel != null)
            {
                MessageLabel.text = value;
            }
        }
    }

    public void Show()
    {
        if (acting)
        {
            return;
        }
        acting = true;
        StartCoroutine(_ShowingRoutine(Duration));
    }

    public void Hide()
    {
        if (acting)
        {
            return;
        }
        acting = true;
        StartCoroutine(_HidingRoutine(Duration));
    }

    IEnumerator _ShowingRoutine(float duration)
    {
        while (PanelAlpha.alpha < 1)
        {
            // With Duration 1 at 60 frames per second, each frame adds about 1/60, so the fade
            // takes about 60 frames; the last step can push alpha slightly past 1.
            PanelAlpha.alpha += Time.deltaTime/duration;
            yield return null;
        }
        _OnShow();
        yield break;
    }

    void _OnShow()
    {
        // Only the fade-in clears acting; a Hide is never cleared because it ends in Destroy.
        acting = false;
    }

    IEnumerator _HidingRoutine(float duration)
    {
        while (PanelAlpha.alpha > 0)
        {
            PanelAlpha.alpha -= Time.deltaTime/duration;
            yield return null;
        }
        _OnHide();
        yield break;
    }

    void _OnHide()
    {
        Destroy(gameObject);
    }

    void OnClick()
    {
        if (acting)
        {
            return;
        }
        Hide();
    }
}
