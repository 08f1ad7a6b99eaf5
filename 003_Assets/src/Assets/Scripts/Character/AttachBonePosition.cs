/*
 * The bone is looked up once, in SetAttach, by a depth-first search of target's hierarchy. After
 * that, only its world position is copied each LateUpdate; rotation and scale are not followed.
 */
using UnityEngine;

// 特效跟随骨骼: SetAttach 后每帧把物件移到 target 模型里名为 BoneName 的骨骼位置 (target 设为 null 即停止跟随)
public class AttachBonePosition : MonoBehaviour
{
    public GameObject target = null;
    public string BoneName = string.Empty;

    Transform m_Bone = null;

    /// <summary>
    /// Call again after changing target or BoneName, because the bone is cached. An empty name
    /// follows the target's root, and a name that is not found leaves nothing to follow.
    /// </summary>
    public void SetAttach()
    {
        m_Bone = null;
        if (target == null)
            return;

        if (string.IsNullOrEmpty(BoneName))
            m_Bone = target.transform;
        else
            m_Bone = SearchHierarchyForBone(target.transform, BoneName);

        // Places the object at once instead of waiting for the next frame.
        LateUpdate();
    }

    void LateUpdate()
    {
        if (target == null || m_Bone == null)
            return;

        transform.position = m_Bone.position;
    }

    public Transform SearchHierarchyForBone(Transform current, string name)
    {
        if (current == null)
            return null;

        // A node is checked before its children, so the first match in depth-first order wins when
        // names repeat.
        if (current.name == name)
            return current;

        for (int i = 0; i < current.childCount; i++)
        {
            Transform found = SearchHierarchyForBone(current.GetChild(i), name);
            if (found != null)
                return found;
        }
        return null;
    }

    public Vector3 BonePosition(Transform root, string boneName)
    {
        Transform bone = SearchHierarchyForBone(root, boneName);
        if (bone != null)
            return bone.position;
        // Falls back to the root's position when no bone has that name.
        return root.position;
    }

    void OnDestroy()
    {
        MRelease.ClearAllObjectPoint(this);
    }
}
