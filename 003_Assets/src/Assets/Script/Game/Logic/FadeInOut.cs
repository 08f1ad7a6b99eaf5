/*
 * Fades every skinned mesh under this object in or out once, then removes itself. Start collects
 * the child SkinnedMeshRenderers. DoFade then clears a character's spawned effects when fading
 * out, swaps each material for a transparent copy over several frames, and starts an iTween alpha
 * tween. When the tween ends, iTween calls FadeComplete. On fade in it restores the saved
 * materials; on fade out it destroys them and hides the meshes. It then notifies OnFadeComplete
 * and destroys the component. fadeIn and time are read from Start onward, so set them when adding
 * the component.
 */
using UnityEngine;
using System.Collections;

public class FadeInOut : MonoBehaviour
{
    /// <summary>
    /// True fades meshes in to half alpha and then restores their own materials; false fades them
    /// out to zero alpha and hides them.
    /// </summary>
    public bool fadeIn;
    /// <summary>
    /// Tween duration in seconds, passed to iTween.
    /// </summary>
    public float time;
    /// <summary>
    /// Per-renderer material arrays saved before the swap, indexed like smr; restored on fade in,
    /// destroyed on fade out.
    /// </summary>
    private Material[][] originalMaterials;
    private SkinnedMeshRenderer[] smr;
    public delegate void OnComplete(FadeInOut obj);
    /// <summary>
    /// Invoked once from FadeComplete, just before the component destroys itself.
    /// </summary>
    public OnComplete OnFadeComplete;
    // Use this for initialization
    void Start()
    {
        smr = GetComponentsInChildren<SkinnedMeshRenderer>();
        StartCoroutine(DoFade());
    }
    // Update is called once per frame
    void Update()
    {

    }
    void OnDestroy()
    {
        MRelease.ClearAllObjectPoint(this);
    }
    IEnumerator DoFade()
    {
        // Clear SFX
        if (fadeIn == false && gameObject.GetComponent<CharacterLogic>())
        {
            // Fading out destroys every effect object the character listed and empties the list,
            // so no effect stays visible on a vanishing model.
            var SFXlist = gameObject.GetComponent<CharacterLogic>().General.SFXlist;
            if (SFXlist != null)
            {
                for (int i = 0; i < SFXlist.Count; i++)
                {
                    Destroy(SFXlist[i]);
                }
                SFXlist.Clear();
            }
        }
        // Waits until all transparent materials are in place before the tween begins; tweening
        // earlier would act on the original materials.
        yield return StartCoroutine(SwitchMaterial());

        Fade();
    }

    IEnumerator SwitchMaterial()
    {
        // When fading in, the renderers are hidden during the swap so the model doesn't show at
        // full opacity before its alpha is set to zero.
        if (fadeIn)
        {
            foreach (var r in smr)
            {
                r.enabled = false;
            }
        }

        originalMaterials = new Material[smr.Length][];
        Material[][] newMaterials = new Material[originalMaterials.Length][];

        for (int i = 0; i < smr.Length; i++)
        {
            originalMaterials[i] = smr[i].materials;
            newMaterials[i] = new Material[originalMaterials[i].Length];
            for (int j = 0; j < originalMaterials[i].Length; j++)
            {
                // Each copy uses the Transparent/Diffuse shader and keeps only the main texture,
                // so the alpha of its color can be tweened.
                newMaterials[i][j] = new Material(Shader.Find("Transparent/Diffuse"));
                newMaterials[i][j].mainTexture = originalMaterials[i][j].mainTexture;
                // Yields after each material, so the swap spreads over as many frames as there are
                // materials; a renderer with 3 materials takes 3 frames.
                yield return null;
            }
        }

        SetMaterial(smr, newMaterials);

        if (fadeIn)
        {
            foreach (var r in smr)
            {
                r.enabled = true;
            }
        }
    }

    private void Fade()
    {
        if (fadeIn)
        {
            // Every material starts at alpha 0 before being tweened up to 0.5.
            SkinnedMeshRenderer[] comp = GetComponentsInChildren<SkinnedMeshRenderer>();
            for (int i = 0; i < comp.Length; i++)
            {
                foreach (var j in comp[i].materials)
                {
                    Color c = j.color;
                    c.a = 0;
                    j.color = c;
                }
            }

            // iTween sends "FadeComplete" to this GameObject when done, so that method must stay
            // public and keep its name.
            iTween.ColorTo(gameObject, iTween.Hash("a", 0.5f, "time", time, "onComplete", "FadeComplete"));
        }
        else
        {
            iTween.ColorTo(gameObject, iTween.Hash("a", 0, "time", time, "onComplete", "FadeComplete"));
        }
    }
    // Destroy obj material resource
    private void CleanMaterials(Material[] m)
    {
        foreach (var mat in m)
        {
            Destroy(mat);
        }
    }

    private void SetMaterial(SkinnedMeshRenderer[] smr, Material[][] src)
    {
        for (int i = 0; i < smr.Length; i++)
        {
            smr[i].materials = src[i];
        }
    }

    public void FadeComplete()
    {
        if (fadeIn)
        {
            // The transparent copies are dropped from the renderers and the saved originals come
            // back.
            SetMaterial(smr, originalMaterials);
        }
        else
        {
            // Fading out destroys the original materials instead and disables the renderers,
            // leaving the transparent copies assigned.
            foreach (var m in originalMaterials)
            {
                CleanMaterials(m);
            }
            foreach (var r in smr)
            {
                r.enabled = false;
            }
        }
        if (OnFadeComplete != null)
        {
            OnFadeComplete(this);
        }
        // Removes only this component, not the GameObject.
        Destroy(this);
    }
}
