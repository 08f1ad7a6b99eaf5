/*
 * Spawns dropped-item containers in the world and converts world positions into GUI positions for
 * effects. CreateDropping builds a visual object, clones the given CBattleDroppingMethod as its
 * own controller, wires that clone's handlers into a container Parameter, registers the method's
 * clips on the object's Animation, attaches a CBattleDroppingContainer and starts its drop phase.
 * The clone points back here through DroppingManager; OnMethodFinish destroys a finished clone and
 * raises OnDroppingCollected. CreateSFX parents an effect under SFXParent at the point
 * _ToGUIPosition computes.
 */
using UnityEngine;



public class CBattleDroppingManager : MonoBehaviour
{
    public Camera WorldCamera = null;
    /// <summary>
    /// Reference GUI resolution; only its y is read, as the height both screen axes are scaled to.
    /// </summary>
    public Vector2 ScreenSize = new Vector2(640f, 960f);
    /// <summary>
    /// Parent for spawned effects; Start falls back to this manager's own object when none is
    /// assigned.
    /// </summary>
    public GameObject SFXParent = null;
    // Using an array to place CMethod script.
    public CBattleDroppingMethod[] Methods = null;
    public delegate void DroppingCollectedEvent(CBattleDroppingManager Sender);
    public DroppingCollectedEvent OnDroppingCollected = null;



    void Start()
    {
        if (SFXParent == null)
            SFXParent = gameObject;
    }
    void Update()
    {

    }
    void OnDestroy()
    {
        WorldCamera = null;
        SFXParent = null;
        MRelease.ClearAllObjectPoint(this);
    }

