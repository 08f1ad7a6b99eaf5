using UnityEngine;

public class CameraNode : MonoBehaviour
{
    // 줌 카메라가 진행 할 최소 타겟 배율,
    public float distance_min; 
    // 줌 카메라가 진행 할 기본 타겟 배율 
    public float Distance = 100;
    // 줌 카메라가 진행 할 최대 타겟 배율
    public float distance_max = 100;
    // 줌 카메라가 적용 시킬 FOV 원본값
    public float FOV = 30;
    // 줌 카메라가 적용 시킬 FOV 최대값
    public float FOV_Max = 30;

	// Use this for initialization
	void Start ()
	{
	    
	}
	
	// Update is called once per frame
	void Update ()
	{
	    
	}

    void OnDestroy()
    {
        MRelease.ClearAllObjectPoint(this);
    }

    /// <summary>
    /// True while any clip on this object's Animation plays. CameraManager moves the zoom camera
    /// only then.
    /// </summary>
    public bool StillPlay()
    {
        return this.gameObject.animation.isPlaying;
    }

    /// <summary>
    /// Freezes the current FOV as the start value that CameraManager blends from.
    /// </summary>
    public void PlayFOV()
    {
        FOV_Max = FOV;
    }
}
