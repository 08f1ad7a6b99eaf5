/*
 * Gacha carton animation built on the queued-effect performer. After the base setup it slides in
 * from local x 1 to the origin, then places a press arrow over the box bone. A click goes once to
 * OnClickAction, set by the manager, or plays directly when none is set. Play runs the base
 * sequence, removes the arrow, puts a coin on the box bone and moves it to the hand bone after
 * TakenTime, and plays two sounds at 3 and 4 seconds.
 */
using UnityEngine;
using System.Collections;

public class CGachaCartonPerformer : CAnimationSFXQueuePerformer
{
    /// <summary>
    /// Bone names searched for in the actor's hierarchy: the box spot holds the coin and arrow, the
    /// hand receives the coin.
    /// </summary>
    private string m_sCoinPlaceName = "T_box_01";

    private string m_sHandName = "LeftHandThumb1_End";

    public delegate void CGachaCartonPerformerEvent(CGachaCartonPerformer sender);
    public CGachaCartonPerformerEvent OnClickAction;

    public CGachaCartonManager Manager;

    public GameObject CoinPrefab;
    private GameObject UsedCoin;
    public float TakenTime = 1f;

    public GameObject ArrowPrefab;
    private GameObject PressArrow;

    private bool clicked = false;
    #region UNITY_CALLBACK
    override protected void _Init()
    {
        // The base call runs first so the actor, clip and effect queue exist before the slide and
        // renderer changes.
        base._Init();

        transform.localPosition = new Vector3(1f, 0, 0);
        TweenPosition tween = gameObject.AddComponent<TweenPosition>();
        tween.from = transform.localPosition;
        tween.to = Vector3.zero;
        tween.duration = 0.5f;
        tween.method = UITweener.Method.EaseInOut;
        tween.Reset();
        tween.Play(true);
        // The arrow appears only after the slide-in tween has finished.
        tween.onFinished = _ShowArrow;

        MeshRenderer[] renderers = actor.GetComponentsInChildren<MeshRenderer>();
        foreach (MeshRenderer render in renderers)
        {
            // Meshes whose names contain Reference or APControl are hidden.
            if (render.gameObject.name.Contains("Reference") ||
                render.gameObject.name.Contains("APControl"))
            {
                render.enabled = false;
            }
        }

        GameUtility.SetLayerRecursively(gameObject, LayerMask.NameToLayer("CHR"));
    }

    private void _ShowArrow(UITweener tweener)
    {
        if (ArrowPrefab != null)
        {
            PressArrow = Instantiate(ArrowPrefab) as GameObject;
            AttachBonePosition tmpAction = PressArrow.GetComponent<AttachBonePosition>();
            if (tmpAction == null)
            {
                tmpAction = PressArrow.AddComponent<AttachBonePosition>();
            }
            tmpAction.target = null;
            Transform bone = tmpAction.SearchHierarchyForBone(actor.transform, m_sCoinPlaceName);
            if (bone != null)
            {
                Vector3 targetPosition = bone.position;
                //calculate model space to screen space
                if (Manager && Manager.ManagerCamera && Manager.ArrowSFXParent)
                {
                    PressArrow.transform.parent = Manager.ArrowSFXParent.transform;
                    PressArrow.transform.localPosition = Vector3.zero;
                    // The bone point, nudged up by 0.007, becomes a viewport point, is re-centred
                    // and scaled into a 640×960 space, e.g. viewport (0.75, 0.5) gives (0.25, 0)
                    // and then (160, 0); z becomes 0.
                    targetPosition.y += 0.007f;
                    targetPosition = Manager.ManagerCamera.WorldToViewportPoint(targetPosition);
                    targetPosition -= new Vector3(0.5f, 0.5f);
                    targetPosition.Scale(new Vector3(640f, 960f));
                    PressArrow.transform.localPosition = targetPosition;
                }
                else
                {
                    // Without the manager's camera and arrow parent, the arrow sits at the bone's
                    // world position.
                    PressArrow.transform.position = targetPosition;
                }
            }
        }
    }
    #endregion
    #region PUBLIC_METHODS
    override protected void ClickAction()
    {
        if (clicked)
        {
            return;
        }
        // Later clicks are ignored even if the manager never plays the carton.
        clicked = true;
        if (OnClickAction != null)
        {
            OnClickAction(this);
        }
        else
        {
            Play();
        }
    }

    override public void Play()
    {
        // base.Play can return early on an empty queue or a run in progress, but the arrow and
        // coin steps below run anyway.
        base.Play();

        if (PressArrow != null)
        {
            Destroy(PressArrow);
        }
        if (CoinPrefab != null)
        {
            UsedCoin = Instantiate(CoinPrefab) as GameObject;
            AttachBonePosition tmpAction = UsedCoin.GetComponent<AttachBonePosition>();
            if (tmpAction == null)
            {
                tmpAction = UsedCoin.AddComponent<AttachBonePosition>();
            }
            tmpAction.target = null;
            Transform bone = tmpAction.SearchHierarchyForBone(actor.transform, m_sCoinPlaceName);
            if (bone != null)
            {
                // The coin is parented to the box bone with a small local z offset of 0.005.
                UsedCoin.transform.parent = bone;
                Vector3 laPos = new Vector3(0, 0, 0.005f);
                UsedCoin.transform.localPosition = laPos;
            }
            GameUtility.SetLayerRecursively(UsedCoin.gameObject, gameObject.layer);
            // _CoinTaken moves the coin to the hand after TakenTime seconds.
            Invoke("_CoinTaken", TakenTime);
            StartCoroutine(this.PlaySound());
        }
    }

    private IEnumerator PlaySound()
    {
        // The two sounds play 3 and 4 seconds after Play.
        yield return new WaitForSeconds(3f);
        CGameAudioManager.PlaySound("char_02_over_03");
        yield return new WaitForSeconds(1f);
        CGameAudioManager.PlaySound("fant_effect_up_09");
    }

    private void _CoinTaken()
    {
        if (UsedCoin == null)
        {
            return;
        }
        CGameAudioManager.PlaySound("CAT_hit_006");
        AttachBonePosition tmpAction = UsedCoin.GetComponent<AttachBonePosition>();
        if (tmpAction == null)
        {
            tmpAction = UsedCoin.AddComponent<AttachBonePosition>();
        }
        tmpAction.target = null;
        // The coin moves under the hand bone with its forward axis aligned to the bone's up axis
        // and a zero local offset.
        Transform bone = tmpAction.SearchHierarchyForBone(actor.transform, m_sHandName);
        if (bone != null)
        {
            UsedCoin.transform.parent = bone;
            UsedCoin.transform.forward = bone.up;
            UsedCoin.transform.localPosition = Vector3.zero;
        }
    }
    #endregion
}
