/*
 * Spawns gacha carton performers from a prefab list under this object and relays their events.
 * Each spawned performer is wired so that a click reaches CartonClick, which stores it and raises
 * OnCartonClickAction; the owner later starts it with PlayStoredPerformer. Awake switches the
 * camera's raycast clipping off, and CartonFinish, raised when a performer is destroyed, switches
 * it back on and raises OnCartonFinish.
 */
using UnityEngine;

public class CGachaCartonManager : MonoBehaviour 
{
    public delegate void CGachaCartonManagerEvent();
    public CGachaCartonManagerEvent OnCartonClickAction;
    public CGachaCartonManagerEvent OnCartonFinish;

    public Camera ManagerCamera;
    /// <summary>
    /// Ordered two per GachaType: the single-buy performer at an even index and the multi-buy one
    /// right after it.
    /// </summary>
    public CGachaCartonPerformer[] Performers;
    public GameObject ArrowSFXParent;

    /// <summary>
    /// Last clicked performer, waiting for PlayStoredPerformer.
    /// </summary>
    public CGachaCartonPerformer StoredWaitedPerformer;

    public bool debugMode = false;

    #region UNITY_CALLBACK
    private void Awake()
    {
        if (ManagerCamera)
        {
            UICamera cameraController = ManagerCamera.gameObject.GetComponent<UICamera>();
            cameraController.clipRaycasts = false;
        }
    }

    private void Update()
    {
        if (debugMode)
        {
            // Debug flag: one random performer is spawned, then the flag clears itself.
            debugMode = false;
            int index = Random.Range(0, Performers.Length);
            CreatePerformer(index);
        }
    }

    private void OnDestroy()
    {
        MRelease.ClearAllObjectPoint(this);
    }
    #endregion
    #region PUBLIC_METHODS
    public void CreatePerformer(int index)
    {
        // index must lie within Performers; the copy becomes a child of this manager.
        GameObject instance = Instantiate(Performers[index].gameObject) as GameObject;
        instance.transform.parent = transform;
        CGachaCartonPerformer p = instance.GetComponent<CGachaCartonPerformer>();
        p.OnClickAction = CartonClick;
        // The performer raises OnFinish from its OnDestroy, so CartonFinish runs when it is
        // removed.
        p.OnFinish = CartonFinish;
        p.Manager = this;
        GameUtility.SetLayerRecursively(instance, LayerMask.NameToLayer("CHR"));
    }

    public void CreatePerformer(GachaType type, bool multiBuy)
    {
        // Example: a type whose value is 2 gives index 4, or 5 with multiBuy.
        int index = (int)type * 2;
        if (multiBuy)
        {
            index++;
        }
        GameObject instance = Instantiate(Performers[index].gameObject) as GameObject;
        instance.transform.parent = transform;
        CGachaCartonPerformer p = instance.GetComponent<CGachaCartonPerformer>();
        p.OnClickAction = CartonClick;
        p.OnFinish = CartonFinish;
        p.Manager = this;
        GameUtility.SetLayerRecursively(instance, LayerMask.NameToLayer("CHR"));
    }

    private void CartonClick(CAnimationSFXQueuePerformer sender)
    {
        if (sender == null)
        {
            return;
        }
        StoredWaitedPerformer = sender as CGachaCartonPerformer;
        if (OnCartonClickAction != null)
        {
            OnCartonClickAction();
        }
    }

    public void PlayStoredPerformer()
    {
        if (StoredWaitedPerformer != null)
        {
            StoredWaitedPerformer.Play();
        }
    }

    private void CartonFinish(CAnimationSFXQueuePerformer sender)
    {
        // Clipping is restored before the null check, so it happens even when sender is null.
        if (ManagerCamera)
        {
            UICamera cameraController = ManagerCamera.gameObject.GetComponent<UICamera>();
            cameraController.clipRaycasts = true;
        }
        if (sender == null)
        {
            return;
        }
        if (OnCartonFinish != null)
        {
            OnCartonFinish();
        }
    }
    #endregion
}
