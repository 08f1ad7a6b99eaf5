/*
 * Sets up one camera move at Start according to eCameraType and, for Zoom and FOV, follows a
 * CameraNode on ParentNode every frame. Zoom attaches ParentNode to a bone of Target and plays its
 * "zoom" animation; Update then moves ControlCamera from its starting position toward ParentNode
 * as CameraNode.Distance falls from its maximum. FOV plays ParentNode's "FOV" animation, and
 * Update maps CameraNode.FOV onto the camera's field of view. Rotation parents the camera under
 * ParentNode placed at Target, and Fixed copies a CameraCut's pose and FOV once.
 */
using UnityEngine;

public class CameraManager : MonoBehaviour
{ 
    public enum CameraType
    {
        Rotation    = 0,
        Zoom        = 1,
        FOV         = 2,
        Fixed       = 3,
    };
    public GameObject ControlCamera;
    // 부모 오브젝트
    public GameObject ParentNode;
    // 무기나 타겟에 붙이는 가이드라인 오브젝트
    public GameObject Target;
    // 타겟 오브젝트의 소켓 이름
    public string     TargetBone;

    public float SetFOV;

    // 카메라 타입
    public CameraType eCameraType = CameraType.Zoom;

    // 카메라의 원래 시야각
    private float camera_old_FOV;
    // 카메라의 fov의 처음 시작할 값
    private float camera_frist_FOV;
    // 줌에서의 카메라 원래 위치
    private Vector3 camera_old_position;
    // 줌에서의 부모 오브젝트의 최대 Distance
    private float Distance_Max;

	// Use this for initialization
	void Start ()
	{
        SetAnimation();
	}

    void SetAnimation()
    {
        if(eCameraType == CameraType.Zoom)
        {
            Zoom();

            // Captured after Zoom() starts the animation; this is the starting end of the blend in
            // Update, and Distance_Max is its divisor.
            camera_old_position = ControlCamera.transform.position;
            Distance_Max        = ParentNode.GetComponent<CameraNode>().distance_max;
        }
        else if (eCameraType == CameraType.Rotation)
        {
            Rotation();
        }
        else if (eCameraType == CameraType.FOV)
        {
            FOV();

            // Read after FOV() has set camera_frist_FOV; Update blends away from this original
            // value.
            camera_old_FOV      = ControlCamera.camera.fov;
        }
        else if (eCameraType == CameraType.Fixed)
        {
            Fixed();
        }
    }

    void OnDestroy()
    {
        MRelease.ClearAllObjectPoint(this);
    }


    // Update is called once per frame
    void Update ()
	{
        if (eCameraType == CameraType.Zoom)
        {
            float Distance = ParentNode.GetComponent<CameraNode>().Distance;

            // Position updates stop once the node's animation stops, leaving the camera where it
            // was.
            if (ParentNode.GetComponent<CameraNode>().StillPlay())
            {
                Vector3 now;
                // Linear blend: with Distance_Max 100 and Distance 25, the camera sits 75% of the
                // way from its start toward ParentNode; a Distance equal to the maximum leaves it
                // at the start.
                now.x = camera_old_position.x + (ParentNode.transform.position.x  - camera_old_position.x) /Distance_Max * ( Distance_Max - Distance );
                now.y = camera_old_position.y + (ParentNode.transform.position.y  - camera_old_position.y) /Distance_Max * ( Distance_Max - Distance );
                now.z = camera_old_position.z + (ParentNode.transform.position.z  - camera_old_position.z) /Distance_Max * ( Distance_Max - Distance );

                ControlCamera.transform.position = now;
            }
        }

        if (eCameraType == CameraType.FOV)
        {
            float FOV           = ParentNode.GetComponent<CameraNode>().FOV;

            // Runs every frame with no StillPlay check. At node FOV equal to camera_frist_FOV the
            // camera keeps its original value, and at node FOV 0 it reaches SetFOV; e.g. original
            // 60, SetFOV 30, first 30 and node 15 give 60 + (-30/30)*15 = 45.
            ControlCamera.camera.fov = camera_old_FOV + ((SetFOV-camera_old_FOV) / camera_frist_FOV * (camera_frist_FOV - FOV));

        }
    }

    void Fixed()
    {
        // Applies only when Target carries a CameraCut; otherwise the camera is left as it is.
        if (Target.GetComponent<CameraCut>())
        {
            ControlCamera.camera.fov   = Target.GetComponent<CameraCut>().FOV;
            ControlCamera.transform.position = Target.transform.position;
            ControlCamera.transform.rotation = Target.transform.rotation;
        }

    }
    
    // 오브젝트에 생성되어진 애니메이션을 재생시키는 클래스
    void FOV()
    {
        ParentNode.animation.Play("FOV");
        ParentNode.GetComponent<CameraNode>().PlayFOV();

        // PlayFOV copies the node's current FOV into FOV_Max, so the blend's reference value is
        // the node's FOV at this moment.
        camera_frist_FOV        = ParentNode.GetComponent<CameraNode>().FOV_Max;
    }


    void Rotation()
    {
        // 부모 오브젝트를 회전
        if (ParentNode)
        {
            ControlCamera.transform.parent = ParentNode.transform;

            // 부모 오브젝트를 타겟 오브젝트에 붙임
            if (Target)
            {
                ParentNode.transform.position = Target.transform.position;
            }
        }
    }

    void Zoom()
    {
        if (Target)
        {
            // Without a Target nothing starts here, yet SetAnimation still reads the camera
            // position and the node's distance_max afterwards.
            ParentNode.animation.Play("zoom");

            ParentNode.GetComponent<AttachBonePosition>().target        = Target;
            ParentNode.GetComponent<AttachBonePosition>().BoneName      = TargetBone;
            ParentNode.GetComponent<AttachBonePosition>().SetAttach();
        }
    }
}
