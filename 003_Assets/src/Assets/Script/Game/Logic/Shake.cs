/*
 * Shakes this object's transform for a set time. Setting ShakeSecond starts a coroutine that
 * jitters the position each frame and then eases it back to where it started during the final
 * blendingTime seconds.
 */
using UnityEngine;
using System.Collections;

public class Shake : MonoBehaviour
{
    public float shakeRange;
    [SerializeField]
    private bool NowShake = false;
    private Vector3 NowCameraPosition;
    private float shakeSecond;
    private Vector3 anim;
    private float blendingTime = 0.1f;
    public float ShakeSecond
    {
        set
        {
            // A new duration is ignored while a shake is still running, so overlapping requests
            // never start a second coroutine.
            if (shakeSecond <= 0)
            {
                shakeSecond = value;
                StartCoroutine(ShakeCamera());
            }
        }
    }
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnDestroy()
    {
        MRelease.ClearAllObjectPoint(this);
    }

    IEnumerator ShakeCamera()
    {
        while (shakeSecond > 0)
        {
            if (NowShake == false)
            {
                // Records the rest position once per shake; the ease-back returns here.
                NowCameraPosition = transform.position;
                NowShake = true;
            }
            shakeSecond -= Time.deltaTime;
            anim = transform.position;
            if (shakeSecond > blendingTime)
            {
                // Offsets add to the current position each frame, so the shake drifts as a random
                // walk around the rest point; y never goes below 0.06.
                anim.x += Random.Range(-shakeRange, shakeRange);
                anim.y += Random.Range(-shakeRange, shakeRange);
                if (anim.y < 0.06f)
                {
                    anim.y = 0.06f;
                }
                anim.z += Random.Range(-shakeRange, shakeRange);
            }
            else
            {
                // Moves toward the rest position by 1 - remaining/blendingTime of the gap; with
                // 0.05 s left and blendingTime 0.1 it covers half the remaining gap.
                anim.x += (NowCameraPosition.x - anim.x) * (1 - shakeSecond / blendingTime);
                anim.y += (NowCameraPosition.y - anim.y) * (1 - shakeSecond / blendingTime);
                anim.z += (NowCameraPosition.z - anim.z) * (1 - shakeSecond / blendingTime);
                print("blending");
            }
            transform.position = anim;
            yield return null;
        }
        // Cleared so the next shake records a fresh rest position.
        NowShake = false;
    }
}