    /// <summary>
    /// You can use this method to instantiate a dropping source,
    /// also if you want to achieve same result.
    /// </summary>
    public void CreateDropping(CBattleDroppingMethod bdMethod, Vector3 dropItemPosition)
    {
        if (bdMethod == null)
            return;
        GameObject itemContainers_go = null;
        if (bdMethod.DropItemPrefab)
        {
            itemContainers_go = Instantiate(bdMethod.DropItemPrefab) as GameObject;
            MeshRenderer[] itemMesh_array = itemContainers_go.GetComponentsInChildren<MeshRenderer>();
            foreach (MeshRenderer _Mesh in itemMesh_array)
            {
                // Hides helper meshes whose object names contain these markers, while their
                // objects stay in the hierarchy.
                if (_Mesh.gameObject.name.Contains("Reference") || _Mesh.gameObject.name.Contains("APControl"))
                {
                    _Mesh.enabled = false;
                }
            }
        }
        else
            itemContainers_go = new GameObject();
        if (itemContainers_go != null)
        {
            // Moves the item 0.25 units toward negative z from the requested point; the object has
            // no parent, so localPosition equals its world position.
            itemContainers_go.transform.localPosition = dropItemPosition + new Vector3(0, 0, -0.25f);
            GameUtility.SetLayerRecursively(itemContainers_go, LayerMask.NameToLayer("CHR"));

            // 複製自身，建立實際上執行的 ThemeMethod
            GameObject clone = Instantiate(bdMethod.gameObject) as GameObject;
            // The clone, not the passed-in method, receives the callbacks, so one method object
            // can serve as a template for many drops.
            CBattleDroppingMethod clone_BDMethod = clone.GetComponent<CBattleDroppingMethod>();
            clone_BDMethod.DroppingManager = this;

            CBattleDroppingContainer.Parameter container_Param = new CBattleDroppingContainer.Parameter();
            container_Param.ReferenceGO = itemContainers_go;
            container_Param.invokeDropTime = clone_BDMethod.invokeDropTime;
            container_Param.invokeOpenTime = clone_BDMethod.invokeOpenTime;
            container_Param.onDropStart += new CBattleDroppingContainer.Parameter.AnimationStartEvent(clone_BDMethod.OnDropStart);
            container_Param.onDropInvoke += new CBattleDroppingContainer.Parameter.AnimationInvokeEvent(clone_BDMethod.OnDropInvoke);
            container_Param.onDropFinish += new CBattleDroppingContainer.Parameter.AnimationFinishEvent(clone_BDMethod.OnDropFinish);

            container_Param.onOpenStart += new CBattleDroppingContainer.Parameter.AnimationStartEvent(clone_BDMethod.OnOpenStart);
            container_Param.onOpenInvoke += new CBattleDroppingContainer.Parameter.AnimationInvokeEvent(clone_BDMethod.OnOpenInvoke);
            container_Param.onOpenFinish += new CBattleDroppingContainer.Parameter.AnimationFinishEvent(clone_BDMethod.OnOpenFinish);

            container_Param.ReferenceGO = itemContainers_go;
            // Names are cleared and refilled below only from clips actually registered, so a phase
            // whose clip is missing keeps a null name and plays nothing.
            container_Param.dropClipName = null;
            container_Param.waitClipName = null;
            container_Param.openClipName = null;

            if (itemContainers_go.animation != null && bdMethod.AnimationClips != null)
            {
                // The component stays disabled and non-automatic until the container enables it
                // when a phase plays; AlwaysAnimate keeps clips advancing while the object is not
                // visible.
                itemContainers_go.animation.enabled = false;
                itemContainers_go.animation.playAutomatically = false;
                itemContainers_go.animation.cullingType = AnimationCullingType.AlwaysAnimate;

                // Clip index maps to phase: 0 drop, 1 wait, 2 open, and clips past the third are
                // ignored. Example: two clips with the second null give only a drop clip.
                for (int i = 0; i < container_Param.clipNames.Length && i < bdMethod.AnimationClips.Length; i++)
                {
                    if (bdMethod.AnimationClips[i] != null)
                    {
                        itemContainers_go.animation.AddClip(
                                bdMethod.AnimationClips[i],
                                bdMethod.AnimationClips[i].name
                            );
                        container_Param.clipNames[i] = bdMethod.AnimationClips[i].name;
                    }
                }
            }


            // New Container Script Component.
            CBattleDroppingContainer container = itemContainers_go.AddComponent<CBattleDroppingContainer>();
            // The setter copies container_Param, so the container does not keep this local object.
            container.parameter = container_Param;

            // Link ThemeMethod and ApplyingContainer.
            clone_BDMethod.DroppingContainer = container;

            // Play Dropping effect immediated.
            container.PlayDrop();
        }
    }
    /// <summary>
    /// Destroy defers removal to the end of the frame, so the clone still exists while
    /// OnDroppingCollected handlers run.
    /// </summary>
    public void OnMethodFinish(CBattleDroppingMethod Sender)
    {
        Destroy(Sender.gameObject);
        if (OnDroppingCollected != null)
            OnDroppingCollected(this);
    }
    /// <summary>
    /// 透過此方法來取得位於 GUI 上的特效
    /// </summary>
    public GameObject CreateSFX(GameObject prefab, Vector3 WorldPosition)
    {
        GameObject gameObject = Instantiate(prefab) as GameObject;
        // Null is returned unchanged when the prefab does not instantiate as a GameObject.
        if (gameObject != null)
        {
            Transform SFXTransform = gameObject.transform;
            // Parent is set first so the local position, rotation and scale that follow are taken
            // relative to SFXParent.
            SFXTransform.parent = SFXParent.transform;
            SFXTransform.localPosition = _ToGUIPosition(WorldPosition);
            SFXTransform.localRotation = Quaternion.identity;
            SFXTransform.localScale = Vector3.one;
            GameUtility.SetLayerRecursively(gameObject, SFXParent.layer);
        }
        return gameObject;
    }

    /// <summary>
    /// 取得這個物體在GUI上的位置
    /// </summary>
    private Vector3 _ToGUIPosition(Vector3 _source)
    {
        // This local shadows the ScreenSize field, which is reached below through this.
        Vector3 ScreenSize = new Vector3(Screen.width, Screen.height);
        Vector3 halfSize = ScreenSize / 2;
        Vector3 c = Vector3.zero;

        // Without a camera every effect lands at the parent's origin.
        if (WorldCamera == null)
            return c;

        c = WorldCamera.WorldToScreenPoint(_source);
        c -= halfSize;
        // Both axes divide by Screen.height and multiply by the reference height, one uniform
        // scale that keeps the aspect ratio, and z keeps the camera depth because halfSize.z is
        // zero. Example: on a 1280x720 screen with reference height 960, a point projected to
        // (1280, 540) becomes (640, 180) after centring, then (853.3, 240).
        c.y /= Screen.height;
        c.y *= this.ScreenSize.y;
        c.x /= Screen.height;
        c.x *= this.ScreenSize.y;

        return c;

    }




}
